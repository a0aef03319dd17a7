/*
 * Builds eight hidden icon panels, one per makeup category, and shows one at a time in a sliding
 * sidebar. At start each panel is created under m_iconsContent, and its icon clicks are forwarded
 * to MakeupPageManager's game view controller. A show method moves the chosen panel into
 * m_sidebarContent, drops it in and slides the sidebar on screen. Some show methods also highlight
 * a toolbar box and make a tool jump. hideSidebar slides the sidebar off and resets the boxes.
 * Start must run before any show method, since the panels are created there.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MakeupUIController : MonoBehaviour
{
    public RectTransform sidebar;
    public RectTransform m_sidebarContent;
    public RectTransform m_iconsContent;

    private RectTransform m_eyeIcons;
    private RectTransform m_eyebrowIcons;
    private RectTransform m_eyelinerIcons;
    private RectTransform m_eyelashIcons;
    private RectTransform m_blusherIcons;
    private RectTransform m_eyeshadowIcons;
    private RectTransform m_lipstickerIcons;
    private RectTransform m_mutLipstickerIcons;
    /// <summary>
    /// The panel last passed to showSidebar; hideSidebar leaves it set, so reshowing the same panel
    /// skips the swap and the drop-in animation.
    /// </summary>
    private RectTransform m_currentBar;

    //右侧工具栏按钮
    public Image eyebrowBox;
    public Image blusherBox;
    public Image eyeshadowBox;
    public Sprite eyeborwUsedSprite;
    public Sprite eyebrowNormalSprite;
    public Sprite blusherUsedSprite;
    public Sprite blusherNormalSprite;
    public Sprite eyeshadowUsedBox;
    public Sprite eyeshadowNormalBox;

    //tools
    public RectTransform eyeBrowTool, eyeLashTool, eyeLinerTool, blusherTool, eyeshadowTool;

    /// <summary>
    /// Tool home positions, each recorded the first time its panel is shown; Vector2.zero means
    /// "not yet recorded", so a tool actually placed at zero is re-read on every show.
    /// </summary>
    private Vector2 eyebrowPos = Vector2.zero;
    private Vector2 eyelinerPos = Vector2.zero;
    private Vector2 eyelashPos = Vector2.zero;
    private Vector2 blusherPos = Vector2.zero;
    private Vector2 eyeshadowPos = Vector2.zero;

    /// <summary>
    /// Tween of the latest private jumpTool call, shared by all tools, so a new jump on any tool
    /// completes the previous one.
    /// </summary>
    private Sequence jumpSeq;

    //创建图标
    void Start()
    {
        // Each click callback hands the clicked icon's RectTransform to the game view controller;
        // the eye panel is built with 20 rather than 18 and a final true flag, unlike the others.
        m_eyeIcons = GamePageManager.gamePageInstance.CreateIcons(m_iconsContent, "eyeIcons", true, 1, 20, "Icons/eyes/", "Eye_",
            (RectTransform rt) => {
                MakeupPageManager.Instance.gameViewController.changeEyesItem(rt);
            }, true);
        
        // Hidden right away so only the panel placed by showSidebar is visible.
        m_eyeIcons.gameObject.SetActive(false);

        m_eyebrowIcons = GamePageManager.gamePageInstance.CreateIcons(m_iconsContent, "eyebrowIcons", true, 1, 18, "Icons/eyebrow/", "Eyebrow_",
            (RectTransform rt) =>
            {
                MakeupPageManager.Instance.gameViewController.onChangeEyebrow(rt);
            },false);
        m_eyebrowIcons.gameObject.SetActive(false);

        m_eyelinerIcons = GamePageManager.gamePageInstance.CreateIcons(m_iconsContent, "eyeLinerIcons", true, 1, 18, "Icons/eyeliners/", "Eyeliner_",
            (RectTransform rt) =>
            {
                MakeupPageManager.Instance.gameViewController.onChangeEyeliner(rt);
            },false);
        m_eyelinerIcons.gameObject.SetActive(false);

        m_eyeshadowIcons = GamePageManager.gamePageInstance.CreateIcons(m_iconsContent, "eyeshadowIcons", true, 1, 18, "Icons/eyeshadow/", "Eyeshadow_",
            (RectTransform rt) =>
            {
                MakeupPageManager.Instance.gameViewController.onChangeEyeshadow(rt);
            },false);
        m_eyeshadowIcons.gameObject.SetActive(false);

        m_eyelashIcons = GamePageManager.gamePageInstance.CreateIcons(m_iconsContent, "eyelashIcons", true, 1, 18, "Icons/eyelash/", "Eyelash_",
            (RectTransform rt) =>
            {
                MakeupPageManager.Instance.gameViewController.onChangeEyelash(rt);
            },false);
        m_eyelashIcons.gameObject.SetActive(false);

        m_blusherIcons = GamePageManager.gamePageInstance.CreateIcons(m_iconsContent, "eyeblusherIcons", true, 1, 18, "Icons/blusher/", "Blusher_",
            (RectTransform rt) =>
            {
                MakeupPageManager.Instance.gameViewController.onChangeBlusher(rt);
            },false);
        m_blusherIcons.gameObject.SetActive(false);

        m_lipstickerIcons = GamePageManager.gamePageInstance.CreateIcons(m_iconsContent, "lipstickIcons", true, 1, 18, "Icons/lipsticks/1/", "Lipstick1_",
           (RectTransform rt) =>
           {
               MakeupPageManager.Instance.gameViewController.onChangeLipstick(rt);
           },false);
        m_lipstickerIcons.gameObject.SetActive(false);

        m_mutLipstickerIcons = GamePageManager.gamePageInstance.CreateIcons(m_iconsContent, "mutLipstickIcons", true, 1, 18, "Icons/lipsticks/2/", "Lipstick2_",
            (RectTransform rt) =>
            {
                MakeupPageManager.Instance.gameViewController.onChangeMutiLipstick(rt);
            },false);
        m_mutLipstickerIcons.gameObject.SetActive(false);
    }

    public void ClearSidebarContent()
    {
        // Only child 0 is moved back, relying on showSidebar keeping at most one panel in
        // m_sidebarContent; it is parked at (2000, 2000) and deactivated.
        if (m_sidebarContent.childCount > 0)
        {
            RectTransform oldTool = m_sidebarContent.GetChild(0) as RectTransform;
            oldTool.SetParent(m_iconsContent);
            oldTool.anchoredPosition = new Vector2(2000f, 2000f);
            oldTool.gameObject.SetActive(false);
        }
    }
    public void showSidebar(RectTransform bar)
    {
        // The swap and drop-in run only for a new panel; the sidebar slide below runs on every
        // call.
        if (bar != m_currentBar)
        {
            ClearSidebarContent();

            bar.gameObject.SetActive(true);
            bar.SetParent(m_sidebarContent);
            bar.localScale = Vector3.one;
            // Starts the panel raised by half its height (a 600-high panel starts at y = 300),
            // then DOAnchorPosY lowers it to 0 over 0.75 s after a 0.4 s delay, letting the
            // sidebar slide first.
            bar.localPosition = new Vector3(0f, bar.sizeDelta.y * 0.5f, 0f);
            // Stops a drop still running from an earlier show of this panel so two tweens don't
            // fight over its position.
            bar.DOKill();
            AudioManager.Instance.PlaySoundEffect("Effect/bar_switch", 1f, 0.4f);
            bar.DOAnchorPosY(0, 0.75f).SetDelay(0.4f).SetEase(Ease.InOutSine);
        }
        m_currentBar = bar;
        sidebar.gameObject.SetActive(true);

        // Content height is set to the panel's height and its scroll offset reset to zero each
        // time.
        m_sidebarContent.sizeDelta = new Vector2(m_sidebarContent.sizeDelta.x, bar.sizeDelta.y);
        m_sidebarContent.anchoredPosition = Vector2.zero;
        // Killing first stops a running hide tween from pulling the sidebar back out; x = -71 is
        // on screen, hideSidebar uses 80.
        sidebar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
        sidebar.DOAnchorPosX(-71f, 0.4f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            return;
        });
    }

    /// <summary>
    /// Resets the three toolbar boxes to their normal sprites, whichever category was open.
    /// </summary>
    public void hideSidebar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
        sidebar.DOKill();
        eyebrowBox.sprite = eyebrowNormalSprite;
        eyebrowBox.SetNativeSize();

        blusherBox.sprite = blusherNormalSprite;
        blusherBox.SetNativeSize();

        eyeshadowBox.sprite = eyeshadowNormalBox;
        eyeshadowBox.SetNativeSize();

        sidebar.DOAnchorPosX(80f, 0.4f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            return;
        });
    }

    /// <summary>
    /// Jumps from the tool's current position after an optional delay; the tween is not stored in
    /// jumpSeq, so these jumps can overlap. Inside this class a one-argument call binds to the
    /// private overload, since C# prefers the candidate that fills no optional parameter.
    /// </summary>
    public void jumpTool(RectTransform tool, float delay = 0f)
    {
        tool.DOJumpAnchorPos(tool.anchoredPosition, 80f, 2, 1.0f).SetDelay(delay);
    }

    /// <summary>
    /// Two hops up to 80 units high over 1 s, landing where the tool started.
    /// </summary>
    private void jumpTool(RectTransform tool)
    {
        float x = tool.anchoredPosition.x;
        float y = tool.anchoredPosition.y;
        // Only one tracked jump runs at a time. Killing it completes it, so the tool it moved lands
        // back home.
        if (jumpSeq != null)
        {
            jumpSeq.Kill(true);
        }
        jumpSeq = tool.DOJumpAnchorPos(new Vector2(x, y), 80f, 2, 1.0f);
    }

    public void showEyeSidebar()
    {
        showSidebar(m_eyeIcons);
    }
    public void showEyebrowSidebar()
    {
        eyebrowBox.sprite = eyeborwUsedSprite;
        eyebrowBox.SetNativeSize();
        // First show records the tool's home; later shows put it back there before jumping, so
        // each jump starts and ends at the same spot.
        if (eyebrowPos == Vector2.zero)
        {
            eyebrowPos = eyeBrowTool.anchoredPosition;
        }
        eyeBrowTool.anchoredPosition = eyebrowPos;
        jumpTool(eyeBrowTool);
        showSidebar(m_eyebrowIcons);
        AudioManager.Instance.PlaySoundEffect("Makeup/vo/1", 1f, 0f);
    }
    public void showEyelinerSidebar()
    {
        AudioManager.Instance.PlaySoundEffect("Makeup/vo/2", 1f, 0f);
        if (eyelinerPos == Vector2.zero)
        {
            eyelinerPos = eyeLinerTool.anchoredPosition;
        }
        eyeLinerTool.anchoredPosition = eyelinerPos;
        jumpTool(eyeLinerTool);
        showSidebar(m_eyelinerIcons);
    }

    public void onShowDiyEyeshadow(RectTransform rt)
    {
        // Opens the popup by name for the given icon and clears its isEyeshadowPopup flag on the
        // returned instance.
        BasePopUp.Show<EyeshadowDiyPopup>("EyeshadowDiyPopup", rt).isEyeshadowPopup = false;
    }
    /// <summary>
    /// Unlike the eyebrow and eyeliner methods, the sidebar is shown before the tool jump; the
    /// order doesn't affect the result.
    /// </summary>
    public void showEyelashSidebasr()
    {
        showSidebar(m_eyelashIcons);
        if (eyelashPos == Vector2.zero)
        {
            eyelashPos = eyeLashTool.anchoredPosition;
        }
        eyeLashTool.anchoredPosition = eyelashPos;
        jumpTool(eyeLashTool);
    }
    public void showBlusherSidebar()
    {
        showSidebar(m_blusherIcons);
        blusherBox.sprite = blusherUsedSprite;
        blusherBox.SetNativeSize();
        AudioManager.Instance.PlaySoundEffect("Makeup/vo/4", 1f, 0f);
        if (blusherPos == Vector2.zero)
        {
            blusherPos = blusherTool.anchoredPosition;
        }
        blusherTool.anchoredPosition = blusherPos;
        jumpTool(blusherTool);
    }
    public void showLipstickerSidebar()
    {
        showSidebar(m_lipstickerIcons);
        AudioManager.Instance.PlaySoundEffect("Makeup/vo/5", 1f, 0f);
    }

    public void showMutiLipstickerSidebar()
    {
        showSidebar(m_mutLipstickerIcons);
    }

    public void showEyeshadowSidebar()
    {
        AudioManager.Instance.PlaySoundEffect("Makeup/vo/3", 1f, 0f);
        // Box highlight is set before the sidebar opens; hideSidebar restores eyeshadowNormalBox.
        eyeshadowBox.sprite = eyeshadowUsedBox;
        eyeshadowBox.SetNativeSize();
        showSidebar(m_eyeshadowIcons);
        if (eyeshadowPos == Vector2.zero)
        {
            eyeshadowPos = eyeshadowTool.anchoredPosition;
        }
        eyeshadowTool.anchoredPosition = eyeshadowPos;
        jumpTool(eyeshadowTool);
    }

    /// <summary>
    /// Runs unlockItems on all eight panels, lipstick panels included.
    /// </summary>
    public void unlockAllItems()
    {
        unlockItems(m_eyeIcons); unlockItems(m_eyelinerIcons); unlockItems(m_eyelashIcons); unlockItems(m_blusherIcons); unlockItems(m_eyebrowIcons);
        unlockItems(m_lipstickerIcons); unlockItems(m_mutLipstickerIcons); unlockItems(m_eyeshadowIcons);
    }

    private void unlockItems(RectTransform rt)
    {
        // Calls Unlock(true) on every ToolIconButton that GetComponentsInChildren returns for the
        // panel.
        ToolIconButton[] tibs = rt.GetComponentsInChildren<ToolIconButton>();
        foreach (ToolIconButton tib in tibs)
        {
            tib.Unlock(true);
        }
    }
}
