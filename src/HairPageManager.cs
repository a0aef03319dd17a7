/*
 * Runs the salon page and publishes itself as the static Instance in Awake, so the view and UI
 * code reach uiController, menuController and the particles through it. When the loading screen is
 * removed, it enters the module, raises the model on iPad and plays the opening voice line.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class HairPageManager : GamePageManager
{
	public HairGameViewManager gameViewController;
	public HairUIController uiController;
	public Transform modelContainer;
	[HideInInspector]
	public static HairPageManager Instance;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    protected override void Init()
	{
		

	}

	protected override void OnUnlockContents()
	{
		uiController.unlockAllItem ();
	}

	protected override void OnLoadingRemoved()
	{
		ModuleManager.Instance.EnterModule ("libiistyle_core_hairsalon");
        if (GameDataManager.Instance.isIPad)
        {
            modelContainer.localPosition = new Vector3(0, 0.4f, 0);
        }
        StartGame ();
	}

	public void StartGame()
	{
        AudioManager.Instance.PlaySoundEffect("Hair/vo/0");
    }

    public override void showLevelComplete()
    {
        // The map level is only ever raised: a saved level of 3 or more is left alone, while the
        // completion count is saved each time.
        if (UnlockManager.instance.GetUnlockMapLevel() < 3)
        {
            BasePageManager.sharedData["UnlockedMap"] = 3;
            UnlockManager.instance.SetMapLevel(3);
        }
        UnlockManager.instance.SaveLvCompleteCount();
        print("level complete");
    }
}
