/*
 * Builds a waterfall from a fixed pool of segment objects laid end to end along fallDirection,
 * plus one splash object. Each frame a ray along fallDirection finds the first obstacle. Just
 * enough segments are switched on to reach it, with the last one scaled to the remaining length,
 * and the splash and the sound's end waypoint are moved to the hit point. When the player is more
 * than 20 units from the sound object, everything is hidden once and the per-frame work is
 * skipped. Start must create the segments, splash and waypoints before Update uses them.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider2D))]
public class WaterfallSource : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    private Vector2 fallDirection = Vector2.down;
    [SerializeField]
    private Vector2 segmentAnchor = Vector2.down;
    [SerializeField]
    private int maxSegmentsAmount = 10;

    [Header("Prefabs")]
    [SerializeField]
    private GameObject segmentPrefab;
    [SerializeField]
    private GameObject splashPrefab;

    [Header("Raycasting")]
    [SerializeField]
    private LayerMask collisionLayer;
    [SerializeField]
    private float raycastOffset;

    [Header("States")]
    [SerializeField]
    private bool ignoreRalphDistance;

    private float obstacleDistance;
    private List<Segment> _segments;
    private SoundFollow soundFollow;
    private Transform ralphRef;
    /// <summary>
    /// Makes sure that culling deactivates segments once, not on every far frame.
    /// </summary>
    private bool segmentsCulled;
    [HideInInspector]
    public GameObject splashGO;
    private Vector3 previousPosition;
    /// <summary>
    /// Created on first access, so InstantiateAllSegments can add to it from Start.
    /// </summary>
    public List<Segment> Segments
    {
        get
        {
            if (_segments == null)
            {
                _segments = new List<Segment>();
            }

            return _segments;
        }
        private set { _segments = value; }
    }
    private RaycastHit2D[] splashPositionAndRotationHits;
    private RaycastHit2D obstacleCollisionPositionHit;

    public Vector2 RayStart
    {
        get
        {
            // Starts past the anchor by raycastOffset plus 1/100 of a step: position (0,0), anchor
            // (0,-1), fallDirection (0,-1) and offset 0.5 give (0,-1.51).
            return (Vector2)transform.position + segmentAnchor + (fallDirection * raycastOffset) + (fallDirection / 100);
        }
    }

    public Vector2 RayEnd
    {
        get
        {
            // The offsets cancel, so the end is always position + anchor + fallDirection *
            // maxSegmentsAmount: (0,-11) in the example with 10 segments.
            return RayStart + (fallDirection * maxSegmentsAmount) - (fallDirection * raycastOffset) - (fallDirection / 100);
        }
    }
    /// <summary>
    /// In the same example, the length is 11 - 1.51 = 9.49.
    /// </summary>
    public float RayLength
    {
        get
        {
            return Vector2.Distance(RayStart, RayEnd);
        }
    }

    private void Start()
    {
        if (!ignoreRalphDistance)
        {
            ralphRef = GameObject.FindGameObjectWithTag("Player").transform;
        }

        // Expects a SoundFollow on the first child; waypoint 0 stays at the ray start and waypoint
        // 1 is moved to the splash each frame.
        soundFollow = transform.GetChild(0).GetComponent<SoundFollow>();
        soundFollow.waypoints = new Vector2[2];
        soundFollow.waypoints[0] = RayStart;
        soundFollow.waypoints[1] = RayStart + (fallDirection * maxSegmentsAmount);

        splashPositionAndRotationHits = new RaycastHit2D[2];

        InstantiateAllSegments();
        InstantiateSplashGO();
    }

    private void Update()
    {
        if (!ignoreRalphDistance)
        {
            float sqrDistanceToRalph = (((Vector2)soundFollow.transform.position - (Vector2)ralphRef.position).sqrMagnitude);
            // Squared distances are compared, so the limit of 20 units becomes 400.
            if(sqrDistanceToRalph > 20f * 20f)
            {
                if(!segmentsCulled)
                {
                    // With an amount of 0, every segment is deactivated and reset to unit scale.
                    ActivateAndScaleSegmentAmount(0, 0);
                    splashGO.SetActive(false);
                    segmentsCulled = true;
                }
                return;
            }
        }

        segmentsCulled = false;
        // Re-enabled here; GetObstacleCollisionPosition, called next, can hide it again when a
        // pipe is hit.
        splashGO.SetActive(true);

        obstacleDistance = GetDistanceToObstacle();

        // Example with a unit fallDirection: a distance of 3.4 needs 4 segments, and the last is
        // scaled to 3.4 - 3 = 0.4; a distance of 0 gives 0 segments.
        int totalSegments = Mathf.CeilToInt(obstacleDistance / fallDirection.magnitude);
        float lastSegmentScale = obstacleDistance - ((totalSegments > 0 ? totalSegments - 1 : 0) * fallDirection.magnitude);

        ActivateAndScaleSegmentAmount(totalSegments, lastSegmentScale);
        // Measured from the anchor, the same origin GetDistanceToObstacle uses, so this lands on
        // the hit point or on RayEnd.
        SetSplashPositionAndRotation((Vector2)transform.position + segmentAnchor + (obstacleDistance * fallDirection));
    }

    public void InstantiateAllSegments() 
    {
		// One multiplier is shared by all segments of this source, so they animate in step with
		// each other but not with other sources.
		float speedMult = Random.Range(0.95f, 1.05f);
        for (int i = 0; i < maxSegmentsAmount; i++)
        {
			// Segment i sits i steps along fallDirection from the anchor and is parented to the
			// source.
			GameObject segment = Instantiate(segmentPrefab, transform.position + (Vector3)segmentAnchor + ((Vector3)fallDirection * i), Quaternion.identity, transform);
			segment.GetComponent<Animator>().speed = speedMult;

			Segment newSegment = new Segment(segment);
            newSegment.SetDirection(fallDirection);
            Segments.Add(newSegment);
        }
    }

    /// <summary>
    /// Activates the first segmentAmount segments. The last active one gets y scale endSegmentScale
    /// and its z moved to 1, and every other segment returns to unit scale.
    /// </summary>
    public void ActivateAndScaleSegmentAmount(int segmentAmount, float endSegmentScale)
    {
        if (segmentAmount > maxSegmentsAmount)
        {
            segmentAmount = maxSegmentsAmount;
        }

        for (int i = 0; i < Segments.Count; i++)
        {
            Segments[i].SetActive(i < segmentAmount);
            if (i == segmentAmount - 1)
            {
                Segments[i].Scale(new Vector3(1, endSegmentScale, 1));
                Segments[i].GO.transform.position= new Vector3(Segments[i].GO.transform.position.x, Segments[i].GO.transform.position.y, 1);
			}
			else
            {
                Segments[i].Scale(Vector3.one);
            }
        }
    }

    /// <summary>
    /// With no hit, the end point is RayEnd, giving the full length of maxSegmentsAmount steps.
    /// </summary>
    public float GetDistanceToObstacle()
    {
        //obstacleCollisionPositionHit.distance is not the correct distance, because the ray starts in front of the WaterSource (so it doesnt touch whatever the raycast starts on)
        return Vector2.Distance(transform.position + (Vector3)segmentAnchor, GetObstacleCollisionPosition());
    }

    public void SetSplashPositionAndRotation(Vector3 position)
    {
        soundFollow.waypoints[1] = position;
        splashGO.transform.position = position;

        // Casts again into a two-slot buffer and uses only the nearest hit; with no hit, the
        // rotation is left as it was.
        if (Physics2D.RaycastNonAlloc(RayStart, fallDirection, splashPositionAndRotationHits, RayLength, collisionLayer) > 0)
        {
            // Surfaces tagged WaterPass leave the splash rotation unchanged.
            if (!splashPositionAndRotationHits[0].collider.CompareTag("WaterPass"))
            {
                // Normal angle from straight up: a flat floor gives 0, so the splash stays close
                // to upright.
                float angle = Mathf.Atan2(splashPositionAndRotationHits[0].normal.x, splashPositionAndRotationHits[0].normal.y) * Mathf.Rad2Deg;
                Quaternion splashRotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(fallDirection.y, fallDirection.x) * Mathf.PI / 180f - angle));
                splashGO.transform.rotation = splashRotation;
            }
        }
    }

    public void ScaleSegment(int segmentIndex, Vector3 scale)
    {
        Segments[segmentIndex].Scale(scale);
    }

    public void InstantiateSplashGO()
    {
        Quaternion splashRotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(fallDirection.y, fallDirection.x) * Mathf.PI / 180f));
        splashGO = Instantiate(splashPrefab, transform.position, splashRotation, transform);
		// A random playback speed and mirroring make neighbouring splashes look different.
		splashGO.GetComponent<Animator>().speed = Random.Range(0.9f, 1.2f);
		splashGO.GetComponent<SpriteRenderer>().flipX = Random.value > 0.5f;
    }

    /// <summary>
    /// Besides returning the hit point or RayEnd, this has a side effect: it hides the splash when
    /// the first hit is tagged WaterPipe and shows it otherwise.
    /// </summary>
    public Vector3 GetObstacleCollisionPosition()
    {
        obstacleCollisionPositionHit = Physics2D.Raycast(RayStart, fallDirection, RayLength, collisionLayer);

        if (obstacleCollisionPositionHit && obstacleCollisionPositionHit.transform.CompareTag("WaterPipe"))
        {
            splashGO.SetActive(false);
        }
        else
        {
            splashGO.SetActive(true);
        }

        return obstacleCollisionPositionHit ? obstacleCollisionPositionHit.point : RayEnd;
    }

    private void OnDrawGizmos()
    {
		Gizmos.color = Color.green;
        for (int i = 0; i < maxSegmentsAmount; i++)
        {
            // Draws one unit cube at the middle of each segment's slot, plus the ray in blue.
            Gizmos.DrawWireCube((Vector2)transform.position + segmentAnchor + ((i + 0.5f) * fallDirection), Vector2.one);
        }
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(RayStart, RayEnd);
    }

	
	/// <summary>
	/// Wraps one segment object and caches its renderer and collider.
	/// </summary>
	public class Segment
	{
		public readonly SpriteRenderer spriteRenderer;
		public readonly Collider2D collider;
		public readonly GameObject GO;

		public Segment(GameObject GO)
		{

			this.GO = GO;

			// With a null object the component fields stay null.
			if (GO != null)
			{
				spriteRenderer = this.GO.GetComponent<SpriteRenderer>();
				collider = this.GO.GetComponent<Collider2D>();
			}
		}
		public void SetActive(bool state)
		{
			GO.SetActive(state);
		}

		public void Scale(Vector3 scale)
		{
			GO.transform.localScale = scale;
		}

		public void SetDirection(Vector2 direction)
		{
			// Signed angle from straight down: (1,-1) gives +45 and (-1,0) gives -90.
			float angle = Vector2.Angle(Vector2.down, direction);
			angle = direction.x > 0 ? angle : -angle;
			GO.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
		}
	}
}
