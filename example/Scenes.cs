/*
 * Builds every scene and popup prefab of the game in code, and registers each builder by name with
 * the host's SceneManager and Resources. A scene builder makes a Canvas-tagged root, adds a page
 * manager with its particles through Page<T>, and assigns the objects it makes into fields of the
 * manager, view and UI scripts, wiring handlers to buttons, tools and page views. A prefab builder
 * returns a root with no parent. Small helpers (Make, Add, Sprite, Image, Button, IconButton,
 * Tool, Particle, Menu) create each object, and Sprite and Image load art named after the object.
 * Many objects start hidden, inactive, scaled to zero or transparent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Bones2D;

/// <summary>
/// The host's scene and prefab builders: each makes what the scene file would hold, under a Canvas-tagged root:
/// the objects the scripts' fields name, colliders where a tool or a tap must hit, and buttons and events wired
/// to the handlers the scripts offer.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Each scene name maps to a builder that runs when that name is loaded; the prefab names
        // below map the same way to builders that return a root.
        SceneManager.Register("StoryPage", BuildStoryPage);
        SceneManager.Register("MapPage", BuildMapPage);
        SceneManager.Register("PracticePage", BuildPracticePage);
        SceneManager.Register("HairPage", BuildHairPage);
        SceneManager.Register("MakeupPage", BuildMakeupPage);
        SceneManager.Register("RacePage", BuildRacePage);
        // Both shop popups share one builder; the delegate passes each name through, so only the
        // root's name differs.
        Resources.Register("IapPopUp", delegate { return IapPopUpPrefab("IapPopUp"); });
        Resources.Register("MiniIapPopup", delegate { return IapPopUpPrefab("MiniIapPopup"); });
        Resources.Register("RateUsPopUp", RateUsPopUpPrefab);
        Resources.Register("EyeshadowDiyPopup", EyeshadowDiyPopupPrefab);
        Resources.Register("PracticeButton", PracticeButtonPrefab);
        Resources.Register("PlayButton", PlayButtonPrefab);
        Resources.Register("PressButton", PressButtonPrefab);
        Resources.Register("PracticePopup", PracticePopupPrefab);
        Resources.Register("RankPopup", RankPopupPrefab);
    }

    static void BuildStoryPage()
    {
        Transform canvas = Canvas();
        StoryPageManager manager = Page<StoryPageManager>(canvas);
        manager.pages = new GameObject[3];
        // Creating the pages in reverse makes Page3 the first of them under the canvas and Page1
        // the last, so Page1 draws over the others in Unity UI, while pages[0] is still Page1.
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
        // With no handlers passed, Done falls back to the menu's own onClickDone.
        manager.menuController = Menu(canvas, null, null);
        manager.mapMat1 = new Material();
        manager.mapMat1.name = "mapMat1";

        MapPageViewController view = Add<MapPageViewController>("MapView", canvas);
        manager.viewController = view;
        // The map layer sits under the view, and the view's container is that layer's transform,
        // so the stages made below become its children.
        manager.mapLayerContainer = Add<MapLayer>("MapLayer", view.transform);
        view.container = manager.mapLayerContainer.transform;
        // The locks are indexed i - 2, so stage 2's lock is level_locks[0] and stage 5's is
        // level_locks[3]; stages 1 and 6 have none.
        view.level_locks = new GameObject[4];
        view.handTips = Sprite("handTips", canvas, Vector3.zero).transform;
        view.handTips.gameObject.SetActive(false);
        view.particle2D = Particle("particle2D", view.transform);
        // Sprite input goes to the view's GameObject as its receiver.
        Add<SpriteLayerInputManager>("SpriteInput", canvas).receiver = view.gameObject;

        MapUIController ui = Add<MapUIController>("MapUI", canvas);
        manager.uiController = ui;
        ui.btnHome = (RectTransform)Image("btnHome", canvas, new Vector3(-300, 100)).transform;
        // Store is a bare holder and btnStore is its child, so the manager's StoreBtn and the UI's
        // btnStore are different objects.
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
            // x = -420 + 120 * i places stage 1 at -300 and stage 6 at 300, 120 apart on y 200.
            Vector3 pos = new Vector3(-420 + 120 * i, 200);
            // The size 100 gives each stage a 100 by 100 box collider; stage 6's collider becomes
            // the shop collider.
            Transform stage = Sprite(i.ToString(), view.container, pos, 100).transform;
            if (i == 6)
                view.shopCollider = stage.GetComponent<BoxCollider2D>();
            if (i >= 2 && i <= 5)
                view.level_locks[i - 2] = Sprite("lock" + i, stage, Vector3.zero).gameObject;
            if (i <= 5)
            {
                // stage is declared inside the loop body, so each light's click passes its own
                // stage; the light reuses the stage's position but sits under teachMask.
                Button light = Button("Light" + i, ui.teachMask.transform, pos, delegate { view.onClickByTeachMode(stage); });
                // Each arrow sits 80 above its light, hidden; the light itself is hidden too, and
                // teachLights[i - 1] keeps it.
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

    static void BuildRacePage()
    {
        Transform canvas = Canvas();
        RacePageManager manager = Page<RacePageManager>(canvas);
        // bg and rbg are built the same way, each with a RawImage and a BackgroundController.
        manager.bg = Make("bg", canvas, Vector3.zero, typeof(RectTransform), typeof(RawImage), typeof(BackgroundController)).GetComponent<BackgroundController>();
        manager.rbg = Make("rbg", canvas, Vector3.zero, typeof(RectTransform), typeof(RawImage), typeof(BackgroundController)).GetComponent<BackgroundController>();
        // The order is fixed: index 0 loads the practice track and index 1 the race track.
        manager.bgsounds = new AudioClip[] { Resources.Load<AudioClip>("Race/bg_practice"), Resources.Load<AudioClip>("Race/bg_race") };
        // The player carries its Armature, Animator and controller on one object, and the
        // controller's player field gets that same Armature.
        GameObject player = Make("player", canvas, new Vector3(-600, -250), typeof(Armature), typeof(Animator), typeof(PlayerController));
        player.GetComponent<Animator>().eventFunction = "onCallback";
        manager.player = player.GetComponent<PlayerController>();
        manager.player.player = player.GetComponent<Armature>();
        // The fill starts empty inside its background, and the whole bar starts hidden, while
        // progressTxt stays active.
        GameObject bar = Image("progressBg", canvas, new Vector3(0, 460)).gameObject;
        manager.progress = Image("progress", bar.transform, Vector3.zero);
        manager.progress.fillAmount = 0f;
        bar.SetActive(false);
        manager.progressTxt = Add<Text>("progressTxt", canvas, new Vector3(0, 410));

        // x 768 is one canvas width, so the podium starts just past the right edge.
        manager.podiumBg = Image("podiumBg", canvas, new Vector3(768, 0)).transform;
        manager.podium = Make("podium", manager.podiumBg, new Vector3(0, -100)).transform;
        manager.medals = new Transform[3];
        manager.medalPlates = new RectTransform[3];
        Transform plates = Make("plates", canvas, new Vector3(384, -400), typeof(RectTransform)).transform;
        // The handlers are listed from medal 3 down to 1, so plate i gets onHovers[i].
        UnityAction<CollisionTriggerTool>[] onHovers = { manager.onHoverMedal3, manager.onHoverMedal2, manager.onHoverMedal1 };
        for (int i = 0; i < 3; i++)
        {
            // The places land at (0, 0), (-220, -30) and (220, -60), each with a 150 collider, and
            // they become the podium's only children, in that order.
            SpriteRenderer place = Sprite("place" + (i + 1), manager.podium, new Vector3(i == 0 ? 0 : i * 440 - 660, -30 * i), 150);
            // Each figure holds a spot 30 below it, and the medal inside that spot has its
            // renderer off.
            Transform spot = Make("spot", Sprite("figure" + (i + 1), place.transform, new Vector3(0, 120)).transform, new Vector3(0, -30)).transform;
            Sprite("medal" + (i + 1), spot, Vector3.zero).enabled = false;
            // The marks sit at x -200, 0 and 200, on y 200 of the podium background.
            manager.medals[i] = Sprite("mark" + (i + 1), manager.podiumBg, new Vector3(i * 200 - 200, 200)).transform;
        }
        for (int i = 0; i < 3; i++)
        {
            // All three plates take the same local position (130, 0) under plates.
            manager.medalPlates[i] = (RectTransform)Image("plate" + (i + 1), plates, new Vector3(130, 0)).transform;
            // GetChild(2 - i) depends on the places being the podium's only children: plate 1
            // targets place 3 and calls onHoverMedal3, and plate 3 targets place 1 and calls
            // onHoverMedal1.
            Tool("plateMedal" + (i + 1), manager.medalPlates[i], Vector3.zero, manager.podium.GetChild(2 - i).GetComponent<Collider2D>()).onHover.AddListener(onHovers[i]);
        }
        manager.finger = (RectTransform)Image("finger", canvas, Vector3.zero).transform;
        manager.finger.gameObject.SetActive(false);
        manager.menuController = Menu(canvas, null, null);
    }

    static GameObject PracticeButtonPrefab()
    {
        // Prefab gives a root with an Image, a Button and the controller; the click goes to the
        // controller's onClick.
        PracticeButtonController button = Prefab<PracticeButtonController>("PracticeButton");
        button.GetComponent<Button>().onClick.AddListener(button.onClick);
        return button.gameObject;
    }

    /// <summary>The race's tap button: its ring and marks in a container, its ratings beside.</summary>
    static GameObject PlayButtonPrefab()
    {
        PlayButtonController button = Prefab<PlayButtonController>("PlayButton");
        button.GetComponent<Button>().onClick.AddListener(button.onClick);
        button.container = (RectTransform)Make("container", button.transform, Vector3.zero, typeof(RectTransform)).transform;
        string[] names = { "bottom", "top", "shiny", "bottom_l", "top_l", "bing", "miss", "good", "cool", "perfect" };
        Image[] images = new Image[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // Indices 0 to 5 go into the container and 6 to 9 onto the button root; only "top" is
            // offset, to (-118, 135).
            images[i] = Image(names[i], i < 6 ? button.container : button.transform, i == 1 ? new Vector3(-118, 135) : Vector3.zero);
            // bing and the four ratings stay active but are scaled to zero; shiny, bottom_l and
            // top_l are deactivated; bottom and top stay visible.
            if (i >= 5)
                images[i].transform.localScale = Vector3.zero;
            else if (i >= 2)
                images[i].gameObject.SetActive(false);
        }
        // The fields are filled by index, so the names array above must keep this order.
        button.bottom = images[0];
        button.top = images[1];
        button.shiny = images[2];
        button.bottom_l = images[3];
        button.top_l = images[4];
        button.bing = images[5];
        button.miss = images[6];
        button.good = images[7];
        button.cool = images[8];
        button.perfect = images[9];
        return button.gameObject;
    }

    static GameObject PressButtonPrefab()
    {
        PressButtonController button = Prefab<PressButtonController>("PressButton");
        button.GetComponent<Button>().onClick.AddListener(button.onClick);
        return button.gameObject;
    }

    /// <summary>The practice and race popup: tips, success, failed and race panels with their buttons, and a
    /// 3-2-1 count.</summary>
    static GameObject PracticePopupPrefab()
    {
        PracticePopup popup = Add<PracticePopup>("PracticePopup", null);
        // Panel makes each part hidden, with one button whose name and click handler are given
        // here.
        popup.tips = Panel("tips", popup.transform, "Start", popup.onClickTips);
        popup.success = Panel("success", popup.transform, "Thanks", popup.onClickThanks);
        popup.faild = Panel("faild", popup.transform, "Retry", popup.onClickRetry);
        popup.race = Panel("race", popup.transform, "Go", popup.onClickRace);
        popup.count = Make("count", popup.transform, Vector3.zero, typeof(RectTransform));
        // The count holds children "3", "2" and "1" in that order, all hidden, and the count
        // itself is hidden below.
        for (int i = 3; i > 0; i--)
            Image(i.ToString(), popup.count.transform, Vector3.zero).gameObject.SetActive(false);
        popup.count.SetActive(false);
        return popup.gameObject;
    }

    /// <summary>The rank table: five rows (each with a plain and a highlighted back), the three racers and their
    /// scores in rows 1-3, the player in row 3.</summary>
    static GameObject RankPopupPrefab()
    {
        RankPopup popup = Add<RankPopup>("RankPopup", null);
        popup.ranks = new RectTransform[5];
        popup.players = new RectTransform[3];
        popup.scores = new Image[3];
        for (int i = 0; i < 5; i++)
        {
            // The rows sit at y 200, 100, 0, -100 and -200.
            popup.ranks[i] = (RectTransform)Image("rank" + (i + 1), popup.transform, new Vector3(0, 200 - 100 * i)).transform;
            Transform back = Make("back", popup.ranks[i], Vector3.zero, typeof(RectTransform)).transform;
            // Exactly one back shows per row: "mine" on the third row (i == 2) and "plain" on
            // every other row.
            Image("plain", back, Vector3.zero).gameObject.SetActive(i != 2);
            Image("mine", back, Vector3.zero).gameObject.SetActive(i == 2);
            // Rows 4 and 5 get no racer or score, so players and scores hold three entries each.
            if (i > 2)
                continue;
            popup.players[i] = (RectTransform)Image("racer" + (i + 1), popup.ranks[i], new Vector3(-150, 0)).transform;
            popup.scores[i] = Image("score" + (i + 1), popup.ranks[i], new Vector3(150, 0));
        }
        // The gold tint marks score 3, the score in the row with the highlighted back.
        popup.scores[2].color = new Color(1f, 0.8f, 0f);
        Button("Close", popup.transform, new Vector3(250, 350), popup.Close);
        return popup.gameObject;
    }

    /// <summary>A hidden popup panel with its button.</summary>
    static GameObject Panel(string name, Transform parent, string button, UnityAction onClick)
    {
        // The panel is built active, given its button 200 below, then hidden.
        GameObject panel = Image(name, parent, Vector3.zero).gameObject;
        Button(button, panel.transform, new Vector3(0, -200), onClick);
        panel.SetActive(false);
        return panel;
    }

    /// <summary>A tappable prefab root: an Image and a Button beside its controller.</summary>
    static T Prefab<T>(string name) where T : Component
    {
        // The root has no parent, and its Image, Button and controller all share the root object.
        return Make(name, null, Vector3.zero, typeof(RectTransform), typeof(Image), typeof(Button), typeof(T)).GetComponent<T>();
    }

    static void BuildPracticePage()
    {
        Transform canvas = Canvas();
        PracticeManager manager = Page<PracticeManager>(canvas);
        // Each outfit has layers stacked at the same spot; the alternate versions are deactivated
        // below.
        manager.hair = Sprite("hair", canvas, new Vector3(-100, 360)).gameObject;
        manager.shortHair = Sprite("shortHair", canvas, new Vector3(-100, 360)).gameObject;
        manager.glass = Sprite("glass", canvas, new Vector3(-100, 250)).gameObject;
        // The glass object stays active with only its renderer off, so GameObject.Find still finds
        // it and Show reports it as " off".
        manager.glass.GetComponent<SpriteRenderer>().enabled = false;
        manager.top = Sprite("top", canvas, new Vector3(-100, 100)).gameObject;
        manager.skirt = Sprite("skirt", canvas, new Vector3(-100, -50)).gameObject;
        manager.newDress = Sprite("newDress", canvas, new Vector3(-100, 50)).gameObject;
        manager.uiDress = Sprite("uiDress", canvas, new Vector3(-100, 50)).gameObject;
        manager.shoe = Sprite("shoe", canvas, new Vector3(-100, -350)).gameObject;
        manager.newShoe = Sprite("newShoe", canvas, new Vector3(-100, -350)).gameObject;
        manager.uiShoe = Sprite("uiShoe", canvas, new Vector3(-100, -350)).gameObject;
        manager.shortHair.SetActive(false);
        manager.newDress.SetActive(false);
        manager.uiDress.SetActive(false);
        manager.newShoe.SetActive(false);
        manager.uiShoe.SetActive(false);

        // These arrays are index-aligned: the dress target is at (-100, 50) with a 200 box, and
        // the comb target is at (-100, 380) with a 120 box.
        string[] items = { "dress", "shoes", "glasses", "comb" };
        Vector3[] spots = { new Vector3(-100, 50), new Vector3(-100, -350), new Vector3(-100, 250), new Vector3(-100, 380) };
        float[] sizes = { 200f, 120f, 80f, 120f };
        manager.dragers = new Transform[4];
        manager.targets = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // A target is a bare BoxCollider2D with no sprite.
            GameObject target = Make(items[i] + "Target", canvas, spots[i], typeof(BoxCollider2D));
            target.GetComponent<BoxCollider2D>().size = new Vector2(sizes[i], sizes[i]);
            manager.targets[i] = target.transform;
            // Items line up at x 250, with y running 250, 50, -150, -350; each gets a 100 collider
            // and SpriteDrag.
            SpriteRenderer drager = Sprite(items[i] + "Item", canvas, new Vector3(250, 250 - 200 * i), 100f);
            drager.gameObject.AddComponent<SpriteDrag>();
            manager.dragers[i] = drager.transform;
        }
        // The four points under the comb target sit at (-40, 40), (40, 20), (-40, 0) and (40,
        // -20).
        for (int i = 0; i < 4; i++)
            Make("point" + (i + 1), manager.targets[3], new Vector3(i % 2 == 0 ? -40 : 40, 40 - 20 * i));

        manager.comb = Sprite("comb", canvas, Vector3.zero).transform;
        manager.comb.gameObject.SetActive(false);
        manager.handTips = Sprite("handTips", canvas, Vector3.zero).transform;
        manager.handTips.gameObject.SetActive(false);
        // Next runs enterPracticeScene, and Done falls back to the menu's own handler.
        manager.menuController = Menu(canvas, manager.enterPracticeScene, null);
    }

    /// <summary>The face with its paint areas (each with a guide under a child) and its product areas, eight pages of
    /// toolboxes holding the paint tools and the product buttons and tools, and the sidebar docked at the right edge.</summary>
    static void BuildMakeupPage()
    {
        Transform canvas = Canvas();
        MakeupPageManager manager = Page<MakeupPageManager>(canvas);
        MakeupViewManager view = Add<MakeupViewManager>("MakeupViewManager", canvas);
        MakeupUIController ui = Add<MakeupUIController>("MakeupUIController", canvas);
        manager.gameViewController = view;
        manager.uiController = ui;
        // The delegate reads manager.menuController when clicked, after this assignment, so Done
        // runs onGameSuccess and then the menu's onClickDone.
        manager.menuController = Menu(canvas, null, delegate { view.onGameSuccess(); manager.menuController.onClickDone(); });
        // Unlike on the other pages, Done is shown from the start here.
        manager.menuController.doneBtn.SetActive(true);

        // The fill starts empty, and the whole bar is hidden.
        view.m_progressBg = Image("ProgressBg", canvas, new Vector3(0, 450)).gameObject;
        Image("ProgressFill", view.m_progressBg.transform, Vector3.zero).fillAmount = 0f;
        view.m_progressBg.SetActive(false);

        SpriteRenderer face = Sprite("Makeup", canvas, new Vector3(-50, 100));
        view.makeup = face.gameObject;
        view.eyes = Sprite("eyes", face.transform, new Vector3(0, 170));

        // The PageView has eight pages, Page1 to Page8.
        PageView pageView = Make("PageView", canvas, new Vector3(0, -400), typeof(RectTransform), typeof(PageView)).GetComponent<PageView>();
        pageView.onPageChanged.AddListener(view.onPageChange);
        view.toolboxs = new RectTransform[8];
        for (int i = 0; i < 8; i++)
        {
            Transform page = Make("Page" + (i + 1), pageView.transform, Vector3.zero, typeof(RectTransform)).transform;
            // toolboxs[i] is the Toolbox image, at (-50, 0) inside its page, not the page itself.
            view.toolboxs[i] = (RectTransform)Image("Toolbox" + (i + 1), page, new Vector3(-50, 0)).transform;
        }

        string[] groups = { "zexia", "xiurong", "highline" };
        // Group g gets counts[g] areas; hovers holds a tool and eraser pair per group, read as 2 *
        // g + k.
        int[] counts = { 2, 6, 5 };
        UnityAction<CollisionTriggerTool>[] hovers = { view.onHoverZexia, view.onHoverZexiabi, view.onHoverXiurong, view.onHoverXiurongbi, view.onHoverHighLine, view.onHoverHighLinebi };
        for (int g = 0; g < 3; g++)
        {
            // The three groups sit on the face at y 100, 0 and -100.
            Transform group = Make(groups[g], face.transform, new Vector3(0, 100 - 100 * g)).transform;
            Collider2D[] areas = new Collider2D[counts[g]];
            for (int i = 0; i < areas.Length; i++)
            {
                // Areas are named "1" to "n" at x -250 + 80 * i, fully transparent, each with a 60
                // collider and a guide sprite under a "tip" child.
                SpriteRenderer area = Sprite("" + (i + 1), group, new Vector3(-250 + 80 * i, 0), 60);
                area.color = new Color(1, 1, 1, 0);
                Sprite("guide", Make("tip", area.transform, Vector3.zero).transform, Vector3.zero);
                areas[i] = area.GetComponent<Collider2D>();
            }
            for (int k = 0; k < 2; k++)
            {
                // Group g's tool (x -160) and eraser (x -85) go in toolbox g, and both check the
                // same areas array.
                CollisionTriggerTool tool = Tool(groups[g] + (k == 0 ? "Tool" : "Eraser"), view.toolboxs[g], new Vector3(-160 + 75 * k, 0), areas);
                tool.onHover.AddListener(hovers[2 * g + k]);
                // The parameterless anonymous method ignores whatever argument onEnd passes.
                tool.onEnd.AddListener(delegate { view.onProgreeToolEnd(); });
            }
        }

        string[] parts = { "eyebrow", "eyeliner", "eyelash", "eyeshadow", "blusher", "lips" };
        SpriteRenderer[] paints = new SpriteRenderer[6];
        for (int i = 0; i < 6; i++)
        {
            // The six paint targets sit at x 200, with y falling from 260 to 60 in steps of 40;
            // each is transparent with a 40 collider.
            paints[i] = Sprite(parts[i], face.transform, new Vector3(200, 260 - 40 * i), 40);
            paints[i].color = new Color(1, 1, 1, 0);
        }

        string[] products = { "Eyes", "Eyebrow", "Eyeliner", "Eyelash", "Eyeshadow", "Blusher", "Lipstick", "MutiLipstick" };
        // pageOf gives the toolbox index: Eyes and Eyebrow go to 3, Eyeliner and Eyelash to 4,
        // Eyeshadow to 5, Blusher to 6, and both lipsticks to 7.
        int[] pageOf = { 3, 3, 4, 4, 5, 6, 7, 7 };
        UnityAction[] shows = { ui.showEyeSidebar, ui.showEyebrowSidebar, ui.showEyelinerSidebar, ui.showEyelashSidebasr, ui.showEyeshadowSidebar, ui.showBlusherSidebar, ui.showLipstickerSidebar, ui.showMutiLipstickerSidebar };
        Image[] boxes = new Image[8];
        RectTransform[] tools = new RectTransform[8];
        for (int i = 0; i < 8; i++)
        {
            Transform box = view.toolboxs[pageOf[i]];
            // x comes from the box's child count before adding, so in toolbox 3 EyesBtn lands at
            // -160, EyebrowBtn at -85 and EyebrowTool at -10.
            boxes[i] = Button(products[i] + "Btn", box, new Vector3(-160 + 75 * box.childCount, 0), shows[i]).GetComponent<Image>();
            // Eyes has a button only, so tools[0] stays null and is never read.
            if (i == 0)
                continue;
            tools[i] = (RectTransform)Make(products[i] + "Tool", box, new Vector3(-160 + 75 * box.childCount, 0), typeof(RectTransform), typeof(MakeupTool)).transform;
            Image("icon", tools[i], Vector3.zero);
            tools[i].gameObject.AddComponent<UGUIDrag>();
            // Math.Min maps Eyebrow (1) to paints[0] up to Lipstick (6) to paints[5]; MutiLipstick
            // (7) also gets paints[5], the lips.
            tools[i].GetComponent<MakeupTool>().area = paints[Math.Min(i - 1, 5)];
        }
        // The Diy button takes a fixed x -10 in toolbox 5, after EyeshadowBtn at -160 and
        // EyeshadowTool at -85.
        Button("DiyBtn", view.toolboxs[5], new Vector3(-10, 0), delegate { ui.onShowDiyEyeshadow((RectTransform)canvas); });
        // These reads need tools[1] to [7] to be set, which the loop above does for every i except
        // 0.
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
        // Each box and its UI field start with the same normal sprite; the used sprites are loaded
        // only into fields.
        ui.eyebrowBox.sprite = ui.eyebrowNormalSprite = Resources.Load<Sprite>("eyebrow_normal");
        ui.eyeshadowBox.sprite = ui.eyeshadowNormalBox = Resources.Load<Sprite>("eyeshadow_normal");
        ui.blusherBox.sprite = ui.blusherNormalSprite = Resources.Load<Sprite>("blusher_normal");
        ui.eyeborwUsedSprite = Resources.Load<Sprite>("eyebrow_used");
        ui.eyeshadowUsedBox = Resources.Load<Sprite>("eyeshadow_used");
        ui.blusherUsedSprite = Resources.Load<Sprite>("blusher_used");

        // x 384 is half the 768 canvas width, the right edge; the sidebar hangs 80 past it, and
        // HideBtn's -80 puts it back at the edge.
        Transform dock = Make("Dock", canvas, new Vector3(384, 0), typeof(RectTransform)).transform;
        ui.sidebar = (RectTransform)Image("Sidebar", dock, new Vector3(80, 0)).transform;
        ui.m_sidebarContent = (RectTransform)Make("SidebarContent", ui.sidebar, Vector3.zero, typeof(RectTransform)).transform;
        Button("HideBtn", ui.sidebar, new Vector3(-80, 0), ui.hideSidebar);
        ui.sidebar.gameObject.SetActive(false);
        // (2000, 2000) lies far off the 768 by 1024 canvas.
        ui.m_iconsContent = (RectTransform)Make("IconsContent", canvas, new Vector3(2000, 2000), typeof(RectTransform)).transform;
    }

    static GameObject EyeshadowDiyPopupPrefab()
    {
        EyeshadowDiyPopup popup = Add<EyeshadowDiyPopup>("EyeshadowDiyPopup", null);
        Button("Close", popup.transform, new Vector3(250, 350), popup.onClickClose);
        return popup.gameObject;
    }

    /// <summary>The salon: the model's hair layers, six pages of tools, the sidebar and the menu.</summary>
    static void BuildHairPage()
    {
        Transform canvas = Canvas();
        HairPageManager manager = Page<HairPageManager>(canvas);
        HairGameViewManager view = Add<HairGameViewManager>("HairGameView", canvas);
        // The UI root sits at x 384, the canvas's right edge.
        HairUIController ui = Add<HairUIController>("UI", canvas, new Vector3(384, 0));
        manager.gameViewController = view;
        manager.uiController = ui;
        Transform model = manager.modelContainer = Make("Model", canvas, Vector3.zero).transform;
        Vector3 head = new Vector3(0, 150);
        // dirty's 300 collider is the target of the shampoo and dryer tools; only child "1" of its
        // three children starts with its renderer on.
        view.dirty = Sprite("dirty", model, head, 300);
        for (int i = 1; i <= 3; i++)
            Sprite(i.ToString(), view.dirty.transform, Vector3.zero).enabled = i == 1;
        view.water = Sprite("water", model, head).gameObject;
        // water stays active with only its renderer off.
        view.water.GetComponent<SpriteRenderer>().enabled = false;
        view.messy_hair = Make("messy_hair", model, head).transform;
        Transform patches = Make("patches", model, head).transform;
        // There are six tufts but five coats: the loop breaks after the sixth tuft, before it
        // would make a sixth coat.
        Collider2D[] tufts = new Collider2D[6], coats = new Collider2D[5];
        for (int i = 0; i < 6; i++)
        {
            SpriteRenderer tuft = Sprite((i + 1).ToString(), view.messy_hair, new Vector3(-125 + 50 * i, 60), 40);
            tuft.color = new Color(1, 1, 1, 0);
            tufts[i] = tuft.GetComponent<Collider2D>();
            // Tufts sit at x -125 to 125 on y 60, coats at x -120 to 120 on y -60, all
            // transparent.
            if (i == 5)
                break;
            SpriteRenderer coat = Sprite((i + 1).ToString(), patches, new Vector3(-120 + 60 * i, -60), 50);
            coat.color = new Color(1, 1, 1, 0);
            coats[i] = coat.GetComponent<Collider2D>();
        }
        view.hair_hou = Sprite("hair_hou", model, head, 300);
        // The path under the back hair holds three points at x -100, 0 and 100.
        Transform path = Make("path", view.hair_hou.transform, new Vector3(0, 80)).transform;
        for (int i = 0; i < 3; i++)
            Make("point" + i, path, new Vector3(-100 + 100 * i, -60));
        view.hair_qian = Sprite("hair_qian", model, head);
        view.headWear = Sprite("headWear", model, new Vector3(0, 330));
        // The hair layers and headwear start hidden; the back hair keeps its 300 collider for the
        // color comb.
        view.hair_hou.gameObject.SetActive(false);
        view.hair_qian.gameObject.SetActive(false);
        view.headWear.gameObject.SetActive(false);

        PageView pageView = Add<PageView>("Pages", canvas);
        pageView.onPageChanged.AddListener(view.onChangePage);
        Transform[] page = new Transform[6];
        for (int i = 0; i < 6; i++)
            page[i] = Make("Page" + i, pageView.transform, Vector3.zero, typeof(RectTransform)).transform;
        // Next calls onNextClick with the Next button and then turns the page view forward;
        // manager.menuController is read at click time.
        MenuController menu = manager.menuController = Menu(canvas, delegate { view.onNextClick(manager.menuController.nextBtn); pageView.NextPage(); }, null);
        // Passing false keeps Done's local position, which is then set to (300, -350) on page 5,
        // and Done is shown.
        menu.doneBtn.transform.SetParent(page[5], false);
        menu.doneBtn.transform.localPosition = new Vector3(300, -350);
        menu.doneBtn.SetActive(true);

        // cap is declared first so the click delegate can use the variable this statement assigns;
        // by click time it holds the Image.
        Image cap = null;
        cap = IconButton("cap", page[0], new Vector3(-300, -350), delegate { view.onClickHufashu(cap); }).GetComponent<Image>();
        Collider2D hair = view.dirty.GetComponent<Collider2D>();
        // The shampoo tool targets the dirty head's collider, and the conditioner targets the five
        // coats.
        CollisionTriggerTool shampoo = Tool("hand_xifasu", page[0], new Vector3(-150, -100), hair);
        shampoo.onHover.AddListener(view.onHoverHairDirty);
        CollisionTriggerTool conditioner = Tool("hand_hufasu", page[0], new Vector3(150, -100), coats);
        conditioner.onHover.AddListener(view.onHoverHufasu);
        conditioner.onEnd.AddListener(view.hand_hufasu_tool_end);
        view.hand_xifasu = shampoo.gameObject;
        view.hand_hufasu = conditioner.gameObject;
        // Both hand tools stay active but scaled to zero.
        shampoo.transform.localScale = conditioner.transform.localScale = Vector3.zero;
        view.xifasu = Sprite("xifasu", page[0], new Vector3(-250, 50)).gameObject;
        view.hufasu = Sprite("hufasu", page[0], new Vector3(250, 50)).gameObject;
        view.xifasu.SetActive(false);
        view.hufasu.SetActive(false);
        CollisionTriggerTool dryer = Tool("dryer", page[1], new Vector3(250, -150), hair);
        dryer.onHover.AddListener(view.onHoverHairDryer);
        CollisionTriggerTool comb = Tool("messyComb", page[2], new Vector3(250, -250), tufts);
        comb.onHover.AddListener(view.onHoverMessyHair);
        // The comb starts with its UGUIDrag disabled; its half-transparent child image is kept in
        // messyHairComb.
        comb.GetComponent<UGUIDrag>().enabled = false;
        view.messyHairComb = Image("messyHairComb", comb.transform, Vector3.zero);
        view.messyHairComb.color = new Color(1, 1, 1, 0.5f);
        view.progress = Image("progress", Make("progressBar", page[2], new Vector3(0, -420), typeof(RectTransform)).transform, Vector3.zero);
        view.progress.fillAmount = 0f;
        // The order of unableTools is wash, cap, shower, dryer, comb.
        view.unableTools = new GameObject[] {
            IconButton("wash", page[0], new Vector3(-300, -250), view.onHairWashClick).gameObject, cap.gameObject,
            IconButton("shower", page[0], new Vector3(-300, -150), view.onShowerClick).gameObject, dryer.gameObject, comb.gameObject };

        Button("styleBtn", page[3], new Vector3(-300, -250), view.onClickHairStyle);
        Button("colorBtn", page[4], new Vector3(-300, -250), view.onClickHairColor);
        // The color comb sits under its own home holder on page 4 and targets the back hair's
        // collider.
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
            // n copies i, so each end handler passes its own 0, 1 or 2; the shared loop variable
            // would read 3 at drag time.
            int n = i;
            SpriteDrag perfume = Image("Perfume_" + i, page[5], new Vector3(-100 + 100 * i, -350)).gameObject.AddComponent<SpriteDrag>();
            perfume.OnBeginDragAction = delegate { view.onPerfumeStart(); };
            perfume.OnEndDragAction = delegate { view.onPerfumeEnd(n); };
            view.perfumeParticles[i] = Particle("perfumeParticle" + i, page[5]);
        }

        // The sidebar sits at (80, 400) under the UI root and starts hidden.
        ui.sidebar = Make("sidebar", ui.transform, new Vector3(80, 400), typeof(RectTransform)).GetComponent<RectTransform>();
        ui.m_sidebarContent = Make("sidebarContent", ui.sidebar, Vector3.zero, typeof(RectTransform)).GetComponent<RectTransform>();
        ui.sidebar.gameObject.SetActive(false);
        ui.m_iconsContent = Make("icons", canvas, new Vector3(-600, 0), typeof(RectTransform)).GetComponent<RectTransform>();
        ui.headwearIcons = Make("headwearIcons", ui.m_iconsContent, Vector3.zero, typeof(RectTransform)).GetComponent<RectTransform>();
        // 100 by 600 fits the six icons placed 100 apart, from y 0 to -500.
        ui.headwearIcons.sizeDelta = new Vector2(100, 600);
        for (int i = 0; i < 6; i++)
        {
            // icon is declared inside the loop and set to null first, so each click delegate sees
            // its own icon.
            ToolIconButton icon = null;
            icon = IconButton("Headwear_" + i, ui.headwearIcons, new Vector3(0, -100 * i), delegate { view.onChangeHeadwear((RectTransform)icon.transform); });
        }
        ui.headwearIcons.gameObject.SetActive(false);
    }

    /// <summary>The shop popup: buy, video and close buttons.</summary>
    static GameObject IapPopUpPrefab(string name)
    {
        // name becomes the root's name, which keeps the two shop popups apart.
        IapPopUp popup = Add<IapPopUp>(name, null);
        Button("Buy", popup.transform, new Vector3(0, -100), popup.onClickBuy);
        Button("Video", popup.transform, new Vector3(0, -200), popup.onClickVideo);
        Button("Close", popup.transform, new Vector3(250, 350), popup.onClickClose);
        return popup.gameObject;
    }

    static Transform Canvas()
    {
        // The "Canvas" tag is what Program's show command looks up when no name is given.
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.tag = "Canvas";
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(768, 1024);
        return canvas.transform;
    }

    static GameObject Make(string name, Transform parent, Vector3 pos, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        // worldPositionStays is false, so pos is local to the parent; a null parent leaves the
        // object at the root.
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
        // Resources.Load returns null when no art has this name, and Show then prints "none".
        SpriteRenderer sprite = Add<SpriteRenderer>(name, parent, pos);
        sprite.sprite = Resources.Load<Sprite>(name);
        // A size of 0, the default, adds no collider.
        if (size > 0f)
            sprite.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        return sprite;
    }

    static Button Button(string name, Transform parent, Vector3 pos, UnityAction onClick)
    {
        // A button's Image gets no sprite, unlike the Image helper.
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
        // It has an Image with its sprite plus ToolIconButton, but no Button component.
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
        // The targets array is stored as passed, so tools built from the same array share it.
        tool.targets = targets;
        return tool;
    }

    static Particle2DSystem Particle(string name, Transform parent)
    {
        Particle2DSystem particle = Add<Particle2DSystem>(name, parent);
        // Every particle starts inactive.
        particle.gameObject.SetActive(false);
        return particle;
    }

    /// <summary>The page manager with its four particles.</summary>
    static T Page<T>(Transform canvas) where T : GamePageManager
    {
        // The manager is named after its type, such as "StoryPageManager", and its four particles
        // are added to the canvas, inactive.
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
        // Next and Done share one spot, (300, -450), and both start hidden; a null onDone falls
        // back to the menu's onClickDone.
        menu.doneBtn = Button("Done", menu.transform, new Vector3(300, -450), onDone ?? menu.onClickDone).gameObject;
        menu.nextBtn.SetActive(false);
        menu.doneBtn.SetActive(false);
        return menu;
    }
}
