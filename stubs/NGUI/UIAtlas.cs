// Stand-in for NGUI's UIAtlas: the sprite atlas a UISprite draws from (no image data here).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
