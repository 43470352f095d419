/*
 * Drives the Catch minigame, in which moles rise from holes and are tapped. A tapped mole scores,
 * and an escaped one costs a heart. Each test enters the scene through EnterCatch, which also
 * collects every error and exception logged, and each test ends by asserting that none were
 * logged. Moles are found by stepping frames in NextMole. Their hide animations are forced through
 * Hide, because the tests play the animator states themselves.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DRARITEC.Bears;
using DRARITEC.UI;
using UnityEngine;
using Xunit;

namespace Bears.Tests
{
    public class CatchTests
    {
        [Fact]
        public void TappedMolesScoreAndThreeEscapesEndTheGameWithTheScore()
        {
            var errors = EnterCatch();
            var game = Game.FindObject<CatchMinigame>();
            var ui = game.GetComponent<CatchUi>();
            Assert.Equal(3, ui.Hp.Value);

            for (int i = 0; i < 2; i++)
            {
                var mole = NextMole();
                Game.Tap(Screen(mole));
                // Playing "idle" ends the caught mole so that the next NextMole call waits for a
                // fresh one.
                Hide(mole, "idle");
            }
            Assert.Equal(2, game.GetComponentInChildren<Catch>().Score);
            Assert.Equal(2, ui.Score.Value);

            EngineHost.RunFor(2f);
            // After two seconds of play the back button is on screen. It must vanish once the game
            // is done.
            Assert.NotNull(GameObject.Find("BackButton"));
            for (int i = 0; i < 3; i++)
            {
                // A miss plays "miss" and then "idle". Three misses take the three hearts down to
                // 0.
                Hide(NextMole(), "miss", "idle");
            }
            Assert.Equal(0, ui.Hp.Value);
            Assert.Contains("HeartLose", MasterAudio.Played);
            Assert.True(game.IsDone);
            Assert.Null(GameObject.Find("BackButton"));
            // The score popup is checked only after 2.1 s, so the result window appears with a
            // delay after the game ends.
            EngineHost.RunFor(2.1f);
            Assert.Equal("2", game.GetComponentInChildren<ScorePopup>().GetComponentInChildren<UILabel>().text);
            var hits = Game.Find<GoogleAnalyticsV3>("GAv3_Bears").Hits;
            Assert.Contains(hits, h => h.Action == "CatchMinigameComplete" && h.Label.EndsWith("Score=2"));
            Assert.Empty(errors);
        }

        [Fact]
        public void ACatchScoresOnceRunsOnlyItsHolesActionsAndTheCountTurnsToALabel()
        {
            var errors = EnterCatch();
            var score = Game.FindObject<CatchUi>().Score;
            for (int i = 1; i <= 4; i++)
            {
                var mole = NextMole();
                Game.Tap(Screen(mole));
                if (i == 1)
                {
                    // The second tap on the same mole must not score again, and only that mole's
                    // hole may run its TweenScale.
                    Game.Tap(Screen(mole));
                    Assert.Equal(1, score.Value);
                    Assert.All(Object.FindObjectsOfType<Hole>(), h => Assert.Equal(h == mole.Hole, h.GetComponentInChildren<TweenScale>().enabled));
                }
                Hide(mole, "idle");
                // The score shows "Icon(Clone)" sprites at first: i − 1 of them after catch i, so
                // 2 after the third. At the fourth catch they give way to a text label reading
                // "4".
                Assert.Equal(i < 4 ? i - 1 : 0, score.GetComponentsInChildren<UISprite>().Count(s => s.name == "Icon(Clone)"));
            }
            Assert.Equal("4", score.GetComponentInChildren<UILabel>().text);

            // Four lives, a label too, go down to three on an escape.
            var hp = Game.FindObject<CatchUi>().Hp;
            // With more lives than the icon row shows, the hearts are drawn as a label, so one
            // escape from 4 must print "3".
            hp.Value = 4;
            Hide(NextMole(), "miss", "idle");
            Assert.Equal("3", hp.GetComponentInChildren<UILabel>().text);
            Assert.Empty(errors);
        }

        [Fact]
        public void NextAfterTwoLevelsShowsAThirdOtherThanTheOneBefore()
        {
            var errors = EnterCatch();
            var shown = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                var game = Game.FindObject<CatchMinigame>();
                shown.Add(game.name);
                game.Done();
                EngineHost.RunFor(2.1f);
                // Each pass ends the current level and, after the result delay, presses Next to
                // load another.
                Game.Click(game.GetComponentInChildren<ResultWnd>(), "NextButton");
            }
            // Neither of two levels in a row may repeat, checked here on the last three shown.
            Assert.NotEqual(shown[2], Game.FindObject<CatchMinigame>().name);
            Assert.NotEqual(shown[1], shown[2]);
            Assert.Empty(errors);
        }

        private static List<string> EnterCatch()
        {
            Game.Start();
            var errors = new List<string>();
            // This handler is added to a static event and is never removed, so it keeps collecting
            // for the rest of the process.
            Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m); };
            EngineHost.LoadScene("Catch");
            EngineHost.Step();
            return errors;
        }

        private static MoleObject NextMole()
        {
            MoleObject mole = null;
            // Steps up to 100 frames until a mole is visible and its collider can take a tap. It
            // returns null if none shows in that time.
            for (int i = 0; i < 100 && (mole = Object.FindObjectsOfType<MoleObject>().FirstOrDefault(m => m.IsVisible && m.GetComponent<Collider2D>().enabled)) == null; i++)
            {
                EngineHost.Step();
            }
            return mole;
        }

        private static Vector2 Screen(Component c)
        {
            // The mole's world position is turned into a screen point for Game.Tap, which takes
            // screen coordinates.
            return Camera.main.WorldToScreenPoint(c.transform.position);
        }

        /// <summary>Plays the states the engine's state graph would go through.</summary>
        private static void Hide(MoleObject mole, params string[] states)
        {
            foreach (var state in states)
            {
                mole.GetComponent<Animator>().Play(state);
            }
            // One frame after the last state lets the minigame react to the mole's end state.
            EngineHost.Step();
        }
    }
}
