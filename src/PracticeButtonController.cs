/*
 * A falling practice button that shows a randomly chosen sprite and sinks to y -1024 over four
 * seconds, counting as a miss if it gets there. A tap instead plays the matching move and adds to
 * RacePageManager's count.
 */
using WFrame;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PracticeButtonController : MonoBehaviour
{

    private int _index;
	void Start ()
    {
        // Integer Random.Range excludes the upper bound, so this picks 1 to 5, used both for the
        // sprite file and for the move index.
        int randomIndex = Random.Range(1, 6);
        _index = randomIndex;
        StartCoroutine(AssetKit.LoadSpriteAsync("Assets/Game/Scenes/RacePage/PracticeBtn/" + randomIndex.ToString() + ".png", (Sprite spt) =>
        {
           GetComponent<Image>().sprite = spt;
        }));

        var myRectTransform = transform as RectTransform;
        myRectTransform.DOAnchorPosY(-1024, 4f).SetEase(Ease.Linear).OnComplete(delegate
        {
            RacePageManager.Instance.setCanAddPBtn(true);
            AudioManager.Instance.PlaySoundEffect("ingame/miss");
            Destroy(gameObject);
        });
	}
	
	void Update ()
    {
		
	}

    public void onClick()
    {
        GamePageManager.gamePageInstance.SetSounds(new string[]
        {
            "Practice/skating_practice1",
            "Practice/skating_practice1",
        });
        GamePageManager.gamePageInstance.PlayRandomSound();
        RacePageManager.Instance.playAnimationByIndex(_index, delegate {
            RacePageManager.Instance.AddCnt();
            RacePageManager.Instance.setCanAddPBtn(true);
        });
        Destroy(gameObject);
    }
}
