// Stand-in for NGUI's UITweener: the base of the tweens. Each Update while enabled moves the tween
// factor towards 1 (forward) or 0 (reverse) by deltaTime / duration after the delay, samples it
// (linear), and at the end disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float _factor;
    private bool _forward = true;
    private bool _begun;
    private float _startTime;

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    private void Play(bool forward)
    {
        _forward = forward;
        enabled = true;
    }

    /// <summary>Puts the tween back at the start of its current direction and samples it there; the delay applies again.</summary>
    public void ResetToBeginning()
    {
        _begun = false;
        _factor = _forward ? 0f : 1f;
        OnUpdate(_factor, false);
    }

    public void AddOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Add(onFinished, del);
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Set(onFinished, del);
    }

    private void Update()
    {
        if (!_begun)
        {
            _begun = true;
            _startTime = Time.time + delay;
        }
        if (Time.time < _startTime)
        {
            return;
        }

        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        _factor = Mathf.Clamp01(_factor + (_forward ? step : -step));
        bool finished = _forward ? _factor >= 1f : _factor <= 0f;
        OnUpdate(_factor, finished);
        if (finished)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    /// <summary>Applies the tween at factor (0 = from, 1 = to).</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);
}
