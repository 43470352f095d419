/*
 * Holds the catch game's score and hit-point counters plus result-panel references; each helper
 * changes one counter by exactly one.
 */
using UnityEngine;

namespace DRARITEC.Bears
{
    public class CatchUi : MonoBehaviour
    {
        public CatchScore Score;
        public CatchScore Hp;
        public UIPanel ResultsPanel;
        public UILabel ScoreOnResultsPanel;

        public void IncScore()
        {
            Score.Value++;
        }

        public void DecHp()
        {
            Hp.Value--;
        }
    }
}
