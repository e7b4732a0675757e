/*
 * A switchable bomb that grows to 0.75 scale and pulses while active, and shrinks to 0.25 while
 * inactive. Its particles play only once it is fully grown. Timed bombs toggle every timeDelay
 * seconds. An active bomb touched by the Player explodes: it spawns an effect that is destroyed
 * after 3 s, hides itself and kills the player unless powered up. When the game finishes or ends,
 * a live active bomb is switched off.
 */
using UnityEngine;
using System.Collections;

public class Bomb : SwitchTarget 
{
	[SerializeField]
	protected GameObject objBomb;
	[SerializeField]
	protected GameObject explosionPrefab;
	[SerializeField]
	protected ParticleSystem objParticle;

	protected bool isAlive = true;

	protected Vector3 sizeNonActive = Vector3.one * 0.25f;
	protected Vector3 sizeActive = Vector3.one * 0.75f;

	// Use this for initialization
	void Start () 
	{
		base.Start();
		// Timed bombs start inactive and untimed bombs start active.
		Activate( !isTimed );
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( !Finish.HasFinished && !GameOver.IsGameOver && isAlive )
		{
			UpdateBomb();
		}
		else if( isAlive && isActive )
		{
			isAlive = false;
			isActive = false;
			
			HandlePulse();
		}
	}

	void UpdateBomb()
	{
		Vector3 target = isActive ? sizeActive : sizeNonActive;
		objBomb.transform.localScale = Vector3.MoveTowards( objBomb.transform.localScale, target, Time.deltaTime * 4 );

		// The isPlaying check keeps Play from restarting the particles every frame.
		if( objParticle && isActive && objBomb.transform.localScale == target && !objParticle.isPlaying )
		{
			objParticle.Play();
		}

		if( isTimed )
		{
			// Example: with timeDelay 2 the bomb flips state every 2 s, measured from timeLast.
			if( Time.time > timeLast + timeDelay )
			{
				timeLast = Time.time;
				Activate( !isActive );
			}
		}
	}

	public override void Init( bool p_state )
	{
		base.Init( p_state );

		HandlePulse();

		Activate( !isTimed );
	}

	public override void Activate (bool p_state)
	{
		base.Activate (p_state);

		HandlePulse();
	}

	void HandlePulse()
	{
		if( isActive )
		{
			objBomb.GetComponent<ColorPulse>().StartPulse();
		}
		else
		{
			objBomb.GetComponent<ColorPulse>().StopPulse();

			if( objParticle )
			{
				objParticle.Stop();
			}
		}
	}

	void OnTriggerEnter( Collider p_collider )
	{
		if( !isActive )
		{
			return;
		}

		if( p_collider.tag == "Player" )
		{
			Explode( p_collider.GetComponent<PlayerMovement>() );
		}
	}
	
	void OnTriggerStay( Collider p_collider )
	{
		// A player already inside when the bomb turns active still triggers it on the next physics
		// step.
		OnTriggerEnter( p_collider );
	}
	
	void Explode( PlayerMovement p_playerMovement )
	{
		// Clearing isActive first makes any further trigger calls return early.
		isActive = false;
		isAlive = false;

		HandlePulse();

		GameObject explosion = (GameObject)Instantiate( explosionPrefab, transform.position, explosionPrefab.transform.rotation );
		
		if( audio )
		{
			audio.Play();
		}

		Destroy( explosion, 3 );

		//hide
		collider.enabled = false;
		objBomb.renderer.enabled = false;
		
		if( !p_playerMovement.GetComponent<Player>().IsPoweredUp )
		{
			p_playerMovement.DoDeath();
		}
	}
	
	IEnumerator DoExplosion( PlayerMovement p_playerMovement )
	{
		yield return 0;
	}
}
