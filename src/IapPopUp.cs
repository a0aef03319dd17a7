using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The shop popup: buying the full version unlocks the page's contents and levels; the video button unlocks
/// one thing by key. Both close the popup.
/// </summary>
public class IapPopUp : BasePopUp
{
    public enum IapShopType { Full_Level }

    public IapShopType shopType = IapShopType.Full_Level;

    private string m_videoKey;
    private UnityAction m_videoCallback;

    public void SetVideoUnlockCallback(string key, UnityAction callback)
    {
        m_videoKey = key;
        m_videoCallback = callback;
    }

    public void onClickBuy()
    {
        PluginManager.Instance.Purchase(shopType.ToString(), delegate (bool paid)
        {
            if (paid)
            {
                UnlockManager.instance.SetUnlockFullVersion();
                GamePageManager.gamePageInstance.IapSucceeded();
            }
            Close();
        });
    }

    public void onClickVideo()
    {
        PluginManager.Instance.ShowRewardVideo(m_videoKey, delegate (bool watched)
        {
            if (watched && m_videoCallback != null)
                m_videoCallback();
            Close();
        });
    }

    public void onClickClose()
    {
        Close();
    }
}
