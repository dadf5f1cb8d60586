using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void M1_Launch_LoopsMusicShowsHintAndBuildsLevelLists()
    {
        Game.Start("MainMenu");

        SoundPlayerInstance music = SinglentonMonoBehaviour<EffectsManager>.instance.musicPlayer;
        Assert.True(music.audioSource.loop);
        Assert.Equal("background-music", music.audioSource.clip.name);
        Assert.True(Game.Named("SpawnHint").activeSelf);
        Assert.Equal("transition-disable", SceneTransitionCanvas.instance.animator.GetState(0));
        Assert.Equal(SerializedGameData.instance.parkourLevelsData.Count, Game.Find<MenuCanvas>().parkourButtonsGroup.group.buttons.Count);
    }
}
