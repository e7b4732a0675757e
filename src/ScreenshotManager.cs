using UnityEngine;
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Handles the automatic saving of screenshots.
/// </summary>
public class ScreenshotManager : MonoBehaviour 
{
    #region Variables
    /// <summary>
    /// The capture size is the screen size times this factor; at 2, a 1280x720 screen gives a
    /// 2560x1440 image.
    /// </summary>
    public int screenshotResolutionMultiplier = 2;
    string directory = "/Screenshots/";
    string extension = ".png";
    #endregion

    #region Get/Set
    /// <summary>
    /// The count of files already in the folder keeps names distinct even when two shots fall
    /// within the same second.
    /// </summary>
    public string PathScreenshot { get { return Application.persistentDataPath + directory + ("screenshot" + CountScreenshots + "-" + DateTimeID + extension).Replace(" ", string.Empty); } }
    /// <summary>
    /// Directory.GetFiles throws if the folder is missing, so Awake must create it before any
    /// screenshot is taken.
    /// </summary>
    int CountScreenshots { get { return Directory.GetFiles(Application.persistentDataPath + directory).Length; } }
    /// <summary>
    /// Slashes and colons in the date and time are replaced because they cannot appear in file
    /// names.
    /// </summary>
    string DateTimeID { get { return DateTime.Now.ToShortDateString().Replace("/", "-") + " - " + (DateTime.Now.ToLongTimeString().Replace("PM", string.Empty).Replace("AM", string.Empty).Replace(":", "-")); } }
    #endregion

    #region Implementation
    void Awake()
    {
        // ensure the screenshot folder exists
        string path = Application.persistentDataPath + directory;
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);

        // don't destroy this object so screengrabs are always available
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {

    }

    void Update()
    {
        if (Application.isEditor)
            HandleInput();
    }

    void HandleInput()
    {
        if (Input.GetKeyDown(KeyCode.Keypad0))
            StartCoroutine(TakeScreenshot());
    }

    IEnumerator TakeScreenshot()
    {
        // capture the screenshot at a higher resolution to have a HQ image
        string path = PathScreenshot;
        Application.CaptureScreenshot(path, screenshotResolutionMultiplier);
        // This waits before logging because the capture is written after this call returns.
        yield return new WaitForSeconds(1.0f);

        // log to console the save details
        string debugText = "Created a new screenshot at " + path;
        if (Application.isEditor)
            Debug.Log(debugText);
    }
    #endregion
}
