/*
 * Gates opening a web market page behind a parental check: ShowMarket only raises
 * NeedParentalControl, and a listener must call OnParentalControlPassed for the page to open.
 * Awake adds Manifest and UniWebViewController components to its own scene-persistent object and
 * starts the manifest's Init coroutine.
 */
using System;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Market
{
    public class MarketController : SceneObject
    {
        private Manifest _manifest;
        private UniWebViewController _uniWebViewController;

        /// <summary>
        /// With no subscriber, ShowMarket only logs and nothing opens.
        /// </summary>
        public event Action NeedParentalControl;

        public void OnParentalControlPassed()
        {
            Debug.LogError("[Market] parental control passed");
            TryToOpenMarket();
        }

        public bool IsReadyToShowMarket => _manifest.Inited;

        public void ShowMarket()
        {
            ShowParentControl();
        }

        private void TryToOpenMarket()
        {
            // A pass arriving before Inited is dropped, not queued; the whole check must run
            // again.
            if (!IsReadyToShowMarket)
            {
                Debug.LogError("[Market] is not ready");
                return;
            }

            _uniWebViewController.Show(_manifest.MarketURL);
        }

        private void ShowParentControl()
        {
            Debug.LogError("[Market] showing parental control");
            NeedParentalControl?.Invoke();
        }

        public override void Awake()
        {
            DontDestroyOnLoad(gameObject);
            _manifest = gameObject.AddComponent<Manifest>();
            _uniWebViewController = gameObject.AddComponent<UniWebViewController>();
            StartCoroutine(_manifest.Init());
            base.Awake();
        }
    }
}
