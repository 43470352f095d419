/*
 * Checks the promo banner, which must stay away on the first run and appear after Game.Restart.
 * While it is shown the map is disabled. Clicking its picture asks a parental gate, and only a
 * right answer opens the store page. The banner analytics hits are read back from the GAv3_Bears
 * tracker.
 */
using System.Linq;
using DRARITEC.Crafties.Banner;
using DRARITEC.UI;
using UnityEngine;
using Xunit;

namespace Bears.Tests
{
    public class BannerTests
    {
        [Fact]
        public void SecondRunShowsTheBannerAndTheGateOpensItsPage()
        {
            Game.Start();
            Game.Restart();
            var view = Game.FindObject<NGUIBannerView>();
            var ui = Game.Resolve<UIController>();
            Assert.True(ui.IsMapDisabled);
            Assert.Same(Game.FindObject<UIRoot>().transform, view.transform.parent);
            // The "Texture" child must sit at half scale on every axis, and Single fails if the
            // view holds no such child or several.
            Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), view.GetComponentsInChildren<UITexture>().Single(t => t.name == "Texture").transform.localScale);

            Game.Click(view, "Texture");
            Game.AnswerGate(true);
            Assert.Equal(new[] { "https://promo.example/page" }, EngineHost.OpenedUrls);
            Assert.Equal(new[] { "BannerShown", "BannerClicked", "StoreOpened" }, BannerHits());

            Game.Click(view, "CloseButton");
            Assert.False(ui.IsMapDisabled);
            // Closing enables the map at once, but the view is expected to be gone only after two
            // seconds.
            EngineHost.RunFor(2f);
            Assert.Null(Game.FindObject<NGUIBannerView>());
        }

        [Fact]
        public void FirstRunWrongAnswerAndNoInternetOpenNothing()
        {
            Game.Start();
            Assert.Null(Game.FindObject<NGUIBannerView>());
            Assert.Empty(BannerHits());

            Game.Restart();
            Game.Click(Game.FindObject<NGUIBannerView>(), "Texture");
            // A wrong answer must close the gate popup and open no URL, and the analytics must
            // stop at "BannerClicked".
            Game.AnswerGate(false);
            Assert.Null(Game.FindObject<ParentControlPopup>());
            Assert.Empty(EngineHost.OpenedUrls);
            Assert.Equal(new[] { "BannerShown", "BannerClicked" }, BannerHits());

            EngineHost.InternetReachability = NetworkReachability.NotReachable;
            // With no network the banner is skipped and the map stays enabled, and a message popup
            // shows the two labels in this order.
            Game.Restart();
            Assert.Null(Game.FindObject<NGUIBannerView>());
            Assert.False(Game.Resolve<UIController>().IsMapDisabled);
            var message = Game.FindObject<MessagePopup>().GetComponentsInChildren<UILabel>().Select(l => l.text);
            Assert.Equal(new[] { "No Internet", "Please check your Internet connection and try again." }, message);
        }

        private static string[] BannerHits()
        {
            // Keeps only the actions of hits in the "Banners" category, in the order they were
            // sent.
            return Game.Find<GoogleAnalyticsV3>("GAv3_Bears").Hits.Where(h => h.Category == "Banners").Select(h => h.Action).ToArray();
        }
    }
}
