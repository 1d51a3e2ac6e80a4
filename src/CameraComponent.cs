using UnityEngine;

/// <summary>
/// Shakes the camera around its rest position. The shake dies away within ShakeDuration.
/// </summary>
public class CameraComponent : MonoBehaviour
{
    private const float ShakeDuration = 0.5f;

    private Vector3 restPosition;
    private float amplitude;
    private float amplitudeDecay;

    private void Start()
    {
        this.restPosition = this.transform.localPosition;
    }

    /// <summary>
    /// Throws the camera off its rest position by up to amplitude on each frame of the shake.
    /// </summary>
    public void Shake(float amplitude)
    {
        this.amplitude = amplitude;
        this.amplitudeDecay = amplitude / ShakeDuration;
    }

    private void Update()
    {
        this.amplitude = Mathf.Max(this.amplitude - this.amplitudeDecay * Time.deltaTime, 0);
        this.transform.localPosition = this.restPosition + Random.insideUnitSphere * this.amplitude;
    }
}
