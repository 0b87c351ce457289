/*
 * Shows its sprite and launches a heart when the hug event fires, then hides the sprite and raises
 * the hug-finished event once Duration seconds have passed. The _showing flag makes the finished
 * event fire once per hug.
 */
using UnityEngine;

public class ShowForDuration : MonoBehaviour
{
    public float Duration;
    public GameObject HeartPrefab;
    public Transform Canvas;

    private float _startTime;
    private SpriteRenderer _spriteRenderer;
    private bool _showing;

    // Start is called before the first frame update
    void Start()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        EventManager.OnHugged += Show;
    }

    // Update is called once per frame
    void Update()
    {
        if ((Time.time - _startTime) > Duration && _showing) {
            _spriteRenderer.color = new Color(
                _spriteRenderer.color.r, 
                _spriteRenderer.color.g, 
                _spriteRenderer.color.b,
                0
            );
            EventManager.TriggerHugFinished();
            _showing = false;
        }
    }

    private void Show() {
        _showing = true;
        _startTime = Time.time;
        _spriteRenderer.color = new Color(
            _spriteRenderer.color.r, 
            _spriteRenderer.color.g, 
            _spriteRenderer.color.b,
            1
        );
        HeartMover movingHeart = Instantiate(
            HeartPrefab,
            Canvas
        ).GetComponent<HeartMover>();
        // The heart fades over the same Duration, so it disappears at about the time the sprite is
        // hidden.
        movingHeart.Lifetime = Duration;
    }
}
