/*
 * Slides a UI element horizontally between two anchored x positions as progress goes from 0 to 1,
 * starting at either end.
 */
using UnityEngine;

public class ProgressIndicator : MonoBehaviour {
    [SerializeField]
    protected bool startAtEnd;
    [SerializeField]
    private Vector2 startEnd = new Vector2(0, -128);

    // Use this for initialization
    void Start () {
        SetProgress(startAtEnd ? 1.0f : 0.0f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetProgress(float p_progress) {
        RectTransform rect = GetComponent<RectTransform>();
        float val = startEnd.x;
        // Mathf.Lerp clamps progress to 0 to 1; 0.5 with the default range gives x -64.
        val = Mathf.Lerp(val, startEnd.y, p_progress);
        Vector3 pos = rect.anchoredPosition;
        pos.x = val;
        rect.anchoredPosition = pos;
    }
}
