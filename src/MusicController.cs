using UnityEngine;

/// <summary>
/// Plays the music on BGAudioSource and the sound effects on EffectAudioSource; clips are loaded from
/// Resources/Music by name.
/// </summary>
public class MusicController : MonoBehaviour {
    public static MusicController Instance;

    public AudioSource BGAudioSource;
    public AudioSource EffectAudioSource;

    void Awake() {
        Instance = this;
    }

    public void PlayMusicBG(string name) {
        BGAudioSource.clip = Resources.Load<AudioClip>(string.Format("Music/{0}", name));
        BGAudioSource.loop = true;
        BGAudioSource.Play();
    }

    public void PlayMusicEff(string name, float pitch = 1f) {
        EffectAudioSource.pitch = pitch;
        EffectAudioSource.PlayOneShot(Resources.Load<AudioClip>(string.Format("Music/{0}", name)));
    }

    public void Pause() {
        BGAudioSource.Pause();
    }

    public void Resum() {
        BGAudioSource.UnPause();
    }

    public void Stop() {
        BGAudioSource.Stop();
    }
}
