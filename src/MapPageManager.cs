/*
 * Runs the map scene. It registers itself as the static Instance and sets up the UI, the
 * purchase-dependent buttons and the map texture. When loading finishes, it picks the module mode,
 * may prompt for a rating and hides any makeup kept from an earlier page. Level-lock work is
 * passed to the view controller.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using WFrame;

public class MapPageManager : GamePageManager
{
    public static MapPageManager Instance;
    public RectTransform StoreBtn;
    public RectTransform moreBtn;

    [Space]
    public MapPageViewController viewController;
    public MapUIController uiController;
    public MapLayer mapLayerContainer;

    public Material mapMat1;


    protected override void Awake()
    {
        base.Awake();

        // Set after base.Awake so other objects reach the page through Instance; a later instance
        // replaces it.
        Instance = this;
    }

    protected override void Init()
    {
        uiController.Init();

        if (UnlockManager.instance.GetUnlockFullVersion())
        {
            StoreBtn.gameObject.SetActive(false);
        }

        if (PluginManager.Instance.IsAdRemovedByIAP)
        {
             moveDownBtn();
        }

        StartCoroutine(AssetKit.LoadTextureAsync("Assets/Game/Scenes/MapPage/map-DH_tex.png", (t) =>
        {
            // Point filtering samples the nearest texel, keeping the map's pixel edges sharp when
            // scaled.
            t.filterMode = FilterMode.Point;
            mapMat1.mainTexture = t;
        }));
    }

    void moveDownBtn()
    {
    }

    void moveUpBtn()
    {
    }


    /// <summary>
    /// Repeats the purchase checks from Init, so a purchase made while the page is open hides the
    /// store button at once.
    /// </summary>
    public override void onIapCallback()
    {
        if (UnlockManager.instance.GetUnlockFullVersion())
        {
            StoreBtn.gameObject.SetActive(false);
        }

        if (PluginManager.Instance.IsAdRemovedByIAP)
        {
            moveDownBtn();
        }
    }

    protected override void OnLoadingRemoved()
    {
        if (GameDataManager.Instance.isFirstInMap)
            ModuleManager.Instance.EnterModule("libiistyle_map", false);
        else
            ModuleManager.Instance.EnterModule("libiistyle_map", true);


        uiController.StartCoroutine(uiController.showUI());

        int count = UnlockManager.instance.GetLvCompleteCount();
        // Shows the rating popup at every fourth completed level, such as 4 or 8, until rating is
        // recorded; zero completions never qualify.
        if (count > 0 && count % 4 == 0&&!UnlockManager.instance.GetRateused())
        {
            BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
        }

        if (GameDataManager.Instance.Makeup != null)
            GameDataManager.Instance.Makeup.SetActive(false);
    }

    protected override void OnUnlockLevels()
    {
        viewController.unlockAllLevel();
    }

    /// <summary>
    /// Plays the welcome voice only on the first visit and clears the flag, so later
    /// OnLoadingRemoved calls enter the module with true.
    /// </summary>
    public void showAllComplete()
    {
        if (GameDataManager.Instance.isFirstInMap)
        {
            AudioManager.Instance.PlaySoundEffect("Map/vo/0");

            GameDataManager.Instance.isFirstInMap = false;
        }

    }
}
