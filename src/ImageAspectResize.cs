/*
 * Resizes the RectTransform so its box matches the aspect ratio of the Image's sprite texture. For
 * wide textures the height is kept and the width changes. For tall textures the width is kept and
 * the height changes. It runs on Start when setOnStart is set, and otherwise only when called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageAspectResize : MonoBehaviour {

    [SerializeField]
    protected bool setOnStart = true;
    
    // Use this for initialization
    private void Start () {
        if(this.setOnStart) {
            this.SetImageAspect();
        }
	}
	
	// Update is called once per frame
    private void Update () {
	
	}

    public void SetImageAspect() {
        Image img = this.GetComponent<Image>();
        RectTransform rt = this.GetComponent<RectTransform>();
        // Without an Image or a sprite there is no aspect ratio to read, so nothing changes.
        if(!img) {
            return;
        }

        if(!img.sprite) {
            return;
        }

        int origWidth = img.sprite.texture.width;
        int origHeight = img.sprite.texture.height;
        float width = rt.sizeDelta.x;
        float height = rt.sizeDelta.y;
        // Uses the full texture size, not the sprite's own rectangle.
        float aspect = (float)origWidth / (float)origHeight;
        if(aspect >= 1.0f) {
            // A 200x100 texture has aspect 2, so a height of 40 gives a width of 80.
            width = height * aspect;
        }
        else {
            // A 100x200 texture has aspect 0.5, so a width of 50 gives a height of 100.
            height = width / aspect;
        }

        rt.sizeDelta = new Vector2(width, height);
    }

}
