/*
 * Drives the main menu through the same scripted input and checks music, prop spawning, level
 * lists built from saved progress, level loading through the scene transition, the rating dialogs,
 * store calls through the Android bridge, and the playable level inside the menu. The helpers read
 * the level buttons' states straight from their components. Each test starts the menu again, and
 * some set saved progress in PlayerPrefs before opening a list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Looked up again on each use, so it always refers to the menu in the scene that is loaded
    /// now.
    /// </summary>
    static MenuCanvas Menu => Game.Find<MenuCanvas>();

    /// <summary>
    /// The state of each button in a level group, in the group's button order.
    /// </summary>
    static MenuLevelButtonState[] States(MenuLevelButtonsGroup g) => g.group.buttons.Select(b => b.GetComponent<MenuLevelButton>().state).ToArray();

    [Fact]
    public void M1_Launch_LoopsMusicShowsHintAndBuildsLevelLists()
    {
        Game.Start("MainMenu");

        SoundPlayerInstance music = SinglentonMonoBehaviour<EffectsManager>.instance.musicPlayer;
        Assert.True(music.audioSource.loop);
        Assert.Equal("background-music", music.audioSource.clip.name);
        Assert.True(Game.Named("SpawnHint").activeSelf);
        Assert.Equal("transition-disable", SceneTransitionCanvas.instance.animator.GetState(0));
        // One parkour button is built for each saved level entry.
        Assert.Equal(SerializedGameData.instance.parkourLevelsData.Count, Game.Find<MenuCanvas>().parkourButtonsGroup.group.buttons.Count);
    }

    [Fact]
    public void M2_Spawn_DropsPropAtClickedPointAndHidesHintForGood()
    {
        Game.Start("MainMenu");
        // Spawning is tested after a settle time; the tap at the screen centre is turned into
        // world space the same way to get the expected point.
        Game.Do("wait 3");
        Vector3 at = Camera.main.ScreenToWorldPoint(new Vector3(960, 540));
        string[] props = Game.Find<MainMenuGC>().randomSpawnables.Select(p => p.name + "(Clone)").ToArray();

        Game.Do("tap 960 540");

        Transform prop = Object.FindObjectsOfType<Transform>().Single(t => props.Contains(t.name));
        // The prop lands exactly on the tapped point with z set to 0.
        Assert.Equal(new Vector3(at.x, at.y, 0), prop.position);
        Assert.False(Menu.spawnClickGroup.activeSelf);
        Game.Load("MainMenu");
        // The hint stays hidden after a reload, so its dismissal persists beyond the scene.
        Assert.False(Menu.spawnClickGroup.activeSelf);
    }

    [Fact]
    public void M3_LevelLists_FadeInWithLevelOneUnlocked()
    {
        Game.Start("MainMenu");

        Game.Do("click ParkourButton", "wait 0.5");
        Assert.False(Menu.mainGroup.activeSelf);
        // With no saved progress only level one is unlocked, and opening a list hides the main
        // group.
        Assert.Equal(new[] { MenuLevelButtonState.unlocked, MenuLevelButtonState.locked, MenuLevelButtonState.locked }, States(Menu.parkourButtonsGroup));
        Game.Do("click BackButton", "wait 0.5", "click KillerButton", "wait 0.5");
        Assert.False(Menu.parkourButtonsGroup.gameObject.activeSelf);
        Assert.True(Menu.killerButtonsGroup.gameObject.activeSelf);
        Assert.Equal(MenuLevelButtonState.unlocked, States(Menu.killerButtonsGroup)[0]);
    }

    [Fact]
    public void M3_LevelButtons_StatesFromSavedProgressAndGridPositions()
    {
        Game.Start("MainMenu");
        // Progress is written before the list opens because the states are read from PlayerPrefs
        // when the buttons are shown.
        PlayerPrefs.SetInt(SerializedGameData.instance.GetParkourFormat(0), SerializedGameData.completedLevel);
        PlayerPrefs.SetInt(SerializedGameData.instance.GetParkourFormat(1), SerializedGameData.unlockedLevel);

        Game.Do("click ParkourButton");

        MenuLevelButtonsGroup g = Menu.parkourButtonsGroup;
        Assert.Equal(new[] { MenuLevelButtonState.completed, MenuLevelButtonState.unlocked, MenuLevelButtonState.locked }, States(g));
        MenuLevelButton[] b = g.group.buttons.Select(r => r.GetComponent<MenuLevelButton>()).ToArray();
        // The completed and locked groups on each button follow its state.
        Assert.True(b[0].completedGroup[0].activeSelf && !b[0].lockedGroup.activeSelf);
        Assert.True(!b[1].completedGroup[0].activeSelf && !b[1].lockedGroup.activeSelf);
        Assert.True(!b[2].completedGroup[0].activeSelf && b[2].lockedGroup.activeSelf);
        // Grid position depends only on the index passed: index 2 sits at (880, −275), and index 5
        // at (640, −465).
        Assert.Equal(new Vector2(880, -275), g.group.buttons[2].anchoredPosition);
        g.SetSortedPosition(5, g.group.buttons[0]);
        Assert.Equal(new Vector2(640, -465), g.group.buttons[0].anchoredPosition);
    }

    [Fact]
    public void M4_PlayLevel_UnlockedLoadsThroughTransitionLockedIgnored()
    {
        Game.Start("MainMenu");

        // Button names count from 1 and scenes from 0. A click on a locked level does nothing,
        // while level 1 starts the transition animation and then loads Parkour_0.
        Game.Do("click ParkourButton", "click ParkourLevel2", "wait 1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Game.Do("click ParkourLevel1");
        Assert.Equal("transition-enable", SceneTransitionCanvas.instance.animator.GetState(0));
        Game.Do("wait 1");
        Assert.Equal("Parkour_0", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void M4_KillerButtons_LoadCompletedLevelIgnoreLocked()
    {
        Game.Start("MainMenu");
        // A level saved as completed can be played even though it was never unlocked in order.
        PlayerPrefs.SetInt(SerializedGameData.instance.GetKillerFormat(2), SerializedGameData.completedLevel);

        Game.Do("click KillerButton", "click KillerLevel2", "wait 1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Game.Do("click KillerLevel3", "wait 1");
        Assert.Equal("Killer_2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void M5_MoreGames_OpensStorePageThroughAndroidBridge()
    {
        Game.Start("MainMenu");

        string output = Game.Do("click MoreGamesButton");

        // The store page opens as an Android VIEW intent, which is checked in the logged output.
        Assert.Contains("startActivity: android.intent.action.VIEW http://play.google.com/store/apps/dev?id=", output);
    }

    [Fact]
    public void M6_Rate_LowStarsThankHighStarsAskYesSavesAndOpensStore()
    {
        Game.Start("MainMenu");

        // Three stars lead straight to thanks, and four or more ask the player to vote.
        Game.Do("click RateButton", "wait 0.5", "click Star3", "wait 0.5");
        Assert.True(Game.Named("ThanksDialog").activeSelf);
        Assert.Null(Game.Named("StarsDialog"));
        Game.Do("click ThanksButton", "wait 0.5", "click RateButton", "wait 0.5", "click Star4", "wait 0.5");
        Assert.NotNull(Game.Named("AskToVoteDialog"));
        Assert.Null(Game.Named("ThanksDialog"));
        Game.Do("click VoteYes", "wait 0.5");
        // Yes stores 1 under the vote key, starts exactly one store activity, and then thanks the
        // player.
        Assert.Equal(1, PlayerPrefs.GetInt("player-gp-vote"));
        Assert.Equal("market://details?id=YOUR_APP_ID", AndroidJavaObject.startedActivities.Single());
        Assert.True(Game.Named("ThanksDialog").activeSelf);
    }

    [Fact]
    public void M6_VoteNo_SavesMinusOneAndThanksWithoutStore()
    {
        Game.Start("MainMenu");

        Game.Do("click RateButton", "wait 0.5", "click Star5", "wait 0.5", "click VoteNo", "wait 0.5");

        // No stores −1 under the same key and opens no store.
        Assert.Equal(-1, PlayerPrefs.GetInt("player-gp-vote"));
        Assert.Null(Game.Named("AskToVoteDialog"));
        Assert.True(Game.Named("ThanksDialog").activeSelf);
        Assert.Empty(AndroidJavaObject.startedActivities);
    }

    [Fact]
    public void M7_MenuPlay_RestartSpendsLivesDeathAndFinishHideCanvasWithoutResult()
    {
        Game.Start("MainMenu");
        GameControllerBase gc = GameControllerBase.instance;
        GameObject inGame = CanvasManager.instance.inGameCanvasController.gameObject;
        // Read from the scene that runs now: each Game.Start builds a new result canvas.
        bool ResultShows()
        {
            // A new scene brings a new result canvas, so it is read again here and not captured.
            GameResultCanvas result = CanvasManager.instance.gameResultCanvas;
            return result.parkourWinGroup.activeSelf || result.parkourLoseGroup.activeSelf || result.killerWinGroup.activeSelf || result.killerLoseGroup.activeSelf;
        }

        Game.Do("press JumpButton", "wait 0.3", "release JumpButton", "wait 0.2", "click RestartButton");
        // In the menu level a restart still spends a life and brings the player back alive.
        Assert.Equal(2, gc.playerLifesCount);
        Assert.Equal(StickmanPlayerState.alive, Game.Player.playerState);
        Game.Do("press JumpButton", "wait 0.3", "release JumpButton", "wait 4");
        Assert.Equal(GameResult.win, gc.GetGameResult());
        Assert.False(inGame.activeSelf);
        // Winning in the menu hides the in-game canvas, but no win or lose group appears.
        Assert.False(ResultShows());

        Game.Start("MainMenu");
        inGame = CanvasManager.instance.inGameCanvasController.gameObject;
        // A single bullet of 100 kills the player. The in-game canvas stays up for a while after
        // the death, then hides without a result.
        Game.Player.physicsAnimationController.physicsController.physicsLimbs[0].GetBulletDamage(new BulletDamageArgs { damage = 100 });
        Game.Do("wait 0.9");
        Assert.True(inGame.activeSelf);
        Game.Do("wait 3");
        Assert.False(inGame.activeSelf);
        Assert.False(ResultShows());

        Game.Start("MainMenu");
        gc = GameControllerBase.instance;
        Game.Do("click RestartButton", "click RestartButton", "click RestartButton", "wait 1");
        // Three restarts use up all lives and reload the scene. The old controller has been
        // destroyed, which Unity's bool conversion reports as false.
        Assert.False(gc);
        Assert.Equal(3, GameControllerBase.instance.playerLifesCount);
    }
}
