/*
 * Bridges the QuaroLor banner service to the game. Init hooks its banner-shown, banner-closed,
 * page-opened and no-internet events and installs this object as its parental-control handler. A
 * shown banner records its id and Unix show time, disables the map and reports statistics; closing
 * the banner re-enables the map. A parental-control request opens a popup and logs the click, and
 * only a passed check raises AgeConfirmed. UiController and StatsCollector come from injection and
 * must be set before any of these events fire.
 */
using System;
using DRARITEC;
using UnityDI;
using QuaroLor;
using DRARITEC.UI;
using DRARITEC.Statistics;
using UnityEngine;

namespace DRARITEC.Bears.Banner
{
    public class QuaroLorWrapper : IParentalControl
    {
        private string _bannerId;
        private int _bannerShowTime;

        /// <summary>
        /// This is the private backing event, so only this class raises it; the explicit interface
        /// event below just forwards add and remove to it.
        /// </summary>
        private event Action AgeConfirmed;

        event Action IParentalControl.AgeConfirmed
        {
            add { AgeConfirmed += value; }
            remove { AgeConfirmed -= value; }
        }

        [Dependency]
        public UIController UiController { private get; set; }

        [Dependency]
        public StatsCollector StatsCollector { private get; set; }

        public bool BannerVisible { get; private set; }
        public bool Inited { get; private set; }

        /// <summary>
        /// Reads QuaroLorMain.Instance without the null check that CanShowBanner makes, so the
        /// service must exist when this is called.
        /// </summary>
        public void Init()
        {
            QuaroLorMain.Instance.BannerShown += OnBannerShown;
            QuaroLorMain.Instance.InternetNotReachable += OnInternetNotReachable;
            QuaroLorMain.Instance.PageOpened += OnPageOpened;
            QuaroLorMain.Instance.BannerClosed += OnBannerClosed;
            QuaroLorMain.Instance.ParentalControl = this;

            Inited = true;
        }

        public void ShowBannerIfPossible()
        {
            if (CanShowBanner())
            {
                QuaroLorMain.Instance.ShowBannerIfPossible();
            }
        }

        void IParentalControl.ShowParentalControl()
        {
            Debug.Log("[Banner] Parental control activated");
            ParentControlPopup parentControlPopup = UiController.ShowParentalControlPopup();
            parentControlPopup.Done += ParentControlPopupDone;

            StatsCollector.BannerClicked(_bannerId, _bannerShowTime);
        }

        private void ParentControlPopupDone(ParentControlPopup sender, bool checkSuccess)
        {
            // Unsubscribing first means each popup reports only once; the next parental-control
            // request subscribes afresh.
            sender.Done -= ParentControlPopupDone;
            UiController.HideCurrentPopup();

            if (!checkSuccess)
            {
                Debug.Log("[Banner] Age was not confirmed");
                return;
            }

            // Copying to a local means the null check and the call see the same handler list, even
            // if a subscriber detaches between them.
            Action ageConfirmed = AgeConfirmed;
            if (ageConfirmed != null)
            {
                ageConfirmed();
            }
        }

        private void OnBannerShown(string bannerId)
        {
            _bannerId = bannerId;
            Debug.Log("[Banner] Banner shown: " + _bannerId);

            BannerVisible = true;
            UiController.DisableMap();

            // This show time is passed, together with the banner id, to every later statistic for
            // the same banner (click, store opened).
            _bannerShowTime = DateTime.Now.ToUnixTimestamp();
            StatsCollector.BannerShown(_bannerId, _bannerShowTime);
        }

        private void OnBannerClosed()
        {
            BannerVisible = false;
            UiController.EnableMap();
        }

        private void OnInternetNotReachable()
        {
            UiController.ShowMessage(Localization.Get("MESSAGE_TITLE_NO_INTERNET"), Localization.Get("MESSAGE_NO_INTERNET"), MessagePopup.MessagePopupButtonEnum.CloseButton);
        }

        private void OnPageOpened()
        {
            StatsCollector.StoreOpened(_bannerId, _bannerShowTime);
        }

        /// <summary>
        /// Blocks the banner when QuaroLor has no instance yet, or on the game's first run.
        /// </summary>
        private static bool CanShowBanner()
        {
            if (QuaroLorMain.Instance == null)
            {
                Debug.LogWarning("[Banner] QuaroLor was not initialized");
                return false;
            }

            if (GameMain.FirstRun)
            {
                Debug.Log("[Banner] Skip banner first time");
                return false;
            }

            return true;
        }
    }
}
