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
        SceneManager.Register("PracticePage", BuildPracticePage);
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

    static void BuildPracticePage()
    {
        Transform canvas = Canvas();
        PracticeManager manager = Page<PracticeManager>(canvas);
        manager.hair = Sprite("hair", canvas, new Vector3(-100, 360)).gameObject;
        manager.shortHair = Sprite("shortHair", canvas, new Vector3(-100, 360)).gameObject;
        manager.glass = Sprite("glass", canvas, new Vector3(-100, 250)).gameObject;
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

        string[] items = { "dress", "shoes", "glasses", "comb" };
        Vector3[] spots = { new Vector3(-100, 50), new Vector3(-100, -350), new Vector3(-100, 250), new Vector3(-100, 380) };
        float[] sizes = { 200f, 120f, 80f, 120f };
        manager.dragers = new Transform[4];
        manager.targets = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject target = Make(items[i] + "Target", canvas, spots[i], typeof(BoxCollider2D));
            target.GetComponent<BoxCollider2D>().size = new Vector2(sizes[i], sizes[i]);
            manager.targets[i] = target.transform;
            SpriteRenderer drager = Sprite(items[i] + "Item", canvas, new Vector3(250, 250 - 200 * i), 100f);
            drager.gameObject.AddComponent<SpriteDrag>();
            manager.dragers[i] = drager.transform;
        }
        for (int i = 0; i < 4; i++)
            Make("point" + (i + 1), manager.targets[3], new Vector3(i % 2 == 0 ? -40 : 40, 40 - 20 * i));

        manager.comb = Sprite("comb", canvas, Vector3.zero).transform;
        manager.comb.gameObject.SetActive(false);
        manager.handTips = Sprite("handTips", canvas, Vector3.zero).transform;
        manager.handTips.gameObject.SetActive(false);
        manager.menuController = Menu(canvas, manager.enterPracticeScene, null);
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
