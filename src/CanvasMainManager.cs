/*
 * Switches the main-menu canvas between the main, area, level-list and picture-selection screens.
 * Each switch toggles a fixed set of child objects after a delay and has ColorAnimator recolor the
 * background. Opening an area calls Area.SetLevels two frame ends later. LoadLevel waits for the
 * loading screen's coroutine before loading "_game", and loading scene 0 jumps straight to the
 * level list.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CanvasMainManager : MonoBehaviour 
{
	[SerializeField]
	protected Image imageBackground;

	[SerializeField]
	protected GameObject objectMain;
	[SerializeField]
	protected GameObject objectSelectionBase;
	[SerializeField]
	protected GameObject objectAreas;
	[SerializeField]
	protected GameObject objectLevels;
	[SerializeField]
	protected GameObject objectPictureSelection;
	[SerializeField]
	protected GameObject objectStarsProgress;
	[SerializeField]
	protected GameObject objectBackgroundMenu;

	// Use this for initialization
	void Start () 
	{
	}

	void OnLevelWasLoaded( int level )
	{
		if( level == 0 )
		{
			// Loading scene 0 opens the level list with no delay.
			ToLevelsNow( 0 );
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void ToMain( float p_timeOut )
	{
		// These two objects are hidden at once; the others change after p_timeOut.
		objectLevels.SetActive( false );
		objectBackgroundMenu.SetActive( false );
		StartCoroutine( SetObjects( true, false, false, false, false, false, false, p_timeOut ) );

		imageBackground.GetComponent<ColorAnimator>().SetColors( new Color[] { new Color( 0.12f, 0.12f, 0.12f) } );
		imageBackground.GetComponent<ColorAnimator>().Play();
	}

	public void ToArea( float p_timeOut )
	{
		// Flag order: main, selectionBase, areas, levels, picSelect, progress, backgroundMenu.
		StartCoroutine( SetObjects( false, true, true, false, false, true, true, p_timeOut ) );

		imageBackground.GetComponent<ColorAnimator>().SetColors( new Color[] { Color.white } );
		imageBackground.GetComponent<ColorAnimator>().Play();
	}
	public void ToLevels( Area p_area )
	{
		StartCoroutine( DoToLevels( p_area ) );
	}
	public void ToLastLevels()
	{
		// Reuses the area that Area.SetLevels last recorded.
		StartCoroutine( DoToLevels( Area._LastArea ) );
	}
	public void ToPictureSelection( float p_timeOut )
	{
		StartCoroutine( SetObjects( false, true, false, false, true, false, true, p_timeOut ) );
	}

	public void LoadLevel()
	{
		StartCoroutine( DoLoadLevel() );
	}
	IEnumerator DoLoadLevel()
	{
		// Loading starts only after the loading screen's coroutine completes.
		yield return StartCoroutine( LoadingManager._LoadingManager().StartLoading() );

		Application.LoadLevel("_game");
	}

	public void ToLevelsNow( float p_timeOut )
	{
		StartCoroutine( DoToLevelsNow( p_timeOut ) );
	}
	IEnumerator DoToLevelsNow( float p_timeOut )
	{
		// Not yielded, so the objects switch in parallel while the color is set and played over
		// the next two frames.
		StartCoroutine( SetObjects( false, true, false, true, false, false, true, p_timeOut ) );

		yield return new WaitForEndOfFrame();

		imageBackground.GetComponent<ColorAnimator>().SetColors( new Color[] { Color.white } );

		yield return new WaitForEndOfFrame();

		imageBackground.GetComponent<ColorAnimator>().Play();
	}
	IEnumerator DoToLevels( Area p_area )
	{
		// Waits two frame ends before the area fills in its level list.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		p_area.SetLevels();
	}

	/// <summary>
	/// Shows or hides each menu part as its flag says, after p_timeOut seconds.
	/// </summary>
	IEnumerator SetObjects( bool p_main, bool p_selectionBase, bool p_areas, bool p_levels, bool p_picSelect, bool p_progress, bool p_backgroundMenu, float p_timeOut )
	{
		yield return new WaitForSeconds( p_timeOut );

		objectBackgroundMenu.SetActive( p_backgroundMenu );
		objectMain.SetActive( p_main );
		objectSelectionBase.SetActive( p_selectionBase );
		objectAreas.SetActive( p_areas );
		objectLevels.SetActive( p_levels );
		objectPictureSelection.SetActive( p_picSelect );
		objectStarsProgress.SetActive( p_progress );
	}
}
