/*
 * Drives the player's spinner. A press whose ray hits a spinner grabs that body, and dragging
 * tweens its velocity toward the pointer's per-frame movement. Release, or 0.6 s of continuous
 * dragging, caps the speed and sets the body spinning. It also keeps the spinner near the camera,
 * lowers the shared health bar on hits and reports death to GameController. Collisions hit enemies
 * and shake the camera, or pulse the borders. While paused, Update does nothing.
 */
using DG.Tweening;
using UnityEngine;

public class Spinner : MonoBehaviour {

    /// <summary>
    /// Caps linear speed when a grab is released, in world units per second.
    /// </summary>
    public float _maxVelocity = 1f;

    private Rigidbody2D _targetRigidbody;
    /// <summary>
    /// True while a grab is active; drag and release handling run only then.
    /// </summary>
    private bool _hasHit = false;
    private Vector2 _lastPosition = Vector2.zero;
    private Vector2 _lastHitPoint = Vector2.zero;
    private GameObject _borders;
    private float _moveTimer = 0f;
    private bool _paused = false;

    public void OnPause(bool p) {
        _paused = p;
    }

    void Start() {
        // _targetRigidbody starts as this object's body and is replaced by whichever spinner body
        // a press hits.
        _borders = GameObject.Find("Main Camera/Borders");
        _targetRigidbody = GetComponent<Rigidbody2D>();
    }

    void Update() {
        if (!_paused) {
            // Beyond 30 units from the camera the spinner is pulled back to the camera's x and y,
            // 10 units past its depth, as on spawn.
            if (Vector3.Distance(Camera.main.transform.position, transform.position) > 30f) {
                transform.position = Camera.main.transform.position;
                transform.position += Vector3.forward * 10f;
            }
            if (Input.GetMouseButtonDown(0)) {
                // _lastPosition resets on every press and takes the pointer position only on a
                // hit; a miss leaves the current grab state unchanged.
                _lastPosition = Vector2.zero;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
                if (hit.collider != null && hit.collider.gameObject.GetComponent<Spinner>() != null) {
                    _lastPosition = Input.mousePosition;
                    _lastHitPoint = hit.point;
                    _targetRigidbody = hit.rigidbody;
                    _hasHit = true;
                    _moveTimer = 0f;
                }
            } else if (Input.GetMouseButton(0)) {            
                if (_hasHit) {
                    Vector2 vec = (Vector2) Input.mousePosition - _lastPosition;
                    // The target velocity is the pointer's screen-pixel movement since the last
                    // frame, eased in over 0.1 s. For example, moving 12 px right gives (12, 0).
                    // SetTarget lets OnLiftFinger stop these tweens through DOKill.
                    DOTween.To(() => _targetRigidbody.velocity, x => _targetRigidbody.velocity = x, vec, 0.1f).SetTarget(_targetRigidbody);
                    
                    _moveTimer += Time.deltaTime;
                    // A held drag releases itself after 0.6 s. The timer restarts with each drag.
                    if (_moveTimer > 0.6f) {
                        _moveTimer = 0;
                        OnLiftFinger();
                    }
    
                    _lastPosition = Input.mousePosition;
                }
            } else if (Input.GetMouseButtonUp(0) && _hasHit) {
                OnLiftFinger();
            }
        }
    }

    public void OnHit() {
        // Each hit removes 0.1 over 0.1 s, so ten hits empty a full bar; a hit still running is
        // completed first. The 0.01 threshold absorbs float error from repeated subtraction.
        GUIController.instance._hpSlider.DOKill(true);
        DOTween.To(() => GUIController.instance._hpSlider.size, x => GUIController.instance._hpSlider.size = x, GUIController.instance._hpSlider.size - 0.1f, 0.1f).SetTarget(GUIController.instance._hpSlider).OnComplete(() => {
            if (GUIController.instance._hpSlider.size > 0.4f) {
                GUIController.instance._hpHandle.DOColor(Color.green, 0.2f);
            } else {
                GUIController.instance._hpHandle.DOColor(Color.red, 0.2f);
                if (GUIController.instance._hpSlider.size < 0.01f) {
                    OnDied();
                }
            }
        });            
    }

    public void OnDied() {
        GameController.instance.OnPlayerDied();
    }

    public void SetColor(Color col) {
        GetComponent<SpriteRenderer>().color = col;
    }

    private void OnLiftFinger() {
        // The drag's velocity tweens are stopped and the speed is capped first. Spin is set to 720
        // now, and the tween reads that value on its first update, then eases it to 400 over 0.8 s.
        _targetRigidbody.DOKill();
        // With _maxVelocity 1, a velocity of (3, 4), magnitude 5, becomes (0.6, 0.8).
        if (_targetRigidbody.velocity.magnitude > _maxVelocity) {
            _targetRigidbody.velocity = _targetRigidbody.velocity.normalized * _maxVelocity;
        }
        DOTween.To(() => _targetRigidbody.angularVelocity, x => _targetRigidbody.angularVelocity = x, 400f, 0.8f);
        _targetRigidbody.angularVelocity = 720f;
        _hasHit = false;
    }

    void OnCollisionEnter2D(Collision2D col) {
        if (col.gameObject.GetComponent<Enemy>()) {
            col.gameObject.GetComponent<Enemy>().OnHit(-col.contacts[0].normal);
            // Each enemy contact also shakes the camera for 0.1 s at strength 0.1.
            Camera.main.transform.DOShakePosition(0.1f, 0.1f);
        }
        if (col.gameObject.CompareTag("Border")) {
            // A border contact scales the borders up to 1.01 over 0.1 s and then back to 1 over
            // 0.1 s.
            _borders.transform.DOScale(1.01f, 0.1f).OnComplete(() => {
                _borders.transform.DOScale(1f, 0.1f);
            });
        }
    }
}
