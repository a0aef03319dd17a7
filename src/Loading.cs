/*
 * Create makes a throwaway object that, after delay seconds via Invoke, destroys itself and loads
 * the named scene. The string passed to Invoke must match the name of load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a page after a delay.
/// </summary>
public class Loading : MonoBehaviour
{
    private string m_scene;

    public static void Create(string scene, float delay = 0f)
    {
        Loading loading = new GameObject("Loading").AddComponent<Loading>();
        loading.m_scene = scene;
        loading.Invoke("load", delay);
    }

    void load()
    {
        Destroy(gameObject);
        SceneManager.LoadScene(m_scene);
    }
}
