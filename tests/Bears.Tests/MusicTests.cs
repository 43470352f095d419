/*
 * Checks that playlists change only when a scene asks for a different theme, and that the sound
 * setting survives a restart. Both tests compare against the names recorded in
 * PlaylistController.Started and MasterAudio.Played as the game starts music and sounds.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using DRARITEC.Audio;
using DRARITEC.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Bears.Tests
{
    public class MusicTests
    {
        [Fact]
        public void StartPlaysDefaultAndAMinigameSwitchesTheThemeOnlyWhenItChanges()
        {
            Game.Start();
            Assert.Equal(new[] { "Default" }, PlaylistController.Started);

            var ui = Game.Find<UIController>("UIController");
            Game.Click(GameObject.Find("Eraser").GetComponentsInChildren<UIButton>().First().gameObject);
            Game.Click(ui.CurrentPopup, "PlayButton");
            EngineHost.RunFor(1f);
            Assert.Equal("Eraser", SceneManager.GetActiveScene().name);
            // Entering Eraser again with the same theme must not restart it. The final list holds
            // one CleanHiddenTheme between the two Default starts.
            ui.GotoScene("Eraser", Playlist.CleanOrWearing);
            EngineHost.RunFor(1f);
            ui.GoToMap();
            EngineHost.RunFor(1f);
            Assert.Equal(new[] { "Default", "CleanHiddenTheme", "Default" }, PlaylistController.Started);
        }

        [Fact]
        public void SoundOffPersistsAndSilencesAndPlayAfterStopAndNoneDoNotReplay()
        {
            Game.Start();
            Game.Resolve<AudioSettings>().ChangeSoundSetting(false);
            Game.Restart();
            Assert.False(Game.Resolve<AudioSettings>().IsSoundOn());
            var tap = new GameObject("Button").AddComponent<TapSound>();
            // With sound switched off before the restart, a click on a tap sound must play
            // nothing.
            tap.SendMessage("OnClick");
            Assert.Empty(MasterAudio.Played);

            Game.Resolve<AudioSettings>().ChangeSoundSetting(true);
            Sound.PlastMove.PlayAfterStop();
            EngineHost.Step();
            // A second PlayAfterStop while PlastMove is still sounding must add no entry, and
            // neither may a SoundOnStart component. Only after the sound's full length has run
            // does a new call play, giving a count of two.
            Sound.PlastMove.PlayAfterStop();
            new GameObject("Silent").AddComponent<SoundOnStart>();
            EngineHost.Step();
            Assert.Equal(new[] { "PlastMove" }, MasterAudio.Played);
            EngineHost.RunFor(MasterAudio.SoundLength);
            Sound.PlastMove.PlayAfterStop();
            Assert.Equal(2, MasterAudio.Played.Count);
        }
    }
}
