using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manages playing audio and sound effects within the game.
/// </summary>
public class SoundManager : MonoBehaviour 
{
    #region Variables

    public enum Sounds { UIButton = 0, GameOver = 5 }

    [SerializeField]
    protected GameObject audioPrefab;

    [SerializeField]
    protected List<AudioClip> listAudio;

    protected int priority;

    #endregion

    #region Implementation

    void Start() 
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// A quick method for playing a sound via code.
    /// </summary>
    /// <param name="p_id"> The index ID of the sound in the list. </param>
    public static void PlaySoundStatic(int p_id)
    {
        // These defaults are full volume and priority 128, the middle of Unity's 0..256 range
        // where 0 is highest.
        PlaySoundStatic(p_id, 1.0f, 128);
    }

    /// <summary>
    /// A quick method for playing a sound via code.
    /// </summary>
    /// <param name="p_id"> The index ID of the sound in the list. </param>
    /// <param name="p_volume"> The volume value of the sound. </param>
    /// <param name="p_priority"> The priority of the sound. </param>
    public static void PlaySoundStatic(int p_id, float p_volume, int p_priority)
    {
        // This searches the scene on every call and silently does nothing when no SoundManager
        // exists.
        SoundManager soundMan = FindObjectOfType<SoundManager>();
        if (soundMan)
            soundMan.PlaySound(p_id, p_volume, p_priority);
    }

    /// <summary>
    /// Plays a sound relative to the passed-in sound's ID.
    /// </summary>
    /// <param name="p_id">The index ID of the sound in the list.</param>
    public void PlaySound(int p_id)
    {
        PlaySoundSource(p_id);
    }

    /// <summary>
    /// Plays a sound relative to the passed-in sound's ID with a given volume and priority level.
    /// </summary>
    /// <param name="p_id">The index ID of the sound in the list.</param>
    /// <param name="p_volume">The volume of the sound.</param>
    /// <param name="p_priority">The priority of the sound.</param>
    public void PlaySound(int p_id, float p_volume, int p_priority)
    {
        PlaySoundSource(p_id, p_volume, p_priority);
    }

    /// <summary>
    /// Plays a sound relative to the passed-in sound's ID with the default volume and priority level; and returns the audio source component.
    /// </summary>
    /// <param name="p_id">The index ID of the sound in the list.</param>
    /// <returns>The audio source component that plays the sound effect.</returns>
    public AudioSource PlaySoundSource(int p_id)
    {
        return PlaySoundSource(p_id, 1.0f, 128);
    }

    /// <summary>
    /// Plays a sound relative to the passed-in sound's ID with a given volume and priority level; and returns the audio source component.
    /// </summary>
    /// <param name="p_id">The index ID of the sound in the list.</param>
    /// <param name="p_volume">The volume of the sound.</param>
    /// <param name="p_priority">The priority of the sound.</param>
    /// <returns>The audio source component that plays the sound effect.</returns>
    public AudioSource PlaySoundSource(int p_id, float p_volume, int p_priority)
    {
        AudioClip clip = null;

        // An id past the end of the list, or an empty or null list, plays nothing and returns
        // null.
        if (listAudio != null && listAudio.Count > 0 && listAudio.Count > p_id)
            clip = listAudio[p_id];

        if (clip != null)
        {
            // The prefab must carry an AudioSource; otherwise this returns null and setting the
            // volume below throws.
            AudioSource audioSource = CreateNewAudioObject(clip);
            audioSource.volume = p_volume;
            // The caller's priority replaces the cycled value that CreateNewAudioObject assigned.
            audioSource.priority = p_priority;

            // Each sound gets its own object, destroyed once its clip ends, so overlapping sounds
            // never cut each other off.
            Destroy(audioSource.gameObject, clip.length);
            audioSource.Play();

            return audioSource;
        }

        return null;
    }

    /// <summary>
    /// Creates a new AudioSource gameObject from the audio prefab
    /// </summary>
    protected AudioSource CreateNewAudioObject(AudioClip p_clip)
    {
        if (audioPrefab)
        {
            GameObject newAudio = (GameObject)Instantiate(audioPrefab);

            // -- Setup the AudioSource
            AudioSource newAudioSource = newAudio.GetComponent<AudioSource>();
            if (newAudioSource)
            {
                newAudioSource.clip = p_clip;
                newAudioSource.priority = priority;

                // cycle the priority for the next created audio object
                priority = (int)Mathf.Repeat(priority + 1, 255);

                return newAudioSource;
            }
        }

        return null;
    }
    #endregion
}
