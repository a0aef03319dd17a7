using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every page manager; sharedData carries values from one page to the next.
/// </summary>
public class BasePageManager : MonoBehaviour
{
    public static Dictionary<string, object> sharedData = new Dictionary<string, object>();
}
