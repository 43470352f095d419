/*
 * Checks how the Constructor level loader picks and switches puzzle levels: a new pick avoids the
 * last two shown, the result window's Next shows another one, and the selection window offers open
 * and locked items. Shown reads the current level from the Constructor object's name with
 * "(Clone)" removed. Enter waits 3 s after Play for the level to load.
 */
using System.Linq;
using DRARITEC.Bears;
using DRARITEC.Bears.Config;
using DRARITEC.Crafties.Banner;
using DRARITEC.UI;
using UnityEngine;
using Xunit;

namespace Bears.Tests
{
    public class LevelsTests
    {
        [Fact]
        public void LevelsAvoidTheLastTwoAndTheResultWindowShowsTheNext()
        {
            Game.Start();
            // The first level shown in the first run is kept so the next runs can be compared
            // against it.
            var first = Shown(Enter());

            // The next run: the banner closed, a restore on a locked entry unlocks ConstructorShip too.
            Game.Restart();
            Game.Click(Game.FindObject<NGUIBannerView>(), "CloseButton");
            // Marking the all-minigames product as paid and then pressing Restore unlocks the
            // locked items, ConstructorShip included.
            AppStore.MarkPaid("com.fenbemex.bebebearsfree.allminigame");
            Game.Click(GameObject.Find("Catch").transform, "Button");
            Game.Click(Game.FindObject<PurchasePopup>(), "RestoreButton");
            Game.Click(Game.FindObject<PurchasePopup>(), "CloseButton");
            var loader = Enter();
            var second = Shown(loader);
            Assert.NotEqual(first, second);

            var puzzle = loader.GetComponentInChildren<Constructor>();
            // Done() is called directly so the puzzle ends without any pieces being dragged.
            puzzle.Done();
            EngineHost.RunFor(2.5f);
            Game.Click(puzzle.GetComponentInChildren<ConstructorResultWnd>(), "NextButton");
            EngineHost.Step();
            // The level after Next differs from both of the two levels shown before it.
            Assert.DoesNotContain(Shown(loader), new[] { first, second });
            // One completed puzzle is counted for the Constructor minigame.
            Assert.Equal(1, BearsConfig.GetCompleteMinigame(MiniGame.Constructor));
        }

        [Fact]
        public void SelectionWindowOffersLockedItemsAndShowsOpenOnes()
        {
            Game.Start();
            var loader = Enter();
            var button = loader.transform.Find("SelectButton");
            // The select button sits at local position (450, -320, 0).
            Assert.Equal(new Vector3(450, -320, 0), button.localPosition);
            Game.Click(button.gameObject);
            EngineHost.RunFor(0.5f);
            var panel = loader.SelectShapeWnd.transform.Find("Panel");
            // An open selection window has its panel at local zero, and after a choice it moves
            // away.
            Assert.Equal(Vector3.zero, panel.localPosition);

            var grid = panel.GetComponentInChildren<UIGrid>().transform;
            var ship = grid.Find("ConstructorShip").gameObject;
            Assert.True(ship.transform.Find("Locked").gameObject.activeSelf);
            Assert.False(ship.transform.Find("Opened").gameObject.activeSelf);
            Game.Click(ship);
            // Clicking the locked ship opens the purchase popup.
            Assert.IsType<PurchasePopup>(Game.Resolve<UIController>().CurrentPopup);

            // Picks whichever of the car and the plane is not showing.
            var other = new[] { "ConstructorCar", "ConstructorPlane" }.First(n => n != Shown(loader));
            Game.Click(grid.Find(other).gameObject);
            EngineHost.Step();
            // One click and one frame do not yet switch the level.
            Assert.NotEqual(other, Shown(loader));
            EngineHost.RunFor(0.3f);
            // A second click on the same item 0.3 s later, followed by 0.5 s, switches the level
            // and slides the panel away.
            Game.Click(grid.Find(other).gameObject);
            EngineHost.RunFor(0.5f);
            Assert.Equal(other, Shown(loader));
            Assert.NotEqual(Vector3.zero, panel.localPosition);
        }

        [Fact]
        public void ASingleConfiguredItemIsAlwaysChosen()
        {
            Game.Start();
            // The config CSV uses semicolons and has a header and one row, so the ship is the only
            // item that can be chosen.
            EngineHost.RegisterAsset("Config/Generated/Constructor.csv",
                new TextAsset("Sprite;Prefab;Shadow\nConstructor_Ship;Minigames/Constructor/ConstructorShip;Constructor_Ship_Shadow"));
            var loader = Enter();
            Assert.Equal("ConstructorShip", Shown(loader));
            // Asking for a random level again still gives the ship, even though it was the last
            // one shown.
            loader.ShowRandomMinigame();
            EngineHost.Step();
            Assert.Equal("ConstructorShip", Shown(loader));
        }

        private static LevelLoader Enter()
        {
            Game.Click(GameObject.Find("Constructor").transform, "Button");
            Game.Click(Game.FindObject<EnterMiniGamePopup>(), "PlayButton");
            EngineHost.RunFor(3f);
            return Game.FindObject<ConstructorLevelLoader>();
        }

        private static string Shown(LevelLoader loader)
        {
            return loader.GetComponentInChildren<Constructor>().name.Replace("(Clone)", "");
        }
    }
}
