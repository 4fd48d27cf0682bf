using UnityEngine;

/// <summary>
/// Plays the game's music, kept across scenes.
/// </summary>
public class MusicManger : MonoBehaviour
{
    public static MusicManger ins;

    void Awake()
    {
        MakeSingleton();
    }

    /// <summary>
    /// The first instance survives scene loads; later copies are destroyed.
    /// </summary>
    private void MakeSingleton()
    {
        if (ins != null)
            Destroy(gameObject);
        else
        {
            ins = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Starts the music unless it is already playing.
    /// </summary>
    public void Music()
    {
        AudioSource music = GetComponent<AudioSource>();
        if (!music.isPlaying)
        {
            music.Play();
        }
    }
}
