// Stand-in for NGUI's UITexture: a widget showing a texture.
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] private Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}
