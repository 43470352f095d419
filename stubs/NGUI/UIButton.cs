// Stand-in for NGUI's UIButton: a click (the OnClick message) runs its onClick delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    private void OnClick()
    {
        if (enabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}
