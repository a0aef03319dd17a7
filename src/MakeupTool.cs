using UnityEngine;

/// <summary>
/// A makeup tool; it paints from sourceTex.
/// </summary>
public class MakeupTool : MonoBehaviour
{
    public Texture2D sourceTex;
}
