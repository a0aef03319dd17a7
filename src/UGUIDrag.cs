using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Drags a UI tool: dragTarget follows the pointer while enabled and goes home when let go.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform dragTarget;
    public System.Action<UGUIDrag> OnTweenOverAction;

    private Vector3 m_homePos;

    void Awake()
    {
        if (dragTarget == null)
            dragTarget = transform as RectTransform;
        m_homePos = dragTarget.localPosition;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (enabled)
            dragTarget.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (enabled)
            BackPosition();
    }

    /// <summary>
    /// Tweens the target home, then calls OnTweenOverAction.
    /// </summary>
    public void BackPosition()
    {
        dragTarget.DOKill(false);
        dragTarget.DOLocalMove(m_homePos, 0.3f).OnComplete(delegate
        {
            if (OnTweenOverAction != null)
                OnTweenOverAction(this);
        });
    }
}
