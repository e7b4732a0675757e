using UnityEngine;
using System.IO;
using System.Linq;
using System.Globalization;

/// <summary>
/// Class used to create .txt color palettes entirely in the Unity Editor.
/// </summary>
public class ColorPaletteCreator : MonoBehaviour
{
    [HideInInspector]
    public Color[] colorPalette;
    [SerializeField, Range(0, 99)]
    protected int index;

    protected static string _SAVEDIRECTORY
    {
        // Writes land inside the project's Resources folder so TextToArray can read them back with
        // Resources.Load.
        get { return Application.dataPath + "/Resources/LevelPalettes"; }
    }

    protected string _FileName
    {
        get
        {
            // Has a leading slash because it is appended directly to _SAVEDIRECTORY.
            return "/palette_" + index.ToString() + ".txt";
        }
    }

    protected static string _PathPalette(int p_index)
    {
        // Resources paths are relative to a Resources folder and take no ".txt" extension.
        return "LevelPalettes/palette_" + p_index.ToString();
    }

    void Start()
    {
    }
    void Update()
    {
    }

    /// <summary>
    /// Guarantees at least 16 entries; a shorter array is replaced with 16 white colours,
    /// discarding its contents.
    /// </summary>
    public void Init()
    {
        if (colorPalette == null)
        {
            colorPalette = new Color[16];
            for (int i = 0; i < colorPalette.Length; i++)
                colorPalette[i] = Color.white;
        }
        else
        {
            if (colorPalette.Length < 16)
            {
                colorPalette = new Color[16];
                for (int i = 0; i < colorPalette.Length; i++)
                    colorPalette[i] = Color.white;
            }
        }
    }

    protected void CreatePaletteFile()
    {
        if (colorPalette == null)
            return;

        if (colorPalette.Length < 16)
        {
            return;
        }
    }

    /// <summary>
    /// Converts the .txt to a <see cref="Color"/> array.
    /// </summary>
    public void TextToArray()
    {
        colorPalette = TextToArray(index);
    }

    /// <summary>
    /// Converts the .txt to a <see cref="Color"/> array, regardless of an instance.
    /// </summary>
    /// <returns>The to array.</returns>
    /// <param name="p_index">P_index.</param>
    protected static Color[] TextToArray(int p_index)
    {
        // Returns null when no palette with this index exists under Resources.
        TextAsset txt = Resources.Load<TextAsset>(_PathPalette(p_index));

        if (!txt)
        {
            Debug.LogError("Palette " + _PathPalette(p_index) + " was not found. Falling back to base colors...");
            // Falls back to palette 99; if that one is missing too, every colour is white.
            if (p_index == 99)
                return Enumerable.Repeat(Color.white, 16).ToArray();
            return TextToArray(99);
        }

        // Always 16 colours, matching the 16 entries written by ArrayToText.
        Color[] colorArray = new Color[16];
        string temp = txt.text;
        int tempInt8 = 0;

        for (int i = 0; i < 16; i++)
        {
            string x = "0";
            string y = "0";
            string z = "0";

            for (int i2 = 0; i2 < 3; i2++)
            {
                // Each value sits between "(" and ")"; both searches start after the previous ")",
                // e.g. "[(0.5)(1)(0)]" yields 0.5, 1, 0.
                int p1 = temp.IndexOf("(", tempInt8) + 1;
                int p2 = temp.IndexOf(")", tempInt8) + 1;

                switch (i2)
                {
                    case 0:
                        x = temp.Substring(p1, p2 - p1 - 1);
                        break;
                    case 1:
                        y = temp.Substring(p1, p2 - p1 - 1);
                        break;
                    case 2:
                        z = temp.Substring(p1, p2 - p1 - 1);
                        break;
                }

                // Moves past this ")" so the next search finds the following value.
                tempInt8 = p2;
            }

            float xF = 0;
            float yF = 0;
            float zF = 0;

            // A failed parse leaves 0, so a bad value becomes a black channel rather than an
            // error. Numbers are in the invariant format, whatever the machine's culture.
            float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out xF);
            float.TryParse(y, NumberStyles.Float, CultureInfo.InvariantCulture, out yF);
            float.TryParse(z, NumberStyles.Float, CultureInfo.InvariantCulture, out zF);

            // Alpha is not stored in the file and always loads as 1.
            colorArray[i] = new Color(xF, yF, zF, 1);
        }

        if (Application.isEditor)
            Debug.Log("Loaded Palette " + _PathPalette(p_index) + ".");

        return colorArray;
    }

    /// <summary>
    /// Converts the <see cref="Color"/> array to a .txt format.
    /// </summary>
    public void ArrayToText()
    {
        string text = string.Empty;
        float tempFloat = 0;

        // Reads colorPalette[0..15], so Init must have run to avoid an index error.
        for (int i = 0; i < 16; i++)
        {
            text += "[";
            for (int i2 = 0; i2 < 3; i2++)
            {
                tempFloat = 0;
                text += "(";
                switch (i2)
                {
                    case 0:
                        tempFloat = colorPalette[i].r;
                        break;
                    case 1:
                        tempFloat = colorPalette[i].g;
                        break;
                    case 2:
                        tempFloat = colorPalette[i].b;
                        break;
                }
                // Uses the invariant number format, which TryParse on load reads the same way.
                text += tempFloat.ToString(CultureInfo.InvariantCulture);
                text += ")";
            }
            text += "]";
        }
        SaveToFile(text);
    }

    /// <summary>
    /// Saves a palette (currently only experimental).
    /// </summary>
    /// <param name="p_text">P_text.</param>
    private void SaveToFile(string p_text)
    {
        if (!Directory.Exists(_SAVEDIRECTORY))
        {
            Directory.CreateDirectory(_SAVEDIRECTORY);
        }
        // Overwrites any existing palette with the same index.
        File.WriteAllText(_SAVEDIRECTORY + _FileName, p_text);
        if (Application.isEditor)
            Debug.Log("Saved level to " + _SAVEDIRECTORY + _FileName);
    }

    /// <summary>
    /// Loads the colors from a specific .txt file.
    /// </summary>
    /// <returns>The colors.</returns>
    /// <param name="p_index">P_index.</param>
    public static Color[] LoadColors(int p_index)
    {
        return TextToArray(p_index);
    }
}
