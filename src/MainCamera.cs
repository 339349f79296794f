/*
 * Shakes the camera by moving it randomly downward from the position recorded in Awake while
 * shakeDuration is above zero. SetShakeDuration starts a shake; Update lowers y by up to
 * shakeDelta and snaps back to the recorded position once the duration runs out.
 */
using System;
using UnityEngine;

public class MainCamera : MonoBehaviour 
{
    Vector3 initialPosition;
    Transform tr;

    public float shakeDuration;
    public float shakeDelta = 0.1f;
    public float shakeInterval;
    public float shakeWaitTime;


	void Awake () 
    {
        Application.targetFrameRate = 60;
        tr = transform;
        // Every shake offset and the final reset use this position, so moving the camera elsewhere
        // later is undone at the end of a shake.
        initialPosition = tr.position;
	}

    public void SetShakeDuration(float duration) 
    {
        shakeDuration = duration;
    }
	
	void Update () 
    {
	    // While a shake is running and shakeInterval is positive, the offset only changes once per
	    // interval, while the remaining duration counts down every frame.
	    if (shakeDuration > 0)
        {
            if (shakeInterval >0) 
            {
                shakeWaitTime -= Time.deltaTime;
                if (shakeWaitTime > 0)
                {
                    shakeDuration -= Time.deltaTime;
                    if (shakeDuration > 0) return;
                }
                // The wait has run out (or the duration ended during it), so the interval restarts
                // and the frame goes on to pick a new offset.
                shakeWaitTime = shakeInterval;
            }

            shakeDuration -= Time.deltaTime;

            if (shakeDuration < 0)
            {
                shakeDuration = 0;
                tr.position = initialPosition;
                shakeWaitTime = 0;
                return;
            }

            // Only y changes and only downward: with shakeDelta 0.1 and initial y 0, y falls in
            // [-0.1, 0].
            Vector3 shakePos = new Vector3(
                initialPosition.x,
                initialPosition.y - UnityEngine.Random.value * shakeDelta,
                initialPosition.z);

            tr.position = shakePos;
        }
	}
}
