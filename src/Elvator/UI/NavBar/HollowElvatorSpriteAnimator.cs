using UnityEngine;

namespace Elvator.UI.CoreAnimations
{
    /// <summary>
    /// The hollow Elvator logo of the nav bar: its animation objects (texture atlas animators)
    /// play while cinemode is on. A section change of the tab menu restarts them from frame 0.
    /// </summary>
    public class HollowElvatorSpriteAnimator : MonoBehaviour
    {
        public GameObject[] animationObjects = new GameObject[0];
        public UITextureAtlasAnimator[] animators = new UITextureAtlasAnimator[0];

        public bool IsAnimating { get; private set; }
        public string CurrentSection { get; private set; }

        public void StartAnimation()
        {
            IsAnimating = true;
            ShowAnimationObjects(true);
            SetAnimatorsEnabled(true);
        }

        public void StopAnimation()
        {
            IsAnimating = false;
            SetAnimatorsEnabled(false);
            ShowAnimationObjects(false);
        }

        public void ShowAnimationObjects(bool show)
        {
            foreach (GameObject go in animationObjects)
            {
                if (go) go.SetActive(show);
            }
        }

        public void OnSectionChanged(string section)
        {
            CurrentSection = section;
            if (!IsAnimating) return;
            foreach (UITextureAtlasAnimator animator in animators)
            {
                if (animator) animator.SetFrame(0);
            }
        }

        void SetAnimatorsEnabled(bool value)
        {
            foreach (UITextureAtlasAnimator animator in animators)
            {
                if (animator) animator.animationEnabled = value;
            }
        }
    }

    /// <summary>The hollow logo of the CHINA nav bar header (config NavBarHeaderType).</summary>
    public class HollowElvatorSpriteAnimatorChina : HollowElvatorSpriteAnimator
    {
    }
}
