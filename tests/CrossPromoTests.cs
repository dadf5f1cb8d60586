/*
 * Runs the cross-promo flow of the MainMenu scene end to end against a local storage server, then
 * checks the promo targets, the stored XML files and the music volume. StartServed launches the
 * Python server from a storage folder and points http_proxy at the port it prints, so the menu's
 * requests reach that server. It always clears the proxy and kills the server afterwards. The
 * tests share the static Game scene, Application.persistentDataPath and
 * CrossPromoManager.showRateLeft, and one test sets that counter directly to force a second
 * showing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BraneNor.CrossPromo;
using UnityEngine;
using Xunit;

public class CrossPromoTests
{
    /// <summary>
    /// Walks up from the working directory to the first folder holding README.md and returns that
    /// folder's stubs/promo-storage path.
    /// </summary>
    static string Storage()
    {
        string dir = Directory.GetCurrentDirectory();
        while (!File.Exists(Path.Combine(dir, "README.md"))) dir = Path.GetDirectoryName(dir);
        return Path.Combine(dir, "stubs", "promo-storage");
    }

    // Starts the menu with WWW going through the storage stand-in serving that folder, then runs the checks.
    static void StartServed(string storage, Action then)
    {
        // ReadLine blocks until the server prints its first line, which is used as the port, so
        // the proxy is set only once the server has started.
        Process server = Process.Start(new ProcessStartInfo("python3", Path.Combine(storage, "server.py") + " 0") { RedirectStandardOutput = true });
        try
        {
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.StandardOutput.ReadLine());
            // The proxy is already set here because the menu's start-up requests have to pass
            // through it.
            Game.Start("MainMenu");
            Game.Do("wait 1");
            then();
        }
        finally
        {
            // Clearing the proxy and killing the server in finally keeps a failed check from
            // leaving either behind for later tests.
            Environment.SetEnvironmentVariable("http_proxy", null);
            server.Kill();
        }
    }

    /// <summary>
    /// Looked up again on every use, so after Game.Load it reads the video root of the newly loaded
    /// canvas.
    /// </summary>
    static GameObject Video => Game.Find<CrossPromoCanvas>().horizontalVideoTarget.notificationRootGameObject;

    [Fact]
    public void C1_CrossPromo_StoresXmlShowsVideoOpensStoreClosesAndUnmutes()
    {
        StartServed(Storage(), () =>
        {
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "cross-promo-manager.xml")));
            Assert.Contains("<showRate>3</showRate>", File.ReadAllText(Path.Combine(Application.persistentDataPath, "cross-promo-app.xml")));
            CrossPromoVideoTarget video = Game.Find<CrossPromoCanvas>().horizontalVideoTarget;
            Assert.True(video.notificationRootGameObject.activeSelf);
            Assert.Equal("http://promo-storage.example/AppVideos/promoted.mp4", video.videoPlayer.url);
            Assert.Equal("Promoted App", video.appNameText.text);
            Assert.Equal("Example Developer", video.developerNameText.text);
            // The renderer is scaled by the square of the 1280 by 720 aspect ratio: 1280/720 =
            // 1.7778, and squared that is about 3.1605, compared to 3 decimals.
            Assert.Equal(Mathf.Pow(1280f / 720, 2), video.videoRenderer.localScale.x, 3);
            AudioSource music = SinglentonMonoBehaviour<EffectsManager>.instance.musicPlayer.audioSource;
            // The music stays muted at 0 while the video promo shows, and closing the promo
            // restores it to 0.04.
            Assert.Equal(0, music.volume);

            Game.Do("click PromoClose", "wait 1");
            Assert.False(video.notificationRootGameObject.activeSelf);
            Assert.Equal(0.04f, music.volume);
            // Zeroing the counter lets the reloaded menu show the promo again instead of skipping
            // it under the show rate.
            CrossPromoManager.showRateLeft = 0;
            Game.Load("MainMenu");
            Game.Do("wait 1", "click PromoOpen", "wait 1");
            Assert.Equal("market://details?id=com.example.promoted", AndroidJavaObject.startedActivities.Single());
            Assert.False(Game.Find<CrossPromoCanvas>().horizontalVideoTarget.notificationRootGameObject.activeSelf);
        });
    }

    [Fact]
    public void C1_CrossPromo_InterstitialTypeShowsItsImage()
    {
        // Works on a temporary copy, so rewriting the app XML leaves the shared promo-storage
        // folder unchanged for the other tests.
        string copy = Directory.CreateTempSubdirectory("promo-storage").FullName;
        foreach (string file in Directory.GetFiles(Storage(), "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(copy, Path.GetRelativePath(Storage(), file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to);
        }
        string app = Path.Combine(copy, "apps", "com.example.stickman.xml");
        File.WriteAllText(app, File.ReadAllText(app).Replace(">video</crossPromoType>", ">interstitial</crossPromoType>"));

        StartServed(copy, () =>
        {
            CrossPromoInterstitialTarget target = Game.Find<CrossPromoCanvas>().horizontalInterstitialTarget;
            Assert.True(target.notificationRootGameObject.activeSelf);
            // These widths come from the PNG headers read by the stub Texture2D.LoadImage: 128 for
            // the interstitial image and 64 for the icon.
            Assert.Equal(128, target.interstitialImage.sprite.texture.width);
            Assert.Equal(64, target.appIconImage.sprite.texture.width);
            Assert.False(Video.activeSelf);
        });
        Directory.Delete(copy, true);
    }

    [Fact]
    public void C1_CrossPromo_SecondStartWithinRateShowsNothing()
    {
        StartServed(Storage(), () =>
        {
            // The reload is the second start within the same served session: it shows no promo,
            // and the counter stands at 2.
            Game.Load("MainMenu");
            Game.Do("wait 1");
            Assert.False(Video.activeSelf);
            Assert.Equal(2, CrossPromoManager.showRateLeft);
        });
    }

    [Fact]
    public void C1_CrossPromo_StorageErrorLogsAndShowsNothing()
    {
        // Points the proxy at local port 9, where the test expects no server to answer, so the
        // storage requests fail.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
        try
        {
            Game.Start("MainMenu");
            Game.Do("wait 1");
        }
        finally
        {
            Environment.SetEnvironmentVariable("http_proxy", null);
        }
        // A failed download must log Error!, show neither promo target and write no manager XML.
        Assert.Contains("Error!", Game.output.ToString());
        Assert.False(Video.activeSelf || Game.Find<CrossPromoCanvas>().horizontalInterstitialTarget.notificationRootGameObject.activeSelf);
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "cross-promo-manager.xml")));
    }

    [Fact]
    public void C2_SaveXML_WritesSampleThatReadsBackAsApp()
    {
        Game.Start("MainMenu");

        Game.Find<CrossPromoManager>().SaveXML();

        using FileStream file = File.OpenRead(Path.Combine(Application.dataPath, "sample.xml"));
        // Reading the file back with XmlSerializer shows that the saved sample has the shape
        // CrossPromoApp reads, not only that a file exists.
        CrossPromoApp app = (CrossPromoApp)new XmlSerializer(typeof(CrossPromoApp)).Deserialize(file);
        Assert.Equal("a.b.c", app.bundleID);
        Assert.Equal(3, app.showRate);
        Assert.Equal(CrossPromoType.video, app.crossPromoType);
        Assert.Equal(2, app.crossPromoAttributes.Count);
    }
}
