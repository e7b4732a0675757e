/*
 * Each achievement panel reads its StatRequirement and the saved achievement string, where the
 * character at the panel's ID is '0' until the achievement is recorded. The panel fills a progress
 * bar toward the current/required ratio. When the requirement is met but the character is still
 * '0', it plays an unlock animation and then writes '1' at its ID. The static IDAnimation lets
 * only one panel animate at a time; the panel that claims it has AchievementManager lock the
 * buttons, and the other panels skip their bar updates until it is released.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(StatRequirement))]
public class Achievement : MonoBehaviour 
{
	/// <summary>
	/// Shared by every Achievement: -1 means no unlock animation is running, otherwise it holds the
	/// ID of the panel that owns it.
	/// </summary>
	protected static int IDAnimation = -1;

	[SerializeField]
	protected int ID;
	[SerializeField]
	protected string achievementDescription;
	[SerializeField]
	protected Image imgStar;
	[SerializeField]
	protected GameObject objLock;
	[SerializeField]
	protected Image imgProgress;
	[SerializeField]
	protected Text textName;
	[SerializeField]
	protected Text textCurrent;
	[SerializeField]
	protected Text textNeeded;

	protected StatRequirement statReq;
	/// <summary>
	/// Fill fraction between 0 and 1 set by SetUI; the bar eases toward it in UpdateUI.
	/// </summary>
	protected float progressTarget;

	/// <summary>
	/// True when the requirement is met but the save still holds '0' at this ID; it keeps the lock
	/// visible until the animation runs.
	/// </summary>
	protected bool prepUnlockAnimation;
	/// <summary>
	/// Set once the bar is full so the unlock coroutine starts only once per pending unlock.
	/// </summary>
	protected bool doUnlockAnimation;

	public int _ID
	{
		get
		{
			return ID;
		}
	}
	public StatRequirement StatReq
	{
		get
		{
			return statReq;
		}
	}

	void OnEnable()
	{
		// Runs on every enable. On the first enable Start has not run yet, so statReq is null and
		// SetUI only zeroes the bar.
		SetUI();
	}

	// Use this for initialization
	void Start () 
	{
		statReq = GetComponent<StatRequirement>();
		// statReq must be set before this check, and the flag must be set before SetUI so that a
		// pending unlock keeps its lock shown.
		prepUnlockAnimation = CheckForUnlockPrep();
		SetUI();
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateUI();
	}
	
	void UpdateUI()
	{                                             
		if( imgProgress ) 
		{
			if( IDAnimation == -1 )
			{
				if( prepUnlockAnimation )
				{
					// Claims the animation slot for this panel and disables the manager's
					// navigation buttons until UnlockUI.
					IDAnimation = ID;
					FindObjectOfType<AchievementManager>().LockUI();
				}
			}
			else if( IDAnimation != ID )
			{
				return;
			}

			// Each frame covers a share of the remaining gap (t = deltaTime*4, about 0.067 at 60
			// fps), so the bar approaches the target without landing exactly on it.
			imgProgress.fillAmount = Mathf.Lerp( imgProgress.fillAmount, progressTarget, Time.deltaTime * 4 );
	
			// The 0.01 tolerance is needed because the Lerp never reaches 1 exactly; a passed
			// requirement clamps progressTarget to 1.
			if( prepUnlockAnimation && !doUnlockAnimation && imgProgress.fillAmount.IsCloseTo(1, 0.01f) )
			{
				doUnlockAnimation = true;
				StartUnlockAnimation();
			}	
		}
	}
	
	void StartUnlockAnimation()
	{
		StartCoroutine( DoUnlockAnimation() );
	}
	IEnumerator DoUnlockAnimation()
	{
		SoundManager.PlaySoundStatic(4);

		objLock.SetActive(false);
		imgStar.color = Color.white;

		yield return new WaitForEndOfFrame();

		prepUnlockAnimation = false;
		doUnlockAnimation = false;
		// Rebuilds the saved string with the character at this ID set to "1"; an empty or shorter
		// string is first padded to the ten "0"s that SaveGame seeds.
		string at = SaveGame.saveGame.GetAchievementString().PadRight(10, '0');
		string atNew = string.Empty;
		for (int i = 0; i < at.Length; i++) 
		{
			// Example: "0100000000" with ID 3 becomes "0101000000".
			atNew += i == ID ? "1" : at[i].ToString();
		}
		SaveGame.saveGame.SetAchievementString(atNew);

		yield return new WaitForEndOfFrame();

		// Frees the slot so the next pending panel can claim it on its next Update.
		IDAnimation = -1;

		FindObjectOfType<AchievementManager>().CheckForNewRecords();
		FindObjectOfType<AchievementManager>().UnlockUI();
	}
	
	bool CheckForUnlockPrep()
	{
		if( statReq.HasPassedRequirement )
		{
			// An empty or shorter saved string counts as the ten "0"s that SaveGame seeds.
			string ach = SaveGame.saveGame.GetAchievementString().PadRight(10, '0');
			if( ach[ID] == '0' )
			{
				return true;
			}
		}
		return false;
	}
                
	protected void SetUI()
	{
		// Zeroing the bar makes it grow from empty each time the panel is shown.
		imgProgress.fillAmount = 0;

		if( !statReq )
		{
			return;
		}
		
		objLock.SetActive( true );
		// A pending unlock keeps the lock and star unchanged here; DoUnlockAnimation reveals them
		// instead.
		if( statReq.HasPassedRequirement && !prepUnlockAnimation )
		{
			objLock.SetActive( false );
			imgStar.color = Color.white;
		}

		if( textName )
		{
			textName.SetText( statReq._StatType.ToString().SplitUppercase().ToUpper() );
		}

		if( textCurrent )
		{
			textCurrent.SetText( statReq.GetAmountFormatted(statReq.GetCurrentAmount()).ToUpper() );
		}
		if( textNeeded )
		{
			textNeeded.SetText( statReq.GetAmountFormatted(statReq.RequiredStatAmount).ToUpper() );
		}

		// Example: current 30 of required 120 gives 0.25. The clamp caps amounts above the
		// requirement at 1.
		progressTarget = (float)statReq.GetCurrentAmount() / statReq.RequiredStatAmount;
		progressTarget = Mathf.Clamp( progressTarget, 0, 1 );
	}

	public void ViewAchievement()
	{            
		if( statReq.HasPassedRequirement )
		{
			SoundManager.PlaySoundStatic(0);
			Messagebox.messagebox.ShowMessagebox("ACHIEVEMENT UNLOCKED", achievementDescription, Messagebox.MessageboxButtons.Ok, null, null );
		}
		else
		{
			SoundManager.PlaySoundStatic(0);
			Messagebox.messagebox.ShowMessagebox("ACHIEVEMENT", achievementDescription + "\nYOU HAVE: " + statReq.GetAmountFormatted(statReq.GetCurrentAmount()), Messagebox.MessageboxButtons.Ok, null, null );
		}
	}

	public void CachePassedMessage()
	{
		Messagebox.messagebox.AddMessagebox("ACHIEVEMENT UNLOCKED", "YOU HAVE UNLOCKED AN ACHIEVEMENT!\n" + achievementDescription, Messagebox.MessageboxButtons.Ok, null, null );
	}
}
