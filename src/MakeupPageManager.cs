using UnityEngine;

/// <summary>
/// Page manager for the makeup page. It exposes a static Instance so the view and UI controller can reach each
/// other.
/// </summary>
public class MakeupPageManager : GamePageManager
{
    public MakeupViewManager gameViewController;
    public MakeupUIController uiController;
    [HideInInspector]
    public static MakeupPageManager Instance;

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
        uiController.unlockAllItems();
    }

    protected override void OnLoadingRemoved()
    {
    }

    public override void showLevelComplete()
    {
        // Only raises the unlocked map level to 4 and never lowers a higher one.
        if (UnlockManager.instance.GetUnlockMapLevel() < 4)
        {
            BasePageManager.sharedData["UnlockedMap"] = 4;
            UnlockManager.instance.SetMapLevel(4);
        }
        UnlockManager.instance.SaveLvCompleteCount();
        print("level complete");
    }
}
