using UnityEngine;

/// <summary>
/// This script can activate or disable things such as the floor, walls, etc at the press of a button.
/// Switch Target is a reference to the gameObject that is being affected, it can be customized in the inspector.
/// </summary>
public class Switch : MonoBehaviour 
{
    #region Variables

    [SerializeField]
    protected bool isOn;

    [SerializeField]
    protected GameObject switchIndicator;

    [SerializeField]
    protected GameObject pressureIndicator;

    [SerializeField]
    protected Material matOff;

    [SerializeField]
    protected Material matOn;

    [SerializeField]
    protected Material matPressureOff;

    [SerializeField]
    protected Material matPressureOn;

    [SerializeField]
    protected SwitchTarget switchTarget;

    protected static int switchesActivated = 0;
	#endregion
	
	#region Accessor For GameData
	/// <summary>
	/// Reading this resets the shared counter to zero, so each read returns only the activations
	/// since the previous read.
	/// </summary>
	public static int SwitchesActivated
	{
		get
		{
			int value = switchesActivated;
			switchesActivated = 0;
			
			return value;
		}
	}
	#endregion
	#region Accessor For switchTarget	
	public SwitchTarget SwitchTarget { get { return switchTarget; } }
	#endregion
	#region Implementation

	void Start () 
    {
        // if the switch controls a gameObject
        // then turn them off at the start
        if (switchTarget)
            switchTarget.Init(false);

        SetMaterial();
	}
	
	void Update () 
    {
        
	}

	void ToggleState()
	{
		isOn = !isOn;
        SetState(isOn);
	}

    void SetState(bool p_state) 
    {
        if (p_state)
			switchesActivated++;

        SetMaterial();
        // This requires an AudioSource on the same object.
        GetComponent<AudioSource>().Play();

        // activate/deactivate target element
        if (switchTarget)
            switchTarget.Activate(!switchTarget.IsActive);
    }

    void SetMaterial() 
    {
        switchIndicator.renderer.sharedMaterial = isOn ? matOn : matOff;
        pressureIndicator.renderer.sharedMaterial = isOn ? matPressureOn : matPressureOff;
    }

	void OnTriggerEnter(Collider p_collider)
	{
		// A switch only ever turns on; once pressed it stays on, so each switch counts at most
		// once.
		if (isOn)
			return;
        
		if (p_collider.tag == "Player")
        {
            ToggleState();
        }
	}
    #endregion

    #region Getter/Setter

    /// <summary>
    /// Gets the switch target gameObject.
    /// </summary>
    /// <returns>The switch target object.</returns>
    public GameObject GetSwitchTargetObject() 
    {
        if (switchTarget)
            return switchTarget.gameObject;

        return null;
    }

    /// <summary>
    /// Sets the link to the switch target.
    /// </summary>
    /// <param name="p_st">The switch target</param>
    public void Set(SwitchTarget p_st) 
    {
        switchTarget = p_st;
    }

    #endregion
}
