/*
 * On each pointer click the effect image fades up to alphaValue over fadeInTime. A coroutine
 * queued on CoroutineTaskManager then waits fadeOutTime of unscaled time before snapping the image
 * back to transparent, and OnEnable resets it to transparent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using Ext.Unity3D;

public class ButtonClickEffect : ManagedComponent, IPointerClickHandler
{
    [SerializeField] Image effectImage;
    [SerializeField] float alphaValue;
    [SerializeField] float fadeInTime;
    [SerializeField] float fadeOutTime;
    float fadeTime;

    private void OnEnable()
    {
        effectImage.canvasRenderer.SetAlpha(0f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        effectImage.CrossFadeAlpha(alphaValue, fadeInTime, true);
        CoroutineTaskManager.AddTask(Fade(fadeOutTime, () =>
        {
            effectImage.CrossFadeAlpha(0, 0, true);
        }));
    }

    /// <summary>
    /// Counts unscaled seconds, so it keeps running while timeScale is 0; a time of 0 skips the
    /// wait and calls back at once.
    /// </summary>
    IEnumerator Fade(float time, System.Action resultCallback)
    {
        var wfef = new WaitForEndOfFrame();
        if (time != 0)
        {
            fadeTime = 0f;
            while (fadeTime < time)
            {
                fadeTime += Time.unscaledDeltaTime;

                yield return wfef;
            }
        }
        if (resultCallback != null)
        {
            resultCallback();
        }
    }
}
