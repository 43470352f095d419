using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DRARITEC.UI
{
    /// <summary>
    /// The parental gate: a multiplication that a young child cannot answer, with one right answer
    /// among the answer buttons. Done tells whether it was passed; whoever listens hides the popup.
    /// </summary>
    public class ParentControlPopup : Popup
    {
        [SerializeField]
        private UILabel _questionLabel;

        /// <summary>
        /// Each button shows one answer in the UILabel below it.
        /// </summary>
        [SerializeField]
        private UIButton[] _answerButtons;

        private int _answer;

        public event Action<ParentControlPopup, bool> Done;

        public override void Awake()
        {
            base.Awake();

            var a = Random.Range(2, 10);
            var b = Random.Range(2, 10);
            _answer = a * b;
            _questionLabel.text = string.Format("{0} × {1} = ?", a, b);

            // The right answer goes first, then distinct wrong products; it is then swapped to a
            // random button.
            var answers = new List<int> { _answer };
            while (answers.Count < _answerButtons.Length)
            {
                var wrong = Random.Range(2, 10) * Random.Range(2, 10);
                if (!answers.Contains(wrong))
                {
                    answers.Add(wrong);
                }
            }
            var rightIndex = Random.Range(0, answers.Count);
            answers[0] = answers[rightIndex];
            answers[rightIndex] = _answer;

            for (int i = 0; i < _answerButtons.Length; i++)
            {
                var answer = answers[i];
                _answerButtons[i].GetComponentInChildren<UILabel>().text = answer.ToString();
                _answerButtons[i].onClick.Add(new EventDelegate(() => Answer(answer)));
            }
        }

        public void Answer(int answer)
        {
            OnDone(answer == _answer);
        }

        /// <summary>
        /// Closing the gate counts as failing it.
        /// </summary>
        public override void Close()
        {
            OnDone(false);
        }

        private void OnDone(bool passed)
        {
            var handler = Done;
            if (handler != null) handler(this, passed);
        }
    }
}
