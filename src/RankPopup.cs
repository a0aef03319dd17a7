/*
 * Animates a five-row ranking popup in which the player climbs from the bottom row to their rank.
 * For rank 1 or 2, OnStart first swaps player images, row markers and score colours between the
 * player's row and row 0 or 1. It also registers a close handler that starts the podium in
 * RacePageManager. showRank then drops the rank's row to the bottom and steps it back up one row
 * at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RankPopup : BasePopUp {

	public RectTransform[] ranks;
	public RectTransform[] players;
	public Image[] scores;
	public int currentRank = 1;

	/// <summary>
	/// Holds the original y of each row so the rows can be returned after being displaced. ranks
	/// needs five entries.
	/// </summary>
	float[] pys = new float[5];
	protected override void OnStart ()
	{
		base.OnStart ();
		if(currentRank == 1) {
			players[2].SetParent(ranks[0]);
			players[2].localScale = Vector3.one;
			players[0].SetParent(ranks[2]);
			players[0].localScale = Vector3.one;

			ranks[0].GetChild(0).GetChild(0).gameObject.SetActive(false);
			ranks[0].GetChild(0).GetChild(1).gameObject.SetActive(true);
			ranks[2].GetChild(0).GetChild(0).gameObject.SetActive(true);
			ranks[2].GetChild(0).GetChild(1).gameObject.SetActive(false);

			scores[2].color = scores[0].color;
			scores[0].color = Color.white;
		}

		if(currentRank == 2) {
			players[2].SetParent(ranks[1]);
			players[2].localScale = Vector3.one;
			players[1].SetParent(ranks[2]);
			players[1].localScale = Vector3.one;

			ranks[1].GetChild(0).GetChild(0).gameObject.SetActive(false);
			ranks[1].GetChild(0).GetChild(1).gameObject.SetActive(true);
			ranks[2].GetChild(0).GetChild(0).gameObject.SetActive(true);
			ranks[2].GetChild(0).GetChild(1).gameObject.SetActive(false);

			scores[2].color = scores[1].color;
			scores[1].color = Color.white;
		}


		onCloseEvent.AddListener(() => {
			RacePageManager.Instance.showPodium();
		});

		AudioManager.Instance.PlaySoundEffect("ingame/contest_success", 1.0f, 0f);
		GamePageManager.gamePageInstance.popupParticle.Play();
		showRank();
	}

	void showRank()
	{
		for (int i = 0; i < pys.Length; i++)
		{
			pys[i] = ranks[i].anchoredPosition.y;
		}

		RectTransform rtCurRank = ranks[currentRank - 1];


		float endY = ranks[4].anchoredPosition.y;

		// Rows from currentRank to 4 are sent instantly to the y of the row above them.
		for (int i = 4; i >= currentRank; i--)
		{
			RectTransform rt = ranks[i];
			rt.DOAnchorPosY(ranks[i-1].anchoredPosition.y, 0f);

		}
		rtCurRank.DOAnchorPosY(endY, 0f).OnComplete(() =>
        {
            float moveTime = 0.5f;
            Sequence seq = DOTween.Sequence();
            // Each step moves the player's row up to row i-1's original y while row i returns to
            // its own. A step lasts 0.5 seconds plus a 0.5-second pause, so rank 1 takes four
            // steps.
            for ( var i = 4; i + 1 > currentRank; i--)
            {
                RectTransform rt = ranks[i];
                float iEndY = pys[i-1];
                seq.Append(rtCurRank.DOAnchorPosY(iEndY, moveTime))
                .Join(rt.DOAnchorPosY(pys[i], moveTime)).AppendInterval(moveTime);
            }



        });
	}
}
