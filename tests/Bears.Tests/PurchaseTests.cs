/*
 * Follows the purchase popup for the locked Catch entry through the parental gate, the store and
 * the result message. StartAndListen boots the game and records every OnPurchaseSuccess call. A
 * null array there marks a failed or cancelled purchase, and an array lists the unlocked names.
 * MessageTexts returns null when no message popup is open, otherwise its labels in child order,
 * and Hits reads the recorded analytics events. AppStore.MarkPaid decides whether a store purchase
 * succeeds; without it, the purchase is denied.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Bears.InApp;
using DRARITEC.IAP;
using DRARITEC.UI;
using UnityEngine;
using Xunit;

namespace Bears.Tests
{
    public class PurchaseTests
    {
        [Fact]
        public void UnpaidPurchasePassesTheGateAndFails()
        {
            var results = new List<string[]>();
            var iap = StartAndListen(results);
            OpenCatchPurchase();
            Game.Click(Game.FindObject<PurchasePopup>(), "BuyButton");
            // The gate appears after a short transition, so a second of frames passes before it is
            // answered.
            EngineHost.RunFor(1f);
            Game.AnswerGate(true);
            EngineHost.RunFor(1f);

            Assert.Equal(new[] { "Error", "The purchase failed. Please try again later." }, MessageTexts());
            // One null result means the listener heard once about the failure, and Catch stays
            // locked.
            Assert.Equal(new string[][] { null }, results);
            Assert.Contains(Hits(), h => h.Action == "DenyPurchase");
            Assert.False(iap.IsPurchased("Catch"));
            // The fader behind popups must be hidden again once the failed purchase ends. Inactive
            // children are searched so that a hidden fader is still found.
            Assert.False(Game.Resolve<UIController>().GetComponentsInChildren<UISprite>(true).Single(s => s.name == "Fader").gameObject.activeSelf);
        }

        [Fact]
        public void WrongAnswerAndNoInternetCancel()
        {
            var results = new List<string[]>();
            StartAndListen(results);
            OpenCatchPurchase();
            Game.Click(Game.FindObject<PurchasePopup>(), "BuyButton");
            EngineHost.RunFor(1f);
            // A wrong answer cancels quietly: the gate closes, no message appears, one result is
            // reported, and the manager is free for the next attempt.
            Game.AnswerGate(false);
            Assert.Null(Game.FindObject<ParentControlPopup>());
            Assert.Null(MessageTexts());
            Assert.Single(results);
            Assert.False(IAPManager.Instance.PurchaseInProgress);

            // While offline, the Buy tap must stop before the gate and show the no-internet
            // message, adding a second null result.
            EngineHost.InternetReachability = NetworkReachability.NotReachable;
            OpenCatchPurchase();
            Game.Click(Game.FindObject<PurchasePopup>(), "BuyButton");
            EngineHost.RunFor(1f);
            Assert.Null(Game.FindObject<ParentControlPopup>());
            Assert.Equal(new[] { "No Internet", "Please check your Internet connection and try again." }, MessageTexts());
            Assert.Equal(new string[][] { null, null }, results);
            Assert.False(IAPManager.Instance.PurchaseInProgress);
        }

        [Fact]
        public void RestoreOwnsNothingAndOnlyAPaidProductUnlocksItsNames()
        {
            var results = new List<string[]>();
            var iap = StartAndListen(results);
            var restored = new List<bool>();
            iap.OnRestorePurchaseFinished += restored.Add;
            OpenCatchPurchase();
            Game.Click(Game.FindObject<PurchasePopup>(), "RestoreButton");
            // Restore reports true, but with nothing paid it unlocks nothing.
            Assert.Equal(new[] { true }, restored);
            Assert.False(iap.IsPurchased("Catch"));

            // Marking the bundle product paid makes the next buy succeed. Buy is tapped on the
            // popup that is still open from before.
            AppStore.MarkPaid("com.fenbemex.bebebearsfree.allminigame");
            Game.Click(Game.FindObject<PurchasePopup>(), "BuyButton");
            EngineHost.RunFor(1f);
            Game.AnswerGate(true);
            EngineHost.RunFor(1f);

            Assert.Contains("Catch", results.Single());
            // The bundle unlocks Catch and Plastic but not Wearing, so each product unlocks only
            // its own names.
            Assert.True(iap.IsPurchased("Catch") && iap.IsPurchased("Plastic"));
            Assert.False(iap.IsPurchased("Wearing"));
            Assert.Contains(Hits(), h => h.Action == "Purchase" && h.Label == "com.fenbemex.bebebearsfree.allminigame");
            // The map entry shows its unlocked state through a spawned Unlocked(Clone) child,
            // which must be active.
            var marker = GameObject.Find("Catch").GetComponentInChildren<DRARITEC.Bears.InappDependentActivatableObject>(true);
            Assert.True(marker.GetComponentsInChildren<Transform>(true).Single(t => t.name == "Unlocked(Clone)").gameObject.activeSelf);
        }

        [Fact]
        public void AfterAFailedStoreStartAndItsRetryABuyIsHandledOnce()
        {
            Game.Start();
            // Restarting offline leaves the store uninitialised. Connectivity returns before the
            // buy, and that first buy must fail with an error and no gate.
            EngineHost.InternetReachability = NetworkReachability.NotReachable;
            Game.Restart();
            var iap = Game.Resolve<InAppPurchaseManager>();
            var results = new List<string[]>();
            iap.OnPurchaseSuccess += results.Add;
            Assert.False(iap.Inited);
            EngineHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            OpenCatchPurchase();
            Game.Click(Game.FindObject<PurchasePopup>(), "BuyButton");
            EngineHost.RunFor(1f);
            Assert.Null(Game.FindObject<ParentControlPopup>());
            Assert.Equal(new[] { "Error", "The purchase failed. Please try again later." }, MessageTexts());
            Assert.Equal(new string[][] { null }, results);
            Game.Click(Game.FindObject<MessagePopup>(), "CloseButton");
            results.Clear();
            // Results were cleared, so only the second attempt is counted. Ten seconds of frames
            // give the store time to retry its start.
            EngineHost.RunFor(10f);
            Assert.True(iap.Inited);

            OpenCatchPurchase();
            Game.Click(Game.FindObject<PurchasePopup>(), "BuyButton");
            EngineHost.RunFor(1f);
            // Exactly one gate must open, so the retried start did not register the buy flow
            // twice. One failure message and one null result afterwards show the purchase was
            // handled once.
            Assert.Single(Object.FindObjectsOfType<ParentControlPopup>());
            Game.AnswerGate(true);
            EngineHost.RunFor(1f);
            Assert.Null(Game.FindObject<ParentControlPopup>());
            Assert.Single(Object.FindObjectsOfType<MessagePopup>(), m => m.GetComponentsInChildren<UILabel>().Any(l => l.text == "The purchase failed. Please try again later."));
            Assert.Equal(new string[][] { null }, results);
        }

        private static InAppPurchaseManager StartAndListen(List<string[]> results)
        {
            Game.Start();
            var iap = Game.Resolve<InAppPurchaseManager>();
            iap.OnPurchaseSuccess += results.Add;
            return iap;
        }

        /// <summary>A tap on the map's locked Catch entry opens its purchase popup.</summary>
        private static void OpenCatchPurchase()
        {
            // Clicks the child named Button under the map's Catch object.
            Game.Click(GameObject.Find("Catch").transform, "Button");
            Assert.NotNull(Game.FindObject<PurchasePopup>());
        }

        private static string[] MessageTexts()
        {
            var popup = Game.FindObject<MessagePopup>();
            return popup == null ? null : popup.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
        }

        private static List<GoogleAnalyticsV3.Hit> Hits()
        {
            return Game.Find<GoogleAnalyticsV3>("GAv3_Bears").Hits;
        }
    }
}
