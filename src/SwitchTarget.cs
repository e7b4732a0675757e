using UnityEngine;

/// <summary>
/// This is a generic class that the switch controls.
/// The switch can activate/deactivate any of the derived classes below.
/// </summary>
[AddComponentMenu("")]
public class SwitchTarget : MonoBehaviour 
{
    #region Variables
    protected bool isActive;
    protected bool isTimed;
    protected float timeLast;
    protected float timeDelay = 2.0f;
	#endregion
	
	#region Get/Set
	public bool IsActive { get { return isActive; } }
	#endregion
	#region Init	
	public virtual void Init(bool p_state)
	{
		isActive = p_state;
	}
	#endregion
	#region Implementation

	protected virtual void Start () 
    {
		// A target not referenced by any switch at startup counts as timed; linking it later with
		// Switch.Set does not change this.
		isTimed = !IsLinkedToSwitch();
	}

	void Update () 
    {
        
	}
	#endregion
	#region Accessor set isactive	
	public virtual void Activate(bool p_state)
	{
		isActive = p_state;
	}
	#endregion
    #region Find Swtich 

	protected bool IsLinkedToSwitch () 
    {
        // This scans every Switch in the scene, so it belongs in startup code rather than per
        // frame.
        Switch[] switches = FindObjectsOfType<Switch>();
        foreach (Switch s in switches)
        {
            if (s.SwitchTarget == this)
                return true;
        }

		return false;
	}
    #endregion
}
