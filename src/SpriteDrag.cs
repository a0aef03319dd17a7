/*
 * Moves the sprite to the raw pointer screen position on each drag step and snaps it back on
 * release, notifying through optional callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a sprite with the pointer; it goes back to where it started when let go.
/// </summary>
public class SpriteDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public System.Action<SpriteDrag> OnBeginDragAction;
    public System.Action<SpriteDrag> OnDragAction;
    public System.Action<SpriteDrag> OnEndDragAction;

    private Vector3 m_startPos;

    void Awake()
    {
        // Home is fixed at Awake, so moving the sprite later does not change where it returns.
        m_startPos = transform.position;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (OnBeginDragAction != null)
            OnBeginDragAction(this);
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
        if (OnDragAction != null)
            OnDragAction(this);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The sprite is restored before OnEndDragAction runs, so the callback sees it at its start
        // position.
        BackPosition();
        if (OnEndDragAction != null)
            OnEndDragAction(this);
    }

    public void BackPosition()
    {
        transform.position = m_startPos;
    }
}
