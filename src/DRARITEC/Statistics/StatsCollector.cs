/*
 * Turns game actions into calls on an injected statistics sender. Most public methods build an
 * event name, a Category and a small key/value dictionary and pass them to IStatSender.SendEvent;
 * scene starts and successful purchases use their own sender calls. Init starts the sender, so it
 * comes before the other calls. The only state is the start time of the latest purchase, kept from
 * StartPurchase until SuccessPurchase.
 */
using System;
using System.Collections.Generic;
using DRARITEC.Bears;
using DRARITEC.IAP;

namespace DRARITEC.Statistics
{
    /// <summary>
    /// Turns what the player does into statistics events for the injected IStatSender.
    /// </summary>
    public class StatsCollector
    {
        /// <summary>
        /// Set only by StartPurchase; a second StartPurchase before SuccessPurchase overwrites it,
        /// so only one purchase at a time is timed.
        /// </summary>
        private DateTime _purchaseStartTime;

        /// <summary>
        /// Injected under the name "GoogleAnalytics"; every method calls it without a null check.
        /// </summary>
        [Dependency("GoogleAnalytics")]
        public IStatSender StatSender { get; set; }

        /// <summary>
        /// Starts the sender; registration is sent on the first run only, login on every run.
        /// </summary>
        public void Init()
        {
            // The sender is started before anything is sent through it.
            StatSender.Init();

            if (GameMain.FirstRun)
            {
                // Sent ahead of the login, so a first run records registration and then login.
                StatSender.SendRegistration();
            }

            StatSender.SendLogin();
        }

        public void SceneStart(string sceneName)
        {
            StatSender.SceneStart(sceneName);
        }

        public void ButtonPush(string buttonName)
        {
            StatSender.SendEvent("ButtonPush", Category.UI, new Dictionary<string, object> { { "Button", buttonName } });
        }

        public void MinigameStarted(string minigameName)
        {
            StatSender.SendEvent("MinigameStarted", Category.Minigames, new Dictionary<string, object> { { "Minigame", minigameName } });
        }

        public void MinigameSuccessfullyComplete(string minigameName)
        {
            StatSender.SendEvent("MinigameSuccessfullyComplete", Category.Minigames, new Dictionary<string, object> { { "Minigame", minigameName } });
        }

        public void CatchMinigameComplete(string minigameName, int score)
        {
            // Both entries go into one event; with GaStatSender the label becomes for example
            // Minigame=Catch;Score=12.
            StatSender.SendEvent("CatchMinigameComplete", Category.Minigames, new Dictionary<string, object> { { "Minigame", minigameName }, { "Score", score } });
        }

        public void CharacterGagActivated(string heroName, string gagName)
        {
            StatSender.SendEvent("CharacterGagActivated", Category.Map, new Dictionary<string, object> { { "Character", heroName }, { "Gag", gagName } });
        }

        public void SavePhoto(string minigameName)
        {
            StatSender.SendEvent("SavePhoto", Category.Minigames, new Dictionary<string, object> { { "Minigame", minigameName } });
        }

        public void BannerShown(string bannerId, int shownUnixTime)
        {
            // The shown time travels with the show, click and store-open events so the three can
            // be matched to one banner showing.
            StatSender.SendEvent("BannerShown", Category.Banners, new Dictionary<string, object> { { "Banner", bannerId }, { "ShownTime", shownUnixTime } });
        }

        public void BannerClicked(string bannerId, int shownUnixTime)
        {
            StatSender.SendEvent("BannerClicked", Category.Banners, new Dictionary<string, object> { { "Banner", bannerId }, { "ShownTime", shownUnixTime } });
        }

        public void StoreOpened(string bannerId, int shownUnixTime)
        {
            StatSender.SendEvent("StoreOpened", Category.Banners, new Dictionary<string, object> { { "Banner", bannerId }, { "ShownTime", shownUnixTime } });
        }

        /// <summary>
        /// Its time is the start time a later SuccessPurchase is sent with.
        /// </summary>
        public void StartPurchase(IProduct product)
        {
            // Local clock time, handed unchanged to SendPurchase when the purchase succeeds.
            _purchaseStartTime = DateTime.Now;
            StatSender.SendEvent("StartPurchase", Category.InApp, new Dictionary<string, object> { { "Product", product.Id } });
        }

        public void SuccessPurchase(IProduct product)
        {
            // Uses the time stored by the latest StartPurchase; if none ran, it is DateTime's
            // default value.
            StatSender.SendPurchase(product, _purchaseStartTime);
        }

        public void DenyPurchase(IProduct product)
        {
            // A denied purchase only sends an event; the stored start time is left as it is.
            StatSender.SendEvent("DenyPurchase", Category.InApp, new Dictionary<string, object> { { "Product", product.Id } });
        }
    }
}
