// Stand-in for the QuaroLor ad service's entry point (QuaroLorMain): shows a banner, guards its page behind a parental gate.
using System;
using UnityEngine;

namespace QuaroLor
{
    public class QuaroLorMain : MonoBehaviour
    {
        [SerializeField]
        private GameObject _bannerViewPrefab;
        [SerializeField]
        private string _bannerId = "banner";
        [SerializeField]
        private string _promotedPageUrl;

        private IBannerView _bannerView;
        private IParentalControl _parentalControl;

        public static QuaroLorMain Instance { get; private set; }

        public event Action<string> BannerShown;
        public event Action InternetNotReachable;
        public event Action PageOpened;
        public event Action BannerClosed;

        /// <summary>
        /// The game's parental gate: a banner click asks it, and its AgeConfirmed opens the promoted page.
        /// </summary>
        public IParentalControl ParentalControl
        {
            get { return _parentalControl; }
            set
            {
                if (_parentalControl != null)
                {
                    _parentalControl.AgeConfirmed -= OnAgeConfirmed;
                }
                _parentalControl = value;
                if (_parentalControl != null)
                {
                    _parentalControl.AgeConfirmed += OnAgeConfirmed;
                }
            }
        }

        private void Awake()
        {
            Instance = this;
        }

        public void ShowBannerIfPossible()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                var h = InternetNotReachable;
                if (h != null) h();
                return;
            }

            GameObject view = Instantiate(_bannerViewPrefab);
            _bannerView = view.GetComponent<IBannerView>();
            _bannerView.BannerClicked += OnBannerClicked;
            _bannerView.CloseClicked += OnCloseClicked;
            // The ad's picture is not downloaded: a blank placeholder stands in for it.
            _bannerView.Show(new Texture2D(512, 256));

            var shown = BannerShown;
            if (shown != null) shown(_bannerId);
        }

        private void OnBannerClicked()
        {
            _parentalControl.ShowParentalControl();
        }

        private void OnAgeConfirmed()
        {
            Application.OpenURL(_promotedPageUrl);
            var h = PageOpened;
            if (h != null) h();
        }

        private void OnCloseClicked()
        {
            _bannerView.BannerClicked -= OnBannerClicked;
            _bannerView.CloseClicked -= OnCloseClicked;
            _bannerView.Hide();
            _bannerView = null;

            var h = BannerClosed;
            if (h != null) h();
        }
    }
}
