using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Changes the color of an Image object (UnityEngine.UI) dependent upon the current area level type; used mainly for enemy bullets in the UI.
/// </summary>
public class UIColoring : MonoBehaviour 
{
	#region Variables

    [Range(0, 15)]
    [SerializeField]
    protected int colorID;
	#endregion
	
	#region Implementation

	void Start () 
    {
        // editor check
        if (LevelCreation._COLORSLEVEL == null)
            return;

        Image uiImage = GetComponent<Image>();
        if (uiImage)
        {
            // colorID indexes _COLORSLEVEL, so the array needs at least 16 entries for the full
            // slider range.
            uiImage.color = LevelCreation._COLORSLEVEL[colorID].ClampKeepColorHigh(colorID == 6 ? 0.5f : 1.0f);
        }
	}

	void Update () 
    {

	}
    #endregion
}
