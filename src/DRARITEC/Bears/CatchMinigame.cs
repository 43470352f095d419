/*
 * Drives the catch minigame by linking the child Catch component to the CatchUi counters. Each
 * score event adds one to the shown score, and each hit-point event removes one hit point. A
 * hit-point count at or below zero hides the back button and ends the game through Done.
 * ShowResultScreen detaches both handlers and passes the final Catch score to the result popup.
 */
namespace DRARITEC.Bears
{
    public class CatchMinigame : MinigameBase
    {
        private Catch _catch;
        private CatchUi _ui;

        public override void Awake()
        {
            base.Awake();
            _ui = GetComponent<CatchUi>();
            _catch = GetComponentInChildren<Catch>();
            _catch.ScoreChanged += CatchOnScoreChanged;
            _catch.HpChanged += CatchOnHpChanged;
        }

        public override void Start()
        {
            MinigameName = "Catch";
            base.Start();
        }

        public override void SendCompleteMinigameStat()
        {
            StatsCollector.CatchMinigameComplete(MinigameName, _catch.Score);
        }

        private void CatchOnHpChanged()
        {
            _ui.DecHp();
            if (_ui.Hp.Value <= 0)
            {
                UiController.HideBackButton();
                Done();
            }
        }

        private void CatchOnScoreChanged()
        {
            _ui.IncScore();
        }

        protected override void ShowResultScreen()
        {
            base.ShowResultScreen();
            _catch.ScoreChanged -= CatchOnScoreChanged;
            _catch.HpChanged -= CatchOnHpChanged;
            GetComponentInChildren<UI.ScorePopup>().Score = _catch.Score;
        }
    }
}
