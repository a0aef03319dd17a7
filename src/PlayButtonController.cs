/*
 * Runs one timed tap target. A marker travels a fixed eleven-point path in about one second, and a
 * tap grades the timing by how many path steps have finished. Start builds the path sequence; its
 * tail shows the miss result and destroys the object if no tap comes. onClick kills that sequence,
 * adds the score to RacePageManager and waits for the animation callback. Either route lets
 * RacePageManager add another button.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

public class PlayButtonController : MonoBehaviour
{

    public Image bottom;
    public Image top;
    public Image shiny;
    public Image bottom_l;
    public Image top_l;

    public Image miss;
    public Image good;
    public Image cool;
    public Image perfect;
    public Image bing;

    public RectTransform container;

    /// <summary>
    /// Path-and-miss timeline built in Start.
    /// </summary>
    private Sequence seq;
    /// <summary>
    /// Number of waypoint moves completed, 0 to 11; onClick reads it as the timing grade.
    /// </summary>
    private int movePathCnt = 0;
    private bool isClick = false;

    private bool isDestroyed = false;
    Vector3[] waypoints = new Vector3[] {
        new Vector3(-118.0838f, 135.2697f, 0),
        new Vector3(-118.616f, 128.351f, 0),
        new Vector3(-120.1933f, 104.642f, 0),
        new Vector3(-117.8946f, 76.72678f, 0),
        new Vector3(-108.0219f, 50.29887f, 0),
        new Vector3(-93.38622f, 24.04622f, 0),
        new Vector3(-76.67972f, 5.164188f, 0),
        new Vector3(-62.39037f, -7.820202f, 0),
        new Vector3(-44.21191f, -16.07714f, 0),
        new Vector3(-25.25614f, -15.07368f, 0),
        new Vector3(-11.43799f, -8.951477f, 0)};

    /// <summary>
    /// Seconds after a tap until Update destroys the object, unless the animation callback has
    /// already done so.
    /// </summary>
    private float totalTime = 3.0f;
    void Start ()
    {
        float delay = 1.0f;
        int len = waypoints.Length;
        seq = DOTween.Sequence();

        foreach (Vector3 p in waypoints)
        {
            // Each of the 11 moves takes 1/11 s (about 0.09 s), so the whole path spans one
            // second.
            seq.Append(top.transform.DOLocalMove(p, delay / len).SetEase(Ease.Linear));
            seq.AppendCallback(delegate
            {
                movePathCnt++;
            });
        }
        seq.AppendCallback(delegate {
            bottom_l.gameObject.SetActive(true);
            top_l.gameObject.SetActive(true);
        }).AppendInterval(1.0f).AppendCallback(delegate
        {
            miss.transform.DOScale(1.0f, 0.2f).SetEase(Ease.OutBack);
            container.gameObject.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("ingame/miss");
        })
        .AppendInterval(2.0f).AppendCallback(delegate
        {
            RacePageManager.Instance.setCanAddPBtn(true);
            Destroy(gameObject);
        });

        // These tweens run alongside the sequence rather than inside it, so seq.Kill leaves them
        // running.
        top.transform.DOScale(1.0f, delay);
        top.transform.DORotate(new Vector3(0, 0, 180), delay);


        bottom.transform.DOScale(1.3f, 0.5f).OnComplete(delegate
        {
            bottom.transform.DOScale(1.0f, 0.3f).OnComplete(delegate {
                shiny.gameObject.SetActive(true);
                // delay - 0.8 gives the shiny 0.2 s to grow while its rotation takes the full
                // second.
                shiny.transform.DOScale(0.74f, delay-0.8f);
                shiny.transform.DORotate(new Vector3(0, 0, 180), delay);
            });
        });;

    }
	
	void Update ()
    {
        if (isClick)
        {
            totalTime -= Time.deltaTime;
            if (totalTime < 0)
            {
                // isDestroyed keeps this and the animation callback from destroying twice.
                if (isDestroyed)
                    return;
                isDestroyed = true;
                Destroy(gameObject);
            }
        }
	}

    public void onClick()
    {
        if (RacePageManager.Instance.isRaceFinish) return;
        if (isClick) return;
        isClick = true;
        GamePageManager.gamePageInstance.SetSounds(new string[]
        {
            "Practice/skating_practice1",
            "Practice/skating_practice1",
        });
        GamePageManager.gamePageInstance.PlayRandomSound();
        // Killing seq freezes movePathCnt and cancels the pending miss and self-destroy callbacks.
        seq.Kill();
        top.gameObject.SetActive(false);
        shiny.gameObject.SetActive(false);
        bing.transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack);

        Transform cur;
        int score = 0;
        // Example: a tap 0.5 s in finds 5 steps done, so it grades cool for 3 points. Once all 11
        // steps finish the count stays at 11, so a tap during the following one-second pause still
        // grades perfect.
        if (movePathCnt < 4)
        {
            cur = good.transform;
            score = 1;
            AudioManager.Instance.PlaySoundEffect("ingame/good");
        }
        else if (movePathCnt < 8)
        {
            cur = cool.transform;
            score = 3;
            AudioManager.Instance.PlaySoundEffect("ingame/cool");
        }
        else
        {
            cur = perfect.transform;
            score = 5;
            AudioManager.Instance.PlaySoundEffect("ingame/perfect");
        }
        RacePageManager.Instance.m_score += score;
        // The grade image pops in after 0.1 s, then the whole object is hidden.
        cur.DOScale(1.0f, 0.4f).SetDelay(0.1f).SetEase(Ease.OutBack).OnComplete(()=> { gameObject.SetActive(false);});

        // Index 5 is passed for every tapped button. The callback re-enables new buttons and
        // destroys this object unless Update already has.
        RacePageManager.Instance.playAnimationByIndex(5, delegate {
            RacePageManager.Instance.setCanAddPBtn(true);
            if (isDestroyed)
                return;
            isDestroyed = true;
            Destroy(gameObject);
        });
    }
}
