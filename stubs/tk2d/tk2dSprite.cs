// Stand-in for tk2d (2D Toolkit) sprites: tk2dSprite, a component holding its tint color.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
}
