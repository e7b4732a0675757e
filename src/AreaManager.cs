/*
 * Sums the stars of every Area in the scene and gives each locked area its locked sprite, its
 * "LOCKED" name and its star state. It also swaps the menu objects when an area opens its level
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaManager : MonoBehaviour 
{
	[SerializeField]
	protected Sprite spriteLocked;

	[SerializeField]
	protected List<GameObject> listObjectsDisableToLevel;
	[SerializeField]
	protected List<GameObject> listObjectsEnableToLevel;

	private Area[] areasCached;

	protected int totalStarsEarned;

	void OnEnable() 
	{
		TotalStarCheck();
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void TotalStarCheck()
	{
		// The area list and the star total are built only on the first call; later enables reuse
		// both and only re-run CheckAreas.
		if( areasCached == null )
		{
			totalStarsEarned = 0;
			
			areasCached = FindObjectsOfType<Area>();
			foreach( Area area in areasCached )
			{
				totalStarsEarned += area.GetTotalStarsEarned();
			}
		}
	
		CheckAreas();
	}

	void CheckAreas()
	{
		foreach (Area area in areasCached) 
		{
			// Areas without a requirement, or with a passed one, are left unchanged.
			if( area._StatRequirement && !area._StatRequirement.HasPassedRequirement )
			{
				area.SetImageArea( spriteLocked );
				area.SetAreaName();
				area.SetStars();
			}
		}
	}

	public void TransitionToLevelUI( GameObject p_levelToShow )
	{		
		foreach (GameObject obj in listObjectsDisableToLevel) 
		{
			obj.SetActive( false );
		}

		foreach( GameObject obj in listObjectsEnableToLevel )
		{                                                        
			obj.SetActive( true );
		}

		// Activated after both lists, so it ends up active even if it appears in the disable list.
		p_levelToShow.SetActive( true );
	}

	public int GetTotalStarsEarned()
	{
		return totalStarsEarned;
	}
}
