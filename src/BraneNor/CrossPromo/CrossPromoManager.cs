/*
 * Fetches the cross-promotion configuration over HTTP and turns it into a popup. A coroutine
 * downloads a manager XML, rewrites it under the persistent data path, and looks up the link entry
 * whose bundle ID matches this build's identifier. That link's XML is then downloaded, saved and
 * deserialized into currentCrossPromoApp. A static countdown decides whether this run shows the
 * promo; if it does, LoadAppIcon downloads the icon and, for interstitials, the full-screen image
 * before handing everything to CrossPromoCanvas. The loaded app, manager and link sit in static
 * fields, so every manager instance in the process sees the same values.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace BraneNor.CrossPromo{
	public class CrossPromoManager:MonoBehaviour{
		public CrossPromoCanvas crossPromoCanvas;

		/// <summary>
		/// Runs left before the next showing; being static, it counts across manager instances for
		/// the life of the process. At 0 the promo is shown and the counter reloads from showRate.
		/// With showRate 3, the first run shows, the next three count 3→0, and the fifth shows
		/// again.
		/// </summary>
		public static int showRateLeft = 0;

        /// <summary>
        /// Writable per-device folder with a trailing slash, so file names can be appended
        /// directly.
        /// </summary>
        public static string dataPath { get { return Application.persistentDataPath + "/"; } }
		public const string ftpStorageURL = "http://promo-storage.example/";
		public const string ftpCrossPromoBase = "cross-promo-manager.xml";

		public const string localCrossPromoManagerURL = "cross-promo-manager.xml";
		public const string localCrossPromoAppURL = "cross-promo-app.xml";

		public const string marketURLBase = "market://details?id=";

		public static CrossPromoApp currentCrossPromoApp;
		public static CrossPromoFtpManager currentCrossPromoFtpManager;
		public static FtpAppLink currentAppFtpLink;

        /// <summary>
        /// When false, nothing downloads until RunCrossPromo is called.
        /// </summary>
        public bool automaticStart = true;

		public Coroutine xmlReplicationCoroutine;
		public Coroutine appIconLoadCoroutine;

		public Sprite targetAppIconSprite;
		public Sprite targetAppInterstitialSprite;

        void Start() {
            if(automaticStart)
				RunCrossPromo ();
        }

		public void RunCrossPromo(){
			xmlReplicationCoroutine = StartCoroutine (ReplicateCrossPromoPackage ());
		}

		/// <summary>
		/// Writes a hand-filled CrossPromoApp to sample.xml under Application.dataPath, giving an
		/// example of the XML layout the app loader reads.
		/// </summary>
		public void SaveXML(){
			// The file is deleted first because FileMode.OpenOrCreate does not truncate, and a
			// shorter new document would otherwise leave old bytes at the end.
			if(File.Exists(Application.dataPath + "/sample.xml"))
				File.Delete (Application.dataPath + "/sample.xml");

			FileStream file = new FileStream (Application.dataPath + "/sample.xml", FileMode.OpenOrCreate);

			XmlWriterSettings settings = new XmlWriterSettings ();
			settings.Indent = true;
			settings.IndentChars = "  ";
			settings.NewLineChars = "\r\n";
			settings.NewLineHandling = NewLineHandling.Replace;
			settings.Encoding = Encoding.UTF8;
			XmlWriter writer = XmlWriter.Create (file,settings);

			XmlSerializer xmlSerializer = new XmlSerializer (typeof(CrossPromoApp));

			CrossPromoApp appPackage = new CrossPromoApp
			{
				bundleID = "a.b.c",
				targetAppBundleID = "d.e.f",
				iconLocalPath = "AppIcons/stickman-backflip-killer-3-noviolance.png",
				name = "Stickman Backflip Killer 3",
				developer = "by NorriTro",
				description = string.Empty,
				showRate = 3,

				crossPromoType = CrossPromoType.video,
				crossPromoOrientation = CrossPromoOrientation.vertical,
				crossPromoAttributes = new List<CrossPromoAttribute>
				{
					new CrossPromoAttribute
					{
						name = "video",
						value = "AppVideos/StickmanBackflipKiller3.mp4",
					},

					new CrossPromoAttribute
					{
						name = "screenSize",
						value = "1280x720",
					}
				},

				closeDelay = 5.5f
			};

			xmlSerializer.Serialize(writer, appPackage);

			// The writer is closed before the stream so its buffered output reaches the file.
			writer.Close();
			file.Close();
		}

		/// <summary>
		/// Needs currentCrossPromoApp and the sprites from LoadAppIcon; each attribute is logged
		/// before the package goes to the canvas.
		/// </summary>
		public void LaunchNotification(){
			foreach(var item in currentCrossPromoApp.crossPromoAttributes){
				Debug.Log (item);
			}

			crossPromoCanvas.LaunchNotification (new CrossPromoLaunchPackage
			{
				app = currentCrossPromoApp,
				appIcon = targetAppIconSprite,
				interstitialSprite = targetAppInterstitialSprite
			});
		}

		/// <summary>
		/// Each step waits for the previous download and ends at the first failure with a log line;
		/// nothing is retried.
		/// </summary>
		IEnumerator ReplicateCrossPromoPackage(){
			WWW xmlFTPDownloader = new WWW (ftpStorageURL + ftpCrossPromoBase);
			yield return xmlFTPDownloader;

			// Success needs a finished request with a null or empty error string.
			if(xmlFTPDownloader.isDone && string.IsNullOrEmpty(xmlFTPDownloader.error)){
				string localFileURL = (dataPath + localCrossPromoManagerURL);

				// The same delete-then-create step as SaveXML, so a shorter download leaves no
				// stale tail.
				if(File.Exists(localFileURL))
					File.Delete(localFileURL);

				using FileStream file = new FileStream (localFileURL, FileMode.OpenOrCreate);

				XmlWriterSettings settings = new XmlWriterSettings ();
				settings.Indent = true;
				settings.IndentChars = "  ";
				settings.NewLineChars = "\r\n";
				settings.NewLineHandling = NewLineHandling.Replace;
				settings.Encoding = Encoding.UTF8;
				using XmlWriter xmlWriter = XmlWriter.Create (file,settings);

				XmlDocument xmlDoc = new XmlDocument ();
				// With no resolver, external DTDs and entities are not fetched while parsing;
				// malformed text makes LoadXml throw, which ends the coroutine.
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml (xmlFTPDownloader.text);
				// Loading and saving passes the downloaded text through the indenting writer, so
				// the saved copy is reformatted but holds the same nodes.
				xmlDoc.Save (xmlWriter);

				xmlWriter.Close ();
				file.Close ();

				Debug.Log ("Cross-promo manager replication completed!");

				// Stops when the manager lists no link for this build's identifier.
				if(LoadCrossPromoPackage() == false)
					yield break;

				WWW appFTPDownloader = new WWW (currentAppFtpLink.fullDirectory);
				yield return appFTPDownloader;

				if(appFTPDownloader.isDone && string.IsNullOrEmpty(appFTPDownloader.error)){
					string localAppURL = (dataPath + localCrossPromoAppURL);
					if(File.Exists(localAppURL))
						File.Delete(localAppURL);
				
					using FileStream appFile = new FileStream (localAppURL, FileMode.OpenOrCreate);

					settings = new XmlWriterSettings ();
					settings.Indent = true;
					settings.IndentChars = "  ";
					settings.NewLineChars = "\r\n";
					settings.NewLineHandling = NewLineHandling.Replace;
					settings.Encoding = Encoding.UTF8;
					using XmlWriter appXmlWriter = XmlWriter.Create (appFile,settings);

					XmlDocument appXmlDoc = new XmlDocument ();
					appXmlDoc.XmlResolver = null;
					appXmlDoc.LoadXml (appFTPDownloader.text);
					appXmlDoc.Save (appXmlWriter);

					appXmlWriter.Close ();
					appFile.Close ();

					Debug.Log ("Cross-promo app replication completed!");

					// Reads back the file just written, not the downloaded text.
					LoadCrossPromoAppPackage ();

					if(currentCrossPromoApp != null){
						// The icon coroutine, and through it the popup, starts only on a showing
						// run.
						if(showRateLeft == 0){
							showRateLeft = currentCrossPromoApp.showRate;
							appIconLoadCoroutine = StartCoroutine (LoadAppIcon ());
						}
						else
							showRateLeft--;
					}
				}
				else Debug.Log ("App cross promo loading error!");
			}
			else Debug.Log ("Error!");
		}

		public void LoadCrossPromoAppPackage(){
			XmlSerializer xmlSerializer = new XmlSerializer (typeof(CrossPromoApp));

			string xmlLoadURL = (dataPath + localCrossPromoAppURL);

			XmlReaderSettings settings = new XmlReaderSettings
			{
				IgnoreWhitespace = true
			};

			using XmlReader reader = XmlReader.Create (xmlLoadURL, settings);
			currentCrossPromoApp = (CrossPromoApp)xmlSerializer.Deserialize (reader);
			reader.Close ();
		}

		/// <summary>
		/// Deserializes the saved manager XML and keeps the first appsLinks entry whose appBundleID
		/// equals Application.identifier. Returns false when none matches and leaves
		/// currentAppFtpLink as it was.
		/// </summary>
		public bool LoadCrossPromoPackage(){
			XmlSerializer xmlSerializer = new XmlSerializer (typeof(CrossPromoFtpManager));

			string xmlLoadURL = (dataPath + localCrossPromoManagerURL);

			XmlReaderSettings settings = new XmlReaderSettings
			{
				IgnoreWhitespace = true
			};

			using XmlReader reader = XmlReader.Create (xmlLoadURL, settings);
			currentCrossPromoFtpManager = (CrossPromoFtpManager)xmlSerializer.Deserialize (reader);
			reader.Close ();

			for(int i = 0; i < currentCrossPromoFtpManager.appsLinks.Count; i++){
				if(currentCrossPromoFtpManager.appsLinks[i].appBundleID == Application.identifier){
					currentAppFtpLink = currentCrossPromoFtpManager.appsLinks[i];
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The icon sprite is pivoted at its bottom-right corner (1,0), the interstitial at its
		/// centre.
		/// </summary>
		IEnumerator LoadAppIcon(){
			WWW imageFTPDownloader = new WWW (ftpStorageURL + currentCrossPromoApp.iconLocalPath);
			yield return imageFTPDownloader;

			if(imageFTPDownloader.isDone && string.IsNullOrEmpty(imageFTPDownloader.error)){
				Texture2D tex = imageFTPDownloader.texture;
				targetAppIconSprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (1, 0));

				// Interstitial promos also need the image named by the "interstitial" attribute
				// before launching; video promos launch as soon as the icon is ready.
				if(currentCrossPromoApp.crossPromoType == CrossPromoType.interstitial){
					WWW interstitialFTPDownloader = new WWW (ftpStorageURL + currentCrossPromoApp.GetAttribute ("interstitial").value);
					yield return interstitialFTPDownloader;

					if(interstitialFTPDownloader.isDone && string.IsNullOrEmpty(interstitialFTPDownloader.error)){
						Texture2D intTex = interstitialFTPDownloader.texture;
						targetAppInterstitialSprite = Sprite.Create (intTex, new Rect (0, 0, intTex.width, intTex.height), new Vector2 (0.5f, 0.5f));
	
						LaunchNotification ();
					} else Debug.Log ("Failed load interstitial!");
				} else if(currentCrossPromoApp.crossPromoType == CrossPromoType.video){
					LaunchNotification ();
				}
			} 
			else Debug.Log ("Failed load image!");
		}
	}
}
