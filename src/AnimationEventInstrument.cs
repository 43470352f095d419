using UnityEngine;

/// <summary>
/// Has no behaviour; empty Unity callbacks.
/// </summary>
public class AnimationEventInstrument : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	
	}
}
