// Stand-in for the 2D particle effect renderer: Play() shows the effect's object and counts the plays.
using UnityEngine;

public class Particle2DSystem : MonoBehaviour
{
    public int playCount;

    public void Play()
    {
        gameObject.SetActive(true);
        playCount++;
    }
}
