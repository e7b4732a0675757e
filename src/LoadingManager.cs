/*
 * Runs a loading overlay by fading a list of UI images and texts in or out. StartLoading and
 * StopLoading set the fade direction, reset every element to the starting alpha, switch the
 * blocking image, update the static loading flag and then yield to UpdateFade. UpdateFade moves
 * both alphas toward the target once per frame. It turns the elements off only after a fade out.
 * Start runs a fade when playOnStart is set or the static flag is already true, so an overlay left
 * on by one instance can be faded by another.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour {

    #region types
    [SerializeField] protected enum FadeType { FadeIn, FadeOut }
    #endregion types

    #region finders
    /// <summary>
    /// Static, so it is shared by every instance; StartLoading sets it and StopLoading clears it,
    /// and Start reads it to decide whether to fade without playOnStart.
    /// </summary>
    protected static bool _ISLOADING = false;

    /// <summary>
    /// Searches the scene on every call and returns null when no LoadingManager is active.
    /// </summary>
    public static LoadingManager _LoadingManager () {
        return FindObjectOfType<LoadingManager>();
    }
    #endregion finders

    #region editor
    [SerializeField] protected Image imageBackground;
    [SerializeField] protected bool playOnStart;
    [SerializeField] protected FadeType fadeType;
    [SerializeField] protected System.Collections.Generic.List<Image> listImages;
    [SerializeField] protected System.Collections.Generic.List<Text> listText;
    #endregion editor

    #region properties
    protected bool isPlaying;
    public bool IsPlaying   { get { return isPlaying; } }
    #endregion properties

    #region unity
	private void Start () {

        // UpdateFade sets this again while it runs and clears it when the fade ends.
        isPlaying = playOnStart;

        // The direction comes from the serialized fadeType, not from the flag: with fadeType
        // FadeOut and _ISLOADING true, Start runs StopLoading.
        if (isPlaying || _ISLOADING) {
            if (fadeType == FadeType.FadeIn) {
                StartCoroutine(StartLoading());
            }
            else {
                StartCoroutine(StopLoading());
            }
        }
	}

	private void Update () {
	}
    #endregion unity

    #region utils
    private IEnumerator UpdateFade () {

        // The alphas start at the opposite end from the target, which matches the values
        // SetImageAndText has just written.
        bool fadeIn = fadeType == FadeType.FadeIn ? true : false;

        float target = fadeIn ? 1f : 0f;
        float speed = 3f;
        isPlaying = true;

        bool done = false;

        bool doText = true;
        bool doImages = true;

        float imageA = fadeIn ? 0f : 1f;
        float textA = fadeIn ? 0f : 1f;

        while (!done) {

            done = true;

            if (doImages) {
                // The step is deltaTime × 3, so a full 0 to 1 fade takes about a third of a
                // second; at 60 fps each frame moves about 0.05, or roughly 20 frames.
                imageA = Mathf.MoveTowards(imageA, target, Time.deltaTime * speed);
                foreach (Image img in listImages) {
                    Color clr = img.color;
                    clr.a = imageA;
                    img.color = clr;
                }

                // MoveTowards lands exactly on the target, so this exact comparison is what ends
                // the loop.
                if (imageA != target) {
                    done = false;
                }
                else if (fadeIn) {
                }
            }

            if (doText) {
                textA = Mathf.MoveTowards(textA, target, Time.deltaTime * speed);
                foreach (Text txt in listText) {
                    Color clr = txt.color;
                    clr.a = textA;
                    txt.color = clr;
                }

                if (textA != target) {
                    done = false;
                }
                else if (!fadeIn) {
                }
            }

            // This yields one alpha step per rendered frame.
            yield return new WaitForEndOfFrame();
        }

        // After a fade out the elements are switched off; after a fade in they stay on.
        SetImageAndTextActive(fadeIn);
        
        isPlaying = false;

        // This holds back the coroutine's end by one more second, so a caller yielding on
        // StartLoading or StopLoading resumes later.
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// It is an iterator, so calling it alone does nothing; it must be passed to StartCoroutine or
    /// yielded from another coroutine.
    /// </summary>
    public IEnumerator StartLoading () {
        fadeType = FadeType.FadeIn;
        SetImageAndText(true);
        _ISLOADING = true;
        yield return StartCoroutine(UpdateFade());
    }

    public IEnumerator StopLoading () {
        fadeType = FadeType.FadeOut;
        SetImageAndText(false);
        _ISLOADING = false;
        yield return StartCoroutine(UpdateFade());
    }

    /// <summary>
    /// It turns every element on first so the fade can be seen, then writes the starting alpha (0
    /// when fading in, 1 when fading out). The blocking image is enabled only while loading.
    /// </summary>
    private void SetImageAndText (bool active) {

        SetImageAndTextActive(true);

        foreach (Image img in listImages) {
            Color clr = img.color;
            clr.a = active ? 0f : 1f;
            img.color = clr;
        }

        foreach (Text txt in listText) {
            Color clr = txt.color;
            clr.a = active ? 0f : 1f;
            txt.color = clr;
        }

        HandleUIBlockade(active);
    }

    private void SetImageAndTextActive (bool active) {
        foreach (Image img in listImages) {
            img.gameObject.SetActive(active);
        }

        foreach (Text txt in listText) {
            txt.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// It looks the object up by name on each call and does nothing if none is found; the object
    /// must carry an Image component.
    /// </summary>
    public static void HandleUIBlockade (bool p_active) {
        GameObject goUIBlockade = GameObject.Find("UIBlockade");
        if (goUIBlockade) {
            goUIBlockade.GetComponent<Image>().enabled = p_active;
        }
    }
    /// <summary>
    /// It finds the object by name and toggles its Canvas component; it does nothing if no such
    /// object exists.
    /// </summary>
    public static void HandleMainUI (bool p_active) {
        GameObject goMainUI = GameObject.Find("Canvas (Main)");
        if (goMainUI) {
            goMainUI.GetComponent<Canvas>().enabled = p_active;
        }
    }
    #endregion utils
}
