using UnityEngine;

namespace DRARITEC.UI
{
    /// <summary>
    /// The score shown in a result window.
    /// </summary>
    public class ScorePopup : MonoBehaviour
    {
        [SerializeField]
        private UILabel _scoreLabel;

        public int Score
        {
            set { _scoreLabel.text = value.ToString(); }
        }
    }
}
