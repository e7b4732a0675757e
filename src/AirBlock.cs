/*
 * A hanging block that falls when a Player is within 8 units below it and lands one unit above the
 * nearest Block underneath. A player caught half a unit beneath it during the fall dies. After 2
 * seconds the block rises back to its start, pausing while a player stands on top. The state is
 * idle (both flags clear), falling or returning, and it advances only while the game is neither
 * finished nor over.
 */
using UnityEngine;
using System.Collections;

public class AirBlock : MonoBehaviour 
{
	[SerializeField]
	protected AudioClip clipDrop;

	protected bool isFalling;
	protected bool isReturning;

	protected Vector3 startPosition;
	protected Vector3 targetPosition;

	protected AudioSource audioSource;

	protected float speedCurrent;
	protected float speedStart = 4;
	/// <summary>
	/// Speed ramps from 4 to 8 units/s at 16 units/s², so full speed is reached after 0.25 s of
	/// movement.
	/// </summary>
	protected float speedTarget = 8;

	// Use this for initialization
	void Start () 
	{
		audioSource = GetComponent<AudioSource>();
		startPosition = transform.position;
		speedCurrent = speedStart;
		targetPosition = startPosition;

		// The landing spot is computed once from the start position; if no block is hit within 32
		// units, targetPosition stays at the start.
		SetTargetPosition();
	}

	void SetTargetPosition()
	{
		Ray ray = new Ray(transform.position, Vector3.down);
		// Casts up to 32 units down and takes the nearest hit on a block as the landing spot, one
		// unit above it; RaycastAll does not sort hits by distance, so they are sorted here.
		RaycastHit[] hit = Physics.RaycastAll(ray, 32);
		// Sorting by distance makes the first matching hit the nearest block below.
		System.Array.Sort(hit, (a, b) => a.distance.CompareTo(b.distance));

		foreach (RaycastHit rayHit in hit ) 
		{
			if( rayHit.collider.tag == "Block" || rayHit.collider.name == "Block (Front)" )
			{
				targetPosition = rayHit.collider.transform.position + Vector3.up;
				break;
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if( !Finish.HasFinished && !GameOver.IsGameOver )
		{
			UpdateTargetCheck();
			UpdateMovement();
		}
	}

	void UpdateMovement()
	{
		// When idle, the target is the current position, so MoveTowards leaves the block still.
		Vector3 target = isFalling ? targetPosition : transform.position;
		target = isReturning ? startPosition : target;

		if( isReturning )
		{
			//check for player above block				
			RaycastHit hit;
			hit = new RaycastHit();
			
			// A Player within one unit above blocks the return for that frame.
			if( Physics.Linecast( transform.position, transform.position + Vector3.up, out hit ) )
			{
				if( hit.collider && hit.collider.tag == "Player" )
				{
					return;
				}
			}
		}

		speedCurrent = Mathf.MoveTowards( speedCurrent, speedTarget, Time.deltaTime * 16 );
		transform.position = Vector3.MoveTowards( transform.position, target, Time.deltaTime * speedCurrent );

		//check for return
		if( isReturning )
		{
			// Exact comparison works because MoveTowards places the block exactly on its target
			// once the target is within the step.
			if( transform.position == startPosition )
			{
				isReturning = false;
			}
		}
		else if( isFalling && transform.position == targetPosition )
		{
			// RegisterDrop clears isFalling, so the landing sound plays once per fall.
			RegisterDrop();
		}
	}

	void UpdateTargetCheck()
	{
		// No trigger or crush checks run while the block is rising.
		if( isReturning )
		{
			return;
		}
                      
		RaycastHit hit;
		hit = new RaycastHit();

		//check for contact
		if( !isFalling )
		{
			if( Physics.Linecast( transform.position, transform.position + Vector3.down * 8, out hit ) )
			{
				if( hit.collider && hit.collider.tag == "Player" )
				{
					StartFall();
				}
			}
		}
		else //check if moving player below
		{
			// While the block falls, only a player within half a unit beneath it is killed.
			if( Physics.Linecast( transform.position, transform.position + Vector3.down * 0.5f, out hit ) )
			{
				if( hit.collider && hit.collider.tag == "Player" )
				{
					hit.collider.GetComponent<PlayerMovement>().DoDeath();
				}
			}
		}
	}
	
	void StartFall()
	{
		isFalling = true;
		speedCurrent = speedStart;
	}

	void RegisterDrop()
	{
		audioSource.clip = clipDrop;
		audioSource.Play();

		isFalling = false;
		StartCoroutine( DoDrop() );
	}

	IEnumerator DoDrop()
	{
		// The block rests on the landing spot for 2 seconds before the return starts.
		yield return new WaitForSeconds(2);
		isReturning = true;
		speedCurrent = speedStart;
	}

	void StartReturn()
	{
		isFalling = false;
		isReturning = true;
		speedCurrent = speedStart;
	}
}
