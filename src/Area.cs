/*
 * A difficulty area button on the selection menu that owns four levels, saved under the keys id*4
 * through id*4+3. It shows a star sprite per level, and while its StatRequirement is unmet it
 * shows "LOCKED" and hides the stars. Selecting it passes its levels and star sprites to
 * LevelManager, asks AreaManager to switch to the level UI, and records itself in the static
 * _LastArea for later return.
 */
using UnityEngine;
using UnityEngine.UI;

public class Area : MonoBehaviour 
{
	public static Area _LastArea;

	[SerializeField]
	protected int id;

	[SerializeField]
	protected Level[] levels;

	[SerializeField]
	protected Image[] starImages;

	[SerializeField]
	protected Sprite starGray;
	[SerializeField]
	protected Sprite starBronze;
	[SerializeField]
	protected Sprite starSilver;
	[SerializeField]
	protected Sprite starGold;

	[SerializeField]
	protected Sprite spriteBackground;

	[SerializeField]
	protected Image imageArea;
	[SerializeField]
	protected Text textAreaName;
	[SerializeField]
	protected string areaName = "DIFFICULTY";

	[SerializeField]
	protected StatRequirement statRequirement;

	[SerializeField]
	protected GameObject levelObject;

	public int ID
	{
		get
		{
			return id;
		}
	}
	public StatRequirement _StatRequirement
	{
		get
		{
			return statRequirement;
		}
	}

	void OnEnable()
	{
		// Replaces the serialized reference with the component on this object, because OnEnable
		// can run before Start.
		statRequirement = GetComponent<StatRequirement>();

		if( statRequirement && imageArea && statRequirement.HasPassedRequirement )
		{
			// Unlocked areas get their own background; AreaManager assigns the locked sprite to
			// the others.
			imageArea.sprite = spriteBackground;
		}
	}

	// Use this for initialization
	void Start () 
	{
		statRequirement = GetComponent<StatRequirement>();
		SetStars();
		SetAreaName();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void SetImageArea( Sprite p_sprite )
	{
		if( imageArea )
		{
			imageArea.sprite = p_sprite;
		}
	}

	public void SetAreaName()
	{
		string text = areaName.ToUpper();

		if( statRequirement && !statRequirement.HasPassedRequirement )
		{
			text = "LOCKED";
		}

		if( textAreaName )
		{
			textAreaName.SetText( text );
		}
	}

	public int GetTotalStarsEarned()
	{
		int total = 0;
		for (int i = 0; i < 4; i++) 
		{
			// Example: id 2 reads keys "8" to "11"; with scores of 0–3 the total is at most 12.
			int levelScore = SaveGame.saveGame.LoadLevelData((id * 4 + i).ToString()).Stars;
			total += levelScore;
		}
		return total;
	}

	public void SetStars()
	{
		if( starImages.Length < 1 )
		{
			// Beyond this check the loop reads starImages[0] through [3], so a non-empty array
			// needs four entries.
			return;
		}

		if( statRequirement )
		{
			// Hides the parent that holds the star images while the area is locked.
			starImages[0].transform.parent.gameObject.SetActive( statRequirement.HasPassedRequirement );
		}

		for (int i = 0; i < 4; i++) 
		{
			int levelScore = 0;
			levelScore = SaveGame.saveGame.LoadLevelData((id * 4 + i).ToString()).Stars;

			if( starImages[i] )
			{
				starImages[i].sprite = ScoreToSprite(levelScore);
			}
		}
	}

	Sprite ScoreToSprite( int p_score )
	{
		switch (p_score) 
		{
			case 0:
			return starGray;
			
			case 1:
			return starBronze;
			
			case 2:
			return starSilver;
			
			case 3:
			return starGold;
		}

		// Any score outside 0–3 is shown as gray.
		return starGray;
	}

	public void SetLevels()
	{
		// A locked area shows its requirement message and does not open its levels.
		if( statRequirement && !statRequirement.HasPassedRequirement )
		{
			statRequirement.ShowRequirementMessage();
			return;
		}

		_LastArea = this;

		LevelManager levelManager = FindObjectOfType<LevelManager>();
		if( levelManager )
		{
			levelManager.SetLevels( levels, id, starGray, starBronze, starSilver, starGold );
		}

		AreaManager areaManager = FindObjectOfType<AreaManager>();
		if( areaManager )
		{
			areaManager.TransitionToLevelUI( levelObject );
		}
	}
}
