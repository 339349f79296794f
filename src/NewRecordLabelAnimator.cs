/*
 * Animates a GUIText font size linearly from startFontSize to endFontSize over animationDuration
 * seconds, scaled by TextureQualityController.ANDROID_HD_SCALE, and runs an optional callback when
 * it finishes.
 */
using UnityEngine;

public class NewRecordLabelAnimator : MonoBehaviour {
    public float startFontSize;
    public float endFontSize;
    public float animationDuration;
    public GUIText targetTextLabel;

    private float animationTimeLeft;
    private AnimatorDidFinishAnimation callback;

    public delegate void AnimatorDidFinishAnimation();


    /// <summary>
    /// When idle, the end size is written again each frame.
    /// </summary>
    void Update() {
        if (animationTimeLeft > 0) {
            animationTimeLeft -= Time.deltaTime;
            if (animationTimeLeft < 0) {
                animationTimeLeft = 0;
            }

            float tLeft = animationTimeLeft / animationDuration;
            // With start 60, end 40 and duration 1, a time left of 0.25 gives 40 + 20 × 0.25 = 45
            // before scaling.
            float newFontSize = endFontSize + (startFontSize - endFontSize) * (tLeft);
            newFontSize = newFontSize * TextureQualityController.ANDROID_HD_SCALE;
            targetTextLabel.fontSize = (int)newFontSize;


            // This runs on the frame time reaches 0; the next frame takes the idle branch, so the
            // callback fires once per run.
            if (animationTimeLeft == 0 && callback != null) {
                callback();
            }
        } else {
            targetTextLabel.fontSize = (int)(endFontSize * TextureQualityController.ANDROID_HD_SCALE);
        }
    }

    public void StartAnimator() {
        animationTimeLeft = animationDuration;
    }

    public void StartAnimatorWithCallback(AnimatorDidFinishAnimation call) {
        // The callback stays set, so a later plain StartAnimator also calls it; StopAnimator ends
        // the run without calling it.
        callback = call;
        this.StartAnimator();
    }

    public void StopAnimator() {
        animationTimeLeft = 0;
    }
}
