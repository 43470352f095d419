/*
 * Plays the Eraser minigame with touches in simulated time. The dust is a 3 x 3 grid, and
 * eraser.Grid holds true for each cell still covered. Wiping enough cells finishes the game, moves
 * and animates the hero, deactivates the minigame and shows a result window. EnterEraser enters
 * through the map popup, and Drag lays a touch path but leaves the finger down, so callers lift it
 * themselves.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Bears;
using DRARITEC.Bears.Config;
using DRARITEC.State;
using DRARITEC.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Bears.Tests
{
    public class EraserTests
    {
        // The 600 px dust sits at the screen's centre; a touch is clamped half an eraser inside it,
        // so these points reach the 3 x 3 cells.
        private static readonly Vector2[] Cells =
            (from x in new[] { 200f, 512f, 800f } from y in new[] { 100f, 384f, 700f } select new Vector2(x, y)).ToArray();

        [Fact]
        public void FingerWipesTheDustUntilDoneAndTheResultShowsTheHero()
        {
            Game.Start();
            var eraser = EnterEraser();
            Assert.Equal("Eraser", SceneManager.GetActiveScene().name);
            var hero = eraser.Character;
            Assert.Equal("KeshaEraser", hero.name);
            Assert.True(hero.activeSelf);

            // 7 of 9 cells wiped: more than (1 - 0.8) of the dust is left.
            Drag(Cells.Take(7));
            // After seven wiped cells, two Grid entries are still true.
            Assert.Equal(2, eraser.Grid.Count(c => c));
            Assert.False(eraser.IsDone);
            // While the finger is still wiping, the hero is not idle and his particle system
            // plays.
            Assert.False(hero.GetComponentInChildren<Animator>().GetBool("IsIdle"));
            Assert.True(hero.GetComponentInChildren<ParticleSystem>().isPlaying);

            // The eighth cell leaves 1 of 9, about 0.11, which is under the 0.2 limit, so the game
            // is done in that frame.
            EngineHost.TouchMove(Cells[8]);
            EngineHost.Step();
            Assert.True(eraser.IsDone);
            // One EraserSprite clone exists for each of the eight wiped cells.
            Assert.Equal(8, eraser.GetComponentsInChildren<UISprite>().Count(s => s.name == "EraserSprite(Clone)"));
            Assert.True(hero.transform.position.x > 0 && hero.transform.position.y > 0);
            Assert.False(hero.GetComponentInChildren<ParticleSystem>().isPlaying);
            // Finishing marks this eraser minigame as no longer active in BearsConfig.
            Assert.False(BearsConfig.IsActivedMiniGame(eraser._miniGame));

            EngineHost.TouchUp();
            EngineHost.RunFor(2.5f);
            Assert.True(hero.GetComponentInChildren<Animator>().GetBool("IsIdle"));
            // After the finger lifts and 2.5 s pass, the hero idles and the Dust sprite has faded
            // almost fully.
            Assert.True(eraser.GetComponentsInChildren<UISprite>().Single(s => s.name == "Dust").alpha < 0.01f);
            var sprite = eraser.GetComponentsInChildren<UISprite>().Single(s => s.name == "Hero");
            Assert.Equal("CHA_Kesha_Eraser_Complete", sprite.spriteName);
            // The atlas depends on which eraser variant was entered, autumn or snow.
            Assert.Equal(eraser._miniGame == MiniGame.EraserAutumn ? "AutumnAtlas" : "SnowAtlas", sprite.atlas.name);

            Game.Click(eraser.GetComponentInChildren<EraserResultWnd>(), "MapButton");
            EngineHost.RunFor(1f);
            Assert.Equal("Map", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AStrokeThroughTheMiddleOfAThirdWipesThatThirdsCellAlone()
        {
            Game.Start();
            var eraser = EnterEraser();
            // Top-right first: cell i is column i / 3 from the left, row i % 3 from the bottom. The
            // eighth cell wiped finishes the game.
            for (int i = 8; i >= 1; i--)
            {
                // Cell 8 is column 2, row 2, so its middle is (312 + 400, 184 + 400), which is
                // (712, 584).
                var middle = new Vector2(312 + 200 * (i / 3), 184 + 200 * (i % 3));
                // The seven points run from 30 px left of the middle to 30 px right of it along
                // one row.
                Drag(Enumerable.Range(-3, 7).Select(d => middle + new Vector2(10 * d, 0)));
                EngineHost.TouchUp();
                EngineHost.Step();
                // Wiping from the top index down leaves exactly the cells with a lower index
                // covered.
                Assert.Equal(Enumerable.Range(0, 9).Select(c => c < i), eraser.Grid);
            }
        }

        [Fact]
        public void SavedFoxWipesWithFoxsDelayRowAndSprite()
        {
            Game.Start();
            // The map loads the saved hero.
            Game.Resolve<IStateSerializer>().Save(new GameState { ActiveHero = HeroTypes.Fox });
            EngineHost.LoadScene("Map");
            EngineHost.RunFor(1);
            var eraser = EnterEraser();
            Assert.Equal("FoxEraser", eraser.Character.name);
            var animator = eraser.Character.GetComponentInChildren<Animator>();

            // Fox's row gives 0.4 s between the finger's release and idling (Kesha's 0.2 s).
            Drag(Cells.Take(1));
            EngineHost.TouchUp();
            EngineHost.RunFor(0.3f);
            Assert.False(animator.GetBool("IsIdle"));
            // Half a second in total after the release, Fox is idling.
            EngineHost.RunFor(0.2f);
            Assert.True(animator.GetBool("IsIdle"));

            // All nine cells are wiped without lifting the finger, and the 2.5 s that follow show
            // the result.
            Drag(Cells);
            EngineHost.RunFor(2.5f);
            Assert.Equal("CHA_Fox_Eraser_Complete", eraser.GetComponentsInChildren<UISprite>().Single(s => s.name == "Hero").spriteName);
        }

        private static Eraser EnterEraser()
        {
            // Waits 3 s after Play for the Eraser scene to load and start.
            Game.Click(Game.Find<MinigameEnterPoint>("Eraser"), "Button");
            Game.Click(Game.FindObject<EnterMiniGamePopup>(), "PlayButton");
            EngineHost.RunFor(3);
            return Game.FindObject<Eraser>();
        }

        private static void Drag(IEnumerable<Vector2> points)
        {
            // The first point is the touch down, and each further point is a move followed by one
            // frame.
            EngineHost.TouchDown(points.First());
            EngineHost.Step();
            foreach (var point in points.Skip(1))
            {
                EngineHost.TouchMove(point);
                EngineHost.Step();
            }
        }
    }
}
