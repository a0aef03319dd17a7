using UnityEngine;

/// <summary>
/// Marks a UI tool that scales when touched.
/// </summary>
public class UITouchScale : MonoBehaviour
{
}
