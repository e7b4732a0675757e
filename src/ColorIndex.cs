using UnityEngine;

/// <summary>
/// Class that remembers the index in the editor for building the color palette.
/// </summary>
public class ColorIndex : MonoBehaviour
{
    [SerializeField]
    protected int colorId;
    /// <summary>
    /// Read-only access to the palette slot assigned through SetColor.
    /// </summary>
    public int ColorID
    {
        get { return colorId; }
    }
    void Start ()
    {
    }
	
    void Update ()
    {
    }

    public void SetColor(int p_id)
    {
        colorId = p_id;
    }
}
