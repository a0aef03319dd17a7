using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base of the popups: Show instantiates the prefab under parent or the canvas, Close destroys it and raises
/// onCloseEvent.
/// </summary>
public class BasePopUp : MonoBehaviour
{
    public UnityEvent onCloseEvent = new UnityEvent();

    public static T Show<T>(string name, Transform parent = null) where T : BasePopUp
    {
        GameObject popup = Instantiate(Resources.Load<GameObject>(name));
        if (parent == null)
            parent = GameObject.FindGameObjectWithTag("Canvas").transform;
        popup.transform.SetParent(parent, false);
        T view = popup.GetComponent<T>();
        view.OnShow();
        return view;
    }

    protected virtual void Start()
    {
        OnStart();
    }

    protected virtual void OnShow()
    {
    }

    protected virtual void OnStart()
    {
    }

    public void Close()
    {
        Destroy(gameObject);
        onCloseEvent.Invoke();
    }
}
