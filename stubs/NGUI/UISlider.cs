// Stand-in for NGUI's UISlider: a value in 0..1 that raises onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public Transform thumb;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] private float mValue = 1f;

    // The slider whose onChange is running. As NGUI's static 'current', it stops a value set from
    // inside an onChange handler (on any slider) from raising onChange again.
    private static UISlider _current;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v)
            {
                return;
            }
            mValue = v;
            if (_current == null)
            {
                _current = this;
                try
                {
                    EventDelegate.Execute(onChange);
                }
                finally
                {
                    _current = null;
                }
            }
        }
    }
}
