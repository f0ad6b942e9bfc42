/*
 * Fires lightning bolts from this object's position.
 */
using UnityEngine;

/// <summary>
/// Guarantees a LineRenderer, which Start looks up.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class Lightning : MonoBehaviour
{
	private float size;
	[SerializeField] private float lightningSpeed;
    [SerializeField] private GameObject lightningBolt;
	private LineRenderer line;
    void Start()
    {
		line = GetComponent<LineRenderer>();

	}

    // Update is called once per frame
    void Update()
    {

    }

	/// <summary>
	/// The bolt copy starts at this object with no rotation.
	/// </summary>
	public void Fire(Vector2 direction)
	{
		var instance = Instantiate(lightningBolt, transform.position, Quaternion.identity);
		// Normalizing makes the impulse size lightningSpeed whatever the input length: (3,4)
		// becomes (0.6,0.8). The launch speed is lightningSpeed divided by the bolt's mass.
		instance.GetComponent<Rigidbody2D>().AddForce(direction.normalized * lightningSpeed,ForceMode2D.Impulse);
	}

	private void DrawLightning(Vector2 from, Vector2 to)
	{
		Vector3[] positions = new Vector3[8];
		line.positionCount = 8;
		positions[0] = from;
		var difference = to - from;
		float distance = difference.magnitude;
		var direction = (Vector3)difference.normalized;
		var crossDirection = Vector3.Cross(from - to, Vector3.forward);
		crossDirection.Normalize();

		for (int i = 1; i < line.positionCount - 1; ++i)
		{
			positions[i] = transform.position + direction * ((float)i/line.positionCount) * distance + crossDirection * Mathf.Sin(((float)i/line.positionCount)*50) * 0.2f;
		}
		positions[line.positionCount - 1] = to;
		line.SetPositions(positions);
	}
	private void OnTriggerEnter2D(Collider2D other) {
		other.transform.CompareTag("Lethal");
	}
}
