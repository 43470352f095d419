/*
 * Sets the sky renderer's material colour through SetSkyColor; the background renderer is only
 * held as a field.
 */
using UnityEngine;

public class BackgroundTile : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer _sky;
    [SerializeField]
    private MeshRenderer _background;

    public void SetSkyColor(Color color)
    {
        _sky.material.color = color;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
