/*
 * Popup asking whether to enter a minigame; each of its two buttons raises OnPlay once, true for
 * Play and false for Close, then the base Popup destroys it.
 */
using System;
using UnityEngine;

namespace DRARITEC.UI
{
    /// <summary>
    /// Asks whether to enter a minigame: Play raises OnPlay(true), Close raises OnPlay(false).
    /// </summary>
    public class EnterMiniGamePopup : Popup
    {
        [SerializeField]
        private UISprite _entrySprite;

        public event Action<bool> OnPlay;

        public void SetEntry(string entryName)
        {
            _entrySprite.spriteName = entryName;
        }

        public void Play()
        {
            OnPlayed(true);
            // base.Close is called instead of Close, because the override would raise OnPlay a
            // second time with false.
            base.Close();
        }

        public override void Close()
        {
            OnPlayed(false);
            base.Close();
        }

        private void OnPlayed(bool play)
        {
            var handler = OnPlay;
            if (handler != null) handler(play);
        }
    }
}
