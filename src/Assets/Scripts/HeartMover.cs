/*
 * Moves its object at a constant velocity and fades its sprite's alpha from 1 to 0 over Lifetime
 * seconds, then destroys the object.
 */
using UnityEngine;

public class HeartMover : MonoBehaviour
{
    public Vector3 MovementSpeed;
    public float Lifetime;

    public float _startTime;

    private SpriteRenderer _spriteRenderer;

    void Start() {
        _startTime = Time.time;
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update() {
        // Normalised age of the object; e.g. with Lifetime 2 and 1 second elapsed, t is 0.5 and
        // alpha is 0.5.
        float t = (Time.time - _startTime) / Lifetime;
        
        if (t > 1.0f) {
            Destroy(gameObject);
            return;
        }
        _spriteRenderer.color = new Color(
            _spriteRenderer.color.r, 
            _spriteRenderer.color.g, 
            _spriteRenderer.color.b,
            Mathf.Clamp01(1.0f - t)
        );
        transform.position += MovementSpeed * Time.deltaTime;
    }
}
