/*
 * Handles the salon view's callbacks from tools, icons and page changes, and fades sprites
 * according to how many hover events each collider has received. Hover handlers count hits against
 * a cap and turn the ratio into alpha, and summed counts drive the bottle fade and the progress
 * fill. Washing sets isWet, the dryer consumes it, and the end of drying enables the messy-hair
 * comb drag. Style and colour choices build sprite paths from _chooseStyle and _colorIndex, load
 * them asynchronously, save them to GameDataManager and set isReplaceHairStyle, which makes the
 * wash, dryer and comb handlers return early.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

/// <summary>
/// Drives each step of the hair salon view: washing, conditioning, drying, combing, style and
/// colour choice, headwear and perfume. Once a style is applied, isReplaceHairStyle locks the
/// wash, dry and comb handlers.
/// </summary>
public class HairGameViewManager : BaseView
{
	public GameObject hand_xifasu, xifasu, hufasu, hand_hufasu,water;
	public Transform messy_hair;
	public SpriteRenderer dirty,headWear;
	public Image messyHairComb;
	public GameObject[] unableTools;
	public RectTransform _colorComb;
	public Image _colorCombColor;
	public GameObject handTips;
	public Image progress;
	public SpriteRenderer hair_hou,hair_qian;

	private int m_hairStyle = 5;
	/// <summary>
	/// One counter shared by every dirty collider, so 70 hits in total across all of them end the
	/// cleaning, unlike the per-collider arrays below.
	/// </summary>
	private int dirtyHairCnt = 0;
	/// <summary>
	/// Hover cap for the dirt and bottle counters; onHoverMessyHair uses its own local cap of 35
	/// instead.
	/// </summary>
	private float maxCnt = 70;
	private bool isWet = false;
	/// <summary>
	/// One counter per collider named "1" to "5"; a collider's index is its name minus one.
	/// </summary>
	private int[] hufasuCnt = new int[5];
	/// <summary>
	/// Same scheme for six messy-hair colliders named "1" to "6".
	/// </summary>
	private int[] messyHairCnt = new int[6];
	/// <summary>
	/// _chooseStyle stays 0 until a style is picked; _colorIndex 1 selects the first sprite of a
	/// style's six-sprite block.
	/// </summary>
	private int _chooseStyle = 0,_colorIndex=1;
	private bool _styleSuc = false, isPlayHairSound = false;
	private int hairStyleCnt = 0;
	/// <summary>
	/// Set when a chosen style or colour sprite finishes loading; nothing in this class sets it
	/// back to false.
	/// </summary>
	private bool isReplaceHairStyle = false;
	/// <summary>
	/// Guards onHoverHairColorComb so a second hover cannot start another comb path while one is
	/// running.
	/// </summary>
	private bool isColorComb = false;
	public Particle2DSystem[] perfumeParticles;

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }
    public void onHideDirty()
	{
		// A zero-length DOFade sets the alpha at once instead of animating it.
		dirty.DOFade (0f,0f);
	}
	public void showProgress()
	{
		progress.transform.parent.gameObject.SetActive (true);
	}
	public void hideProgress()
	{
		progress.transform.parent.gameObject.SetActive (false);
	}
	public void onChangePage(PageView page)
	{
		int cur = page.currentPage;

		// Page thresholds: from page 3 the dirt overlay is hidden and reset, from page 4 its
		// children are switched off and the back hair shown, and only page 5 shows the hand tip.
		if (cur >= 3)
			onHideDirty ();

		if (cur >= 3) 
		{
			// Before any style is applied, only child 0 is re-enabled at full alpha; after a style
			// load has disabled child 0, the children are left as they are.
			if (!isReplaceHairStyle) {
				for (int k = 0; k < 3; k++) {
					SpriteRenderer tSprite = dirty.transform.GetChild (k).GetComponent<SpriteRenderer> ();
					tSprite.enabled = k == 0;
					tSprite.DOFade (1f, 0f);
				}
			}

			foreach (SpriteRenderer s in messy_hair.GetComponentsInChildren<SpriteRenderer>()) {
				s.DOFade (0f, 0f);
			}
		}
		if (cur >= 4) {
			for (int i = 0; i < 3; i++) {
				dirty.transform.GetChild (i).gameObject.SetActive (false);
			}
			hair_hou.gameObject.SetActive (true);
			// A front layer exists only for styles 1 to 3, and also for 0, the value before any
			// choice.
			hair_qian.gameObject.SetActive (_chooseStyle<=3);
		}
		handTips.gameObject.SetActive (cur==5);

		// Every page change hides both bottles, shrinks both hands over 0.5s and closes the
		// sidebar.
		xifasu.SetActive (false);
		hufasu.SetActive (false);
		hand_hufasu.transform.DOScale (0f, 0.5f);
		hand_xifasu.transform.DOScale (0f, 0.5f);
		HairPageManager.Instance.uiController.hideSidebar ();
	}
	public void onNextClick (GameObject btn)
	{
		btn.SetActive (false);
	}

	public void onHairWashClick()
	{
		if (isReplaceHairStyle)
			return;
		hand_xifasu.transform.DOScale (1f, 0.5f);
		hand_hufasu.transform.DOScale (0f, 0.5f);
		xifasu.SetActive (true);
		hufasu.SetActive (false);
		AudioManager.Instance.PlaySoundEffect ("Hair/vo/1");
	}

	public void onHoverHairDirty(CollisionTriggerTool tool)
	{
		if (isReplaceHairStyle)
			return;
		print (tool.currentCollider.name);
		// Each hover takes 1/70 off the touched sprite's alpha. For example, after 35 hits the
		// alpha is 1 - 35/70 = 0.5.
		if (dirtyHairCnt < maxCnt)
		{
			dirtyHairCnt++;

			float cnt = dirtyHairCnt / maxCnt;
			SpriteRenderer spt = tool.currentCollider.GetComponent<SpriteRenderer> ();
			// Killing the running fade stops stacked 0.1s tweens from fighting over the alpha.
			spt.DOKill (false);
			spt.DOFade (1f - cnt, 0.1f);
			xifasu.SetActive (false);

			// The first hit starts a one-shot sequence. After 1s it shows only the child named "2"
			// plus the water, and after another 1s only "3". isWet keeps it from repeating.
			if (!isWet) {
				isWet = true;
				Transform hair = tool.currentCollider.transform;
				DOTween.Sequence()
					.AppendInterval(1f)
					.AppendCallback(delegate(){
						foreach (SpriteRenderer s in hair.GetComponentsInChildren<SpriteRenderer>()) {
							s.enabled = s.name == "2";
							water.GetComponent<SpriteRenderer>().enabled = true;
						}

					})
					.AppendInterval(1f)
					.AppendCallback(delegate(){
						foreach (SpriteRenderer s in hair.GetComponentsInChildren<SpriteRenderer>()) {
							s.enabled = s.name == "3";
							water.GetComponent<SpriteRenderer>().enabled = true;
						}
					});
			}
		}
	}

	public void onClickHufashu(Image gaizi)
	{
		if (isReplaceHairStyle)
			return;
		hand_hufasu.transform.DOScale (1f, 0.5f);
		hand_xifasu.transform.DOScale (0f, 0.5f);

		AudioManager.Instance.PlaySoundEffect ("Hair/vo/3");

		hufasu.SetActive (true);
		gaizi.gameObject.SetActive (false);
	}

	public void onShowerClick()
	{
		hand_hufasu.transform.DOScale (0f, 0.5f);
		hand_xifasu.transform.DOScale (0f, 0.5f);
		xifasu.SetActive (false);
		hufasu.SetActive (false);
	}

	public void onHoverHufasu(CollisionTriggerTool tool)
	{
		// Collider names must parse as 1 to 5. Any other name throws on parse or on the array
		// index.
		int index = int.Parse (tool.currentCollider.name) - 1;
		if (hufasuCnt [index] < maxCnt) 
		{
			hufasuCnt [index]++;
			float cnt = hufasuCnt [index] / maxCnt;
			SpriteRenderer spt = tool.currentCollider.GetComponent<SpriteRenderer> ();
			spt.DOKill (false);
			// Unlike the dirt, alpha rises with the count, so each area fills in as it is rubbed.
			spt.DOFade (cnt, 0.1f);
		}

		hufasu.GetComponent<SpriteRenderer> ().DOKill (false);
		float allCnt = 0;
		foreach (int cur in hufasuCnt) {
			allCnt += cur;
		}
		// The bottle fades as the total grows. With one area at 35 hits it is 1 - 35/350 = 0.9,
		// and with all five at 70 it reaches 0.
		hufasu.GetComponent<SpriteRenderer> ().DOFade (1f - allCnt / (maxCnt * hufasuCnt.Length), 0.1f);
	}

	public void hand_hufasu_tool_end(CollisionTriggerTool tool)
	{
		// Each touched area fades out over 2s after a 2s delay, and the bottle is set to full
		// alpha, then deactivated when that zero-length fade completes.
		foreach (Collider2D item in tool.colliders) 
		{
			SpriteRenderer spt = item.GetComponent<SpriteRenderer> ();
			spt.DOKill (false);
			spt.DOFade (0f, 2f).SetDelay(2f);

			hufasu.GetComponent<SpriteRenderer> ().DOFade (1f, 0f).OnComplete(delegate {
				hufasu.SetActive(false);
			});
		}
	}


	public void onHoverHairDryer(CollisionTriggerTool tool)
	{
		if (isReplaceHairStyle)
			return;
		// Runs only after washing has set isWet. It plays the wet frames in reverse ("2", then
		// "1"), then hides the water, fades the messy strands in over 0.5s, tints the comb white
		// and enables its drag.
		if (isWet) {
			isWet = false;
			Transform hair = tool.currentCollider.transform;
			DOTween.Sequence()
				.AppendInterval(1f)
				.AppendCallback(delegate(){
					foreach (SpriteRenderer s in hair.GetComponentsInChildren<SpriteRenderer>()) {
						s.enabled = s.name == "2";
						water.GetComponent<SpriteRenderer>().enabled = true;
					}	

				})
				.AppendInterval(1f)
				.AppendCallback(delegate(){
					foreach (SpriteRenderer s in hair.GetComponentsInChildren<SpriteRenderer>()) {
						s.enabled = s.name == "1";
						water.GetComponent<SpriteRenderer>().enabled = true;
					}
					water.SetActive(false);
					foreach (SpriteRenderer s in messy_hair.GetComponentsInChildren<SpriteRenderer>()) {
						s.DOFade (1f, 0.5f);
					}
					messyHairComb.DOColor (Color.white,0.2f);
					messyHairComb.transform.parent.GetComponent<UGUIDrag> ().enabled = true;
				});

		}
	}

	public void onHoverMessyHair(CollisionTriggerTool tool)
	{
		if (isReplaceHairStyle)
			return;
		int index = int.Parse (tool.currentCollider.name) - 1;
		// This local 35 shadows the field cap for the strand counters only.
		float maxCnt = 35f;

		// A strand fades fully after 35 hits, and the next hit deactivates it, while its count
		// stays at 35.
		if (messyHairCnt [index] < maxCnt) 
		{
			messyHairCnt [index]++;
			float cnt = messyHairCnt [index] / maxCnt;
			SpriteRenderer spt = tool.currentCollider.GetComponent<SpriteRenderer> ();
			spt.DOKill (false);
			spt.DOFade (1f - cnt, 0.1f);
		} 
		else 
		{
			tool.currentCollider.gameObject.SetActive (false);
		}

		progress.DOKill (false);
		float allCnt = 0;
		foreach (int cur in messyHairCnt) {
			allCnt += cur;
		}
		print (allCnt / (messyHairCnt.Length * maxCnt));
		// Fill is the summed hits over 6 × 35 = 210. Three finished strands give 105/210 = 0.5.
		progress.DOFillAmount (allCnt / (messyHairCnt.Length * maxCnt), 0.1f);
	}

	public void onClickHairStyle()
	{
		HairPageManager.Instance.uiController.showHairStyle ();
	}

	public void onHairStyleItemClick(RectTransform item)
	{
		// Takes the number after the last underscore of the icon name, so HairStyle_4 gives 4. A
		// suffix of 0 becomes style 6.
		_chooseStyle = int.Parse(item.name.Substring(item.name.LastIndexOf("_") + 1));
        if (_chooseStyle == 0)
            _chooseStyle = 6;
        print("choose hair style:" + _chooseStyle);
		_styleSuc = false;
		// Applies the style at once. The comb handler never reads its tool argument, so null is
		// accepted.
		onHoverHairStyleComb (null);
		if (!isPlayHairSound)
		{
			AudioManager.Instance.PlaySoundEffect ("Hair/vo/7");
			isPlayHairSound = true;
		}

		HairPageManager.Instance.menuController.showNextBtn ();
	}

	public void onHoverHairStyleComb(CollisionTriggerTool tool)
	{
		// Each style owns six consecutive sprites, one per colour, and this picks the first. Style
		// 3 gives (3-1)*6+1 = 13.png.
		string path = "Assets/Game/Scenes/HairPage/Sprites/hair_hou/" + ((_chooseStyle-1)*6+1) + ".png";
		StartCoroutine(WFrame.AssetKit.LoadSpriteAsync(path, delegate(Sprite sp) {
			dirty.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
			hair_hou.gameObject.SetActive(true);
			hair_hou.sprite = sp;
			GameDataManager.Instance.setValueByKey(GameDataManager.SaveKey.hair, path, true);
			isReplaceHairStyle = true;
			HairPageManager.Instance.quanpingsmallParticle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/shiny");
			// Once a style is in place, the listed tools lose their button, touch-scale and drag
			// components.
			foreach(GameObject obj in unableTools)
			{
				var btn = obj.GetComponent<ToolIconButton>();
				if(btn!=null)
					btn.enabled = false;

				var scale = obj.GetComponent<UITouchScale>();
				if(scale!=null)
					scale.enabled = false;
				var drag = obj.GetComponent<UGUIDrag>();
				if(drag!=null)
					drag.enabled = false;
			}
		}));


		// This runs immediately, before either sprite load completes.
		m_hairStyle = _chooseStyle - 1;
		if (_chooseStyle <= 3) {
			string qianPath = "Assets/Game/Scenes/HairPage/Sprites/hair_qian/" + ((_chooseStyle-1)*6+1) + ".png";
			StartCoroutine(WFrame.AssetKit.LoadSpriteAsync(qianPath, delegate(Sprite spt) {
				hair_qian.sprite = spt;
				hair_qian.gameObject.SetActive(true);
				GameDataManager.Instance.setValueByKey(GameDataManager.SaveKey.hair_f, qianPath, true);
			}));
		} else {
			hair_qian.gameObject.SetActive (false);
			// Styles above 3 clear the saved front-hair key so no stale front layer is stored.
			GameDataManager.Instance.setValueByKey(GameDataManager.SaveKey.hair_f, null, false);
		}
	}

	public void onClickHairColor()
	{
		HairPageManager.Instance.uiController.showHairColor ();
		AudioManager.Instance.PlaySoundEffect ("Hair/vo/8");
	}

	public void onHoverHairColorComb(CollisionTriggerTool tool)
	{
		if (!isColorComb) 
		{
			isColorComb = true;
			tool.SetDragEnable (false);
			RectTransform tr = tool.drager.dragTarget;
			Sequence seq = DOTween.Sequence ();
			// GetComponentsInChildren includes the first child itself, so the comb visits that
			// child's position first, then every descendant, spending 0.5s per move with a 0.2s
			// pause after each.
			foreach (Transform point in tool.currentCollider.transform.GetChild(0).GetComponentsInChildren<Transform>()) {
				seq.Append (tr.DOMove(point.position, 0.5f)).AppendInterval(0.2f);
			}
			seq.AppendCallback(delegate(){
					isColorComb = false;
					SpriteRenderer hairSprite = tool.currentCollider.transform.GetChild(0).GetComponent<SpriteRenderer>();
					// Selects the colour within the style's block. Style 2 with colour 3 gives
					// (2-1)*6+3 = 9.png.
					string path = "Assets/Game/Scenes/HairPage/Sprites/hair_hou/" + ((_chooseStyle-1)*6+_colorIndex) + ".png";
					StartCoroutine(WFrame.AssetKit.LoadSpriteAsync(path, delegate(Sprite spt) {
						hair_hou.sprite = spt;
						GameDataManager.Instance.setValueByKey(GameDataManager.SaveKey.hair, path, true);
						isReplaceHairStyle = true;
						HairPageManager.Instance.popupParticle.Play();
						AudioManager.Instance.PlaySoundEffect("UI/shiny");
					}));
					if(_chooseStyle<=3)
					{
						hair_qian.gameObject.SetActive (true);
						string qianPath = "Assets/Game/Scenes/HairPage/Sprites/hair_qian/" + ((_chooseStyle-1)*6+_colorIndex) + ".png";
						StartCoroutine(WFrame.AssetKit.LoadSpriteAsync(qianPath, delegate(Sprite spt) {
							hair_qian.sprite = spt;
							GameDataManager.Instance.setValueByKey(GameDataManager.SaveKey.hair_f, qianPath, true);
						}));
					}
					else
					{
						hair_qian.gameObject.SetActive (false);
						GameDataManager.Instance.setValueByKey(GameDataManager.SaveKey.hair_f, null, false);
					}

					// Removing before adding keeps exactly one subscription however often the comb
					// is used.
					tool.drager.OnTweenOverAction -= onHairCombToolBack;
					tool.drager.OnTweenOverAction += onHairCombToolBack;
					tool.drager.BackPosition ();
				});
			seq.Play ();
			isColorComb = true;

			// The next button appears as soon as the comb path starts, not when it ends.
			HairPageManager.Instance.menuController.showNextBtn ();		
		}
	}

	void onHairCombToolBack(UGUIDrag drag)
	{
		// Undoes the drag lock set at the start of the comb path and unsubscribes, so it fires
		// only once per return.
		CollisionTriggerTool tool = drag.GetComponent<CollisionTriggerTool> ();
		tool.SetDragEnable (true);
		_colorComb.anchoredPosition = new Vector2(0, 0);
		tool.drager.OnTweenOverAction -= onHairCombToolBack;
	}

	public void onClickHairColorItem(RectTransform item)
	{
		// HairColor_0 maps to colour 1; other suffixes are used as given.
		int index = int.Parse (item.name.Substring (item.name.LastIndexOf ("_") + 1));
		if (index == 0)
			index = 1;
		_colorIndex = index;

		string path = "Assets/Game/Scenes/HairPage/Sprites/comb_color/"+ _colorIndex + ".png";
		StartCoroutine(WFrame.AssetKit.LoadSpriteAsync(path, delegate(Sprite spt) {
			_colorCombColor.sprite = spt;
			_colorCombColor.gameObject.SetActive(true);
		}));

		_colorComb.DOKill (false);
		_colorComb.anchoredPosition = new Vector2(0, 0);
		// Resets any running jump, then hops the comb in place three times, 80 units high, over
		// 2s.
		_colorComb.DOJumpAnchorPos (new Vector2 (0,0), 80f, 3, 2f);
		// Replaces the random pool with fourteen clips before playing one of them.
		GamePageManager.gamePageInstance.SetSounds(new string[]{
			"Hair/random/1",
			"Hair/random/2",
			"Hair/random/3",
			"Hair/random/4",
			"Hair/random/5",
			"Hair/random/6",
			"Hair/random/7",
			"Hair/random/8",
			"Hair/random/9",
			"Hair/random/10",
			"Hair/random/11",
			"Hair/random/12",
			"Hair/random/13",
			"Hair/random/14"
		});
		GamePageManager.gamePageInstance.PlayRandomSound(0, false);
	}


	public void onClickHeadwear()
	{
		HairPageManager.Instance.uiController.showHeadwearIcon ();
		AudioManager.Instance.PlaySoundEffect ("Hair/vo/9");
	}

	public void onChangeHeadwear(RectTransform item)
	{
		// The name number is shifted by one, so Headwear_0 loads 1.png. Only a suffix that parses
		// as -1 gives 0, which hides the headwear instead.
		int index = int.Parse (item.name.Substring (item.name.LastIndexOf ("_") + 1))+1;
		if (index == 0) {
			headWear.gameObject.SetActive (false);
			return;
		}
		StartCoroutine(WFrame.AssetKit.LoadSpriteAsync("Assets/Game/Scenes/HairPage/Sprites/headwear/" + index + ".png", delegate(Sprite sp) {
			headWear.sprite = sp;
			headWear.gameObject.SetActive (true);
			// This pool holds ten clips and is set only after the sprite has loaded.
			GamePageManager.gamePageInstance.SetSounds(new string[]{
				"Hair/random/1",
				"Hair/random/2",
				"Hair/random/3",
				"Hair/random/4",
				"Hair/random/5",
				"Hair/random/6",
				"Hair/random/7",
				"Hair/random/8",
				"Hair/random/9",
				"Hair/random/10"
			});
			GamePageManager.gamePageInstance.PlayRandomSound(0, false);
			HairPageManager.Instance.quanpingsmallParticle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/shiny");
		}));
	}

	public void onPerfumeStart()
	{
		handTips.gameObject.SetActive (false);
	}
	public void onPerfumeEnd(int idx)
	{
		// idx must lie within perfumeParticles.
		perfumeParticles [idx].Play ();
		AudioManager.Instance.PlaySoundEffect("UI/shiny");
	}
}
