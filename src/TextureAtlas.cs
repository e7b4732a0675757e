/*
 * Cycles an Image through listSprites, one sprite every timeBetweenSprites seconds while isPlaying
 * is set. After the last sprite it holds that sprite, or, if loops is set, waits timeBetweenLoops
 * seconds and restarts from index 0.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof (Image))]
public class TextureAtlas : MonoBehaviour 
{
    [SerializeField]
    protected bool autoplay = true;

    [SerializeField]
    protected bool playOnEnable = true;

    [SerializeField]
    protected List<Sprite> listSprites;

    [SerializeField]
    protected float timeBetweenLoops = 3.0f;

    [SerializeField]
    protected float timeBetweenSprites = 1.0f;

    [SerializeField]
    protected bool loops;

    protected bool isPlaying;
    protected float lastTime;
    protected int index;
    protected bool loopWait;
    protected Image image;

    void OnEnable()
    {
        // always play when re-enabled
        // otherwise there'll be no guarantee that the sprites will work correctly
        if (playOnEnable)
            Start();

        // Set after the optional reset, so enabling always resumes playback even when autoplay is
        // false.
        isPlaying = true;
    }

	void Start () 
    {
        image = GetComponent<Image>();
        // Backdating by one interval lets the first sprite show on the first Update, with no
        // initial wait.
        lastTime = -timeBetweenSprites;
        index = 0;
        isPlaying = autoplay;
	}
	
	void Update () 
    {
	    if (isPlaying)
        {
            UpdateAtlas();
        }
	}

    void UpdateAtlas() 
    {
        // if atlas hasn't ended
        if (index < listSprites.Count)
        {
            if (Time.time > (lastTime + timeBetweenSprites))
            {
                image.sprite = listSprites[index];
                index++;
                lastTime = Time.time;
            }
        }
        // if atlas has ended
        else
        {
            if (loops)
            {
                // set time to detect a wait between loops
                if (!loopWait)
                {
                    // The first frame past the end only records the time. Example: wait marked at
                    // 10.02 with a 3-second loop gap, so the index resets at 13.02 and sprite 0
                    // shows on the next frame, since lastTime is still 10.02.
                    loopWait = true;
                    lastTime = Time.time;
                }
                // wait before reset index
                else if (Time.time >= lastTime + timeBetweenLoops)
                {
                    loopWait = false;
                    index = 0;
                }
            }
        }
    }

    void Play() 
    {
        isPlaying = true;
        lastTime = Time.time - timeBetweenSprites;
    }
}
