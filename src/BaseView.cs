using UnityEngine;

/// <summary>
/// Base of a page's game view; PreLoadComplete runs from Start.
/// </summary>
public class BaseView : MonoBehaviour
{
    protected virtual void Start()
    {
        PreLoadComplete();
    }

    protected virtual void PreLoadComplete()
    {
    }
}
