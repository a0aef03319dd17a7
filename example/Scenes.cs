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
        SceneManager.Register("HairPage", BuildHairPage);
        Resources.Register("IapPopUp", delegate { return IapPopUpPrefab("IapPopUp"); });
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

    /// <summary>The salon: the model's hair layers, six pages of tools, the sidebar and the menu.</summary>
    static void BuildHairPage()
    {
        Transform canvas = Canvas();
        HairPageManager manager = Page<HairPageManager>(canvas);
        HairGameViewManager view = Add<HairGameViewManager>("HairGameView", canvas);
        HairUIController ui = Add<HairUIController>("UI", canvas, new Vector3(384, 0));
        manager.gameViewController = view;
        manager.uiController = ui;
        Transform model = manager.modelContainer = Make("Model", canvas, Vector3.zero).transform;
        Vector3 head = new Vector3(0, 150);
        view.dirty = Sprite("dirty", model, head, 300);
        for (int i = 1; i <= 3; i++)
            Sprite(i.ToString(), view.dirty.transform, Vector3.zero).enabled = i == 1;
        view.water = Sprite("water", model, head).gameObject;
        view.water.GetComponent<SpriteRenderer>().enabled = false;
        view.messy_hair = Make("messy_hair", model, head).transform;
        Transform patches = Make("patches", model, head).transform;
        Collider2D[] tufts = new Collider2D[6], coats = new Collider2D[5];
        for (int i = 0; i < 6; i++)
        {
            SpriteRenderer tuft = Sprite((i + 1).ToString(), view.messy_hair, new Vector3(-125 + 50 * i, 60), 40);
            tuft.color = new Color(1, 1, 1, 0);
            tufts[i] = tuft.GetComponent<Collider2D>();
            if (i == 5)
                break;
            SpriteRenderer coat = Sprite((i + 1).ToString(), patches, new Vector3(-120 + 60 * i, -60), 50);
            coat.color = new Color(1, 1, 1, 0);
            coats[i] = coat.GetComponent<Collider2D>();
        }
        view.hair_hou = Sprite("hair_hou", model, head, 300);
        Transform path = Make("path", view.hair_hou.transform, new Vector3(0, 80)).transform;
        for (int i = 0; i < 3; i++)
            Make("point" + i, path, new Vector3(-100 + 100 * i, -60));
        view.hair_qian = Sprite("hair_qian", model, head);
        view.headWear = Sprite("headWear", model, new Vector3(0, 330));
        view.hair_hou.gameObject.SetActive(false);
        view.hair_qian.gameObject.SetActive(false);
        view.headWear.gameObject.SetActive(false);

        PageView pageView = Add<PageView>("Pages", canvas);
        pageView.onPageChanged.AddListener(view.onChangePage);
        Transform[] page = new Transform[6];
        for (int i = 0; i < 6; i++)
            page[i] = Make("Page" + i, pageView.transform, Vector3.zero, typeof(RectTransform)).transform;
        MenuController menu = manager.menuController = Menu(canvas, delegate { view.onNextClick(manager.menuController.nextBtn); pageView.NextPage(); }, null);
        menu.doneBtn.transform.SetParent(page[5], false);
        menu.doneBtn.transform.localPosition = new Vector3(300, -350);
        menu.doneBtn.SetActive(true);

        Image cap = null;
        cap = IconButton("cap", page[0], new Vector3(-300, -350), delegate { view.onClickHufashu(cap); }).GetComponent<Image>();
        Collider2D hair = view.dirty.GetComponent<Collider2D>();
        CollisionTriggerTool shampoo = Tool("hand_xifasu", page[0], new Vector3(-150, -100), hair);
        shampoo.onHover.AddListener(view.onHoverHairDirty);
        CollisionTriggerTool conditioner = Tool("hand_hufasu", page[0], new Vector3(150, -100), coats);
        conditioner.onHover.AddListener(view.onHoverHufasu);
        conditioner.onEnd.AddListener(view.hand_hufasu_tool_end);
        view.hand_xifasu = shampoo.gameObject;
        view.hand_hufasu = conditioner.gameObject;
        shampoo.transform.localScale = conditioner.transform.localScale = Vector3.zero;
        view.xifasu = Sprite("xifasu", page[0], new Vector3(-250, 50)).gameObject;
        view.hufasu = Sprite("hufasu", page[0], new Vector3(250, 50)).gameObject;
        view.xifasu.SetActive(false);
        view.hufasu.SetActive(false);
        CollisionTriggerTool dryer = Tool("dryer", page[1], new Vector3(250, -150), hair);
        dryer.onHover.AddListener(view.onHoverHairDryer);
        CollisionTriggerTool comb = Tool("messyComb", page[2], new Vector3(250, -250), tufts);
        comb.onHover.AddListener(view.onHoverMessyHair);
        comb.GetComponent<UGUIDrag>().enabled = false;
        view.messyHairComb = Image("messyHairComb", comb.transform, Vector3.zero);
        view.messyHairComb.color = new Color(1, 1, 1, 0.5f);
        view.progress = Image("progress", Make("progressBar", page[2], new Vector3(0, -420), typeof(RectTransform)).transform, Vector3.zero);
        view.progress.fillAmount = 0f;
        view.unableTools = new GameObject[] {
            IconButton("wash", page[0], new Vector3(-300, -250), view.onHairWashClick).gameObject, cap.gameObject,
            IconButton("shower", page[0], new Vector3(-300, -150), view.onShowerClick).gameObject, dryer.gameObject, comb.gameObject };

        Button("styleBtn", page[3], new Vector3(-300, -250), view.onClickHairStyle);
        Button("colorBtn", page[4], new Vector3(-300, -250), view.onClickHairColor);
        CollisionTriggerTool colorComb = Tool("colorComb", Make("colorCombHome", page[4], new Vector3(250, -250), typeof(RectTransform)).transform, Vector3.zero, view.hair_hou.GetComponent<Collider2D>());
        colorComb.onHover.AddListener(view.onHoverHairColorComb);
        view._colorComb = (RectTransform)colorComb.transform;
        view._colorCombColor = Image("combColor", colorComb.transform, Vector3.zero);
        view._colorCombColor.gameObject.SetActive(false);

        Button("headwearBtn", page[5], new Vector3(-300, -250), view.onClickHeadwear);
        view.handTips = Image("handTips", page[5], new Vector3(0, -200)).gameObject;
        view.handTips.SetActive(false);
        view.perfumeParticles = new Particle2DSystem[3];
        for (int i = 0; i < 3; i++)
        {
            int n = i;
            SpriteDrag perfume = Image("Perfume_" + i, page[5], new Vector3(-100 + 100 * i, -350)).gameObject.AddComponent<SpriteDrag>();
            perfume.OnBeginDragAction = delegate { view.onPerfumeStart(); };
            perfume.OnEndDragAction = delegate { view.onPerfumeEnd(n); };
            view.perfumeParticles[i] = Particle("perfumeParticle" + i, page[5]);
        }

        ui.sidebar = Make("sidebar", ui.transform, new Vector3(80, 400), typeof(RectTransform)).GetComponent<RectTransform>();
        ui.m_sidebarContent = Make("sidebarContent", ui.sidebar, Vector3.zero, typeof(RectTransform)).GetComponent<RectTransform>();
        ui.sidebar.gameObject.SetActive(false);
        ui.m_iconsContent = Make("icons", canvas, new Vector3(-600, 0), typeof(RectTransform)).GetComponent<RectTransform>();
        ui.headwearIcons = Make("headwearIcons", ui.m_iconsContent, Vector3.zero, typeof(RectTransform)).GetComponent<RectTransform>();
        ui.headwearIcons.sizeDelta = new Vector2(100, 600);
        for (int i = 0; i < 6; i++)
        {
            ToolIconButton icon = null;
            icon = IconButton("Headwear_" + i, ui.headwearIcons, new Vector3(0, -100 * i), delegate { view.onChangeHeadwear((RectTransform)icon.transform); });
        }
        ui.headwearIcons.gameObject.SetActive(false);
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

    /// <summary>An icon or tool button that the game can lock or disable.</summary>
    static ToolIconButton IconButton(string name, Transform parent, Vector3 pos, UnityAction onClick)
    {
        ToolIconButton button = Image(name, parent, pos).gameObject.AddComponent<ToolIconButton>();
        button.onClick.AddListener(onClick);
        return button;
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
