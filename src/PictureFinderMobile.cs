/*
 * Turns a picture picked from the device gallery into the level texture. OpenImageGallery, or its
 * coroutine form, opens the gallery through OSHookBridge and runs SetLevel. SetLevel waits until
 * the Java side is done, copies the pixels into textureBase at full size, and scales it so its
 * longer side is 128 pixels. It then publishes the result through Level._LEVELTEXTURE and the
 * static loaded flag. In the editor both entry points only log a message. Any exception shows a
 * message box that reports how far loading got.
 */
using UnityEngine;
using System.Collections;

public class PictureFinderMobile : MonoBehaviour {

    #region editor
    [SerializeField] protected Texture2D textureBase;
    #endregion editor

    #region properties
    protected static bool _PICTUREWASLOADED = false;
    public static bool PictureWasLoaded { get { return _PICTUREWASLOADED; } }
    #endregion properties

    #region unity
    private void Start () {
	    
	}
    #endregion unity

    #region utils
    /// <summary>
    /// This starts the load and returns at once; use OpenImageGalleryRoutine to wait for it to
    /// finish.
    /// </summary>
    public void OpenImageGallery () {

        if (!Application.isEditor) {
            OSHookBridge.OpenImageGallery();
            StartCoroutine(SetLevel());
        }
        else {
            Debug.Log("Can only perform image gallery code on android device.");
        }
    }

    public IEnumerator OpenImageGalleryRoutine () {

        if (!Application.isEditor) {
            OSHookBridge.OpenImageGallery();
            yield return StartCoroutine(SetLevel());
        }
        else {
            Debug.Log("Can only perform image gallery code on android device.");
        }
    }

    private IEnumerator SetLevel () {

        // Waits a few frames after opening the gallery, then until the picture has been picked,
        // before reading the result.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // IsWorking is polled once per frame until the Java side reports it is done.
        while (OSHookBridge.IsWorking()) {
            yield return null;
        }

        // The flag is cleared before loading, so it ends false on any failure.
        _PICTUREWASLOADED = false;

        // These record the last stage reached and appear in the error message.
        bool getPictureData = false;
        bool resizeAndSetData = false;
        bool setStaticData = false;

        if (!Application.isEditor) {
            try {
                // export the image to the level
                Vector2Int size = OSHookBridge.GetImageSize();
                Color[] pixels = OSHookBridge.GetImagePixels();

                getPictureData = true;
                // Resize reallocates the texture to the picture's size, so SetPixels then needs
                // exactly width × height colors and a readable texture.
                textureBase.Resize(size.x, size.y, textureBase.format, false);
                textureBase.SetPixels(pixels);
                textureBase.Apply();

                // For example, a 1920×1080 picture becomes 128×72 before the bilinear scale.
                Vector2Int resized = ResizeDown(128, size);

                // resize texture
                TextureScale.Bilinear(textureBase, resized.x, resized.y);

                resizeAndSetData = true;

                // setup level
                Level._LEVELTEXTURE = textureBase;
                _PICTUREWASLOADED = true;

                setStaticData = true;
            }
            catch (System.Exception e) {
                Messagebox.messagebox.ShowMessagebox(
                    "ERROR",
                    "UNABLE TO LOAD THE PICTURE!\n\n" +
                    "Get Picture Data: " + getPictureData + "\n" +
                    "Resize and set: " + resizeAndSetData + "\n" +
                    "Set static: " + setStaticData + "\n\n" + e.Message,
                    Messagebox.MessageboxButtons.Ok
                );
            }
        }
    }

    /// <summary>
    /// The longer side becomes p_max and the other side keeps the ratio, truncated toward zero;
    /// square or tall images take the else branch. Smaller images are scaled up (64×32 gives
    /// 128×64), and a 1000×5 image gives a height of 0.
    /// </summary>
    protected Vector2Int ResizeDown (int p_max, Vector2Int p_base) {

        int startX = p_base.x;
        int startY = p_base.y;

        int resX = startX;
        int resY = startY;

        float ratio = 1f;

        if (startX > startY) {
            ratio = (float)p_max / startX;

            resX = p_max;
            resY = (int)(startY * ratio);
        }
        else {
            ratio = (float)p_max / startY;

            resY = p_max;
            resX = (int)(startX * ratio);
        }

        return new Vector2Int(resX, resY);
    }
    #endregion utils
}
