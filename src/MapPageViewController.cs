/*
 * Handles the level map. It hides locks already opened by video and hints at a random lock with a
 * repeating hand. Taps on numbered stages lead either to a scene change or, for locked stages, to
 * a popup whose video reward unlocks the stage. Stage n (2 to 5) is guarded by level_locks[n - 2]
 * and saved under vedioKey + (n - 1). currentId carries n - 1 from the tap to the unlock callback,
 * and isGoScene blocks further taps once a scene change has started.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using WFrame;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class MapPageViewController : MonoBehaviour
{
    public string vedioKey = "MapLevel_";

    bool isClick = false;  
    public Particle2DSystem particle2D;
    public Transform handTips;

    private void Start()
    {
        // Below map level 6, the colliders on each lock's parent and the shop collider are
        // disabled.
        if (UnlockManager.instance.GetUnlockMapLevel() < 6)
        {
            foreach (var lockLv in level_locks)
            {
                lockLv.transform.parent.GetComponent<BoxCollider2D>().enabled = false;
            }
            shopCollider.enabled = false;
        }
        for (int i = 0; i < level_locks.Length; i++)
        {
            GameObject lockLv= level_locks[i];
            // A lock under a stage named "3" checks key "MapLevel_2", the same key unlock saves
            // for stage 3.
            string key = vedioKey + (int.Parse(lockLv.transform.parent.name) - 1);
            if (UnlockManager.instance.GetVedioStatueByID(key))
            {
                lockLv.SetActive(false);
            }
        }

        // Loops forever: after 2 s the hand appears over a lock picked with integer Random.Range,
        // which excludes the upper bound, and after 3 s more it hides.
        Sequence sHandTips = DOTween.Sequence();
        sHandTips.AppendInterval(2).AppendCallback(()=> 
        {
            handTips.gameObject.SetActive(true);
            handTips.position = level_locks[Random.Range(0, level_locks.Length)].transform.position;
        }).AppendInterval(3).AppendCallback(()=> 
        {
            handTips.gameObject.SetActive(false);
        }).SetLoops(-1);
    }

    private  void ShowVideoAlert()
    {
        IapPopUp popup = BasePopUp.Show<IapPopUp>("MiniIapPopup");
        popup.shopType = IapPopUp.IapShopType.Full_Level;
        // currentId is stage minus one, so this key is "MapLevel_" + (stage - 1), the key unlock saves.
        popup.SetVideoUnlockCallback(vedioKey+currentId,unlock);
        popup.onCloseEvent.AddListener(() =>
        {
        });
    }

    public void unlockAllLevel()
    {
        foreach (var v in level_locks)
        {
            v.SetActive(false);
        }
    }

    public void unlock()
    {
        // currentId is stage minus one, so this is level_locks[stage - 2], the same lock OnClick
        // checked.
        Transform lockTf = level_locks[currentId - 1].transform;
        AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock");
        MapPageManager.Instance.togetherParticle.transform.position = lockTf.position;
        MapPageManager.Instance.togetherParticle.Play();

        var scale = lockTf.localScale.x;

        // Pops the lock 0.2 larger and back over 0.4 s, then hides it. The key below is saved at
        // once, not after the animation.
        Sequence s = DOTween.Sequence();

        s.Append(lockTf.DOScale(scale+0.2f,0.2f));
        s.Append(lockTf.DOScale(scale, 0.2f));
        s.AppendCallback(() =>
        {
            lockTf.gameObject.SetActive(false);
        });
        s.Play();

        UnlockManager.instance.SaveById(vedioKey + currentId);
    }

    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        Transform tf = evt.pressObject.transform;

        // Once a scene change has begun, every tap is ignored; nothing in this class sets the flag
        // back to false.
        if (isGoScene)
            return;
        int idx = int.Parse(tf.name);
        string name = string.Empty;
        // Stages 1 and 5 turn practice mode on and off, while 2 to 4 leave it as it is. Stage 6
        // opens the store, and any other number does nothing.
        switch (idx)
        {
            case 1:
                GameDataManager.Instance.isPractice = true;
                name = "PracticePage";
                break;
            case 2:
                name = "HairPage";
                break;
            case 3:
                name = "MakeupPage";
                break;
            case 4:
                name = "DressPage";
                break;
            case 5:
                GameDataManager.Instance.isPractice = false;
                name = "RacePage";
                break;
            case 6:
                BasePopUp.Show<IapPopUp>("IapPopUp");
                return;
            default:
                return;
        }

        // Stage 1 has no lock, and stage 3 checks level_locks[1]. Open stages start the delayed
        // load, particle, chime and zoom. Locked ones store stage - 1 and show the video popup.
        if (idx == 1||!level_locks[idx - 2].activeSelf)
        {
            StartCoroutine(goScene(name,idx));//延迟
            MapPageManager.Instance.quanpingsmallParticle.transform.position = tf.position;
            MapPageManager.Instance.quanpingsmallParticle.Play();

            //audio
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            isGoScene = true;

            moveToCenter(tf);
        }
        else
        {
            currentId = idx-1;
            ShowVideoAlert();
        }

    }

    public void moveToCenter(Transform pos)
    {
        // Zooms to 1.3 and shifts the container by minus the target's world position times 1.3,
        // clamped per axis. On a phone, a target at x = 2 gives -2.6, which is clamped to -2.12.
        container.DOScale(1.3f, 1f);

        float x = -pos.position.x * 1.3f;
        float y = -pos.position.y * 1.3f;

        float maxX = 0;
        float maxY = 1.52f;
        if(!GameDataManager.Instance.isIPad)
        {
            maxX = 2.12f;
        }else
        {
            maxX = 1.16f;
        }

        x = Mathf.Abs(x) < maxX ? x : x < 0 ? -maxX : maxX;
        y = Mathf.Abs(y) < maxY ? y : y < 0 ? -maxY : maxY;

        container.DOMoveX(x, 1);
        container.DOMoveY(y, 1);
    }

    /// <summary>
    /// Same stage mapping as OnClick, but with no lock check, no shop case and no particle or
    /// chime.
    /// </summary>
    public void onClickByTeachMode(Transform tf)
    {
      
        if (isGoScene)
            return;
        int idx = int.Parse(tf.name);
        string name = string.Empty;
        switch (idx)
        {
            case 1:
                GameDataManager.Instance.isPractice = true;
                name = "PracticePage";
                break;
            case 2:
                name = "HairPage";
                break;
            case 3:
                name = "MakeupPage";
                break;
            case 4:
                name = "DressPage";
                break;
            case 5:
                GameDataManager.Instance.isPractice = false;
                name = "RacePage";
                break;
            default:
                return;
        }
        StartCoroutine(goScene(name, idx));
        isGoScene = true;
        moveToCenter(tf);
    }

   

    /// <summary>
    /// Plays the stage's clip and waits one second, as long as the zoom in moveToCenter takes,
    /// before starting the load.
    /// </summary>
    IEnumerator goScene(string name,int idx)
    {
        AudioManager.Instance.PlaySoundEffect("Map/" + idx);
        yield return new WaitForSeconds(1f);

        Loading.Create(name,0.5f);
    }

    [Space]
    public GameObject[] level_locks;
    public Transform container;
    public BoxCollider2D shopCollider; 
    /// <summary>
    /// Stage number minus one from the last locked tap, read by ShowVideoAlert and unlock.
    /// </summary>
    private   int currentId;
    private  bool isGoScene = false;

    private static UnityEngine.Events.UnityAction hi;
}
