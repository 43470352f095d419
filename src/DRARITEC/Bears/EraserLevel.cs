/*
 * Level loader for eraser minigames. After the base Start has produced the minigame, it hands that
 * minigame the 3D camera, hides all three hero eraser characters and gives the minigame the one
 * that matches the current hero.
 */
using UnityEngine;

namespace DRARITEC.Bears
{
    public class EraserLevel : LevelLoader
    {
        public GameObject KeshaEraser;
        public GameObject ClodEraser;
        public GameObject FoxEraser;

        [SerializeField]
        private Camera _3dCamera;

        public override void Start()
        {
            base.Start();
            var eraser = InstantiatedMinigame as Eraser;
            eraser.Camera3d = _3dCamera;
            // All three start hidden; Eraser.Start later activates whichever one is assigned as
            // Character.
            if (KeshaEraser != null)
            {
                KeshaEraser.SetActive(false);
            }
            if (ClodEraser != null)
            {
                ClodEraser.SetActive(false);
            }
            if (FoxEraser != null)
            {
                FoxEraser.SetActive(false);
            }

            switch (GameMain.CurrentHero)
            {
                case HeroTypes.Clod:
                    eraser.Character = ClodEraser;
                    break;
                case HeroTypes.Fox:
                    eraser.Character = FoxEraser;
                    break;
                // Kesha and any hero without its own case get the Kesha eraser.
                default:
                    eraser.Character = KeshaEraser;
                    break;
            }
        }
    }
}
