/*
 * Drives the makeup page. It restores and highlights the tool box for the current page, and it
 * turns hover events on numbered face areas into per-area fades and a shared progress bar. It also
 * swaps the textures the makeup tools paint with, and keeps the finished face alive for later
 * scenes. Each hover group keeps one count per area. A plain handler fills an area and marks it
 * done; the matching "bi" handler then counts only on done areas and fades them back out. Every
 * counted hover adds 3, and the bar shows the group's sum against its total capacity.
 */
using UnityEngine;
using DG.Tweening;
using WFrame;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class MakeupViewManager : BaseView
{
	public GameObject m_progressBg;
	public SpriteRenderer eyes;
	public MakeupTool eyebrowTool;
	public MakeupTool eyelinerTool;
	public MakeupTool eyeshadowTool;
	public MakeupTool eyelashTool;
	public MakeupTool blusherTool;
	public MakeupTool lipstickTool;
	public MakeupTool mutilLipstickTool;
	public GameObject makeup;
	public RectTransform[] toolboxs;
	/// <summary>
	/// Home local position of each tool box, recorded the first time its page is shown.
	/// Vector3.zero marks a slot that has not been recorded yet.
	/// </summary>
	Vector3[] toolBoxPos = { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };
	/// <summary>
	/// Count at which one area is full. Counts grow by 3, so an area stops at 72 after 24 hovers,
	/// the first multiple of 3 not below 70. The next hover then takes the completion branch.
	/// </summary>
	float maxCnt = 70;
	/// <summary>
	/// Two areas, indexed by collider name minus one. The bar's capacity is 2 × 70 = 140. Nothing
	/// resets these counts or flags, so each area completes once per instance.
	/// </summary>
	int[] zexiaCnts = new int[2];
	bool[] zexiaSucs = new bool[2];
	int[] zexiabiCnts = new int[2];

	/// <summary>
	/// Six areas, so the bar's capacity is 420.
	/// </summary>
	int[] xiurongCnts = new int[6];
	bool[] xiurongSucs = new bool[6];
	int[] xiurongbiCnts = new int[6];

	/// <summary>
	/// Five areas, so the bar's capacity is 350.
	/// </summary>
	int[] highlineCnts = new int[5];
	bool[] highlineSucs = new bool[5];
	int[] highlinebiCnts = new int[5];

	/// <summary>
	/// Kills tweens on every tool box and puts each one with a recorded home back there, so a box
	/// left mid-jump returns to rest. The current page's box then records its home if needed, is
	/// placed at it and is handed to jumpTool. A null entry ends the method before that step.
	/// </summary>
	public void onPageChange (PageView page)
	{
		for (int i = 0; i < toolBoxPos.Length; i++)
		{
			RectTransform tf = toolboxs[i];
			if (tf != null)
			{
				tf.DOKill();
				if(toolBoxPos[i] != Vector3.zero)
					tf.localPosition = toolBoxPos[i];
			}
		}
		int currentIdx = page.currentPage;
		RectTransform currentTool = toolboxs[currentIdx];
		if (currentTool == null)
		{
			return;
		}

		Vector3 pos = toolBoxPos[currentIdx];
		if (pos == Vector3.zero)
		{
			toolBoxPos[currentIdx] = currentTool.localPosition;
		}
		currentTool.localPosition = toolBoxPos[currentIdx];
		MakeupPageManager.Instance.uiController.jumpTool(currentTool);

	}

	public void onHoverZexia (CollisionTriggerTool tool)
	{
		// Collider names must be plain integers starting at 1, and "1" maps to index 0. A
		// non-numeric name makes int.Parse throw, and a number past the array size throws on
		// indexing.
		int idx = int.Parse(tool.currentCollider.name) - 1;
		print(idx);
		if (zexiaCnts[idx] < maxCnt)
		{
			zexiaCnts[idx] += 3;
			// Per-area alpha: after 10 hovers the count is 30, so the sprite fades to 30/70 ≈
			// 0.43.
			float progress = zexiaCnts[idx] / maxCnt;
			var areaSprite = tool.currentCollider.GetComponent<SpriteRenderer>();
			// Killing the running fade first keeps tweens from stacking when hovers come faster
			// than 0.1 s.
			areaSprite.DOKill();
			areaSprite.DOFade(progress, 0.1f);

			// Sum and capacity over every area in the group, whatever area was hovered.
			int cnts = 0;
			float max = 0;
			foreach (var item in zexiaCnts)
			{
				cnts += item;
				max += maxCnt;
			}

			progress = cnts / max;

			m_progressBg.SetActive(true);
			var bg = m_progressBg.transform.GetChild(0).GetComponent<Image>();
			bg.DOKill();
			// Values at or below 0.01 are applied with zero duration instead of animating. Here
			// the first hover gives 3/140 ≈ 0.021 and animates, while in the six-area group 3/420
			// ≈ 0.007 is set at once.
			if (progress > 0.01f)
			{
				bg.DOFillAmount(progress, 0.1f);

			}
			else
			{
				bg.DOFillAmount(progress, 0);

			}
		}
		else if (!zexiaSucs[idx])
		{
			// Reached on the first hover after the area is full, and the flag stops repeats. It
			// fades out the sprite at child 0 of child 0 of the area and plays the chime and
			// particle.
			zexiaSucs[idx] = true;
			//success
			tool.currentCollider.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().DOFade(0, 0.2f);

			AudioManager.Instance.PlaySoundEffect("UI/shiny");
		    MakeupPageManager.Instance.quanpingsmallParticle.Play();
		}
	}

	/// <summary>
	/// Counts only on areas onHoverZexia has marked done, and ignores hovers elsewhere. The bar
	/// shows this handler's own sum, starting from zero, not the earlier one.
	/// </summary>
	public void onHoverZexiabi (CollisionTriggerTool tool)
	{
		int idx = int.Parse(tool.currentCollider.name) - 1;
		if (zexiaSucs[idx] && zexiabiCnts[idx] < maxCnt)
		{
			zexiabiCnts[idx] += 3;
			float progress = zexiabiCnts[idx] / maxCnt;
			var areaSprite = tool.currentCollider.GetComponent<SpriteRenderer>();
			areaSprite.DOKill();
			// Fades from full toward clear: at count 35 the alpha goes to 1 - 0.5 = 0.5.
			areaSprite.DOFade(1 - progress, 0.1f);

			int cnts = 0;
			float max = 0;
			foreach (var item in zexiabiCnts)
			{
				cnts += item;
				max += maxCnt;
			}

			progress = cnts / max;

			m_progressBg.SetActive(true);
			var bg = m_progressBg.transform.GetChild(0).GetComponent<Image>();
			bg.DOKill();
			if (progress > 0.01f)
			{
				bg.DOFillAmount(progress, 0.1f);

			}
			else
			{
				bg.DOFillAmount(progress, 0);

			}

			// The bar can only pass 0.98 once every area is nearly cleared; the effect plays on the
			// hover that takes it past.
			if (progress > 0.98f && (cnts - 3) / max <= 0.98f)
			{
				//success
				AudioManager.Instance.PlaySoundEffect("UI/shiny");
			    MakeupPageManager.Instance.quanpingsmallParticle.Play();
			}
		}
	}

	/// <summary>
	/// Same flow as onHoverZexia over six areas.
	/// </summary>
	public void onHoverXiurong (CollisionTriggerTool tool)
	{
		int idx = int.Parse(tool.currentCollider.name) - 1;
		if (xiurongCnts[idx] < maxCnt)
		{
			xiurongCnts[idx] += 3;
			float progress = xiurongCnts[idx] / maxCnt;
			var areaSprite = tool.currentCollider.GetComponent<SpriteRenderer>();
			areaSprite.DOKill();
			areaSprite.DOFade(progress, 0.1f);

			int cnts = 0;
			float max = 0;
			foreach (var item in xiurongCnts)
			{
				cnts += item;
				max += maxCnt;
			}

			progress = cnts / max;

			m_progressBg.SetActive(true);
			var bg = m_progressBg.transform.GetChild(0).GetComponent<Image>();
			bg.DOKill();
			if (progress > 0.01f)
			{
				bg.DOFillAmount(progress, 0.1f);

			}
			else
			{
				bg.DOFillAmount(progress, 0);

			}
		}
		else if (!xiurongSucs[idx])
		{
			xiurongSucs[idx] = true;
			//success
			tool.currentCollider.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().DOFade(0, 0.2f);
			AudioManager.Instance.PlaySoundEffect("UI/shiny");
			MakeupPageManager.Instance.quanpingsmallParticle.Play();
		}
	}

	/// <summary>
	/// Same flow as onHoverZexiabi over six areas, gated by xiurongSucs.
	/// </summary>
	public void onHoverXiurongbi (CollisionTriggerTool tool)
	{
		int idx = int.Parse(tool.currentCollider.name) - 1;
		if (xiurongSucs[idx] && xiurongbiCnts[idx] < maxCnt)
		{
			xiurongbiCnts[idx] += 3;
			float progress = xiurongbiCnts[idx] / maxCnt;
			var areaSprite = tool.currentCollider.GetComponent<SpriteRenderer>();
			areaSprite.DOKill();
			areaSprite.DOFade(1 - progress, 0.1f);

			int cnts = 0;
			float max = 0;
			foreach (var item in xiurongbiCnts)
			{
				cnts += item;
				max += maxCnt;
			}

			progress = cnts / max;

			m_progressBg.SetActive(true);
			var bg = m_progressBg.transform.GetChild(0).GetComponent<Image>();
			bg.DOKill();
			if (progress > 0.01f)
			{
				bg.DOFillAmount(progress, 0.1f);

			}
			else
			{
				bg.DOFillAmount(progress, 0);

			}

			// With capacity 420 the line is 411.6. The hover that lifts the sum from 411 (0.979)
			// to 414 (0.986) fires the reward. Later hovers see a previous value already above
			// 0.98, so they do not fire it.
			if (progress > 0.98f && (cnts - 3) / max <= 0.98f)
			{
				//success
				AudioManager.Instance.PlaySoundEffect("UI/shiny");
				MakeupPageManager.Instance.quanpingsmallParticle.Play();
			}
		}
	}

	/// <summary>
	/// Same flow over five areas, but the completion fade takes 0.5 s instead of 0.2 s.
	/// </summary>
	public void onHoverHighLine (CollisionTriggerTool tool)
	{
		int idx = int.Parse(tool.currentCollider.name) - 1;
		if (highlineCnts[idx] < maxCnt)
		{
			highlineCnts[idx] += 3;
			float progress = highlineCnts[idx] / maxCnt;
			var areaSprite = tool.currentCollider.GetComponent<SpriteRenderer>();
			areaSprite.DOKill();
			areaSprite.DOFade(progress, 0.1f);

			int cnts = 0;
			float max = 0;
			foreach (var item in highlineCnts)
			{
				cnts += item;
				max += maxCnt;
			}

			progress = cnts / max;

			m_progressBg.SetActive(true);
			var bg = m_progressBg.transform.GetChild(0).GetComponent<Image>();
			bg.DOKill();
			if (progress > 0.01f)
			{
				bg.DOFillAmount(progress, 0.1f);

			}
			else
			{
				bg.DOFillAmount(progress, 0);

			}
		}
		else if (!highlineSucs[idx])
		{
			highlineSucs[idx] = true;
			//success
			tool.currentCollider.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
			AudioManager.Instance.PlaySoundEffect("UI/shiny");
			MakeupPageManager.Instance.quanpingsmallParticle.Play();
		}
	}

	/// <summary>
	/// Same flow as onHoverZexiabi over five areas, gated by highlineSucs.
	/// </summary>
	public void onHoverHighLinebi (CollisionTriggerTool tool)
	{
		int idx = int.Parse(tool.currentCollider.name) - 1;
		if (highlineSucs[idx] && highlinebiCnts[idx] < maxCnt)
		{
			highlinebiCnts[idx] += 3;
			float progress = highlinebiCnts[idx] / maxCnt;
			var areaSprite = tool.currentCollider.GetComponent<SpriteRenderer>();
			areaSprite.DOKill();
			areaSprite.DOFade(1 - progress, 0.1f);

			int cnts = 0;
			float max = 0;
			foreach (var item in highlinebiCnts)
			{
				cnts += item;
				max += maxCnt;
			}

			progress = cnts / max;

			m_progressBg.SetActive(true);
			var bg = m_progressBg.transform.GetChild(0).GetComponent<Image>();
			bg.DOKill();
			if (progress > 0.01f)
			{
				bg.DOFillAmount(progress, 0.1f);

			}
			else
			{
				bg.DOFillAmount(progress, 0);

			}

			// With capacity 350 the line is 343, so the reward fires on the hover that lifts the
			// sum from 342 to 345.
			if (progress > 0.98f && (cnts - 3) / max <= 0.98f)
			{
				//success
				AudioManager.Instance.PlaySoundEffect("UI/shiny");
				MakeupPageManager.Instance.quanpingsmallParticle.Play();
			}
		}
	}

	/// <summary>
	/// Hides the shared bar; every counting hover turns it on again.
	/// </summary>
	public void onProgreeToolEnd ()
	{
		m_progressBg.SetActive(false);
	}

	public void changeEyesItem (RectTransform item)
	{
		// Reads the number after the last underscore, so "eyes_3" loads eyes/3.png. A name with no
		// underscore is parsed whole, since LastIndexOf gives -1.
		int idx = int.Parse(item.name.Substring(item.name.LastIndexOf("_") + 1));
	    // Suffix 0 loads the same sprite as suffix 1.
	    if (idx == 0)
	    {
	        idx = 1;
	    }
		// The sprite arrives in a callback, so the face, sounds and effects change only after the
		// load finishes.
		StartCoroutine(AssetKit.LoadSpriteAsync("Assets/Game/Scenes/MakeupPage/Sprites/Image/eyes/" + idx + ".png", (spt) =>
		{
			eyes.sprite = spt;

			// The same 14 clip paths are registered on every selection, just before
			// PlayRandomSound.
			GamePageManager.gamePageInstance.SetSounds("Hair/random/1"
				, "Hair/random/2"
			 , "Hair/random/3"
			 , "Hair/random/4"
			 , "Hair/random/5"
			 , "Hair/random/6"
			 , "Hair/random/7"
			 , "Hair/random/8"
			 , "Hair/random/9"
			 , "Hair/random/10"
			 , "Hair/random/11"
			 , "Hair/random/12"
			 , "Hair/random/13"
			 , "Hair/random/14");
			GamePageManager.gamePageInstance.PlayRandomSound();

			AudioManager.Instance.PlaySoundEffect("UI/shiny");
		    MakeupPageManager.Instance.quanpingsmallParticle.Play();
		}));
	}

	public void onChangeEyebrow (RectTransform item)
	{
		// Same suffix parsing as changeEyesItem but with no 0-to-1 remap. The tool gets the
		// sprite's texture as sourceTex, not the sprite.
		int idx = int.Parse(item.name.Substring(item.name.LastIndexOf("_") + 1));
		StartCoroutine(AssetKit.LoadSpriteAsync("Assets/Game/Scenes/MakeupPage/Sprites/Image/eyebrow/" + idx + ".png", (spt) =>
		{
			eyebrowTool.sourceTex = spt.texture;

			GamePageManager.gamePageInstance.SetSounds("Hair/random/1"
				, "Hair/random/2"
			 , "Hair/random/3"
			 , "Hair/random/4"
			 , "Hair/random/5"
			 , "Hair/random/6"
			 , "Hair/random/7"
			 , "Hair/random/8"
			 , "Hair/random/9"
			 , "Hair/random/10"
			 , "Hair/random/11"
			 , "Hair/random/12"
			 , "Hair/random/13"
			 , "Hair/random/14");
			GamePageManager.gamePageInstance.PlayRandomSound();
		}));
	}

	public void onChangeEyeshadow (RectTransform item)
	{
		// Same pattern as onChangeEyebrow, reading the eyeshadow folder.
		int idx = int.Parse(item.name.Substring(item.name.LastIndexOf("_") + 1));
		StartCoroutine(AssetKit.LoadSpriteAsync("Assets/Game/Scenes/MakeupPage/Sprites/Image/eyeshadow/" + idx + ".png", (spt) =>
		{
            eyeshadowTool.sourceTex = spt.texture;

			GamePageManager.gamePageInstance.SetSounds("Hair/random/1"
				, "Hair/random/2"
			 , "Hair/random/3"
			 , "Hair/random/4"
			 , "Hair/random/5"
			 , "Hair/random/6"
			 , "Hair/random/7"
			 , "Hair/random/8"
			 , "Hair/random/9"
			 , "Hair/random/10"
			 , "Hair/random/11"
			 , "Hair/random/12"
			 , "Hair/random/13"
			 , "Hair/random/14");
			GamePageManager.gamePageInstance.PlayRandomSound();
		}));
	}

	public void onChangeEyeliner (RectTransform item)
	{
		// Same pattern, reading the eyeliners folder.
		int idx = int.Parse(item.name.Substring(item.name.LastIndexOf("_") + 1));
		StartCoroutine(AssetKit.LoadSpriteAsync("Assets/Game/Scenes/MakeupPage/Sprites/Image/eyeliners/" + idx + ".png", (spt) =>
		{
			eyelinerTool.sourceTex = spt.texture;

			GamePageManager.gamePageInstance.SetSounds("Hair/random/1"
				, "Hair/random/2"
			 , "Hair/random/3"
			 , "Hair/random/4"
			 , "Hair/random/5"
			 , "Hair/random/6"
			 , "Hair/random/7"
			 , "Hair/random/8"
			 , "Hair/random/9"
			 , "Hair/random/10"
			 , "Hair/random/11"
			 , "Hair/random/12"
			 , "Hair/random/13"
			 , "Hair/random/14");
			GamePageManager.gamePageInstance.PlayRandomSound();
		}));
	}

	public void onChangeEyelash (RectTransform item)
	{
		// Same pattern, reading the eyelash folder.
		int idx = int.Parse(item.name.Substring(item.name.LastIndexOf("_") + 1));
		StartCoroutine(AssetKit.LoadSpriteAsync("Assets/Game/Scenes/MakeupPage/Sprites/Image/eyelash/" + idx + ".png", (spt) =>
		{
			eyelashTool.sourceTex = spt.texture;

			GamePageManager.gamePageInstance.SetSounds("Hair/random/1"
				, "Hair/random/2"
				, "Hair/random/3"
				, "Hair/random/4"
				, "Hair/random/5"
				, "Hair/random/6"
				, "Hair/random/7"
				, "Hair/random/8"
				, "Hair/random/9"
				, "Hair/random/10"
				, "Hair/random/11"
				, "Hair/random/12"
				, "Hair/random/13"
				, "Hair/random/14");
			GamePageManager.gamePageInstance.PlayRandomSound();
		}));
	}

	public void onChangeBlusher (RectTransform item)
	{
		// Same pattern, reading the blushers folder.
		int idx = int.Parse(item.name.Substring(item.name.LastIndexOf("_") + 1));
		StartCoroutine(AssetKit.LoadSpriteAsync("Assets/Game/Scenes/MakeupPage/Sprites/Image/blushers/" + idx + ".png", (spt) =>
		{
			blusherTool.sourceTex = spt.texture;
			GamePageManager.gamePageInstance.SetSounds("Hair/random/1"
				, "Hair/random/2"
			 , "Hair/random/3"
			 , "Hair/random/4"
			 , "Hair/random/5"
			 , "Hair/random/6"
			 , "Hair/random/7"
			 , "Hair/random/8"
			 , "Hair/random/9"
			 , "Hair/random/10"
			 , "Hair/random/11"
			 , "Hair/random/12"
			 , "Hair/random/13"
			 , "Hair/random/14");
			GamePageManager.gamePageInstance.PlayRandomSound();
		}));
	}

	public void onChangeLipstick (RectTransform item)
	{
		int idx = int.Parse(item.name.Substring(item.name.LastIndexOf("_") + 1));
		// One of two loads run as separate coroutines. This one gives the tool the texture it
		// paints with, and the second replaces the image on the tool's first child. Each callback
		// applies on its own.
		StartCoroutine(AssetKit.LoadSpriteAsync("Assets/Game/Scenes/MakeupPage/Sprites/Image/lipsticks/1/" + idx + ".png", (spt) =>
		{
			lipstickTool.sourceTex = spt.texture;
			GamePageManager.gamePageInstance.SetSounds("Hair/random/1"
				, "Hair/random/2"
			 , "Hair/random/3"
			 , "Hair/random/4"
			 , "Hair/random/5"
			 , "Hair/random/6"
			 , "Hair/random/7"
			 , "Hair/random/8"
			 , "Hair/random/9"
			 , "Hair/random/10"
			 , "Hair/random/11"
			 , "Hair/random/12"
			 , "Hair/random/13"
			 , "Hair/random/14");
			GamePageManager.gamePageInstance.PlayRandomSound();
		}));
		StartCoroutine(AssetKit.LoadSpriteAsync("Assets/Game/Scenes/MakeupPage/Sprites/Image/lipstick_tool/1/" + idx + ".png", (spt) =>
		{
			lipstickTool.transform.GetChild(0).GetComponent<Image>().sprite = spt;
		}));
	}

	public void onChangeMutiLipstick (RectTransform item)
	{
		// Same as onChangeLipstick but reads the "2" folders and updates mutilLipstickTool.
		int idx = int.Parse(item.name.Substring(item.name.LastIndexOf("_") + 1));
		StartCoroutine(AssetKit.LoadSpriteAsync("Assets/Game/Scenes/MakeupPage/Sprites/Image/lipsticks/2/" + idx + ".png", (spt) =>
		{
			mutilLipstickTool.sourceTex = spt.texture;

			GamePageManager.gamePageInstance.SetSounds("Hair/random/1"
				, "Hair/random/2"
			 , "Hair/random/3"
			 , "Hair/random/4"
			 , "Hair/random/5"
			 , "Hair/random/6"
			 , "Hair/random/7"
			 , "Hair/random/8"
			 , "Hair/random/9"
			 , "Hair/random/10"
			 , "Hair/random/11"
			 , "Hair/random/12"
			 , "Hair/random/13"
			 , "Hair/random/14");
			GamePageManager.gamePageInstance.PlayRandomSound();
		}));
		StartCoroutine(AssetKit.LoadSpriteAsync("Assets/Game/Scenes/MakeupPage/Sprites/Image/lipstick_tool/2/" + idx + ".png", (spt) =>
		{
			mutilLipstickTool.transform.GetChild(0).GetComponent<Image>().sprite = spt;
		}));
	}

	public void onGameSuccess ()
	{
		// Moves the object to the scene root first, because Unity's DontDestroyOnLoad acts on root
		// objects. The stored reference is what the map page uses to hide it later.
		makeup.transform.SetParent(null);
		DontDestroyOnLoad(makeup);
		GameDataManager.Instance.Makeup = makeup;
	}

}
