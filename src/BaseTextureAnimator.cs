/*
 * Scrolls this object's material texture offset by OffsetSpeed per second, independent of frame
 * rate.
 */
using UnityEngine;

public class BaseTextureAnimator : MonoBehaviour{

    public Vector2 OffsetSpeed;

    void Update() 
    {
        gameObject.GetComponent<Renderer>().material.mainTextureOffset += OffsetSpeed*Time.deltaTime;
    }
}
