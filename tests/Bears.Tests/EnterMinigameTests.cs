/*
 * Checks the map's minigame entries. A free entry is reached by a tap, walks the hero to it, opens
 * a popup whose Play loads the minigame scene, and the Back button returns to the Map scene with
 * the hero where he stood. A locked entry opens the purchase popup, and a disabled map opens
 * nothing. Entry takes the first UIButton under the named object, inactive ones included.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using DRARITEC.Bears;
using DRARITEC.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Bears.Tests
{
    public class EnterMinigameTests
    {
        [Fact]
        public void FreeEntryTappedAndPlayedLoadsTheMinigameAndGoToMapRestoresTheHero()
        {
            Game.Start();
            // A first tap at screen point (900, 384) and 2 s of walking come before the entry is
            // tapped.
            Game.Tap(new Vector2(900, 384));
            EngineHost.RunFor(2f);
            var entry = Entry("Constructor");
            Game.Tap(Camera.main.WorldToScreenPoint(entry.transform.position));
            EngineHost.RunFor(2f);
            var walked = EndlessLandscape.Instance.ActiveHero.transform.position;
            // Only x is compared, to three decimals, because the hero walks along the ground to
            // the entry.
            Assert.Equal(entry.transform.position.x, walked.x, 3);
            var markers = entry.transform.parent.Find("Marker");
            // The entry's markers are clones, and for a free entry the Unlocked one is active and
            // the Locked one is not.
            Assert.True(markers.Find("Unlocked(Clone)").gameObject.activeSelf);
            Assert.False(markers.Find("Locked(Clone)").gameObject.activeSelf);

            var ui = Game.Find<UIController>("UIController");
            Game.Click(entry);
            Game.Click(ui.CurrentPopup, "PlayButton");
            EngineHost.RunFor(1f);
            Assert.Equal("Constructor", SceneManager.GetActiveScene().name);
            // Last() is the playlist started most recently, so entering the minigame switches the
            // music.
            Assert.Equal("PlasticPuzzleTheme", PlaylistController.Started.Last());

            EngineHost.RunFor(2f);
            Game.Click(GameObject.Find("BackButton"));
            EngineHost.RunFor(1f);
            Assert.Equal("Map", SceneManager.GetActiveScene().name);
            // The hero's saved map position comes back exactly, not just near.
            Assert.Equal(walked, EndlessLandscape.Instance.ActiveHero.transform.position);
        }

        [Fact]
        public void LockedEntryOffersThePurchaseAndCancelOrCloseOrADisabledMapStayOnTheMap()
        {
            Game.Start();
            var ui = Game.Find<UIController>("UIController");
            Game.Click(Entry("Catch"));
            // Catch is locked, so its button opens the purchase popup rather than the entry popup.
            Assert.IsType<PurchasePopup>(ui.CurrentPopup);
            Game.Click(ui.CurrentPopup, "CloseButton");

            Game.Click(Entry("Eraser"));
            Assert.IsType<EnterMiniGamePopup>(ui.CurrentPopup);
            Game.Click(ui.CurrentPopup, "CloseButton");

            // Once the map is disabled, a click on an entry opens no popup, the scene stays Map
            // and only the "Default" playlist has ever started.
            ui.DisableMap();
            Game.Click(Entry("Eraser"));
            EngineHost.RunFor(1f);
            Assert.Null(Object.FindObjectOfType<Popup>());
            Assert.Equal("Map", SceneManager.GetActiveScene().name);
            Assert.Equal(new[] { "Default" }, PlaylistController.Started);
        }

        private static GameObject Entry(string minigame)
        {
            return GameObject.Find(minigame).GetComponentsInChildren<UIButton>(true).First().gameObject;
        }
    }
}
