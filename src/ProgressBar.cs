using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ProgressBar : MonoBehaviour {
    [SerializeField]
    protected bool setOnEnable;
    [SerializeField]
    protected bool setAnimated;
    [SerializeField]
    protected ProgressIndicator progressIndicator;
    [SerializeField]
    protected float speedAnimation = 1.0f;
    [SerializeField]
    protected Color colorStart = Color.white;
    [SerializeField]
    protected Color colorEnd = Color.white;

    protected float newValue;
    protected Image image;

    private void OnEnable() {
        if (image && setOnEnable) {
            image.fillAmount = 0.0f;
        }
    }

	// Use this for initialization
	private void Start () {
        // A value set before Start has already fetched the image and is kept.
        if (!image) {
            image = GetComponent<Image>();
            newValue = image.fillAmount;
        }
	    if (setOnEnable) {
	        image.fillAmount = 0.0f;
	    }

        // When setOnEnable is set, the bar starts empty, and with animation on it then fills
        // toward the value that was authored in the image.
        SetProgressBar(newValue);
	}
	
	// Update is called once per frame
	private void Update () {
	    if (setAnimated && image.fillAmount != newValue) {
            UpdateAnimation();
	    }
	}

    // Updates the animation if it is turned on
    private void UpdateAnimation() {
        image.fillAmount = Mathf.Lerp(image.fillAmount, newValue, Time.deltaTime * speedAnimation);
        // Lerp only approaches its target, so the value is snapped once it is within 0.001 to let
        // Update stop animating.
        if (image.fillAmount.IsCloseTo(newValue, 0.001f)) {
            image.fillAmount = newValue;
        }

        SetImageColor(image.fillAmount);
        SetProgressIndicator(image.fillAmount);
    }

    public void SetProgressBar(float progress) {
        if (float.IsNaN(progress)) {
            return;
        }

        if (!image) {
            image = GetComponent<Image>();
        }
        // Kept in either mode, so that a Start still to come sets it instead of the authored value.
        newValue = progress;
        if (!setAnimated) {
            image.fillAmount = progress;
            SetImageColor(image.fillAmount);
            SetProgressIndicator(image.fillAmount);
        }
    }

    public void SetProgressBar(float p_value, float p_max) {
        // A zero p_max gives NaN for 0/0, which the overload ignores; any other value over zero
        // gives infinity, which is passed on.
        SetProgressBar(p_value / p_max);
    }

    private void SetImageColor(float progress) {
        image.color = Color.Lerp(colorStart, colorEnd, progress);
    }

    private void SetProgressIndicator(float progress) {
        if (progressIndicator) {
            progressIndicator.SetProgress(progress);
        }
    }
}
