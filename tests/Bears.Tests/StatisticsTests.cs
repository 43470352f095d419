/*
 * Checks the analytics hits the game records. Text joins type, category, action and label with
 * single spaces, so empty parts leave double spaces, as in "session  start ".
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC;
using DRARITEC.Crafties.Banner;
using DRARITEC.UI;
using UnityEngine;
using Xunit;

namespace Bears.Tests
{
    public class StatisticsTests
    {
        [Fact]
        public void FirstStartSendsRegistrationLoginAndTheMapAndAButtonSendsItsPush()
        {
            Game.Start();
            Game.Click(GameObject.Find("Eraser").GetComponentsInChildren<UIButton>().First().gameObject);
            Game.Click(Game.Find<UIController>("UIController").CurrentPopup, "PlayButton");

            var hits = Hits();
            // Only the first four hits are fixed in order. The Play button push is the latest hit,
            // and its label names the button.
            Assert.Equal(new[] { "session  start ", "event User Registration ", "event User Login ", "screenview   Map" }, hits.Take(4).Select(Text));
            Assert.Equal("event UI ButtonPush Button=PlayButton", Text(hits.Last()));
        }

        [Fact]
        public void ASecondStartSendsNoRegistrationAndAPurchaseHitCarriesItsStartTime()
        {
            Game.Start();
            Game.Restart();
            Assert.DoesNotContain(Hits(), h => h.Action == "Registration");
            Assert.Contains(Hits(), h => h.Action == "Login");
            // The banner view present after the restart is closed before the map entry is tapped.
            Game.Click(Game.FindObject<NGUIBannerView>(), "CloseButton");
            EngineHost.RunFor(1f);

            AppStore.MarkPaid("com.fenbemex.bebebearsfree.allminigame");
            var ui = Game.Find<UIController>("UIController");
            Game.Click(GameObject.Find("Catch").GetComponentsInChildren<UIButton>().First().gameObject);
            // The timestamp is taken just before Buy, and the hit's value must fall within one
            // second of it. The value therefore carries when the purchase started.
            var started = System.DateTime.Now.ToUnixTimestamp();
            Game.Click(ui.CurrentPopup, "BuyButton");
            EngineHost.RunFor(1f);
            Game.AnswerGate(true);

            var purchase = Hits().Single(h => h.Action == "Purchase");
            Assert.Equal("event InApp Purchase com.fenbemex.bebebearsfree.allminigame", Text(purchase));
            Assert.InRange(purchase.Value, started, started + 1);
        }

        private static List<GoogleAnalyticsV3.Hit> Hits()
        {
            return Game.Find<GoogleAnalyticsV3>("GAv3_Bears").Hits;
        }

        private static string Text(GoogleAnalyticsV3.Hit hit)
        {
            return string.Join(" ", hit.Type, hit.Category, hit.Action, hit.Label);
        }
    }
}
