/*
 * Static wrapper over an Android Java class that opens the device image gallery and reads back the
 * picked bitmap. Each method creates the Java class handle on first use and caches it in a static
 * field. OpenImageGallery also caches the Unity player class and its current activity, and passes
 * the activity to the Java "Call" method. The other methods query the work state, path, size and
 * pixels. Callers are expected to open the gallery, poll IsWorking until it is false, and then
 * read the size and pixel data.
 */
using UnityEngine;

public class OSHookBridge {

    #region fields
    private const string CLASS_CALL = "com.example.accessgallery.MainActivity";
    protected static AndroidJavaClass jc;
    protected static AndroidJavaClass jcUnity;
    protected static AndroidJavaObject jo;
    #endregion fields

    #region utils
    public static void OpenImageGallery () {

        // The handles are created once and kept for later calls.
        if (jcUnity == null) {
            jcUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        }

        if (jo == null) {
            jo = jcUnity.GetStatic<AndroidJavaObject>("currentActivity");
        }

        if (jc == null) {
            jc = new AndroidJavaClass(CLASS_CALL);
        }

        jc.CallStatic("Call", jo);
    }

    public static string GetPath () {
        if (jc == null) {
            jc = new AndroidJavaClass(CLASS_CALL);
        }

        return jc.CallStatic<string>("GetPath");
    }

    public static bool IsWorking () {
        if (jc == null) {
            jc = new AndroidJavaClass(CLASS_CALL);
        }

        return jc.CallStatic<bool>("GetIsWorking");
    }

    public static Texture2D GetImage (Texture2D p_texture) {

        if (jc == null) {
            jc = new AndroidJavaClass(CLASS_CALL);
        }

        // LoadRawTextureData needs the bytes to match the texture's current format and dimensions
        // exactly.
        byte[] bytes = jc.CallStatic<byte[]>("GetBitmapImageByteArray");

        p_texture.LoadRawTextureData(bytes);
        p_texture.Apply();

        return p_texture;
    }

    public static Color[] GetImagePixels () {
        if (jc == null) {
            jc = new AndroidJavaClass(CLASS_CALL);
        }

        // the colors are actually ints
        int[] data = jc.CallStatic<int[]>("GetImageData", 180f, true, false);
        
        // convert back into colors
        Color[] colors = new Color[data.Length];
        // The Java side returns one packed int per pixel. Each int holds alpha in the top byte,
        // then red, green and blue. For example, 0xFF336699 gives a 1, r 0.2, g 0.4, b 0.6.
        // Masking with 0xff after each shift also handles negative ints, which happen whenever
        // alpha's high bit is set.
        for (int i = 0; i < colors.Length; i++) {
            
            // get the data
            int color = data[i];

            // edit it back
            float r = ((color >> 16) & 0xff) / 255f;
            float g = ((color >> 8) & 0xff) / 255f;
            float b = ((color >> 0) & 0xff) / 255f;
            float a = ((color >> 24) & 0xff) / 255f;

            // convert
            Color converted = new Color(r, g, b, a);

            colors[i] = converted;
        }

        return colors;
    }

    public static int GetImageWidth () {
        if (jc == null) {
            jc = new AndroidJavaClass(CLASS_CALL);
        }

        return jc.CallStatic<int>("GetBitmapWidth");
    }

    public static int GetImageHeight () {
        if (jc == null) {
            jc = new AndroidJavaClass(CLASS_CALL);
        }

        return jc.CallStatic<int>("GetBitmapHeight");
    }

    public static Vector2Int GetImageSize () {
        if (jc == null) {
            jc = new AndroidJavaClass(CLASS_CALL);
        }

        // Width and height are two separate Java calls.
        return new Vector2Int(
            jc.CallStatic<int>("GetBitmapWidth"),
            jc.CallStatic<int>("GetBitmapHeight")
        );
    }
    #endregion utils
}
