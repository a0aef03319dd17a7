/*
 * Builds the style and colour icon panels hidden at Start and moves one panel at a time into a
 * sliding sidebar, with headwearIcons assigned in the inspector. Icon clicks go to
 * gameViewController through HairPageManager.Instance. A block layer holds off input while the
 * sidebar moves and is removed when the slide completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
public class HairUIController : MonoBehaviour {

	public RectTransform sidebar;
	public RectTransform m_sidebarContent, m_iconsContent;

	private RectTransform hairStyleIcons,hairColorIcons;
	public RectTransform headwearIcons;

	void Start () 
	{
		hairStyleIcons = GamePageManager.gamePageInstance.CreateIcons (m_iconsContent, "hairIcons", true, 1, 6, "Icons/hairStyle/", "HairStyle_", delegate(RectTransform rt) {
            HairPageManager.Instance.gameViewController.onHairStyleItemClick(rt);
            });
		hairStyleIcons.gameObject.SetActive (false);

		hairColorIcons = GamePageManager.gamePageInstance.CreateIcons (m_iconsContent, "colorIcons", true, 1, 6, "Icons/hairColor/", "HairColor_", delegate(RectTransform rt) {
			HairPageManager.Instance.gameViewController.onClickHairColorItem(rt);
		});
		hairColorIcons.gameObject.SetActive (false);
	}

	public void ClearSidebarContent()
	{
		// Only the first child is moved back, which relies on the sidebar holding one panel at a
		// time. It is parked at 2000,2000 and hidden.
		if (m_sidebarContent.childCount > 0) {
			RectTransform rt = m_sidebarContent.GetChild (0) as RectTransform;
			rt.SetParent (m_iconsContent);
			rt.anchoredPosition = new Vector2 (2000, 2000);
			rt.gameObject.SetActive (false);
		}
	}

	public void showSidebar(RectTransform bar)
	{
		BlockLayer.Show ("BlockLayer2");	
		ClearSidebarContent ();
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0.4f);
		sidebar.gameObject.SetActive (true);
		bar.gameObject.SetActive (true);
		bar.SetParent (m_sidebarContent);
		bar.localScale = Vector3.one;
		// The panel starts half its height above its rest point. The sidebar slides to x -72
		// between 1s and 1.4s, and then the panel eases down to y 0 over 0.75s.
		bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y*0.5f);	
		// The content height is set to the panel's height, so the whole panel fits.
		m_sidebarContent.sizeDelta = new Vector2(m_sidebarContent.sizeDelta.x, bar.sizeDelta.y);
		m_sidebarContent.anchoredPosition = Vector2.zero;

		sidebar.DOKill (false);		
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 1f);
		sidebar.DOAnchorPosX (-72, 0.4f).SetDelay (1f).SetEase (Ease.OutBack).OnComplete (delegate {
			BlockLayer.Remove (0f);
		});
		bar.DOKill (false);
		bar.DOAnchorPosY (0, 0.75f).SetDelay (1.4f).SetEase (Ease.InOutSine);	
	}

	public void showHairStyle()
	{
		showSidebar (hairStyleIcons);
	}

	public void hideSidebar()
	{
		BlockLayer.Show ("BlockLayer2");
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");
		sidebar.DOKill (false);
		// Slides out to x 80 with no delay, unlike the 1s delay on opening.
		sidebar.DOAnchorPosX (80, 0.4f).SetEase (Ease.OutBack).OnComplete (delegate {
			BlockLayer.Remove (0f);
		});
	}

	public void showHairColor()
	{
		showSidebar (hairColorIcons);
	}

	public void showHeadwearIcon()
	{
		showSidebar (headwearIcons);
	}

	/// <summary>
	/// Uses the panels created in Start, so calling this before Start runs would hit unset fields.
	/// </summary>
	public void unlockAllItem()
	{
		foreach (ToolIconButton button in hairColorIcons.GetComponentsInChildren<ToolIconButton>()) {
			button.Unlock (true);
		}

		foreach (ToolIconButton button in hairStyleIcons.GetComponentsInChildren<ToolIconButton>()) {
			button.Unlock (true);
		}

		foreach (ToolIconButton button in headwearIcons.GetComponentsInChildren<ToolIconButton>()) {
			button.Unlock (true);
		}
	}
}
