/*
 * Sends the player from a map object to the scene named by SceneName. GotoScene does nothing while
 * the map is disabled; otherwise it asks the optional CheckEnterToMiniGame and waits for its
 * answer, or runs the scene at once. RunScene clears the hero's animation event, saves the game
 * state, raises the static SceneChanging event and then asks the UI controller to load the scene
 * with the playlist.
 */
using System;
using System.Collections;
using DRARITEC.Audio;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityDI;
using DRARITEC.Bears.InApp;
using DRARITEC.UI;

namespace DRARITEC.Bears
{
    public class GoToScene : SceneObject
    {

        public string SceneName;
        public static event Action SceneChanging;

        public Playlist Playlist { get; set; }

        [SerializeField]
        private CheckEnterToMiniGame _checkEnterToMiniGame;

        [Dependency]
        public UIController UiController { get; set; }

        [Dependency]
        public InAppPurchaseManager InAppManager { private get; set; }

        [Dependency]
        public PromocodesContentProvider PromocodesContentProvider { private get; set; }

        [Dependency]
        public SceneController SceneController { get; set; }

        public CheckEnterToMiniGame CheckEnterToMiniGame
        {
            get { return _checkEnterToMiniGame; }
        }

        public bool CanGotoScene
        {
            get
            {
                // Promocode unlocks win first; otherwise purchase state decides, and IsPurchased
                // counts a scene with no in-app row as purchased.
                if ((_checkEnterToMiniGame != null && PromocodesContentProvider.IsAlreadyUnlockedByPromocode(_checkEnterToMiniGame.EntryName)) || PromocodesContentProvider.IsAllContentUnlockedByPromocodes())
                {
                    return true;
                }


                return InAppManager.IsPurchased(SceneName);
            }
        }

        public void OnSceneChanging()
        {
            // Copying to a local keeps the null check and the call on the same delegate.
            Action handler = SceneChanging;
            if (handler != null) handler.Invoke();
        }

        public void GotoScene()
        {
            if (UiController.IsMapDisabled)
            {
                return;
            }

            if (_checkEnterToMiniGame != null)
            {
                _checkEnterToMiniGame.OnEnter += OnEnter;
                _checkEnterToMiniGame.CheckEnter(SceneName);
            }
            else
            {
                RunScene();
            }

        }

        private void OnEnter(bool play)
        {
            // Unsubscribes before acting, so the handler runs once per GotoScene call even if the
            // checker raises again.
            _checkEnterToMiniGame.OnEnter -= OnEnter;
            if (play)
            {
                RunScene();
            }
        }

        private void RunScene()
        {
            EndlessLandscape.Instance.ActiveHero.CurrentAnimationEvent = null;
            // The state is saved before SceneChanging subscribers run and before the UI starts the
            // scene change.
            SceneController.SaveGameState();
            OnSceneChanging();
            UiController.GotoScene(SceneName, Playlist);
        }



        /// <summary>
        /// Navigates after one second, without the save or the event that RunScene adds.
        /// </summary>
        IEnumerator GoToSceneCoroutine()
        {
            yield return new WaitForSeconds(1);
            UiController.GotoScene(SceneName, Playlist);
        }
    }
}
