using UnityEngine;

/// <summary>
/// On the camera rig (the camera is its child). Eases towards target, taking about damping seconds
/// for the player and nonPlayerDamp for anything else (a waterfall splash while drowning). ZoomOut
/// adds its amount to the camera's starting orthographicSize (negative zooms in), ZoomIn goes back;
/// autoZoom widens the view further with the target's speed. Zoom runs on unscaled time, so it also
/// moves while the game is frozen.
/// </summary>
public class SmoothFollow2D : MonoBehaviour
{
    public Transform target;
    [SerializeField] private float damping = 0.15f;
    public float nonPlayerDamp = 0.5f;
    public bool FollowYOnly;
    public bool autoZoom = true;
    [SerializeField] private float zoomSpeed = 2f;
    [SerializeField] private float zoomPerSpeed = 0.1f;
    [SerializeField] private float maxAutoZoom = 3f;

    private Camera cam;
    private float startSize;
    private float zoomAmount;

    void Start()
    {
        cam = GetComponentInChildren<Camera>();
        startSize = cam.orthographicSize;
    }

    void LateUpdate()
    {
        float wantedSize = startSize + zoomAmount;
        if (target != null)
        {
            float damp = target.CompareTag("Player") ? damping : nonPlayerDamp;
            float x = FollowYOnly ? transform.position.x : target.position.x;
            Vector3 wanted = new Vector3(x, target.position.y, transform.position.z);
            transform.position = Vector3.Lerp(transform.position, wanted, Time.deltaTime / damp);

            Rigidbody2D body = target.GetComponent<Rigidbody2D>();
            if (autoZoom && body != null)
            {
                wantedSize += Mathf.Min(body.velocity.magnitude * zoomPerSpeed, maxAutoZoom);
            }
        }
        cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, wantedSize, Time.unscaledDeltaTime * zoomSpeed);
    }

    public void ZoomOut(float amount)
    {
        zoomAmount = amount;
    }

    public void ZoomIn()
    {
        zoomAmount = 0;
    }
}
