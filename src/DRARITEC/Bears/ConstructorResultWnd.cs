/*
 * Result window for constructor levels. It can switch its device and shadow sprites to the
 * completed look for a device, and on finishing it marks its minigame as done (unless it is None)
 * and asks the scene's ConstructorLevelLoader for a random next minigame.
 */
using DRARITEC.Bears.Config;
using DRARITEC.UI;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class ConstructorResultWnd : ResultWnd
    {
        [SerializeField]
        private UISprite _uiSpiteDevice;
        [SerializeField]
        private UISprite _uiSpiteShadow;
        [SerializeField]
        private MiniGame _miniGame;

        private SelectMinigameWnd _selectMinigameWnd;

        /// <summary>
        /// For "Car" this sets "Car_Complete" and "Car_Shadow"; a sprite left unassigned is
        /// skipped.
        /// </summary>
        public void SetSpriteComplete(string deviceName)
        {
            if (_uiSpiteDevice != null)
                _uiSpiteDevice.spriteName = deviceName + "_Complete";
            if (_uiSpiteShadow != null)
                _uiSpiteShadow.spriteName = deviceName + "_Shadow";
        }

        public override void FinishLevel()
        {
			if (_miniGame != MiniGame.None) {
				BearsConfig.AddToCompleteMinigame (_miniGame);
			}

			var loader = GameObject.FindObjectOfType<ConstructorLevelLoader>();
			loader.ShowRandomMinigame ();
        }
    }
}
