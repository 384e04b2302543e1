using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared timed animations. Each moves in steps of incrementTime seconds along smoothOutCurve and
/// lasts its time multiplied by the player's animation time.
/// </summary>
public class AnimationManager : MonoBehaviour
{
    public static AnimationManager instance;

    public static float incrementTime = 0.02f;

    public AnimationCurve smoothOutCurve;

    void Awake()
    {
        instance = this;
    }

    public float GetAnimationTime()
    {
        return PlayerManager.instance.GetAnimationTime();
    }

    public IEnumerator AnimateScale(float time, Transform target, float from, float to)
    {
        return Animate(time, progress => target.localScale = Mathf.Lerp(from, to, progress) * Vector3.one);
    }

    public IEnumerator AnimateAlpha(float time, Image image, float from, float to)
    {
        return Animate(time, progress =>
        {
            Color color = image.color;
            color.a = Mathf.Lerp(from, to, progress);
            image.color = color;
        });
    }

    private IEnumerator Animate(float time, System.Action<float> apply)
    {
        float waitTime = time * GetAnimationTime();
        for (float i = 0; i < waitTime; i += incrementTime)
        {
            apply(smoothOutCurve.Evaluate(i / waitTime));
            yield return new WaitForSeconds(incrementTime);
        }
        // The stepped loop stops short of the end, so the final value is set explicitly.
        apply(1);
    }
}
