using UnityEngine;

/// <summary>
/// Marks the container of the map's layers.
/// </summary>
public class MapLayer : MonoBehaviour
{
}
