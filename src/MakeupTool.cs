using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A makeup tool; it paints from sourceTex. Each drag step over its area on the face paints the product there a
/// little more, and a product picked later paints over the earlier one.
/// </summary>
public class MakeupTool : MonoBehaviour, IDragHandler
{
    public Texture2D sourceTex;
    public SpriteRenderer area;

    public void OnDrag(PointerEventData eventData)
    {
        if (sourceTex == null || !area.GetComponent<Collider2D>().OverlapPoint(eventData.position))
            return;
        if (area.sprite == null || area.sprite.texture != sourceTex)
            area.sprite = Sprite.Create(sourceTex, new Rect(0, 0, sourceTex.width, sourceTex.height), new Vector2(0.5f, 0.5f));
        Color color = area.color;
        color.a = Mathf.Min(1f, color.a + 0.1f);
        area.color = color;
    }
}
