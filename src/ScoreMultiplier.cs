/*
 * Keeps a score multiplier from 1 to maxMulti, driven by a fill bar. Each AddToMulti raises the
 * target fill by multiAdd and restarts a grace timer. While within timeForMulti seconds of the
 * last add, the bar eases toward the target, and reaching full steps the multiplier up. After that
 * it drains at depletionRateMulti per second and drops the multiplier back to 1 once empty. The
 * static helpers find the instance with FindObjectOfType; without one they do nothing, and
 * GetMultiplier returns 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreMultiplier : MonoBehaviour {

	#region Variables
	[SerializeField]
	protected Image progressMulti;
	[SerializeField]
	protected Text textMulti;
	[SerializeField]
	protected Image[] imagesMultiOn;

	protected float timeLast;
	protected float timeForMulti = 1f;
	protected float depletionRateMulti = 1f;
	protected float multiAdd = 0.2f;
	protected float progressCurrent;

	protected int currentMulti = 1;
	protected int maxMulti = 4;
	#endregion

	#region Properties
	public int CurrentMultiplier { get { return currentMulti; } }
	#endregion

	#region Default Methods

	private void Start () {

		progressMulti.fillAmount = progressCurrent;

		SetUI ();
	}

	private void Update () {
		// Example with the defaults: one second after the last add, a bar at 0.6 drains at 1 per
		// second and empties 0.6 seconds later.
		if (Time.time >= timeLast + timeForMulti) {
			progressMulti.fillAmount = Mathf.MoveTowards (progressMulti.fillAmount, 0.0f, Time.deltaTime * depletionRateMulti);
			progressCurrent = progressMulti.fillAmount;
			CheckForReset ();
		} else {
			progressMulti.fillAmount = Mathf.MoveTowards(progressMulti.fillAmount,progressCurrent,Time.deltaTime * 1.0f);
			CheckProgress ();
		}

	}

	#endregion

	#region Level Methods
	protected void CheckForReset () {
		float current = progressMulti.fillAmount;
		// An exact float comparison works here because MoveTowards lands exactly on its target.
		if (current == 0.0f) {
			currentMulti = 1;
			progressCurrent = 0;
			progressMulti.fillAmount = 0;
		}

		SetUI ();
	}
	protected void CheckProgress () {
		float current = progressMulti.fillAmount;

		// Below the maximum, a full bar raises the multiplier and empties the bar again. At the
		// maximum, the target stays 1, so the bar holds full until the grace time runs out.
		if(current >= 1.0f) {
			if(currentMulti != maxMulti) {
				currentMulti = Mathf.Clamp(currentMulti+1,1,maxMulti);
				if(currentMulti == maxMulti) {
					progressCurrent = 1;
				} else {
					progressMulti.fillAmount = 0;
					progressCurrent = 0;
				}
			}
		}

		SetUI ();
	}

	#endregion

	#region Static Methods
	public static int GetMultiplier () {
		ScoreMultiplier multi = FindObjectOfType<ScoreMultiplier> ();
		if (multi) {
			return multi.CurrentMultiplier;
		} else {
			return 1;
		}
	}
	public static void ResetMulti () {
		ScoreMultiplier multi = FindObjectOfType<ScoreMultiplier> ();
		if (multi) {
			multi.DoResetMulti ();
		}
	}
	public static void AddToMulti () {
		ScoreMultiplier multi = FindObjectOfType<ScoreMultiplier> ();
		if (multi) {
			multi.DoAddToMulti ();
		}
	}
	public static void MaxMulti () {
		ScoreMultiplier multi = FindObjectOfType<ScoreMultiplier> ();
		if (multi) {
			multi.DoMaxMulti ();
		}
	}
	#endregion
	
	#region Setter Methods
	protected void DoResetMulti () {

		progressMulti.fillAmount = 0;
		progressCurrent = 0;
		currentMulti = 1;
		
		SetUI ();
	}
	
	protected void DoAddToMulti () {

		timeLast = Time.time;

		// Snaps the bar to the previous target and checks for a level-up first, so an add that
		// arrives mid-animation isn't lost before the new target is computed.
		SetValues ();
		
		progressCurrent = Mathf.Clamp(progressMulti.fillAmount + multiAdd,0,1);
		
		SetUI ();
	}

	protected void DoMaxMulti () {

		timeLast = Time.time;

		progressMulti.fillAmount = 1;
		progressCurrent = 1;
		currentMulti = maxMulti;

		SetUI ();
	}

	protected void SetValues () {
		progressMulti.fillAmount = progressCurrent;
		CheckProgress ();
	}

	#endregion
	
	#region Getter Methods

	protected void SetUI() {
		for (int i = 0; i < imagesMultiOn.Length; i ++) {
			// Image i is lit when currentMulti - 1 > i, e.g. at x3 images 0 and 1 are on and the
			// rest are off.
			imagesMultiOn[i].enabled =  (currentMulti - 1) > i;
		}

		textMulti.SetText("x" + currentMulti.ToString(), true);
	}

	#endregion

}
