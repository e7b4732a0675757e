/*
 * A switchable group whose child blocks are visible and solid when active, and hidden triggers
 * that can be passed through when inactive. On activation the colliders become solid at once and
 * the renderers appear one child every 0.1 s. On deactivation each child's renderer and collider
 * change together at the same 0.1 s pace.
 */
using UnityEngine;
using System.Collections;

public class ClearBlocks : SwitchTarget 
{
	// Use this for initialization
	void Start () 
	{
		// Applies the current state to every child at once, without the stagger.
		SetClearBlocksCollidersNow();
		DoSetClearBlocksRenderersNow();
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public override void Init( bool p_state )
	{
		base.Init( p_state );

		Activate( p_state );
	}
	
	public override void Activate (bool p_state)
	{
		base.Activate (p_state);

		if( isActive )
		{
			// Blocks turn solid immediately on activation, before they become visible.
			SetClearBlocksCollidersNow();
		}

		// Example: with 5 children the last one updates 0.4 s after the first.
		StartCoroutine( DoSetClearBlocksRenderers( !isActive ) );
	}

	void SetClearBlocksCollidersNow()
	{
		for (int i = 0; i < transform.childCount; i++) 
		{
			GameObject obj = transform.GetChild(i).gameObject;

			// Every child needs a collider and a renderer.
			obj.collider.isTrigger = !isActive;
		}
	}

	void DoSetClearBlocksRenderersNow()
	{
		for (int i = 0; i < transform.childCount; i++) 
		{
			GameObject obj = transform.GetChild(i).gameObject;
			
			obj.renderer.enabled = isActive;
		}
	}
	
	IEnumerator DoSetClearBlocksRenderers( bool p_andColliders )
	{	
		for (int i = 0; i < transform.childCount; i++) 
		{
			GameObject obj = transform.GetChild(i).gameObject;
			
			obj.renderer.enabled = isActive;

			if( p_andColliders )
			{
				obj.collider.isTrigger = !isActive;
			}

			yield return new WaitForSeconds(0.1f);
		}
	}
}
