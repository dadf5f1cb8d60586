/*
 * Shows a cross-promotion popup for another app, either a video or a static interstitial, in a
 * horizontal or vertical layout. LaunchNotification gets a package from CrossPromoManager and
 * picks the matching inspector-assigned target. It then fills that target's icon, name and
 * developer texts and wires its open and close buttons. The video path also mutes every scene
 * AudioSource except muteExceptions and saves their volumes so CloseNotification can restore them;
 * it also stretches the video renderer when the clip's orientation differs from the layout.
 * Showing and hiding go through FadeNotification, and the open button leaves the game for the
 * store page through an Android intent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Video;

namespace BraneNor.CrossPromo{
	public class CrossPromoCanvas:MonoBehaviour{
		public CrossPromoManager manager;

		/// <summary>
		/// Last package given to LaunchNotification; the button handlers read it when clicked, so
		/// it must stay set while the popup is open.
		/// </summary>
		public CrossPromoLaunchPackage package;

		[Header ("Video targets")]
		public CrossPromoVideoTarget horizontalVideoTarget;
		public CrossPromoVideoTarget verticalVideoTarget;

		[Header("Interstitial targets")]
		public CrossPromoInterstitialTarget horizontalInterstitialTarget;
		public CrossPromoInterstitialTarget verticalInterstitialTarget;

		[Header("Audio")]
		public AudioSource[] muteExceptions;

		/// <summary>
		/// Chosen per launch from the horizontal or vertical target; the button delegates read this
		/// field when clicked, not when added.
		/// </summary>
		private CrossPromoVideoTarget currentVideoTarget;
		private CrossPromoInterstitialTarget currentInterstitialTarget;

		/// <summary>
		/// Original volume of each source MuteSounds silenced, keyed by source; emptied by
		/// UnmuteSounds after restoring.
		/// </summary>
		private Dictionary<AudioSource, float> mutedAudioSources = new Dictionary<AudioSource, float>(); 

		/// <summary>
		/// Restores the volumes saved by the last MuteSounds call.
		/// </summary>
		public void CloseNotification(){
			UnmuteSounds ();
		}

		public void OpenNotification(){
		}

		/// <summary>
		/// Only the video and interstitial types, and only the horizontal and vertical
		/// orientations, select a target; any other orientation keeps whatever target an earlier
		/// launch left in the field.
		/// </summary>
		public void LaunchNotification(CrossPromoLaunchPackage _package){
			package = _package;

			if(package.app.crossPromoType == CrossPromoType.video){
				if(package.app.crossPromoOrientation == CrossPromoOrientation.horizontal)
					currentVideoTarget = horizontalVideoTarget;
				else if(package.app.crossPromoOrientation == CrossPromoOrientation.vertical)
					currentVideoTarget = verticalVideoTarget;

				LaunchVideoNotification ();
			}
			else if(package.app.crossPromoType == CrossPromoType.interstitial){
				if(package.app.crossPromoOrientation == CrossPromoOrientation.horizontal)
					currentInterstitialTarget = horizontalInterstitialTarget;
				else if(package.app.crossPromoOrientation == CrossPromoOrientation.vertical)
					currentInterstitialTarget = verticalInterstitialTarget;

				LaunchInterstitialNotification ();
			}
		}

		public void LaunchVideoNotification(){
			// Only the video path mutes other audio; the interstitial path leaves volumes as they
			// are.
			MuteSounds (muteExceptions);	

			FadeNotification (true, currentVideoTarget.notificationRootGameObject);

			currentVideoTarget.appIconImage.sprite = package.appIcon;
			currentVideoTarget.appNameText.text = package.app.name;
			currentVideoTarget.developerNameText.text = package.app.developer;

			// Listeners are cleared before adding so that repeated launches on the same target do
			// not stack handlers that fire several times per click.
			currentVideoTarget.openButton.onClick.RemoveAllListeners ();
			currentVideoTarget.openButton.onClick.AddListener (delegate {
				FadeNotification (false,currentVideoTarget.notificationRootGameObject);
				currentVideoTarget.videoPlayer.Stop();
				OpenURI ("market://details?id="+package.app.targetAppBundleID);
			});

			currentVideoTarget.closeButton.onClick.RemoveAllListeners ();
			currentVideoTarget.closeButton.onClick.AddListener (delegate {
				FadeNotification(false, currentVideoTarget.notificationRootGameObject);
				currentVideoTarget.videoPlayer.Stop();
			});

			// The clip path comes from the app's "video" attribute, appended to the storage base
			// address, and playback starts at once.
			currentVideoTarget.videoPlayer.url = "http://promo-storage.example/"+package.app.GetAttribute("video").value;
			currentVideoTarget.videoPlayer.Play ();

			// Resizing happens only when both attributes exist; videoSize must read as width, 'x',
			// height, e.g. "720x1280" gives width 720 and height 1280, and anything else makes
			// int.Parse throw.
			if(package.app.GetAttribute("videoOrientation") != null && package.app.GetAttribute("videoSize") != null){
				string videoOrientation = package.app.GetAttribute("videoOrientation").value;
				string videoSizeSTR = package.app.GetAttribute("videoSize").value;

				int videoWidth = int.Parse(videoSizeSTR.Split('x')[0]);
				int videoHeight = int.Parse(videoSizeSTR.Split('x')[1]);

				RectTransform videoRectTransform = currentVideoTarget.videoRenderer.GetComponent<RectTransform> ();

				// A vertical clip in a horizontal layout has its x scale multiplied by
				// (height/width) squared: 720x1280 gives (1280/720)^2 ≈ 3.16. The factor
				// multiplies the current scale, not a fixed base.
				if(package.app.crossPromoOrientation == CrossPromoOrientation.horizontal){									if(videoOrientation == "vertical"){
						videoRectTransform.localScale = new Vector3(videoRectTransform.localScale.x * Mathf.Pow ((float)videoHeight / videoWidth, 2.0f), 
						                                 videoRectTransform.localScale.y, 
						                                 videoRectTransform.localScale.z);
					}
				}
				else if(package.app.crossPromoOrientation == CrossPromoOrientation.vertical){
					// A horizontal clip in a vertical layout scales y instead: 1280x720 gives
					// (720/1280)^2 ≈ 0.316.
					if(videoOrientation == "horizontal"){
						videoRectTransform.localScale = new Vector3 (videoRectTransform.localScale.x,
						                                 videoRectTransform.localScale.y * Mathf.Pow ((float)videoHeight / videoWidth, 2.0f),
						                                 videoRectTransform.localScale.z);
					}
				}
			}
		}

		public void UnmuteSounds(){
			foreach (var source in mutedAudioSources)
				source.Key.volume = source.Value;

			mutedAudioSources.Clear ();
		}

		/// <summary>
		/// Calling UnmuteSounds first restores any earlier mute, so the volumes recorded below are
		/// the real ones. It also empties the dictionary, which keeps Add from hitting a duplicate
		/// key.
		/// </summary>
		public void MuteSounds(AudioSource[] exceptions){
			UnmuteSounds ();

			AudioSource[] allSources = UnityEngine.Object.FindObjectsOfType<AudioSource>();

			// Each source is compared by reference against every exception, and a match skips it.
			for(int i = 0; i < allSources.Length; i++){
				bool noMute = false;
				for(int j = 0; j < exceptions.Length; j++){
					if(allSources[i] == exceptions[j]){
						noMute = true;
						break;
					}
				}

				if(noMute == false){
					mutedAudioSources.Add (allSources [i], allSources [i].volume);
					allSources [i].volume = 0;
				}
			}
		}

		/// <summary>
		/// The interstitial image is the sprite LoadAppIcon downloaded; the open button goes to the
		/// same store link as the video path.
		/// </summary>
		public void LaunchInterstitialNotification(){
			FadeNotification (true, currentInterstitialTarget.notificationRootGameObject);

			currentInterstitialTarget.appIconImage.sprite = package.appIcon;
			currentInterstitialTarget.appNameText.text = package.app.name;
			currentInterstitialTarget.developerNameText.text = package.app.developer;

			currentInterstitialTarget.openButton.onClick.RemoveAllListeners ();
			currentInterstitialTarget.openButton.onClick.AddListener (delegate {
				FadeNotification (false,currentInterstitialTarget.notificationRootGameObject);
				OpenURI ("market://details?id="+package.app.targetAppBundleID);
			});
		
			currentInterstitialTarget.closeButton.onClick.RemoveAllListeners ();
			currentInterstitialTarget.closeButton.onClick.AddListener (delegate {
				FadeNotification (false, currentInterstitialTarget.notificationRootGameObject);
			});

			currentInterstitialTarget.interstitialImage.sprite = package.interstitialSprite;
		}
	
        /// <summary>
        /// Showing fades alpha from 0 to 1 and activates the root; hiding fades from 1 to 0 with
        /// activateRoot false. Both take 0.6 seconds.
        /// </summary>
        public void FadeNotification(bool active, GameObject target){
            UIFader fader = SinglentonMonoBehaviour<UIFader>.instance;
            fader.Fade(new FadeSettings()
            {
				fadeGroupRoot = target,
                startAlpha = active ? 0 : 1,
                endAlpha = active ? 1 : 0,
                fadeTime = active ? 0.6f : 0.6f,
                fadeExceptions = null,
                activateRoot = active
            });
        }

		/// <summary>
		/// Builds an Android ACTION_VIEW intent for the given URI and starts it from Unity's
		/// current activity, which hands a market link to the store app. Each using disposes its
		/// Java reference when the method ends. This works only on Android.
		/// </summary>
		public void OpenURI(string url){
			using AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			using AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("parse", url);
			using AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			using AndroidJavaObject intent=new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_VIEW"),uri);
			using AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			using AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call("startActivity", intent);
		}
	}

	/// <summary>
	/// Inspector-assigned UI for the interstitial layout, one instance per orientation.
	/// </summary>
	[System.Serializable]
	public class CrossPromoInterstitialTarget{
		public Image interstitialImage;
		public Image appIconImage;
		public Text appNameText;
		public Text developerNameText;
		public Button closeButton;
		public Button openButton;
		public GameObject notificationRootGameObject;
	}

	/// <summary>
	/// Inspector-assigned UI for the video layout; the launch reads videoRenderer's RectTransform
	/// and changes its scale when the clip orientation differs from the layout.
	/// </summary>
	[System.Serializable]
	public class CrossPromoVideoTarget{
		public VideoPlayer videoPlayer;
		public Image appIconImage;
		public Text appNameText;
		public Text developerNameText;
		public Button closeButton;
		public Button openButton;
		public GameObject notificationRootGameObject;
		public RectTransform videoRenderer;
	}

	/// <summary>
	/// Carries the deserialized app description together with the sprites the manager downloaded;
	/// interstitialSprite is only loaded for interstitial promos.
	/// </summary>
	public class CrossPromoLaunchPackage{
		public CrossPromoApp app;
		public Sprite appIcon;
		public Sprite interstitialSprite;
	}
}
