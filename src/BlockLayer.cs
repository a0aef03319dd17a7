using UnityEngine;

/// <summary>
/// A full-screen layer on top of the canvas that takes every touch while it stands.
/// </summary>
public class BlockLayer
{
    private static GameObject s_layer;

    public static void Show(string name)
    {
        if (s_layer == null)
        {
            s_layer = new GameObject(name, typeof(RectTransform));
            s_layer.tag = "Blocker";
        }
        s_layer.name = name;
        s_layer.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
        ((RectTransform)s_layer.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
    }

    public static void Remove(float delay)
    {
        if (s_layer != null)
            Object.Destroy(s_layer, delay);
        s_layer = null;
    }
}
