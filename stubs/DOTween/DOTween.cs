// Stand-in for DOTween and DOTween Pro (not the real package): nothing animates; the shortcut
// extensions set their end values at once and DOTweenAnimation's play calls do nothing.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1f;

        public void DORestart()
        {
        }

        public void DORestart(bool fromHere)
        {
        }

        public void DOPlay()
        {
        }

        public void DOPlayForward()
        {
        }

        public void DOPlayBackwards()
        {
        }
    }

    public static class ShortcutExtensionsTMPText
    {
        public static void DOFade(this TMP_Text target, float endValue, float duration)
        {
            Color color = target.color;
            color.a = endValue;
            target.color = color;
        }
    }

    public static class DOTweenModuleUI
    {
        public static void DOFade(this CanvasGroup target, float endValue, float duration)
        {
            target.alpha = endValue;
        }

        public static void DOColor(this Image target, Color endValue, float duration)
        {
            target.color = endValue;
        }
    }
}
