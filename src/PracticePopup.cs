/*
 * A results and instructions popup for the race page. Each show method switches on one panel and
 * plays its voice line, and each button queues its follow-up on onCloseEvent before closing. When
 * showCount is called before OnStart, OnStart plays a three-step countdown and then replaces this
 * popup with RankPopup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
public class PracticePopup : BasePopUp
{
    public GameObject tips;
    public GameObject success;
    public GameObject faild;
    public GameObject race;
    public GameObject count;

    bool isCount = false;
    protected override void OnStart()
    {
        base.OnStart();
            
        if(isCount)
        {
            // cnt is shared by the three callbacks: one second apart, the first shows only child
            // 0, the second child 1 and the third child 2.
            int cnt = 0;
            Sequence seq = DOTween.Sequence();
            for(int i = 0; i < 3; i++)
            {
                seq.AppendCallback(delegate
                {
                    for (int j = 0; j < 3; j++)
                    {
                        count.transform.GetChild(j).gameObject.SetActive(cnt == j);
                    }
                    cnt++;
                }).AppendInterval(1.0f);
            }
            // Runs one second after the last number, about three seconds in, and passes
            // RacePageManager's rank to the new popup.
            seq.AppendCallback(delegate
            {
                RankPopup popup = BasePopUp.Show<RankPopup>("RankPopup");
                popup.currentRank = RacePageManager.Instance.m_rankIndex;
                Close();
            });
        }
    }


    public void showCount()
    {
        AudioManager.Instance.PlaySoundEffect("Race/1", 1f, 1f);
        count.SetActive(true);
        // Read by OnStart, so it has effect only if called before OnStart runs.
        isCount = true;
    }

    public void showTips()
    {
        AudioManager.Instance.PlaySoundEffect("Practice/5", 1f, 1f);
        tips.SetActive(true);
    }
	
    public void showSuc()
    {
        AudioManager.Instance.PlaySoundEffect("Practice/practice_success");
        AudioManager.Instance.PlaySoundEffect("Practice/6", 1f, 1f);
        success.SetActive(true);
        RacePageManager.Instance.popupParticle.Play();
    }

    public void showRace()
    {
        AudioManager.Instance.PlaySoundEffect("Race/0", 1f, 1f);
        race.SetActive(true);
    }

    public void showFailed()
    {
        AudioManager.Instance.PlaySoundEffect("Practice/practice_failure");
        AudioManager.Instance.PlaySoundEffect("Practice/7", 1f, 1f);
        faild.SetActive(true);
    }

    protected override void OnShow()
    {
        base.OnShow();
    }


    public void onClickTips()
    {
        // Tips, retry and race all restart the race the same way once the popup closes.
        onCloseEvent.AddListener(delegate {
            RacePageManager.Instance.StartGame();
        });
        Close();
    }

    public void onClickRetry()
    {
        onCloseEvent.AddListener(delegate {
            RacePageManager.Instance.StartGame();
        });
        Close();
    }

    public void onClickThanks()
    {
        // Raises the unlocked map level to at least 2; a higher level is left as it is.
        if (UnlockManager.instance.GetUnlockMapLevel() < 2)
        {
            BasePageManager.sharedData["UnlockedMap"] = 2;
            UnlockManager.instance.SetMapLevel(2);
        }
        UnlockManager.instance.SaveLvCompleteCount();
        // The scene load is registered to run on close rather than right away.
        onCloseEvent.AddListener(delegate
        {
            Loading.Create("MapPage");

        });
        Close();
    }

    public void onClickRace()
    {
        onCloseEvent.AddListener(delegate
        {
            RacePageManager.Instance.StartGame();
          

        });
        Close();
    }
}
