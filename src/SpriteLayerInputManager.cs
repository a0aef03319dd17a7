using UnityEngine;

/// <summary>
/// Sends a touch on the world's sprites to receiver as OnClick with the topmost collider's object.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        public GameObject pressObject;
    }

    public GameObject receiver;

    void Update()
    {
        if (!Input.GetMouseButtonDown(0))
            return;
        Collider2D[] hits = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        if (hits.Length == 0)
            return;
        TouchEvent evt = new TouchEvent();
        evt.pressObject = hits[hits.Length - 1].gameObject;
        receiver.SendMessage("OnClick", evt);
    }
}
