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
