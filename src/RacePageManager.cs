/*
 * Runs a timed tap mini-game in practice or race mode, then an award ceremony where the player
 * drags medals onto podium figures. OnLoadingRemoved picks the mode from GameDataManager, dresses
 * the player armature and opens the intro popup. StartGame resets counters and sets isStartGame,
 * and from then on Update spawns buttons whenever the mode's check method allows it. Each spawn
 * closes the spawn gate through setCanAddPBtn(false) until the gate is reopened. In race mode the
 * gate also reopens after 10 seconds. Race spawns add to m_totalScore, which StartCount weighs
 * against m_score to pick m_rankIndex, and showPodium and the onHoverMedal handlers use that rank.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Bones2D;
using WFrame;

public class RacePageManager : GamePageManager
{
    /// <summary>
    /// Assigned in Awake, and RankPopup reaches this manager through it to start the podium.
    /// </summary>
    public static RacePageManager Instance;

    public bool isStartGame;

    public PlayerController player;

    public BackgroundController bgController;

    public BackgroundController bg;

    public BackgroundController rbg;

    /// <summary>
    /// Overwritten in OnLoadingRemoved from GameDataManager.Instance.isPractice, so the inspector
    /// value only matters before loading finishes.
    /// </summary>
    public bool isPractice = true;

    public Image progress;

    public Text progressTxt;

    /// <summary>
    /// Sum of points offered by spawned race buttons: 5 per normal button and 25 per press button.
    /// resetGame does not clear it.
    /// </summary>
    private int m_totalScore = 0;

    public int m_score = 0;

    /// <summary>
    /// Set to 1, 2 or 3 by StartCount. showPodium swaps podium figures only for 1 and 2.
    /// </summary>
    public int m_rankIndex = 0;

    public Transform podiumBg;

    public Transform podium;

    /// <summary>
    /// Parallel to the first three podium children: showPodium attaches medals[i] to the figure
    /// standing in podium slot i.
    /// </summary>
    public Transform[] medals;

    public RectTransform[] medalPlates;

    public RectTransform finger;

    public AudioClip[] bgsounds;

    public void showPodium()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.0f);
        podiumBg.DOLocalMoveX(0, 0.5f);
        missionParticle.gameObject.SetActive(true);
        Transform focus = podium.GetChild(2);
        // Hides slot 2's own figure sprite so the player armature shows in its place.
        focus.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;

        // Parenting to the slot first makes the scale and position below relative to that slot.
        // The second SetParent keeps the world placement, which lets the armature travel with the
        // slot's figure in the swaps below.
        player.player.transform.SetParent(focus.transform);
        // The negative x scale mirrors the armature horizontally.
        player.player.transform.localScale = new Vector3(-0.5f, 0.5f, 0.5f);
        player.player.transform.localPosition = new Vector3(-0.065f, -2.31f, 0);
        player.player.transform.SetParent(focus.transform.GetChild(0));

        if (m_rankIndex == 1)
        {
            // Moves the figure holding the player into slot 0 and the slot-0 figure into slot 2,
            // resetting both to the slot origin.
            Transform currentPlayer = podium.GetChild(2).GetChild(0);
            Transform firstPlayer = podium.GetChild(0).GetChild(0);
            currentPlayer.SetParent(podium.GetChild(0));
            currentPlayer.localScale = Vector3.one;
            currentPlayer.localPosition = Vector3.zero;
            firstPlayer.SetParent(podium.GetChild(2));
            firstPlayer.localScale = Vector3.one;
            firstPlayer.localPosition = Vector3.zero;
        }

        if (m_rankIndex == 2)
        {
            Transform currentPlayer = podium.GetChild(2).GetChild(0);
            Transform firstPlayer = podium.GetChild(1).GetChild(0);
            currentPlayer.SetParent(podium.GetChild(1));
            currentPlayer.localScale = Vector3.one;
            currentPlayer.localPosition = Vector3.zero;
            firstPlayer.SetParent(podium.GetChild(2));
            firstPlayer.localScale = Vector3.one;
            firstPlayer.localPosition = Vector3.zero;
        }

        // This runs after the swaps, so each medal goes by slot index rather than by figure. It
        // needs at least three podium children and three medals.
        for (int i = 0; i < 3; i++)
        {
            Transform trans = podium.GetChild(i);
            medals[i].SetParent(trans.GetChild(0).GetChild(0));
            medals[i].localPosition = Vector3.zero;
        }

        progress.transform.parent.gameObject.SetActive(false);

        // Plate 0 slides in, and when it arrives the finger loops from that plate to medals[2],
        // restarting every 3 seconds.
        medalPlates[0].DOAnchorPosX(-130, 1f).OnComplete(() =>
        {
            finger.gameObject.SetActive(true);
            finger.position = medalPlates[0].position;
            // Killing earlier finger tweens first keeps looped moves from stacking.
            DOTween.Kill(finger);
            finger.DOMove(medals[2].position, 3.0f).SetLoops(-1);
        });
    }

    /// <summary>
    /// Last step of the chain that plates form: showPodium brings in plate 0, onHoverMedal3 swaps
    /// plate 0 for plate 1, and onHoverMedal2 swaps plate 1 for plate 2. This handler slides plate
    /// 2 out and finishes through showDone without a new hint.
    /// </summary>
    public void onHoverMedal1(CollisionTriggerTool tool)
    {
        // Reveals the sprite nested three levels under the collider that was hit, then hides the
        // dragged object.
        tool.currentCollider.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
        tool.drager.dragTarget.gameObject.SetActive(false);
        finger.gameObject.SetActive(false);
        DOTween.Kill(finger);
        medalPlates[2].DOAnchorPosX(130, 1f);

        AudioManager.Instance.PlaySoundEffect("ingame/audience_cheer", 1.0f, 0f);
        menuController.showDone();
    }

    public void onHoverMedal2(CollisionTriggerTool tool)
    {
        tool.currentCollider.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
        tool.drager.dragTarget.gameObject.SetActive(false);
        finger.gameObject.SetActive(false);
        DOTween.Kill(finger);
        AudioManager.Instance.PlaySoundEffect("ingame/audience_cheer", 1.0f, 0f);
        medalPlates[1].DOAnchorPosX(130, 1f);

        // Once plate 2 is in place, the hint moves on to medals[0].
        medalPlates[2].DOAnchorPosX(-130, 1f).OnComplete(() =>
        {
            finger.gameObject.SetActive(true);
            finger.position = medalPlates[2].position;
            DOTween.Kill(finger);
            finger.DOMove(medals[0].position, 3.0f).SetLoops(-1);
        });
    }

    public void onHoverMedal3(CollisionTriggerTool tool)
    {
        tool.currentCollider.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
        tool.drager.dragTarget.gameObject.SetActive(false);
        finger.gameObject.SetActive(false);
        AudioManager.Instance.PlaySoundEffect("ingame/audience_cheer", 1.0f, 0f);
        DOTween.Kill(finger);
        medalPlates[0].DOAnchorPosX(130, 1f);

        // Once plate 1 is in place, the hint moves on to medals[1].
        medalPlates[1].DOAnchorPosX(-130, 1f).OnComplete(() =>
        {
            finger.gameObject.SetActive(true);
            finger.position = medalPlates[1].position;
            DOTween.Kill(finger);
            finger.DOMove(medals[1].position, 3.0f).SetLoops(-1);
        });
    }

    public void StartCount()
    {
        // Floating division gives the share of offered points that was earned. For example, 40/50
        // = 0.8 gives rank 1 and 35/50 = 0.7 gives rank 2. If m_totalScore is 0, 0/0 is NaN and
        // falls through to rank 3, while a positive score gives Infinity and rank 1.
        float perScore = m_score * 1.0f / (m_totalScore * 1.0f);
        if (perScore >= 0.8f)
        {
            m_rankIndex = 1;
        }
        else if (perScore >= 0.6f)
        {
            m_rankIndex = 2;
        }
        else
        {
            m_rankIndex = 3;
        }
        //打开练习页面
        BasePopUp.Show<PracticePopup>("PracticePopup", null).showCount();
    }

    public void StartGame()
    {
        // Resetting before raising the flag means the first Update after this sees zeroed timers.
        resetGame();
        isStartGame = true;
    }

    public void StopGame()
    {
        player.stop();
        isStartGame = false;
    }

    float _totalPracticeTime = 0;

    float _totalRaceTime = 0;

    /// <summary>
    /// Both limits are in seconds of accumulated Time.deltaTime.
    /// </summary>
    float _maxPracticeTime = 120;

    float _maxRaceTime = 120;

    /// <summary>
    /// Drives a repeating pattern in Update: values 0 and 1 spawn a normal button, and 2 spawns a
    /// press button and returns to 0. That gives two normal buttons, then one press button.
    /// </summary>
    float _raceBtnCnt = 0;

    void resetGame()
    {

        // Only the practice timers, the spawn gate and the practice count are cleared.
        // _totalRaceTime, _raceBtnCnt and _fixTime keep their values.
        _totalPracticeTime = 0;
        _practiceTime = 0;
        _raceTime = 0;
        isCanAddPBtn = true;
        practiceCnt = 0;
        progressTxt.text = "0 / " + _maxPraCnt;
    }

    float _practiceTime = 0;

    float _raceTime = 0;

    int practiceCnt = 0;

    int _maxPraCnt = 15;

    bool isCanAddPBtn = true;

    /// <summary>
    /// Spawn delays count only on frames where the check method returns true. Practice waits 0.2
    /// seconds of open-gate time per button and race waits 2 seconds.
    /// </summary>
    void Update()
    {
        if (!isStartGame) return;

        if (isPractice)
        {
            if (checkPracticeGame(Time.deltaTime))
            {
                if (_practiceTime < 0.2f)
                {
                    _practiceTime += Time.deltaTime;
                }
                else
                {
                    addPracticeButton();
                    _practiceTime = 0;
                }

            }
        }
        else
        {
            if (checkRaceGame(Time.deltaTime))
            {
                if (_raceTime < 2f)
                {
                    _raceTime += Time.deltaTime;
                }
                else
                {
                    if (_raceBtnCnt <= 1)
                    {
                        addRaceButton(true);
                        _raceBtnCnt += 1;
                    }
                    else
                    {
                        addRaceButton(false);
                        _raceBtnCnt = 0;
                    }
                    _raceTime = 0;
                }
            }
        }

    }

    public bool isRaceFinish = false;

    /// <summary>
    /// Checks the practice goal before changing the gate. At 15 counts it stops the game and shows
    /// success, and it still stores the new gate value. Resetting _fixTime restarts the race
    /// timeout each time the gate changes.
    /// </summary>
    public void setCanAddPBtn(bool enable)
    {
        if (practiceCnt >= _maxPraCnt)
        {
            StopGame();
            BasePopUp.Show<PracticePopup>("PracticePopup", null).showSuc();
        }
        isCanAddPBtn = enable;
        _fixTime = 0;
    }

    public void AddCnt()
    {
        practiceCnt += 1;
        progressTxt.text = practiceCnt + " / " + _maxPraCnt;
    }

    /// <summary>
    /// Adds the frame time and ends practice after 120 seconds, with success at 9 or more counts
    /// and failure otherwise. Before that it updates the progress fill (time/120, from 0 to 1) and
    /// returns whether the gate is open.
    /// </summary>
    bool checkPracticeGame(float deltaTime)
    {
        _totalPracticeTime += deltaTime;

        if (_totalPracticeTime > _maxPracticeTime)
        {
            StopGame();
            if (practiceCnt >= 9)
            {
                BasePopUp.Show<PracticePopup>("PracticePopup", null).showSuc();
            }
            else
            {
                BasePopUp.Show<PracticePopup>("PracticePopup", null).showFailed();
            }
            return false;
        }
        progress.transform.parent.gameObject.SetActive(true);
        float perNum = _totalPracticeTime / _maxPracticeTime;
        // Killing the previous fill tween stops a new one from piling up every frame.
        progress.DOKill();
        progress.DOFillAmount(perNum, 0.1f);
        if (!isCanAddPBtn)
        {
            return false;
        }
        return true;
    }

    void addPracticeButton()
    {
        // Needs a Resources prefab named PracticeButton and a GameObject tagged Canvas.
        var childTrans = Instantiate(Resources.Load<Transform>("PracticeButton"));
        var parentGO = GameObject.FindGameObjectWithTag("Canvas");
        childTrans.SetParent(parentGO.transform);
        childTrans.localScale = 1.2f * Vector3.one;

        // The integer Range excludes its upper bound, so x runs from 100-384 = -284 to 667-384 =
        // 283.
        float x = UnityEngine.Random.Range(100, 668) - 384f;

        var childRect = childTrans as RectTransform;
        childRect.anchoredPosition = new Vector2(x, 100);
        // Being the first sibling draws the button behind the other canvas children.
        childRect.SetAsFirstSibling();
        setCanAddPBtn(false);
    }

    Vector2[] gridPos = { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };

    /// <summary>
    /// Indexed like gridPos. getPosForGrid draws again while a cell is marked.
    /// </summary>
    bool[] isGridAdded = new bool[9];

    /// <summary>
    /// Computes the centres of a 3x3 grid over a 568x824 area, offset by -284 and -412. Cells are
    /// about 189.33 wide and 274.67 high. For example, cell 0 (row 0, col 0) centres at about
    /// (-189.33, -274.67), and cell 4 centres at (0, 0).
    /// </summary>
    void initRaceButtonGrid()
    {
        for (int i = 0; i < 9; i++)
        {
            int row = i / 3;
            int col = i % 3;
            float sHeight = 824;
            float sWidth = 568;

            float itemHeight = sHeight / 3F;
            float itemWidth = sWidth / 3F;
            gridPos[i] = new Vector3(itemWidth / 2 + itemWidth * col - 384 + 100, itemHeight / 2 + itemHeight * row - 512 + 100, 0);
        }
    }

    void printGrid()
    {
        foreach (Vector2 p in gridPos)
        {
            print(p);
        }
    }

    /// <summary>
    /// A normal button may take any of the 9 cells. Any other button takes the middle column of a
    /// random row (index 1, 4 or 7). Each loop keeps drawing until it hits an unmarked cell.
    /// </summary>
    Vector3 getPosForGrid(bool isNormal)
    {
        int key = 0;
        if (isNormal)
        {
            key = UnityEngine.Random.Range(0, 9);
            while (isGridAdded[key])
            {
                key = UnityEngine.Random.Range(0, 9);
            }
        }
        else
        {
            key = UnityEngine.Random.Range(0, 3);
            while (isGridAdded[key * 3 + 1])
            {
                key = UnityEngine.Random.Range(0, 3);
            }
            key = key * 3 + 1;
            print("is not normal button index :" + key);
        }

        return gridPos[key];
    }


    /// <summary>
    /// Both branches need their Resources prefab and a Canvas-tagged object. Both add the button's
    /// points to m_totalScore and close the spawn gate.
    /// </summary>
    void addRaceButton(bool isNormal)
    {
        if (isNormal)
        {
            var childTrans = Instantiate(Resources.Load<Transform>("PlayButton"));
            var parentGO = GameObject.FindGameObjectWithTag("Canvas");
            childTrans.SetParent(parentGO.transform);
            childTrans.localScale = 1f * Vector3.one;

            var childRect = childTrans as RectTransform;
            childRect.anchoredPosition = getPosForGrid(true);
            float angle = UnityEngine.Random.Range(0f, 360f);

            // A zero-duration rotate sets the inner child to a random angle.
            childRect.GetChild(0).DORotate( new Vector3(0, 0, angle), 0 );

            m_totalScore += 5;
            childRect.SetAsFirstSibling();
            setCanAddPBtn(false);
        }
        else
        {
            var childTrans = Instantiate(Resources.Load<Transform>("PressButton"));
            var parentGO = GameObject.FindGameObjectWithTag("Canvas");

            // The integer Range gives a type from 1 to 4.
            int type = UnityEngine.Random.Range(1, 5);
            childTrans.GetComponent<PressButtonController>().currentType = type;
            childTrans.SetParent(parentGO.transform);
            childTrans.localScale = 1f * Vector3.one;

            childTrans.GetComponent<RectTransform>().anchoredPosition = getPosForGrid(false);
            m_totalScore += 25;

            childTrans.SetAsFirstSibling();
            setCanAddPBtn(false);
        }
    }

    /// <summary>
    /// Ends the race after 120 seconds: it stops play, sets isRaceFinish and plays the armature's
    /// "end" animation from its start. While the gate is closed, _fixTime builds up and spawning
    /// resumes after 10 seconds even if nothing reopens the gate.
    /// </summary>
    bool checkRaceGame(float deltaTime)
    {
        _totalRaceTime += deltaTime;

        if (_totalRaceTime > _maxRaceTime)
        {
            StopGame();
            isRaceFinish = true;

            player.player.animator.Play("end", 0, 0);
            return false;
        }
        progress.transform.parent.gameObject.SetActive(true);
        float perNum = _totalRaceTime / _maxRaceTime;
        progress.DOKill();
        progress.DOFillAmount(perNum, 0.1f);
        if (!isCanAddPBtn)
        {
            _fixTime += deltaTime;
            return _fixTime > 10f;
        }
        return true;
    }

    float _fixTime = 0;

    /// <summary>
    /// Grid positions are computed here so they exist before any race button is placed.
    /// </summary>
    protected override void Init()
    {
        initRaceButtonGrid();
        printGrid();
    }

    /// <summary>
    /// base.Awake runs before the static Instance is published.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }


    public void showRank()
    {
        StartCount();
        AudioManager.Instance.PlaySoundEffect("ingame/audience_cheer", 1.0f, 0f);
    }

    /// <summary>
    /// Raises the unlocked map level to 6 and records 3 in shared "UnlockedMap" only if the level
    /// is below 6. The completion count is saved every time.
    /// </summary>
    public override void showLevelComplete()
    {
		if ( UnlockManager.instance.GetUnlockMapLevel() < 6 )
		{
			BasePageManager.sharedData [ "UnlockedMap" ] = 3;
			UnlockManager.instance.SetMapLevel(6);
		}
        UnlockManager.instance.SaveLvCompleteCount();
        print("level complete");
    }

    public override void onIapCallback()
    {
    }

    /// <summary>
    /// Practice mode dresses the armature with fixed outfit index 3 and uses background bg. Race
    /// mode loads the saved outfit and hair, and uses rbg.
    /// </summary>
    protected override void OnLoadingRemoved()
    {
        if (GameDataManager.Instance.isPractice)
        {

            isPractice = true;
            BasePopUp.Show<PracticePopup>("PracticePopup", null).showTips();

            GameDataManager.Instance.changeTop(player.player, 3);
            GameDataManager.Instance.changeSkirt(player.player, 3);
            GameDataManager.Instance.changeShoe(player.player, 3);

            AudioManager.Instance.PlayBgMusic(bgsounds[0], true);

            // bgController points at whichever background stays active, and the other one is
            // hidden.
            bgController = bg;
            rbg.gameObject.SetActive(false);
        }
        else
        {
            ModuleManager.Instance.EnterModule("libiistyle_minigame_figureskating");

            isPractice = false;
            AudioManager.Instance.PlayBgMusic(bgsounds[1], true);
            BasePopUp.Show<PracticePopup>("PracticePopup", null).showRace();

            bgController = rbg;
            bg.gameObject.SetActive(false);
            GameDataManager.Instance.printSaveDatas();
            string topIdx = GameDataManager.Instance.getDatasByKey(GameDataManager.SaveKey.top).path;
            string skirtIdx = GameDataManager.Instance.getDatasByKey(GameDataManager.SaveKey.skirt).path;
            string shoeIdx = GameDataManager.Instance.getDatasByKey(GameDataManager.SaveKey.shoe).path;
            string gloveIdx = GameDataManager.Instance.getDatasByKey(GameDataManager.SaveKey.glove).path;
            string headwearIdx = GameDataManager.Instance.getDatasByKey(GameDataManager.SaveKey.headwear).path;
            print(" !!!!!!!!!!!!!!!!!! +++++ top idx :" + topIdx + " key :" + GameDataManager.Instance.m_dresssKey[0]);
            print(" !!!!!!!!!!!!!!!!!! +++++ skirt idx :" + skirtIdx + " key : " + GameDataManager.Instance.m_dresssKey[1]);
            // Missing saved paths fall back to index 1, except headwear, which falls back to 0.
            // int.Parse then needs each stored path to be a plain integer.
            topIdx = topIdx == null ? "1" : topIdx;
            skirtIdx = skirtIdx == null ? "1" : skirtIdx;
            shoeIdx = shoeIdx == null ? "1" : shoeIdx;
            gloveIdx = gloveIdx == null ? "1" : gloveIdx;
            headwearIdx = headwearIdx == null ? "0" : headwearIdx;
            print(" !!!!!!!!!!!!!!!!!! +++++ top idx :" + topIdx);
            print(" !!!!!!!!!!!!!!!!!! +++++ skirt idx :" + skirtIdx);

            Armature player = this.player.player;
            GameDataManager.Instance.changeTop(player, int.Parse(topIdx));
            GameDataManager.Instance.changeSkirt(player, int.Parse(skirtIdx));
            GameDataManager.Instance.changeShoe(player, int.Parse(shoeIdx));
            // The glove save entry is applied through changeSock.
            GameDataManager.Instance.changeSock(player, int.Parse(gloveIdx));
            GameDataManager.Instance.changeHeadwear(player, int.Parse(headwearIdx));

            string hstr = GameDataManager.Instance.getDatasByKey(GameDataManager.SaveKey.hair).path;
            if (hstr != null)
            {
                // The hair index is the file name between the last '/' and the last '.'. For
                // example, ".../hair/7.png" gives 7. The texture then loads asynchronously and
                // replaces the sprite on slot "hair-1".
                int slashIdx = hstr.LastIndexOf("/");
                int dotIdx = hstr.LastIndexOf(".");
                int hairIdx = int.Parse(hstr.Substring(slashIdx + 1, dotIdx - slashIdx - 1));
                string pathHair = "Assets/Game/Scenes/Dressup/Sprites/hair/hair/" + hairIdx + ".png";
                print(pathHair);

                StartCoroutine(AssetKit.LoadTextureAsync(pathHair, t =>
                {
                    player.ChangeSpriteFrame("hair-1", t, null, true);
                }));
            }
            hstr = GameDataManager.Instance.getDatasByKey(GameDataManager.SaveKey.hair_f).path;
            if (hstr != null)
            {
                int slashIdx = hstr.LastIndexOf("/");
                int dotIdx = hstr.LastIndexOf(".");
                int hairIdx = int.Parse(hstr.Substring(slashIdx + 1, dotIdx - slashIdx - 1));
                string pathHair = "Assets/Game/Scenes/Dressup/Sprites/hair/hair_f/" + hairIdx + ".png";
                print(pathHair);

                StartCoroutine(AssetKit.LoadTextureAsync(pathHair, t =>
                {
                    player.ChangeSpriteMesh("hair-0", t, null, true);
                }));
            }
            // Only the count text is hidden in race mode. The progress bar is still driven by
            // checkRaceGame.
            progressTxt.gameObject.SetActive(false);
        }
    }

    public void playAnimationByIndex(int idx, UnityEngine.Events.UnityAction callback = null)
    {
        player.playAnimationByIndex(idx);
        // Clearing old listeners first ensures that only the latest callback fires when the
        // animation reports back.
        player.m_callback.RemoveAllListeners();
        if (callback != null)
            player.m_callback.AddListener(callback);

    }
}
