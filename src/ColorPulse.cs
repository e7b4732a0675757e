using UnityEngine;

/// <summary>
/// A class that creates a pulse from one color to another.
/// </summary>
public class ColorPulse : MonoBehaviour
{
    [SerializeField]
    protected bool isActive;
    public bool IsActive
    {
        get { return isActive; }
    }

    /// <summary>
    /// If this option is checked, the color will try to find
    /// the material's color when starting the pulse, then take
    /// the next lighter color for the color pulse.
    /// </summary>
    [SerializeField]
    protected bool isPulseLighterBase;

    // These colors are what represent the pulse transition.
    protected Color colorBase;
    protected Color colorTarget;
    [SerializeField]
    protected Color colorPulse = Color.white;

    /// <summary>
    /// Optional material whose color is used as the base color.
    /// If not set, the renderer's material color is used.
    /// </summary>
    [SerializeField]
    protected Material matBase;

	void Start ()
    {
        if (matBase)
        {
            colorBase = matBase.color;
        }

        else
        {
            // Uses the renderer's instanced material, so the base colour comes from this object's
            // own copy.
            colorBase = renderer.material.color;
        }

        if (isPulseLighterBase)
            colorPulse = colorBase.ClampKeepColorHigh(1f);

	    if (isActive)
            StartPulse();
	}
	
	void Update ()
    {
	    if (isActive)
            UpdatePulse();
	}

    /// <summary>
    /// Creates a sharp pulse towards a target.
    /// </summary>
    private void UpdatePulse()
    {
        // Lerps from the shared material's colour while writing the instance, so the step starts
        // from the shared value, not the last written colour.
        renderer.material.color = Color.Lerp(renderer.sharedMaterial.color, colorTarget, Time.deltaTime * 48);

        // Exact equality is needed to flip between base and pulse targets.
        if (renderer.material.color == colorTarget)
            colorTarget = colorTarget == colorBase ? colorPulse : colorBase;
    }

    /// <summary>
    /// Starts the pulse.
    /// </summary>
    public void StartPulse()
    {
        // Restarts from the base colour so every pulse begins at the same point.
        renderer.material.color = colorBase;
        colorTarget = colorPulse;
        isActive = true;
    }

    /// <summary>
    /// Stops the pulse.
    /// </summary>
    public void StopPulse()
    {
        isActive = false;
        // Restores the base colour so a stopped pulse does not stay partly lit.
        renderer.material.color = colorBase;
    }
}
