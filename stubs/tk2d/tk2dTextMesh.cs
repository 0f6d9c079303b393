// Stand-in for tk2d (2D Toolkit) text: tk2dTextMesh, a component holding the text it shows.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
}
