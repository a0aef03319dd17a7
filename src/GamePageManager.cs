using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the game's pages: Init on Start, then, once every Start has run, the bought contents are unlocked and
/// OnLoadingRemoved begins the page. Also builds icon lists and plays random voice lines.
/// </summary>
public abstract class GamePageManager : BasePageManager
{
    public static GamePageManager gamePageInstance;

    public Particle2DSystem quanpingsmallParticle;
    public Particle2DSystem popupParticle;
    public Particle2DSystem togetherParticle;
    public Particle2DSystem missionParticle;
    public MenuController menuController;

    private string[] m_sounds;
    private int m_lastSound = -1;

    protected virtual void Awake()
    {
        gamePageInstance = this;
    }

    protected virtual void Start()
    {
        Init();
        StartCoroutine(removeLoading());
    }

    IEnumerator removeLoading()
    {
        yield return null;
        if (UnlockManager.instance.GetUnlockFullVersion())
        {
            OnUnlockContents();
            OnUnlockLevels();
        }
        OnLoadingRemoved();
    }

    protected abstract void Init();

    protected abstract void OnLoadingRemoved();

    protected virtual void OnUnlockContents()
    {
    }

    protected virtual void OnUnlockLevels()
    {
    }

    public virtual void onIapCallback()
    {
    }

    public virtual void showLevelComplete()
    {
    }

    /// <summary>
    /// Called by IapPopUp after a paid purchase.
    /// </summary>
    public void IapSucceeded()
    {
        OnUnlockContents();
        OnUnlockLevels();
        onIapCallback();
    }

    /// <summary>
    /// Makes a list named name under parent with icons prefix + n (0 first when hasZero, then start..end), each
    /// 100 x 100 and stacked; with isLock, icons above 3 stay locked until the full version is bought.
    /// </summary>
    public RectTransform CreateIcons(RectTransform parent, string name, bool isLock, int start, int end, string iconPath, string prefix, UnityAction<RectTransform> onClick, bool hasZero = false)
    {
        RectTransform list = new GameObject(name, typeof(RectTransform)).GetComponent<RectTransform>();
        list.SetParent(parent, false);
        List<int> nums = new List<int>();
        if (hasZero) nums.Add(0);
        for (int n = start; n <= end; n++) nums.Add(n);
        int count = 0;
        foreach (int num in nums)
        {
            RectTransform icon = new GameObject(prefix + num, typeof(RectTransform), typeof(Image), typeof(ToolIconButton)).GetComponent<RectTransform>();
            icon.SetParent(list, false);
            icon.sizeDelta = new Vector2(100, 100);
            icon.anchoredPosition = new Vector2(0, -100 * count);
            icon.GetComponent<Image>().sprite = Resources.Load<Sprite>(iconPath + num);
            ToolIconButton button = icon.GetComponent<ToolIconButton>();
            button.lockMark = new GameObject("lock", typeof(RectTransform), typeof(Image));
            button.lockMark.transform.SetParent(icon, false);
            button.onClick.AddListener(delegate { onClick(icon); });
            button.Unlock(!isLock || num <= 3 || UnlockManager.instance.GetUnlockFullVersion());
            count++;
        }
        list.sizeDelta = new Vector2(100, 100 * count);
        return list;
    }

    public void SetSounds(params string[] sounds)
    {
        m_sounds = sounds;
    }

    /// <summary>
    /// Plays one of the set sounds at random; without allowRepeat never the last one again.
    /// </summary>
    public void PlayRandomSound(float delay = 0, bool allowRepeat = true)
    {
        int idx = Random.Range(0, m_sounds.Length);
        while (!allowRepeat && m_sounds.Length > 1 && idx == m_lastSound)
        {
            idx = Random.Range(0, m_sounds.Length);
        }
        m_lastSound = idx;
        AudioManager.Instance.PlaySoundEffect(m_sounds[idx], 1f, delay);
    }
}
