using UnityEngine;

/// <summary>
/// Holds the last instance that ran Start in Instance, plus two sources: one for music and one for
/// one-shot effects.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;
    public AudioSource musicPlayer;
    public AudioSource SoundPlayer;

    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
    }
    public void PlaySound(string name)
    {
        // Loads by path under a Resources folder on every call, so name must match that path
        // without its extension.
        AudioClip clip = Resources.Load<AudioClip>(name);
        SoundPlayer.PlayOneShot(clip);
    }
    public void PlayMusic()
    {
        musicPlayer.UnPause();
    }
    public void PauseMusic()
    {
        musicPlayer.Pause();
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
