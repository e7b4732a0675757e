using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Builds the scene from a bracketed text description, colors it from a palette, and can write the
/// live scene back to text.
/// </summary>
public class LevelCreation : MonoBehaviour
{
    [Serializable]
    protected struct Tile
    {
        public GameObject tilePrefab;
        public string tileCharacter;
        public bool hasID;
    }

    /// <summary>
    /// Named palette slots: 14 is the lasers' colour, 13 the brighter pixel colour.
    /// </summary>
    public enum Colors
    {
        bright_orange = 13,
        dark_red = 14
    }

    /// <summary>
    /// Palette of the most recently colored level, set at the end of SetColors.
    /// </summary>
    protected static Color[] _colorsLevel;
    public static Color[] _COLORSLEVEL
    {
        get
        {
            return _colorsLevel;
        }
    }

    [Range(0, 32767)]
    [SerializeField]
    protected int ID;

    [SerializeField]
    protected Material matBaseFront, matBaseBack, matPixelParticleEffect, matEnemy;

    [SerializeField]
    protected GameObject objParentBackgrounds;

    [SerializeField]
    protected List<Tile> listTiles;

    private int currentID, objectCount, compareCount;

    protected string _SAVEPATH
    {
        get
        {
            return "/level_" + ID.ToString() + ".txt";
        }
    }

    /// <summary>
    /// In the editor this is a file name with extension under the save directory; in a build it is
    /// the extension-less name used for Resources lookups.
    /// </summary>
    protected static string _SAVEPATHCUSTOM(int p_id)
    {
        if (Application.isEditor)
        {
            return "/level_" + p_id.ToString() + ".txt";
        }
        return "level_" + p_id.ToString();
    }

    protected string _SAVEPATHGAME
    {
        get
        {
            return "level_" + ID.ToString();
        }
    }

    /// <summary>
    /// Resources.Load paths leave out the extension, so this must match _SAVEPATH without ".txt".
    /// </summary>
    protected static string _SAVEPATHGAMEGET(int p_id)
    {
        return "level_" + p_id.ToString();
    }


    protected static string _SAVEDIRECTORY
    {
        get
        {
            return Application.dataPath + "/Resources/Levels";
        }
    }
    protected string _FULLSAVEPATH
    {
        get
        {
            return _SAVEDIRECTORY + _SAVEPATH;
        }
    }

    /// <summary>
    /// Returns the full save path of a custom level.
    /// </summary>
    public static string _FULLSAVEPATHCUSTOM(int p_id)
    {
        return _SAVEDIRECTORY + _SAVEPATHCUSTOM(p_id);
    }

    private string resultToWrite = string.Empty;

    private Dictionary<int, Switch> listSwitches;
    private Dictionary<int, SwitchTarget> listSwitchTargets;

    /// <summary>
    /// A level exists only if its text asset is found under Resources/Levels.
    /// </summary>
    public static bool DoesLevelExist(int p_id)
    {
        return GetLevelTextAsset(p_id) != null;
    }

    public static Texture2D LEVELTEXTURE()
    {
        Texture2D tex = Resources.Load<Texture2D>("LevelTextures/level_" + Level._LEVELID);
        return tex;
    }

    // Use this for initialization
    void Start()
    {
        // Attempt to parse the searching level ID.
        if (int.TryParse(Level._LEVELID, out ID))
        {
            // Build the level.
            StartBuildLevel();

            // Apply the colors.
            SetColors();
        }
        else
        {
            // Parse FAILED, return to menu.
            Debug.LogError("Unable to parse level ID. Returning to main menu...");
            Application.LoadLevel("_main");
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Loads a level textfile and sets the level tiles within the game.
    /// </summary>
    private void StartBuildLevel()
    {
        //Begin by parsing the level text file.
        TextToLevel();
    }

    /// <summary>
    /// The palette must hold at least 16 colors: 0 to 5 and 12 to 15 go on front materials, 6 to 11
    /// on back materials.
    /// </summary>
    private void SetColors()
    {
        GameObject levelObjectParent = GameObject.Find("Level");
        if (levelObjectParent == null)
        {
            Debug.LogError("Unable to find level object. Skipping coloring...");
            return;
        }

        // Index 12 colors the player, 13 pixels and their particles, 14 lasers and enemies, 15 the
        // UI backgrounds.
        int count = 16;
        Material[] materials = new Material[count];
        int levelId = 0;
        // A failed parse leaves levelId at 0, so palette 0 is loaded.
        int.TryParse(Level._LEVELID, out levelId);
        Color[] colors = ColorPaletteCreator.LoadColors(levelId);
        for (int i = 0; i < 6; ++i)
        {
            materials[i] = new Material(matBaseFront);
            materials[i].color = colors[i];
        }
        for (int i = 6; i < 12; ++i)
        {
            materials[i] = new Material(matBaseBack);
            materials[i].color = colors[i];
        }
        for (int i = 12; i < 16; ++i)
        {
            materials[i] = new Material(matBaseFront);
            materials[i].color = colors[i];
        }
        SetMaterialsBasedOnColorId(levelObjectParent, materials);

        if (objParentBackgrounds)
        {
            Image[] images = objParentBackgrounds.GetComponentsInChildren<Image>();
            foreach (Image img in images)
            {
                img.color = materials[15].color;
            }
        }

        _colorsLevel = colors;
    }

    private void SetMaterialsRandom(GameObject level, Material[] materialsFront, Material[] materialsBack, System.Random rand)
    {
        Renderer[] arrayObjects = level.GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in arrayObjects)
        {
            // Skip if the renderer is a flow renderer
            if ((rend.gameObject.tag == "Flow") || (rend.gameObject.name.Contains("Switch")))
            {
                continue;
            }

            if (rend.sharedMaterial == matBaseFront)
            {
                // Pick a random material to be placed out of the arrays.
                rend.sharedMaterial = materialsFront[rand.Next(materialsFront.Length)];
                continue;
            }
            if (rend.sharedMaterial == matBaseBack)
            {
                // Pick a random material to be placed out of the arrays.
                rend.sharedMaterial = materialsBack[rand.Next(materialsBack.Length)];
                continue;
            }
        }
    }

    private void SetMaterialsBasedOnColorId(GameObject level, Material[] materials)
    {
        Renderer[] arrayObjects = level.GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in arrayObjects)
        {
            // Skip if the renderer is a flow renderer
            if ((rend.gameObject.tag == "Flow") || (rend.gameObject.name.Contains("Switch")))
            {
                continue;
            }

            if ((rend.gameObject.name == "Pixel") || (rend.gameObject.name == "PixelPoint") || (rend.gameObject.name == "PowerUp"))
            {
                if (rend.sharedMaterial != matPixelParticleEffect) // leave particle effect alone.
                {
                    rend.sharedMaterial = materials[13];
                }
            }
            else if (rend.name == "Laser")
            {
                // Changes the shared material itself, so every laser using it takes this tint.
                rend.sharedMaterial.SetColor("_TintColor", materials[14].color);
            }
            else
            {
                ColorIndex ind = rend.gameObject.GetComponent<ColorIndex>();
                // Eye renderers recolor their shared material instead of swapping it, so all
                // objects sharing it change color.
                if ((ind) && (rend.name.Contains("Eye")))
                {
                    rend.sharedMaterial.color = materials[ind.ColorID].color;
                }
                else if (ind)
                {
                    rend.sharedMaterial = materials[ind.ColorID];
                }
                else if (rend.transform.parent != null)
                {
                    ind = rend.transform.parent.gameObject.GetComponent<ColorIndex>();
                    if (ind)
                    {
                        rend.sharedMaterial = materials[ind.ColorID];
                    }
                }
            }
        }

        if ((matPixelParticleEffect) && (matPixelParticleEffect.HasProperty("_TintColor")))
        {
            matPixelParticleEffect.SetColor("_TintColor", materials[13].color);
        }

        if ((matEnemy) && (matEnemy.HasProperty("_TintColor")))
        {
            matEnemy.SetColor("_TintColor", materials[14].color);
        }

        // Throws if no object named "Player" with a child Renderer exists.
        GameObject.Find("Player").GetComponentInChildren<Renderer>().sharedMaterial = materials[12];

        FindObjectOfType<MaterialSetSpecial>().SetColors(materials.GetColors());
    }

    private Color GetColor(System.Random rand, bool p_random, Texture2D tex, int blockWidth, int blockHeight, int i)
    {
        Color c = Color.white;
        if (p_random)
        {
            c = new Color((float)rand.NextDouble(), (float)rand.NextDouble(), (float)rand.NextDouble());
        }
        else
        {
            c = tex.GetPixel(i * blockWidth, 0);
        }
        return c;
    }

    /// <summary>
    /// Converts the current active tiles in the level to a readable long string and write
    /// the data to a file.
    /// </summary>
    public void LevelToText()
    {
        // Begin by finding all of the active in-game level tiles.
        GameObject level = GameObject.Find("Level");
        if (!level)
        {
            Debug.LogError("Was unable to find level object! Breaking...");
            return;
        }
        Transform[] childrenOfLevel = level.GetComponentsInChildren<Transform>();
        Switch[] switchesOfLevel = level.GetComponentsInChildren<Switch>();
        // IDs restart at 0 on each save, so switch IDs depend on hierarchy order.
        currentID = 0; objectCount = 0; compareCount = 0; resultToWrite = string.Empty;
        // Loop through every active object.
        foreach (Transform active in childrenOfLevel)
        {
            // A switch's target is left to its switch, even when it comes first.
            if (!active.gameObject.activeSelf || Array.Exists(switchesOfLevel, sw => sw.GetSwitchTargetObject() == active.gameObject))
            {
                continue;
            }
            objectCount++;

            // The saved order follows GetComponentsInChildren, with each switch's target written
            // right before its switch.
            AddTileString(active.gameObject, false);
        }
        // Enable all the objects in the level again.
        foreach (Transform active in childrenOfLevel)
        {
            active.gameObject.SetActive(true);
        }
        // Save the level.
        SaveToFile();
        resultToWrite = string.Empty;
        if (Application.isEditor)
        {
            Debug.Log("Found the level and found " + objectCount.ToString() + " objects and made " + compareCount.ToString() + " comparisons.");
        }
    }

    /// <summary>
    /// Saves the level to file.
    /// </summary>
    private void SaveToFile()
    {
        if (!Directory.Exists(_SAVEDIRECTORY))
        {
            Directory.CreateDirectory(_SAVEDIRECTORY);
        }

        // Overwrites any existing file for this ID.
        File.WriteAllText(_FULLSAVEPATH, resultToWrite);

        if (Application.isEditor)
        {
            Debug.Log("Saved level to " + _FULLSAVEPATH);
        }

    }

    /// <summary>
    /// Converts a GameObject data to a string.
    /// </summary>
    private void AddTileString(GameObject g, bool setID)
    {
        if (!g)
        {
            return;
        }

        if (!g.activeSelf)
        {
            return;
        }

        string tileData = string.Empty;

        foreach (Tile t in listTiles)
        {
            if (g.name == t.tilePrefab.name)
            {
                // Write the tile character.
                tileData += "[";

                tileData += AddToTileString(t.tileCharacter);
                // Write the tile ID.
                if (t.hasID)
                {
                    tileData += AddToTileString(currentID.ToString());

                    // Handle switch target if one is tied to this object.
                    Switch sw = g.GetComponent<Switch>();
                    if (sw)
                    {
                        GameObject objTarg = sw.GetSwitchTargetObject();
                        // The target is written with the switch's ID before it is incremented, so
                        // switch and target share an ID and are paired again on load.
                        AddTileString(objTarg, true);
                    }
                    currentID++;
                }
                else
                {
                    if (setID)
                    {
                        tileData += AddToTileString(currentID.ToString());
                    }
                    else
                    {
                        // -1 means no link; the loader registers a switch or target only when the
                        // ID is not -1.
                        tileData += AddToTileString("-1");
                    }
                }
                // Write the colorID.
                tileData += AddToTileString(GetColorId(g));
                // Write the position, in the invariant number format that the loader reads.
                tileData += AddToTileString(g.transform.position.x.ToString(CultureInfo.InvariantCulture));
                tileData += AddToTileString(g.transform.position.y.ToString(CultureInfo.InvariantCulture));
                tileData += AddToTileString(g.transform.position.z.ToString(CultureInfo.InvariantCulture));
                // Write the rotation.
                tileData += AddToTileString(g.transform.rotation.eulerAngles.x.ToString(CultureInfo.InvariantCulture));
                tileData += AddToTileString(g.transform.rotation.eulerAngles.y.ToString(CultureInfo.InvariantCulture));
                tileData += AddToTileString(g.transform.rotation.eulerAngles.z.ToString(CultureInfo.InvariantCulture));

                // End of string.
                tileData += "]";

                // Deactivate the tile.
                g.SetActive(false);

                // Add the tileData to the tiles string and break out of the foreach loop.
                compareCount++;
                break;
            }
        }

        if (tileData != string.Empty)
        {
            resultToWrite += tileData;
        }
    }

    private string AddToTileString(string p_text)
    {
        string tileData = string.Empty;
        tileData += "(" + p_text + ")";
        return tileData;
    }

    private string GetColorId(GameObject p_object)
    {
        string res = "-1";
        try
        {
            ColorIndex ind = p_object.GetComponent<ColorIndex>();
            if (ind)
            {
                res = ind.ColorID.ToString();
            }
        }
        catch
        {
            Debug.Log("No colorid was found");
        }
        return res;
    }

    /// <summary>
    /// Converts a saved level to an actual level in the game.
    /// </summary>
    public void TextToLevel()
    {
        TextAsset levelText = GetLevelTextAsset(ID);
        if (levelText == null)
        {
            Debug.LogError("Unable to load level... Returning to menu...");
            Application.LoadLevel("_main");
            return;
        }
        resultToWrite = levelText.text;

        DoBuildLevel();     
    }

    protected static TextAsset GetLevelTextAsset(int p_id)
    {
        return Resources.Load<TextAsset>("Levels/" + _SAVEPATHGAMEGET(p_id));
    }

    /// <summary>
    /// Recreates Level and Switch_Parent if they are missing, then builds one object per bracketed
    /// entry.
    /// </summary>
    private void DoBuildLevel()
    {
        objectCount = 0;
        int currentPos = 0;
        listSwitches = new Dictionary<int, Switch>();
        listSwitchTargets = new Dictionary<int, SwitchTarget>();
        // Find the level parent and switch parent object.
        GameObject levelParent = GameObject.Find("Level");
        if (!levelParent)
        {
            levelParent = new GameObject("Level");
            levelParent.transform.position = Vector3.zero;
            levelParent.transform.rotation = Quaternion.identity;
        }
        GameObject switchParent = GameObject.Find("Switch_Parent");
        if (!switchParent)
        {
            switchParent = new GameObject("Switch_Parent");
            switchParent.transform.position = Vector3.zero;
            switchParent.transform.rotation = Quaternion.identity;
        }
        switchParent.transform.SetParent(levelParent.transform);

        // Loop through each bracket enclosed string.
        while (currentPos < resultToWrite.Length)
        {
            // Text with no "[" after currentPos, such as a trailing newline, ends the level.
            int beg = resultToWrite.IndexOf("[", currentPos);
            if (beg < 0)
            {
                break;
            }
            int end = resultToWrite.IndexOf("]", beg) + 1;

            string tileData = resultToWrite.Substring(beg, end - beg);

            DetermineObject(tileData, levelParent.transform);

            currentPos = end;
            objectCount++;
        }

        // Set switch targets.
        SetSwitchTargets();

        // The maps are only needed for pairing during one build.
        listSwitches.Clear();
        listSwitchTargets.Clear();

        // Set the maximum number of points.
        FindObjectOfType<Player>().ScoreMax = GameObject.FindGameObjectsWithTag("Pixel").Length;
    }

    /// <summary>
    /// Links a switch with their corresponding switch target.
    /// </summary>
    private void SetSwitchTargets()
    {
        // Pairs each switch with the target carrying the same ID; IDs found on only one side stay
        // unpaired.
        foreach (int key in listSwitches.Keys)
        {
            foreach (int keyTarg in listSwitchTargets.Keys)
            {
                if (key == keyTarg)
                {
                    Switch sw = null;
                    if (listSwitches.TryGetValue(key, out sw))
                    {
                        SwitchTarget targ = null;
                        if (listSwitchTargets.TryGetValue(keyTarg, out targ))
                        {
                            sw.Set(targ);
                        }
                    }
                }
            }
        }
    }

    // Number of elements part of each tile.
    const int numTileData = 9;

    private void DetermineObject(string p_tileData, Transform p_parent)
    {
        int currPos = 0;
        string character = string.Empty;
        int id = -1, colorId = -1;
        float posX = 0, posY = 0, posZ = 0,
            rotX = 0, rotY = 0, rotZ = 0;

        // Loop through each bracket enclosed string.
        for (int i = 0; i < numTileData; i++)
        {
            // Start and end of the string.
            int beg = p_tileData.IndexOf("(", currPos) + 1;
            // Searching from currPos rather than beg works because fields hold no parentheses.
            int end = p_tileData.IndexOf(")", currPos);
            // String to be set this iteration.
            string dataString = p_tileData.Substring(beg, end - beg);

            // Determine string data here...
            switch (i)
            {
                // The character (string) for tile type.
                case 0:
                    character = dataString;
                    break;
                // The ID (int).
                case 1:
                    int.TryParse(dataString, out id);
                    break;
                // The ColorID (int).
                case 2:
                    int.TryParse(dataString, out colorId);
                    break;
                // The position-x (float).
                case 3:
                    float.TryParse(dataString, NumberStyles.Float, CultureInfo.InvariantCulture, out posX);
                    break;
                // The position-y (float).
                case 4:
                    float.TryParse(dataString, NumberStyles.Float, CultureInfo.InvariantCulture, out posY);
                    break;
                // The position-z (float).
                case 5:
                    float.TryParse(dataString, NumberStyles.Float, CultureInfo.InvariantCulture, out posZ);
                    break;
                // The rotation-x (float).
                case 6:
                    float.TryParse(dataString, NumberStyles.Float, CultureInfo.InvariantCulture, out rotX);
                    break;
                // The rotation-y (float).
                case 7:
                    float.TryParse(dataString, NumberStyles.Float, CultureInfo.InvariantCulture, out rotY);
                    break;
                // The rotation-z (float).
                case 8:
                    float.TryParse(dataString, NumberStyles.Float, CultureInfo.InvariantCulture, out rotZ);
                    break;
                default:
                    break;
            }

            // Set the current string position right after the last enclosing symbol ) for the next iteration.
            currPos = end + 1;
        }

        // Loop throuh all the known tiles.
        foreach (Tile t in listTiles)
        {
            // If one of the tiles character represntation matches with the character...
            if (character == t.tileCharacter)
            {
                // Fix parent.
                if (t.hasID)
                {
                    // Objects that take an ID are placed under Switch_Parent instead of the given
                    // parent.
                    p_parent = GameObject.Find("Switch_Parent").transform;
                }

                GameObject obj = CreateObject(t.tilePrefab, id, colorId, new Vector3(posX, posY, posZ), new Vector3(rotX, rotY, rotZ), p_parent);

                if (id != -1)
                {
                    Switch sw = obj.GetComponent<Switch>();
                    if (!sw)
                    {
                        SwitchTarget targ = obj.GetComponent<SwitchTarget>();
                        if (targ)
                        {
                            // Dictionary.Add throws if two targets or two switches share an ID.
                            listSwitchTargets.Add(id, targ);
                        }
                    }
                    else
                    {
                        listSwitches.Add(id, sw);
                    }
                }
                break;
            }
        }
    }

    private GameObject CreateObject(GameObject tilePrefab, int id, int colorId, Vector3 position, Vector3 rotation, Transform p_parent)
    {
        GameObject obj = (GameObject)Instantiate(tilePrefab);
        obj.transform.position = position;
        obj.transform.rotation = Quaternion.Euler(rotation);

        // Set object parent.
        if (p_parent)
        {
            obj.transform.SetParent(p_parent);
        }
        // Dropping the "(Clone)" suffix lets later saves match the object to its tile by prefab
        // name.
        obj.name = tilePrefab.name;

        // A color ID of -1 adds no ColorIndex, so coloring falls back to the parent's ColorIndex
        // or the original material.
        if (colorId != -1)
        {
            ColorIndex colInd = obj.AddComponent<ColorIndex>();
            colInd.SetColor(colorId);
        }

        return obj;
    }
}
