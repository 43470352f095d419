/*
 * Reports each press of the UIButton on the same GameObject to the injected StatsCollector, using
 * ButtonName as the label.
 */
using System;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Statistics
{
    [RequireComponent(typeof(UIButton))]
    class ButtonStatEvent : SceneObject
    {
        [SerializeField]
        private string _buttonName;

        [Dependency]
        public StatsCollector StatsCollector { private get; set; }

        public string ButtonName
        {
            get { return _buttonName; }
            set { _buttonName = value; }
        }

        public override void Awake()
        {
            base.Awake();
            UIButton button = this.GetComponent<UIButton>();
            // An empty or null name falls back to the button's GameObject name, so a name set in
            // the inspector or through ButtonName before Awake is kept.
            if (String.IsNullOrEmpty(_buttonName))
            {
                _buttonName = button.name;
            }

            button.AddListener(OnButtonPressed);
        }

        private void OnButtonPressed()
        {
            this.StatsCollector.ButtonPush(_buttonName);
        }
    }
}
