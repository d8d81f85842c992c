using UnityEngine;

/// <summary>
/// Advances the particle system by unscaled frame time each frame, so the effect keeps moving while
/// Time.timeScale is zero.
/// </summary>
public class ParticaleAnimator : MonoBehaviour
{
    float lastTime = 0;
    ParticleSystem particle;
    // Use this for initialization
    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }
	// Use this for initialization
	void Start ()
    {
        lastTime = Time.realtimeSinceStartup;
	}

    // Update is called once per frame
    void Update()
    {
        if (gameObject.activeSelf)
        {
            // The field holds the latest frame delta, not a timestamp, so the value set in Start
            // is overwritten on the first active frame.
            lastTime = Time.unscaledDeltaTime;
            // Simulate with restart false advances from the current state rather than replaying
            // from the start.
            particle.Simulate(lastTime, true, false);
        }
        else
        {
            lastTime = 0;
        }
    }
}
