using UnityEngine;

/// <summary>
/// The page menu: shows the Next and Done buttons; Done completes the level and goes back to the map.
/// </summary>
public class MenuController : MonoBehaviour
{
    public GameObject nextBtn;
    public GameObject doneBtn;

    public void showNextBtn()
    {
        nextBtn.SetActive(true);
    }

    public void showDone()
    {
        doneBtn.SetActive(true);
    }

    public void onClickDone()
    {
        GamePageManager.gamePageInstance.showLevelComplete();
        Loading.Create("MapPage");
    }
}
