/*
 * Jitters the object's local position by random offsets inside a circle of radius ShakeFactor for
 * ShakeTime seconds, then restores the position saved at launch. The component stays disabled, so
 * Update does not run, until LaunchShake enables it.
 */
using UnityEngine;

public class Shaker : MonoBehaviour {
    public float ShakeTime = 0.5f;
    public float ShakeFactor = 1f;

    private Vector3 originalPos = Vector3.zero;
    
    private Transform localTransform;
    private float timer;

    private void Awake() {
        localTransform = transform;
        this.enabled = false;
    }

    public void LaunchShake() {
        originalPos = localTransform.localPosition;
        timer = 0;
        this.enabled = true;
    }

    public void StopShake() {
        localTransform.localPosition = originalPos;
        this.enabled = false;
    }

    private void Update() {
        // While time is paused, neither the jitter nor the timer advances.
        if ( Time.timeScale > 0 ) {
            timer += Time.deltaTime;
            Vector3 offset = Random.insideUnitCircle * ShakeFactor;
            localTransform.localPosition = originalPos + offset;

            if ( timer >= ShakeTime ) {
                StopShake();
            }
        }
    }

}
