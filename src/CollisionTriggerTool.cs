/*
 * Checks, on every drag step of a UGUIDrag, which enabled and active targets contain the drag
 * target's world position, and records them in colliders from the start of the drag. Listeners
 * read currentCollider and colliders from the tool passed to onHover and onEnd.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// Tells which targets a dragged tool passes over: each drag step fires onHover for every target under the drag
/// target, and letting go fires onEnd.
/// </summary>
public class CollisionTriggerTool : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Collider2D[] targets;
    public UGUIDrag drager;
    public Collider2D currentCollider;
    public List<Collider2D> colliders = new List<Collider2D>();
    public UnityEvent<CollisionTriggerTool> onHover = new UnityEvent<CollisionTriggerTool>();
    public UnityEvent<CollisionTriggerTool> onEnd = new UnityEvent<CollisionTriggerTool>();

    void Awake()
    {
        if (drager == null)
            drager = GetComponent<UGUIDrag>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        colliders.Clear();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!drager.enabled)
            return;
        Vector3 pos = drager.dragTarget.position;
        // onHover fires once per overlapping target in array order, so with two overlapping
        // targets it fires twice and currentCollider ends as the later one.
        foreach (Collider2D target in targets)
        {
            if (target.enabled && target.gameObject.activeInHierarchy && target.OverlapPoint(pos))
            {
                currentCollider = target;
                if (!colliders.Contains(target))
                    colliders.Add(target);
                onHover.Invoke(this);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Fires even when dragging is disabled, with colliders holding whatever this drag
        // recorded.
        onEnd.Invoke(this);
    }

    public void SetDragEnable(bool enable)
    {
        drager.enabled = enable;
    }
}
