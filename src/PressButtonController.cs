using UnityEngine;

/// <summary>
/// A race button held for a move: tapped within 4 s it scores 25 and plays move currentType; untapped it misses.
/// Either way it frees the spawn slot and goes.
/// </summary>
public class PressButtonController : MonoBehaviour
{
    public int currentType = 1;

    private float m_time = 0;
    private bool m_isClick = false;

    void Update()
    {
        if (m_isClick)
            return;
        m_time += Time.deltaTime;
        if (m_time > 4f)
        {
            m_isClick = true;
            AudioManager.Instance.PlaySoundEffect("ingame/miss");
            RacePageManager.Instance.setCanAddPBtn(true);
            Destroy(gameObject);
        }
    }

    public void onClick()
    {
        if (RacePageManager.Instance.isRaceFinish || m_isClick)
            return;
        m_isClick = true;
        RacePageManager.Instance.m_score += 25;
        RacePageManager.Instance.playAnimationByIndex(currentType, delegate
        {
            RacePageManager.Instance.setCanAddPBtn(true);
            Destroy(gameObject);
        });
    }
}
