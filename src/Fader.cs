using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen dark Image. FadeIn clears it and FadeOut darkens it again, over the given seconds.
/// </summary>
public class Fader : MonoBehaviour
{
    public static Fader Instance;
    public Image fadeImage;

    void Awake()
    {
        Instance = this;
    }

    public void FadeIn(float seconds)
    {
        StartCoroutine(fade(1, 0, seconds));
    }

    public void FadeOut(float seconds)
    {
        StartCoroutine(fade(0, 1, seconds));
    }

    IEnumerator fade(float from, float to, float seconds)
    {
        // deltaTime is scaled, so a fade halts while time is frozen.
        for (float t = 0; t < seconds; t += Time.deltaTime)
        {
            fadeImage.color = new Color(0, 0, 0, from + (to - from) * t / seconds);
            yield return null;
        }
        fadeImage.color = new Color(0, 0, 0, to);
    }
}
