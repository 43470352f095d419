/*
 * Result window for eraser minigames that shows the active hero's completion sprite. It picks the
 * autumn atlas for EraserAutumn and the snow atlas for any other minigame.
 */
using DRARITEC.UI;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class EraserResultWnd : ResultWnd
    {
        [SerializeField]
        private UIAtlas _autumnAtlas;
        [SerializeField]
        private UIAtlas _snowAtlas;
        [SerializeField]
        private UISprite _heroSprite;

        public override void Start()
        {
            base.Start();

            // select hero
            string spriteName = "{0}_Eraser_Complete";

            // A hero type not listed here leaves the name with "{0}" unfilled.
            switch (EndlessLandscape.Instance.ActiveHero.HeroType)
            {
                case HeroTypes.Kesha:
                    spriteName = string.Format(spriteName, "CHA_Kesha");
                    break;

                case HeroTypes.Clod:
                    spriteName = string.Format(spriteName, "CHA_Tucha");
                    break;

                case HeroTypes.Fox:
                    spriteName = string.Format(spriteName, "CHA_Fox");
                    break;
            }

            _heroSprite.atlas = _minigameBase._miniGame == MiniGame.EraserAutumn ? _autumnAtlas : _snowAtlas;
            _heroSprite.spriteName = spriteName;
		}
    }
}
