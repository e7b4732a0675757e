/*
 * Runs the paged achievements screen, which shows one page of arrayPages at a time, with
 * Previous/Next buttons that are enabled only when another page lies in that direction. It also
 * shows a "new" indicator whenever an achievement has passed its requirement but is still '0' in
 * the save. An Achievement calls LockUI when its unlock animation starts, then CheckForNewRecords
 * and UnlockUI when the animation finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementManager : MonoBehaviour 
{
	[SerializeField]
	protected GameObject objGraphics;
	
	[SerializeField]
	protected Achievement[] achievements;
	[SerializeField]
	protected GameObject[] arrayPages;
	protected int index;
	
	[SerializeField]
	protected Button btnPrevious;
	[SerializeField]
	protected Button btnNext;
	[SerializeField]
	protected Button btnBack;
	
	[SerializeField]
	protected GameObject objNewIndicator;
	
	// Use this for initialization
	void Start () 
	{
		// Checks before the graphics are hidden, so the indicator reflects the save even while the
		// screen is closed.
		CheckForNewRecords();
		objGraphics.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}
	
	public void CheatStats()
	{
		SaveGame.saveGame.CheatStats();
	}
	
	public void LockUI()
	{                                      
		btnBack.interactable = false;
		btnNext.interactable = false;
		btnPrevious.interactable = false;
	}
	
	public void UnlockUI()
	{
		btnBack.interactable = true;

		HandlePages();
	}
	
	public void InitAchievements()
	{
		index = 0;
		HandlePages();
	}
	
	public void CheckForNewRecords()
	{
		SetNewIndicator( false );
		string achievementString = SaveGame.saveGame.GetAchievementString();

		// An empty save is treated as ten '0's, one per achievement ID.
		if( achievementString == string.Empty )
		{
			for (int i = 0; i < 10; i++) 
			{
				achievementString += "0";
			}
		}
		
		foreach (Achievement achievement in achievements) 
		{
			//check for ach with req
			if( achievement.StatReq )
			{
				if( achievement.StatReq.HasPassedRequirement )
				{
					//check if need to unlock
					if( achievementString[achievement._ID] == '0' )
					{
						SetNewIndicator(true);
						// One pending achievement is enough to show the indicator, so the scan
						// stops at the first.
						return;
					}
				}
			}
		}
	}
	
	void SetNewIndicator( bool p_state )
	{
		objNewIndicator.SetActive(p_state);
	}
	
	public void IncrementPages()
	{
		// Mathf.Repeat wraps the index: with 3 pages, 2+1 gives 0 and 0-1 gives 2.
		index = (int)Mathf.Repeat( index + 1, arrayPages.Length );
		HandlePages();
	}
	public void DecrementPages()
	{
		index = (int)Mathf.Repeat( index - 1, arrayPages.Length );
		HandlePages();
	}
	void HandlePages()
	{
		for (int i = 0; i < arrayPages.Length; i++) 
		{
			arrayPages[i].SetActive( index == i );
		}
			
		// Disables Previous on the first page and Next on the last page.
		btnPrevious.interactable = index > 0;
		btnNext.interactable = index < arrayPages.Length - 1;
	}
}
