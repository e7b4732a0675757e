using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// A class used for animating colors. Please attach to an Image OR Text Component!
/// NOTE: Avoid use on <see cref="RawImage"/> Components.
/// </summary>
public class ColorAnimator : MonoBehaviour
{
    /// <summary>
    /// Event type for the animation (so <see cref="Image"/> /
    /// <see cref="Text"/> Component is animated).
    /// </summary>
    public enum AnimType
    {
        Image,
        Text
    }
    [SerializeField]
    protected AnimType animType;
    protected Image imageAnim;
    protected Text textAnim;

    /// <summary>
    /// List of colors used for the animation. Should have at least
    /// one color, but the more, the better.
    /// </summary>
    [SerializeField]
    protected List<Color> listColors = new List<Color>()
    {
        Color.red,
        Color.green,
        Color.blue
    };
    protected int index = 0;

    /// <summary>
    /// The speed at which the animation plays.
    /// </summary>
    [SerializeField]
    protected float colorSpeed = 1;

    // The current targetted color.
    protected Color clr;

    // Tells us whether the color animation should play.
    [SerializeField]
    protected bool isPlaying = true;

    /// <summary>
    /// Initialzes the object.
    /// </summary>
    void Start ()
    {
        // Both components are looked up, but only the one matching animType is ever written to in
        // DoAnimation.
        imageAnim = GetComponent<Image>();
        textAnim = GetComponent<Text>();
    }

    /// <summary>
    /// Plays the animation.
    /// </summary>
    void LateUpdate()
    {
        if (isPlaying)
            DoAnimation();
    }

    /// <summary>
    /// Executes the animation.
    /// </summary>
    private void DoAnimation()
    {
        SetColor();

        if (animType == AnimType.Image)
        {
            if (imageAnim)
                imageAnim.color = clr;
        }
        else if (animType == AnimType.Text)
        {
            if (textAnim)
                textAnim.color = clr;
        }
    }

    /// <summary>
    /// Sets the current targetted color to the 
    /// next possible color in the color list.
    /// </summary>
    private void SetColor()
    {
        // The white default is always overwritten by listColors[index] below.
        Color curr = Color.white;

        if (imageAnim)
            clr = imageAnim.color;

        // If both an Image and a Text exist, the Text colour wins as the starting point for the
        // blend.
        if (textAnim)
            clr = textAnim.color;

        // An empty list throws here, so listColors needs at least one colour whenever playing.
        curr = listColors[index];

        // interpolate using the desired time
        clr = Color.Lerp(clr, curr, (Time.deltaTime * colorSpeed));

        // Increase color index
        if (clr.IsCloseTo(curr, 0.1f))
        {
            // Repeat wraps the index, e.g. with 3 colours index 2 becomes 0.
            index = (int)Mathf.Repeat((float)(index + 1), listColors.Count);
        }
    }

    /// <summary>
    /// Sets the color list to a new array of colors.
    /// </summary>
    /// <param name="p_colors">P_colors.</param>
    public void SetColors(Color[] p_colors)
    {
        // The list is replaced in place and the index reset so it cannot point past a shorter new
        // list.
        listColors.Clear();
        listColors.AddRange(p_colors);
        index = 0;
    }

    /// <summary>
    /// Plays the color animation.
    /// </summary>
    public void Play()
    {
        isPlaying = true;
    }

    /// <summary>
    /// Stops the color animation.
    /// </summary>
    public void Stop()
    {
        isPlaying = false;
    }
}
