using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Custompicture button mostly functions as an input handler.
/// </summary>
public class CustomPictureButton : MonoBehaviour
{
    [SerializeField]
    Image imageCustomPicture;

    void Start ()
    {
        if (imageCustomPicture)
        {
            
        }
	}
	
	void Update ()
    {
	
	}

    /// <summary>
    /// Begins the picture selection from the gallery through <see cref="PictureFinderMobile"/>.
    /// </summary>
    public void StartPictureSelection()
    {
        StartCoroutine(DoPictureSelection());
    }

    /// <summary>
    /// Finds PictureFinderMobile in the scene, then runs the coroutine <see cref="PictureFinderMobile.OpenImageGalleryRoutine"/>.
    /// </summary>
    /// <returns>The picture selection.</returns>
    IEnumerator DoPictureSelection()
    {
        // Without a PictureFinderMobile in the scene the coroutine ends and nothing changes.
        PictureFinderMobile pfm = GameObject.FindObjectOfType<PictureFinderMobile>();

        if (pfm)
        {
            yield return StartCoroutine(pfm.OpenImageGalleryRoutine());

            // Waits one more frame after the gallery routine before reading the loaded texture.
            yield return new WaitForEndOfFrame();

            // Set the level image (may be null, but we cannot find out).
            if (imageCustomPicture && PictureFinderMobile.PictureWasLoaded)
            {
                // The sprite covers the whole texture with its pivot at the bottom left corner.
                imageCustomPicture.sprite = Sprite.Create(Level._LEVELTEXTURE, new Rect(0f, 0f, Level._LEVELTEXTURE.width, Level._LEVELTEXTURE.height), Vector2.zero);
                // Resizing is optional and only done when the image has an ImageAspectResize.
                ImageAspectResize iar = imageCustomPicture.GetComponent<ImageAspectResize>();
                if (iar)
                {
                    iar.SetImageAspect();
                }
            }
        }
    }
}
