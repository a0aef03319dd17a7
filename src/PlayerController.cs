/*
 * Sequences a Bones2D armature's animations as a small state machine. onCallback receives an
 * animation name, picks the next animation and sets the background scroll speed on
 * RacePageManager. playAnimationByIndex queues a numbered move to play after the run-up, and
 * m_callback fires when a move or a plain run-up ends.
 */
using Bones2D;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class PlayerController : MonoBehaviour
{
    public Armature player;
    public UnityEvent m_callback = new UnityEvent();
    /// <summary>
    /// Queued move for the next dakuabu; -1 means none.
    /// </summary>
    private int aniIndex = -1;
    // Use this for initialization
    void Start ()
    {
        player = GetComponent<Armature>();
        // Slides to local x 0 over 1.5 s, starting after a 1.5 s delay.
        transform.DOLocalMoveX(0,1.5f).SetDelay(1.5f);
        player.animator.Play("dakuabu", 0, 0f);
    }

    public void stop()
    {
        player.animator.Play("zhan", 0, 0f);
    }
    public void onCallback(string aniName)
    {
        if (aniName == "1" || aniName == "2" || aniName == "3"||aniName=="4")
        {
            player.animator.Play("dakuangu-zhan", 0, 0f);
            m_callback.Invoke();
            RacePageManager.Instance.bgController.speed = 0.3f;
        }
        if(aniName == "zhan-dakabu")
        {
            player.animator.Play("dakuabu", 0, 0f);
            RacePageManager.Instance.bgController.speed = 0.5f;
        }
        if(aniName == "dakuabu")
        {
            // Example: index 3 plays zhan-dakabu, then dakuabu, then 3, then dakuangu-zhan with
            // m_callback. Index 5 instead plays dakuabu once more, and the following dakuabu, now
            // seeing -1, ends the move.
            if (aniIndex == -1)
            {
                player.animator.Play("dakuangu-zhan", 0, 0f);
                m_callback.Invoke();
                RacePageManager.Instance.bgController.speed = 0.3f;
            }
            else
            {
                string nextAniName = string.Empty;
                if (aniIndex == 5)
                {
                    nextAniName = "dakuabu";
                }
                else
                {
                    nextAniName = aniIndex + "";
                }
                player.animator.Play(nextAniName, 0, 0f);
                aniIndex = -1;
            }
            
        }
        if(aniName == "dakuangu-zhan")
        {
            player.animator.Play("zhan", 0, 0f);
            RacePageManager.Instance.bgController.speed = 0.1f;
        }
        if(aniName == "zhan")
        {
            RacePageManager.Instance.bgController.speed = 0.1f;
        }
        if(aniName == "end")
        {
            RacePageManager.Instance.showRank();
        }
    }

    public void playAnimationByIndex(int idx)
    {
        aniIndex = idx;
        player.animator.Play("zhan-dakabu", 0, 0f);
        RacePageManager.Instance.bgController.speed = 0.3f;
    }
}
