using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's scene and prefab builders: each makes what the scene file would hold, under a Canvas-tagged root:
/// the objects the scripts' fields name, colliders where a tool or a tap must hit, and buttons and events wired
/// to the handlers the scripts offer.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        SceneManager.Register("StoryPage", BuildStoryPage);
        SceneManager.Register("MapPage", BuildMapPage);
        Resources.Register("IapPopUp", delegate { return IapPopUpPrefab("IapPopUp"); });
        Resources.Register("MiniIapPopup", delegate { return IapPopUpPrefab("MiniIapPopup"); });
        Resources.Register("RateUsPopUp", RateUsPopUpPrefab);
    }

    static void BuildStoryPage()
    {
        Transform canvas = Canvas();
        StoryPageManager manager = Page<StoryPageManager>(canvas);
        manager.pages = new GameObject[3];
        for (int i = 2; i >= 0; i--)
            manager.pages[i] = Make("Page" + (i + 1), canvas, Vector3.zero, typeof(RectTransform), typeof(Image));
        manager.skipParticle = Particle("skipParticle", canvas);
        Button("Skip", canvas, new Vector3(300, 450), manager.OnClickSkip);
    }

    /// <summary>Stages "1".."6" in a row, 2..5 holding their locks, 6 the shop; a teach light over each of 1..5.</summary>
    static void BuildMapPage()
    {
        Transform canvas = Canvas();
        MapPageManager manager = Page<MapPageManager>(canvas);
        manager.menuController = Menu(canvas, null, null);
        manager.mapMat1 = new Material();
        manager.mapMat1.name = "mapMat1";

        MapPageViewController view = Add<MapPageViewController>("MapView", canvas);
        manager.viewController = view;
        manager.mapLayerContainer = Add<MapLayer>("MapLayer", view.transform);
        view.container = manager.mapLayerContainer.transform;
        view.level_locks = new GameObject[4];
        view.handTips = Sprite("handTips", canvas, Vector3.zero).transform;
        view.handTips.gameObject.SetActive(false);
        view.particle2D = Particle("particle2D", view.transform);
        Add<SpriteLayerInputManager>("SpriteInput", canvas).receiver = view.gameObject;

        MapUIController ui = Add<MapUIController>("MapUI", canvas);
        manager.uiController = ui;
        ui.btnHome = (RectTransform)Image("btnHome", canvas, new Vector3(-300, 100)).transform;
        manager.StoreBtn = (RectTransform)Make("Store", canvas, Vector3.zero, typeof(RectTransform)).transform;
        ui.btnStore = (RectTransform)Image("btnStore", manager.StoreBtn, new Vector3(300, 100)).transform;
        manager.moreBtn = (RectTransform)Image("moreBtn", canvas, new Vector3(300, -450)).transform;
        ui.btnHome.gameObject.SetActive(false);
        ui.btnStore.gameObject.SetActive(false);
        ui.teachMask = Make("teachMask", canvas, Vector3.zero, typeof(RectTransform));
        ui.teachMask.SetActive(false);
        ui.teachLights = new Transform[5];
        for (int i = 1; i <= 6; i++)
        {
            Vector3 pos = new Vector3(-420 + 120 * i, 200);
            Transform stage = Sprite(i.ToString(), view.container, pos, 100).transform;
            if (i == 6)
                view.shopCollider = stage.GetComponent<BoxCollider2D>();
            if (i >= 2 && i <= 5)
                view.level_locks[i - 2] = Sprite("lock" + i, stage, Vector3.zero).gameObject;
            if (i <= 5)
            {
                Button light = Button("Light" + i, ui.teachMask.transform, pos, delegate { view.onClickByTeachMode(stage); });
                Image("arrow" + i, light.transform, new Vector3(0, 80)).gameObject.SetActive(false);
                light.gameObject.SetActive(false);
                ui.teachLights[i - 1] = light.transform;
            }
        }
    }

    static GameObject RateUsPopUpPrefab()
    {
        RateUsPopUp popup = Add<RateUsPopUp>("RateUsPopUp", null);
        Button("Rate", popup.transform, new Vector3(0, -100), popup.onClickRate);
        Button("Later", popup.transform, new Vector3(0, -200), popup.onClickLater);
        return popup.gameObject;
    }

    /// <summary>The shop popup: buy, video and close buttons.</summary>
    static GameObject IapPopUpPrefab(string name)
    {
        IapPopUp popup = Add<IapPopUp>(name, null);
        Button("Buy", popup.transform, new Vector3(0, -100), popup.onClickBuy);
        Button("Video", popup.transform, new Vector3(0, -200), popup.onClickVideo);
        Button("Close", popup.transform, new Vector3(250, 350), popup.onClickClose);
        return popup.gameObject;
    }

    static Transform Canvas()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.tag = "Canvas";
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(768, 1024);
        return canvas.transform;
    }

    static GameObject Make(string name, Transform parent, Vector3 pos, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = pos;
        return go;
    }

    static T Add<T>(string name, Transform parent, Vector3 pos = default(Vector3)) where T : Component
    {
        return Make(name, parent, pos, typeof(T)).GetComponent<T>();
    }

    /// <summary>A sprite named after its placeholder art; a size gives it a box collider that size.</summary>
    static SpriteRenderer Sprite(string name, Transform parent, Vector3 pos, float size = 0f)
    {
        SpriteRenderer sprite = Add<SpriteRenderer>(name, parent, pos);
        sprite.sprite = Resources.Load<Sprite>(name);
        if (size > 0f)
            sprite.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        return sprite;
    }

    static Button Button(string name, Transform parent, Vector3 pos, UnityAction onClick)
    {
        Button button = Make(name, parent, pos, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static Image Image(string name, Transform parent, Vector3 pos)
    {
        Image image = Make(name, parent, pos, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        image.sprite = Resources.Load<Sprite>(name);
        return image;
    }

    /// <summary>A UI tool dragged by UGUIDrag that reports the targets it passes over.</summary>
    static CollisionTriggerTool Tool(string name, Transform parent, Vector3 pos, params Collider2D[] targets)
    {
        Image image = Image(name, parent, pos);
        image.gameObject.AddComponent<UGUIDrag>();
        CollisionTriggerTool tool = image.gameObject.AddComponent<CollisionTriggerTool>();
        tool.targets = targets;
        return tool;
    }

    static Particle2DSystem Particle(string name, Transform parent)
    {
        Particle2DSystem particle = Add<Particle2DSystem>(name, parent);
        particle.gameObject.SetActive(false);
        return particle;
    }

    /// <summary>The page manager with its four particles.</summary>
    static T Page<T>(Transform canvas) where T : GamePageManager
    {
        T page = Add<T>(typeof(T).Name, canvas);
        page.quanpingsmallParticle = Particle("quanpingsmallParticle", canvas);
        page.popupParticle = Particle("popupParticle", canvas);
        page.togetherParticle = Particle("togetherParticle", canvas);
        page.missionParticle = Particle("missionParticle", canvas);
        return page;
    }

    /// <summary>The page menu with hidden Next and Done buttons.</summary>
    static MenuController Menu(Transform canvas, UnityAction onNext, UnityAction onDone)
    {
        MenuController menu = Add<MenuController>("Menu", canvas);
        menu.nextBtn = Button("Next", menu.transform, new Vector3(300, -450), onNext).gameObject;
        menu.doneBtn = Button("Done", menu.transform, new Vector3(300, -450), onDone ?? menu.onClickDone).gameObject;
        menu.nextBtn.SetActive(false);
        menu.doneBtn.SetActive(false);
        return menu;
    }
}
