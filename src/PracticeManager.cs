/*
 * Runs a four-step dress-up tutorial on a GamePageManager page. Each step pairs a draggable sprite
 * in dragers with a drop zone in targets at the same index, and only the drager matching step is
 * accepted. Init wires the drag events; a hit over the current target hides the drager and applies
 * that step's change in onHoverImageByIndex. That method advances step and moves the looping hand
 * hint to the next pair. The comb step finishes with the next button, and enterPracticeScene loads
 * the race page in practice mode.
 */
using UnityEngine;
using DG.Tweening;

public class PracticeManager : GamePageManager
{
    public Transform[] dragers;
    public Transform[] targets;
    public Transform handTips;
    /// <summary>
    /// Current step: 0 to 3 while the tutorial runs, and 4 once the comb step has started. It
    /// selects both the accepted drager and the hint path.
    /// </summary>
    private int step;
    /// <summary>
    /// Sorting saved at drag start and restored at drag end; shared by all dragers.
    /// </summary>
    private string sortingName;
    private int sortingOrder;

    public GameObject top;
    public GameObject skirt;
    public GameObject uiDress;
    public GameObject newDress;

    public GameObject shoe;
    public GameObject uiShoe;
    public GameObject newShoe;

    public GameObject glass;

    public GameObject hair;
    public GameObject shortHair;
    public Transform comb;

    /// <summary>
    /// The looping hand-hint sequence, kept so the next hint can kill it first.
    /// </summary>
    private Sequence seq;

    protected override void Init()
    {
        // Each iteration declares its own drag and render, so every handler captures its own
        // sprite.
        for (int i = 0; i < dragers.Length; i++)
        {
            SpriteDrag drag = dragers[i].GetComponent<SpriteDrag>();
            SpriteRenderer render = dragers[i].GetComponent<SpriteRenderer>();
            drag.OnBeginDragAction += delegate (SpriteDrag obj) {
                sortingName = render.sortingLayerName;
                sortingOrder = render.sortingOrder;
                // Lifts the dragged sprite above the scene while it moves.
                render.sortingLayerName = "ui";
                render.sortingOrder = 10000;
            };

            drag.OnDragAction += delegate (SpriteDrag obj) {

                int index = 0;
                // Finds the dragged sprite's index by name; the first drager with that name wins.
                for (index = 0; index < dragers.Length; index++)
                {
                    if (dragers[index].name == obj.name)
                        break;
                }
                // An item dragged out of turn does nothing; for example, the shoe never matches at
                // step 0.
                if (step == index)
                {
                    Collider2D target = targets[index].GetComponent<Collider2D>();
                    // Tests only Default-layer colliders under the sprite's pivot, not under its
                    // whole outline.
                    Collider2D[] hits = Physics2D.OverlapPointAll(
                        obj.transform.position,
                        1 << LayerMask.NameToLayer("Default"));
                    foreach (Collider2D hit in hits)
                    {
                        if (target == hit)
                        {
                            // Hides the dropped item; the comb step shows it again once the comb
                            // finishes.
                            drag.gameObject.SetActive(false);
                            onHoverImageByIndex(drag);
                        }
                    }
                }
            };


            drag.OnEndDragAction += delegate (SpriteDrag obj)
            {
                render.sortingLayerName = sortingName;
                render.sortingOrder = sortingOrder;
            };
        }
    }

    public override void onIapCallback()
    {

    }


    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("libiistyle_minigame_figureskatingpractise",false);
        showHandTips();
        AudioManager.Instance.PlaySoundEffect("Practice/0");
    }

    void showHandTips()
    {
        Transform start = dragers[step];
        Transform end = targets[step];
        // Killing the previous hint leaves only one loop moving the shared handTips.
        if (seq != null) seq.Kill();
        seq = DOTween.Sequence();
        handTips.position = start.position;
        // A zero-duration tween resets the hand's rotation at once.
        handTips.DORotate(Vector3.zero, 0.0f);
        handTips.gameObject.SetActive(true);
        // One cycle: tilt 30 degrees in 0.5 s, glide to the target over 2 s while straightening,
        // pause 0.5 s, then jump back. SetLoops(-1) repeats it until the sequence is killed.
        seq.Append(handTips.DORotate(new Vector3(0, 0, -30.0f), 0.5f))
            .Append(handTips.DOMove(end.position, 2.0f))
            .Join(handTips.DORotate(Vector3.zero, 2.0f))
            .AppendInterval(0.5f)
            .AppendCallback(delegate
            {
                handTips.position = start.position;
            })
            .SetLoops(-1);


    }

    void onHoverImageByIndex(SpriteDrag drag)
    {
        switch (step)
        {
            case 0:
                top.SetActive(false);
                skirt.SetActive(false);
                uiDress.SetActive(true);
                newDress.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                GamePageManager.gamePageInstance.quanpingsmallParticle.transform.position = newDress.transform.position;
                GamePageManager.gamePageInstance.quanpingsmallParticle.Play();
                SetSounds(new string[]
                {
                    "Practice/1",
                    "Practice/2",
                });
                PlayRandomSound(0.0f);
                break;

            case 1:
                shoe.SetActive(false);
                newShoe.SetActive(true);
                uiShoe.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                GamePageManager.gamePageInstance.quanpingsmallParticle.transform.position = newShoe.transform.position;
                GamePageManager.gamePageInstance.quanpingsmallParticle.Play();
                SetSounds(new string[]
                {
                    "Practice/1",
                    "Practice/2",
                });
                PlayRandomSound(0.0f, false);
                break;


            case 2:
                glass.GetComponent<SpriteRenderer>().enabled = true;
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                GamePageManager.gamePageInstance.quanpingsmallParticle.transform.position = glass.transform.position;
                GamePageManager.gamePageInstance.quanpingsmallParticle.Play();
                SetSounds(new string[]
                {
                    "Practice/1",
                    "Practice/2",
                });
                PlayRandomSound(0.0f, false);
                break;


            case 3:
                comb.gameObject.SetActive(true);
                // For the comb, the drager only triggers the step. A separate comb object starts
                // from its spot and sweeps through the target's first four children, one second
                // each.
                comb.position = dragers[step].position;
                Sequence combSeq = DOTween.Sequence();
                float time = 1.0f;
                combSeq.Append(comb.DOMove(targets[step].GetChild(0).position, time).OnComplete(delegate {
                    AudioManager.Instance.PlaySoundEffect("Hair/effect/brush_hair");
                }))
                .Append(comb.DOMove(targets[step].GetChild(1).position, time).OnComplete(delegate {
                    AudioManager.Instance.PlaySoundEffect("Hair/effect/brush_hair");
                }))
                .Append(comb.DOMove(targets[step].GetChild(2).position, time).OnComplete(delegate {
                    AudioManager.Instance.PlaySoundEffect("Hair/effect/brush_hair");
                }))
                .Append(comb.DOMove(targets[step].GetChild(3).position, time))
                .OnComplete(delegate {
                    hair.gameObject.SetActive(false);
                    shortHair.SetActive(true);
                    comb.gameObject.SetActive(false);
                    handTips.gameObject.SetActive(false);
                    menuController.showNextBtn();

                    AudioManager.Instance.PlaySoundEffect("UI/shiny");
                    GamePageManager.gamePageInstance.quanpingsmallParticle.transform.position = hair.transform.position;
                    GamePageManager.gamePageInstance.quanpingsmallParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("Practice/3");
                    // Puts the comb drager back at its BackPosition and makes it visible again.
                    drag.gameObject.SetActive(true);
                    drag.BackPosition();
                });
                break;
            default:

                break;
        }
        // step advances as soon as the change starts. At the comb step it therefore reaches 4
        // before the comb finishes, and no new hint is shown.
        step++;
        if (step < 4)
        {
            showHandTips();
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("Practice/4", 1.0f, 7.0f);
        }
        
    }

    public void enterPracticeScene()
    {
        // Marks the shared game data as practice before loading RacePage.
        GameDataManager.Instance.isPractice = true;
        Loading.Create("RacePage");
    }
}
