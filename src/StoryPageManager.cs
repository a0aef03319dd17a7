/*
 * Shows three story pages with narration clips and advances on timers or on skip. After the third
 * page it loads MapPage. nextStep shares step and isGoScene with the skip handler and pending
 * timers.
 */
using UnityEngine;

public class StoryPageManager : GamePageManager
{

    public GameObject[] pages;

    public Particle2DSystem skipParticle;

    string[] S_sounds = new string[] { "Story/1", "Story/2", "Story/3" };

    protected override void Init()
    {
    }

    public override void onIapCallback()
    {
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("libiistyle_noncore_story" );

        StartGame();
    }

    void StartGame(){
        AudioManager.Instance.PlayMusic( S_sounds[0], 1f );
        Invoke("nextStep", 6);
    }

    int step = 0;

    public void OnClickSkip(){
        skipParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);
        nextStep();
    }

    bool isGoScene = false;

    /// <summary>
    /// CancelInvoke clears pending timers, including a queued playsound, so a skip never advances
    /// twice. Step 1 hides page 0, plays the second clip and waits 11 seconds. Step 2 hides page 1,
    /// plays the third clip, adds Story/4 after 8 seconds and advances after 15. Step 3 stops the
    /// clips and loads MapPage.
    /// </summary>
    void nextStep(){
        if ( isGoScene ) return;
        
        CancelInvoke();

        step ++;

        if (step >= 3)
        {
            AudioManager.Instance.StopMusicByPath( S_sounds [step - 1] );
            AudioManager.Instance.StopMusicByPath("Story/4");
            Loading.Create( "MapPage", 0f);
            // From here on isGoScene makes later skips and timers do nothing.
            isGoScene = true;
            return;
        }

        pages[step - 1].SetActive(false);
        AudioManager.Instance.StopMusicByPath( S_sounds [step - 1] );

        if ( step == 2 ) {
            AudioManager.Instance.PlayMusic(S_sounds [step] );
            Invoke("playsound", 8);
            Invoke("nextStep", 15);
        }else{
            AudioManager.Instance.PlayMusic( S_sounds [step] );
            Invoke("nextStep", 11);
        }
    }

    void playsound(){
        AudioManager.Instance.PlayMusic("Story/4");
    }

}
