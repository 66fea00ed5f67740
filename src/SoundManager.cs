using UnityEngine;

/// <summary>
/// Plays the game's sounds by name. The scene gives one AudioSource per sound, in NameOfSounds
/// order.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public enum NameOfSounds
    {
        horn
    }
    public AudioSource[] sounds;
    private static SoundManager instance;

    void Awake()
    {
        instance = this;
    }

    public static void PlaySound(NameOfSounds sound)
    {
        instance.sounds[(int)sound].Play();
    }
}
