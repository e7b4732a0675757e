using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Controls the visual effect of a text/button using Pulsation.
/// </summary>
public class TextEffects : MonoBehaviour 
{
	#region Variables

	[SerializeField]
	protected TextEffect textEffect;

    [SerializeField]
    protected bool autoPlay;
    
    protected bool isPlaying;
    protected List<Text> listText;
    protected float timeStart;

    // pulsation effect
    [SerializeField]
    protected float durationPulsation = 3.0f;

    #endregion
    #region Types
    [System.Serializable]
    protected enum TextEffect
    {
        Pulsate,
		
    }
	#endregion
	
	#region Implementation

	void Start () 
    {        
        // Texts are collected once here; child texts added later are not affected, and
        // StartPlaying before Start finds no list.
        listText = new List<Text>();
        listText.AddRange(GetComponentsInChildren<Text>());

		// This hides the texts until playback starts.
		StopPlaying();
        if (autoPlay)
        {
            StartPlaying();
        }
	}

	void Update () 
    {
		//this if controls the update of the visual effect. the effect is set when
		//the bool asking if the function is started is true, and if the text lists contain valute
		//in their size (meaning that the buttons have text)
		if (isPlaying && listText.Count > 0) 
		{
            switch (textEffect)
			{
			case TextEffect.Pulsate:
				{	
					UpdatePulsate();
					break;
				}
			}
		}
	}

    void UpdatePulsate() 
    {
        // get existing alpha, then make it pulsate
        float alpha = listText[0].color.a;

        // PingPong on global time rises from 0 to 1 and back every 2 seconds, so alpha is near
        // zero only when Time.time is near an even second.
        alpha = Mathf.PingPong (Time.time, 1.0f);
        SetTextAlpha (alpha);

		// The effect ends only after the duration has passed and alpha is within 0.01 of zero, so
		// the text has faded out when it is hidden.
		if (Time.time >= (timeStart + durationPulsation) && alpha.IsCloseTo(0.0f, 0.01f))
			StopPlaying();
    }

    public void StartPlaying() 
	{
		isPlaying = true;
        timeStart = Time.time;
		
        SetTextObjects(true);
        SetTextAlpha(0.0f);
	}

    public void StartPlayingPulsate(float p_durationPulsation) 
	{
		StartPlaying();
        // The duration is read only in Update, so setting it after StartPlaying still applies. It
        // is clamped to 0..32767.
        durationPulsation = Mathf.Clamp(p_durationPulsation, 0.0f, 32767);
	}

	public void StopPlaying() 
	{
		isPlaying = false;
        timeStart = 0;

        SetTextAlpha(0.0f);
        SetTextObjects(false);
	}

    void SetTextAlpha(float p_alpha) 
	{
        foreach (Text text in listText)
            text.color = text.color.ChangeAlphaValue(p_alpha);
	}

    void SetTextObjects(bool p_active) 
    {
        foreach (Text text in listText)
            text.gameObject.SetActive(p_active);
    }
	#endregion
}
