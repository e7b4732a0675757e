/*
 * Shows three star icons and a progress bar for a point count against a maximum. SetStarsPoints
 * chooses the stars and passes the progress to the indicator immediately. Update then eases
 * imageProgress toward the same target every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreUI : MonoBehaviour {

	#region Variables
	[SerializeField]
	protected Image imgStarOne;
	[SerializeField]
	protected Image imgStarTwo;
	[SerializeField]
	protected Image imgStarThree;
	[SerializeField]
	protected Image imageProgress;
	[SerializeField]
	protected ProgressIndicator progressIndicator;

	[SerializeField]
	protected Sprite spriteStarGray;
	[SerializeField]
	protected Sprite spriteStarBronze;
	[SerializeField]
	protected Sprite spriteStarSilver;
	[SerializeField]
	protected Sprite spriteStarGold;

	protected float progressTarget;
	protected float progressSpeed = 4.0f;
	#endregion

	#region Main
	// Use this for initialization
	void Start () {
		SetStarsPoints (0, 99);
	}
	// Update is called once per frame
	void Update () {
		DoAnimation ();
	}
	#endregion

	#region Private Methods
	void DoAnimation () {
		if (imageProgress) {
			// Lerp by deltaTime times speed closes a fraction of the remaining gap each frame, so
			// the fill approaches the target without a fixed end time.
			imageProgress.fillAmount = Mathf.Lerp(imageProgress.fillAmount,progressTarget,Time.deltaTime * progressSpeed);
		}
	}
	#endregion

	#region Public Methods
	public void SetStarsPoints (int p_amount, int p_max) {

        // Get the score
        Sprite spriteStar = spriteStarGold;
        // Integer division: with p_max 99 the threshold is 49, so amounts 0 to 48 give one star,
        // 49 to 98 give two, and 99 or more give three. At least one star is always shown.
        int starsScore = p_max / 2;
        int starAmount = 1;
        if (p_amount >= p_max) {
            starAmount = 3;
        } else if (p_amount >= starsScore) {
            starAmount = 2;
        }

        // SET IMAGE

        // Set 1
        if (imgStarOne) {
            imgStarOne.sprite = starAmount > 0 ?  spriteStar : spriteStarGray;
        }
        // Set 2
        if (imgStarTwo) {
            imgStarTwo.sprite = starAmount > 1 ?  spriteStar : spriteStarGray;
        }
        // Set 3
        if (imgStarThree) {
            imgStarThree.sprite = starAmount > 2 ?  spriteStar : spriteStarGray;
        }

        // SET PROGRESS
        float progress = (float)p_amount / (float)p_max;
        // With p_max 0 the float division cannot give a fraction, so progress is forced to 1 and
        // the bar is set at once instead of easing.
        if (p_max == 0) {
            progress = 1.0f;
            imageProgress.fillAmount = progress;
        }
        progressIndicator.GetComponent<Image>().sprite = spriteStar;
        progressIndicator.SetProgress(progress);

        progressTarget = progress;
	}
	#endregion

}
