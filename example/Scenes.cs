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
        SceneManager.Register("MakeupPage", BuildMakeupPage);
        Resources.Register("IapPopUp", delegate { return IapPopUpPrefab("IapPopUp"); });
        Resources.Register("EyeshadowDiyPopup", EyeshadowDiyPopupPrefab);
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

    /// <summary>The face with its paint areas (each with a guide under a child), eight pages of toolboxes holding the
    /// paint tools and the product buttons and tools, and the sidebar docked at the right edge.</summary>
    static void BuildMakeupPage()
    {
        Transform canvas = Canvas();
        MakeupPageManager manager = Page<MakeupPageManager>(canvas);
        MakeupViewManager view = Add<MakeupViewManager>("MakeupViewManager", canvas);
        MakeupUIController ui = Add<MakeupUIController>("MakeupUIController", canvas);
        manager.gameViewController = view;
        manager.uiController = ui;
        manager.menuController = Menu(canvas, null, delegate { view.onGameSuccess(); manager.menuController.onClickDone(); });
        manager.menuController.doneBtn.SetActive(true);

        view.m_progressBg = Image("ProgressBg", canvas, new Vector3(0, 450)).gameObject;
        Image("ProgressFill", view.m_progressBg.transform, Vector3.zero).fillAmount = 0f;
        view.m_progressBg.SetActive(false);

        SpriteRenderer face = Sprite("Makeup", canvas, new Vector3(-50, 100));
        view.makeup = face.gameObject;
        view.eyes = Sprite("eyes", face.transform, new Vector3(0, 170));

        PageView pageView = Make("PageView", canvas, new Vector3(0, -400), typeof(RectTransform), typeof(PageView)).GetComponent<PageView>();
        pageView.onPageChanged.AddListener(view.onPageChange);
        view.toolboxs = new RectTransform[8];
        for (int i = 0; i < 8; i++)
        {
            Transform page = Make("Page" + (i + 1), pageView.transform, Vector3.zero, typeof(RectTransform)).transform;
            view.toolboxs[i] = (RectTransform)Image("Toolbox" + (i + 1), page, new Vector3(-50, 0)).transform;
        }

        string[] groups = { "zexia", "xiurong", "highline" };
        int[] counts = { 2, 6, 5 };
        UnityAction<CollisionTriggerTool>[] hovers = { view.onHoverZexia, view.onHoverZexiabi, view.onHoverXiurong, view.onHoverXiurongbi, view.onHoverHighLine, view.onHoverHighLinebi };
        for (int g = 0; g < 3; g++)
        {
            Transform group = Make(groups[g], face.transform, new Vector3(0, 100 - 100 * g)).transform;
            Collider2D[] areas = new Collider2D[counts[g]];
            for (int i = 0; i < areas.Length; i++)
            {
                SpriteRenderer area = Sprite("" + (i + 1), group, new Vector3(-250 + 80 * i, 0), 60);
                area.color = new Color(1, 1, 1, 0);
                Sprite("guide", Make("tip", area.transform, Vector3.zero).transform, Vector3.zero);
                areas[i] = area.GetComponent<Collider2D>();
            }
            for (int k = 0; k < 2; k++)
            {
                CollisionTriggerTool tool = Tool(groups[g] + (k == 0 ? "Tool" : "Eraser"), view.toolboxs[g], new Vector3(-160 + 75 * k, 0), areas);
                tool.onHover.AddListener(hovers[2 * g + k]);
                tool.onEnd.AddListener(delegate { view.onProgreeToolEnd(); });
            }
        }

        string[] products = { "Eyes", "Eyebrow", "Eyeliner", "Eyelash", "Eyeshadow", "Blusher", "Lipstick", "MutiLipstick" };
        int[] pageOf = { 3, 3, 4, 4, 5, 6, 7, 7 };
        UnityAction[] shows = { ui.showEyeSidebar, ui.showEyebrowSidebar, ui.showEyelinerSidebar, ui.showEyelashSidebasr, ui.showEyeshadowSidebar, ui.showBlusherSidebar, ui.showLipstickerSidebar, ui.showMutiLipstickerSidebar };
        Image[] boxes = new Image[8];
        RectTransform[] tools = new RectTransform[8];
        for (int i = 0; i < 8; i++)
        {
            Transform box = view.toolboxs[pageOf[i]];
            boxes[i] = Button(products[i] + "Btn", box, new Vector3(-160 + 75 * box.childCount, 0), shows[i]).GetComponent<Image>();
            if (i == 0)
                continue;
            tools[i] = (RectTransform)Make(products[i] + "Tool", box, new Vector3(-160 + 75 * box.childCount, 0), typeof(RectTransform), typeof(MakeupTool)).transform;
            Image("icon", tools[i], Vector3.zero);
        }
        Button("DiyBtn", view.toolboxs[5], new Vector3(-10, 0), delegate { ui.onShowDiyEyeshadow((RectTransform)canvas); });
        view.eyebrowTool = tools[1].GetComponent<MakeupTool>();
        view.eyelinerTool = tools[2].GetComponent<MakeupTool>();
        view.eyelashTool = tools[3].GetComponent<MakeupTool>();
        view.eyeshadowTool = tools[4].GetComponent<MakeupTool>();
        view.blusherTool = tools[5].GetComponent<MakeupTool>();
        view.lipstickTool = tools[6].GetComponent<MakeupTool>();
        view.mutilLipstickTool = tools[7].GetComponent<MakeupTool>();
        ui.eyeBrowTool = tools[1];
        ui.eyeLinerTool = tools[2];
        ui.eyeLashTool = tools[3];
        ui.eyeshadowTool = tools[4];
        ui.blusherTool = tools[5];

        ui.eyebrowBox = boxes[1];
        ui.eyeshadowBox = boxes[4];
        ui.blusherBox = boxes[5];
        ui.eyebrowBox.sprite = ui.eyebrowNormalSprite = Resources.Load<Sprite>("eyebrow_normal");
        ui.eyeshadowBox.sprite = ui.eyeshadowNormalBox = Resources.Load<Sprite>("eyeshadow_normal");
        ui.blusherBox.sprite = ui.blusherNormalSprite = Resources.Load<Sprite>("blusher_normal");
        ui.eyeborwUsedSprite = Resources.Load<Sprite>("eyebrow_used");
        ui.eyeshadowUsedBox = Resources.Load<Sprite>("eyeshadow_used");
        ui.blusherUsedSprite = Resources.Load<Sprite>("blusher_used");

        Transform dock = Make("Dock", canvas, new Vector3(384, 0), typeof(RectTransform)).transform;
        ui.sidebar = (RectTransform)Image("Sidebar", dock, new Vector3(80, 0)).transform;
        ui.m_sidebarContent = (RectTransform)Make("SidebarContent", ui.sidebar, Vector3.zero, typeof(RectTransform)).transform;
        Button("HideBtn", ui.sidebar, new Vector3(-80, 0), ui.hideSidebar);
        ui.sidebar.gameObject.SetActive(false);
        ui.m_iconsContent = (RectTransform)Make("IconsContent", canvas, new Vector3(2000, 2000), typeof(RectTransform)).transform;
    }

    static GameObject EyeshadowDiyPopupPrefab()
    {
        EyeshadowDiyPopup popup = Add<EyeshadowDiyPopup>("EyeshadowDiyPopup", null);
        Button("Close", popup.transform, new Vector3(250, 350), popup.onClickClose);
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
