/*
 * Shows a running score total and a "+N" popup for each addition. The popup slides right and fades
 * out, then hides itself. The total exists only in this component. Static AddScore finds the
 * instance and does nothing if there is none.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScorePointsUI : MonoBehaviour {

	#region Variables
	[SerializeField]
	protected Text textScore;
	[SerializeField]
	protected Text textScoreAdd;

	protected int score;

	protected Vector3 posScoreAddBase;
	protected Vector3 posScoreAddStart;
	protected Vector3 posScoreAddEnd;
	#endregion

	#region Properties
	public int Score { get { return score; } }
	#endregion

	#region Default Methods

	private void Start () {
		posScoreAddBase = textScoreAdd.rectTransform.position;
		// The path is fixed once from the text's starting position: 32 units left of it to 32
		// units right of it.
		posScoreAddStart = posScoreAddBase - new Vector3 (32, 0, 0);
		posScoreAddEnd = posScoreAddBase + new Vector3 (32, 0, 0);

		textScore.SetText (score.ToString(), true);
		textScoreAdd.SetText (string.Empty, true);
		textScoreAdd.gameObject.SetActive (false);
	}

	private void Update () {
		textScoreAdd.rectTransform.position = Vector3.MoveTowards (textScoreAdd.rectTransform.position,
                                                                   posScoreAddEnd, Time.deltaTime * 128.0f);
		Color textColor = textScoreAdd.color;
		// Both animations end together: 64 units at 128 per second and alpha from 2 down to 0 at 4
		// per second each take half a second.
		textColor.a = Mathf.MoveTowards (textColor.a, 0, Time.deltaTime * 4.0f);

		textScoreAdd.color = textColor;
		if (textScoreAdd.rectTransform.position == posScoreAddEnd) {
			textScoreAdd.gameObject.SetActive (false);
		}
	}

	#endregion

	#region Static Methods

	public static void AddScore (int p_score) {
		ScorePointsUI scoreUI = FindObjectOfType<ScorePointsUI> ();
		if (scoreUI) {
			scoreUI.DoAddScore (p_score);
		}
	}

	#endregion

	#region Setter Methods
	protected void DoAddScore (int p_score) {
		score += p_score;

		SetUI (p_score);
	}

	#endregion

	#region Getter Methods

	protected void SetUI (int p_score) {
		textScore.SetText (score.ToString(), true);

		textScoreAdd.gameObject.SetActive (true);
		textScoreAdd.SetText ("+" + p_score.ToString(), true);
		// Every add restarts the popup from the left edge at alpha 2, even if an earlier popup is
		// still moving.
		textScoreAdd.rectTransform.position = posScoreAddStart;
		Color textColor = textScoreAdd.color;
		textColor.a = 2.0f;
		textScoreAdd.color = textColor;
	}

	#endregion

}
