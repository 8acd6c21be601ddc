/*
 * Lowers a CanvasGroup's alpha from 1 to 0 over a duration, one coroutine step per frame by that
 * frame's delta time. Lerp clamps t, so a last step that overshoots still ends at 0.
 */
using System.Collections;
using UnityEngine;

public class FadePanel : MonoBehaviour
{
    [SerializeField] private CanvasGroup canvasGroup;

    public void StartFadeIn(float duration)
    {
        StartCoroutine(FadeIn(duration));
    }

    /// <summary>
    /// Takes the alpha from 1 to 0 over duration.
    /// </summary>
    IEnumerator FadeIn(float duration)
    {
        float remaining = duration;
        while (remaining >= 0)
        {
            remaining -= Time.deltaTime;
            float t = 1.0f - (remaining / duration);
            canvasGroup.alpha = Mathf.Lerp(1.0f, 0.0f, t);
            yield return null;
        }
    }
}
