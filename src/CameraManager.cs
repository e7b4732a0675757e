/*
 * Scales the orthographic size by design aspect / window aspect so the visible width matches the
 * 800x480 layout at any window shape. In the editor it re-applies whenever the window size
 * changes.
 */
using UnityEngine;

[RequireComponent( typeof( Camera ) )]
public class CameraManager : MonoBehaviour 
{
	protected const int baseWidth = 800;
	protected const int baseHeight = 480;
	protected float baseSize;

	protected float lastWidth;
	protected float lastHeight;

	void Awake()
	{
		if( camera )
		{
			baseSize = camera.orthographicSize;
			SetCameraOrtographic();
		}
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( Application.isEditor )
		{
			UpdateScreenSize();
		}                                                                       
	}

	void UpdateScreenSize()
	{
		if( Screen.width != lastWidth || Screen.height != lastHeight )
		{
			SetCameraOrtographic();
		}
	}

	void SetCameraOrtographic()
	{
		float targetAspect = (float)baseWidth / baseHeight;
		
		float windowAspect = (float)Screen.width / Screen.height;
		
		float scaleHeight = targetAspect / windowAspect;
		
		// Example: 1920x1080 gives 1.667/1.778 = 0.9375; a 4:3 window gives 1.25. The visible
		// width, 2*size*aspect, stays at 2*baseSize*1.667.
		camera.orthographicSize = baseSize * scaleHeight;

		lastWidth = Screen.width;
		lastHeight = Screen.height;		
	}
}
