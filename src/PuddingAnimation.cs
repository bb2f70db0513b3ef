using UnityEngine;

/// <summary>
/// Wobbles the object's scale like a pudding while enabled: x and y swing in turn around the
/// scale it had when enabled, which is restored when disabled.
/// </summary>
public class PuddingAnimation : MonoBehaviour
{
    /// <summary> Largest stretch, as a part of the base scale. </summary>
    public float amount = 0.08f;
    /// <summary> Wobbles per second. </summary>
    public float frequency = 2f;

    private Vector3 baseScale;
    private float time;

    void OnEnable()
    {
        baseScale = transform.localScale;
        time = 0f;
    }

    void Update()
    {
        time += Time.deltaTime;

        float wave = Mathf.Sin(time * frequency * Mathf.PI * 2f) * amount;
        transform.localScale = new Vector3(baseScale.x * (1f + wave), baseScale.y * (1f - wave), baseScale.z);
    }

    void OnDisable()
    {
        transform.localScale = baseScale;
    }
}
