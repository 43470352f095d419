using DRARITEC.Bears;
using UnityEngine;

namespace DRARITEC.UI
{
    /// <summary>
    /// The window shown under a finished minigame. Its button finishes the level: the level loader
    /// above the minigame shows the next random minigame.
    /// </summary>
    public class ResultWnd : MonoBehaviour
    {
        protected MinigameBase _minigameBase;

        public virtual void Start()
        {
            _minigameBase = GetComponentInParent<MinigameBase>();
        }

        public virtual void FinishLevel()
        {
            GetComponentInParent<LevelLoader>().ShowRandomMinigame();
        }
    }
}
