/*
 * Drives the map page's intro UI. Init marks unlocked levels on a teaching overlay. showUI, run as
 * a coroutine, slides the home and store buttons in after one second and then notifies
 * MapPageManager. When fewer than six levels are unlocked, Init reads teachLights 0 to 4, so the
 * array needs at least five entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MapUIController : MonoBehaviour
{
    public RectTransform btnHome;
    public RectTransform btnStore;
    public GameObject teachMask;
    public Transform[] teachLights;

    public void Init()
    {
        int cnt = UnlockManager.instance.GetUnlockMapLevel();
        print(cnt);
        if (cnt < 6)
        {
            teachMask.gameObject.SetActive(true);

            for (int i = 0; i < 5; i++)
            {
                Transform tf = teachLights[i];
                // Example: with cnt 3, lights 0 and 1 are shown as they are. Light 2 shrinks from
                // scale 10 to 2 over one second and then shows its first child. Lights 3 and 4 are
                // left untouched.
                if (i + 1 < cnt)
                {
                    tf.gameObject.SetActive(true);
                }
                else if (i + 1 == cnt)
                {
                    tf.gameObject.SetActive(true);
                    tf.localScale = new Vector3(10.0f, 10.0f, 10.0f);
                    tf.DOScale(2, 1.0f).OnComplete(delegate
                    {
                        tf.GetChild(0).gameObject.SetActive(true);
                    });
                }
            }
        }
    }

    public IEnumerator showUI()
    {
        yield return new WaitForSeconds(1.0f);
        showMenu();

        MapPageManager.Instance.showAllComplete();
    }

    void showMenu()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.0f);
        showBtn(btnHome, true, -70);
        showBtn(btnStore, true, -70);
    }

    void showBtn(RectTransform btn, bool isH, float pos)
    {
        btn.gameObject.SetActive(true);
        // isH picks the axis: true moves the anchored Y to pos, false moves the X.
        if (isH) btn.DOAnchorPosY(pos, 0.5f).SetEase(Ease.InOutBack);
        else btn.DOAnchorPosX(pos, 0.5f).SetEase(Ease.InOutBack);
    }

}
