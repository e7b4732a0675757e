using UnityEngine;
using UnityEngine.UI;

public class FinishUI : MonoBehaviour {

    [SerializeField]
    protected Text textStars, textScore, textNewRecord;

    public void SetTexts(LevelData p_data) {
        this.textStars.SetText(p_data.Stars.ToString());
        this.textScore.SetText(p_data.Score.ToString("N0"));
        this.textNewRecord.SetText("NEW RECORD!");
        // The record text shows only when the stars or the score beat the saved best.
        this.textNewRecord.gameObject.SetActive(p_data.HighscoreStars || p_data.HighscoreScore);
    }
}
