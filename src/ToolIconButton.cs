using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// An icon or tool button; tapped while locked it opens the shop instead.
/// </summary>
public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
    public UnityEvent onClick = new UnityEvent();
    public bool isLock = false;
    public GameObject lockMark;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!enabled)
            return;
        if (isLock)
        {
            BasePopUp.Show<IapPopUp>("IapPopUp");
            return;
        }
        onClick.Invoke();
    }

    public void Unlock(bool isUnlock)
    {
        isLock = !isUnlock;
        if (lockMark != null)
            lockMark.SetActive(isLock);
    }
}
