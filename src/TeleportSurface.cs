/*
 * Builds a surface's visuals from prefab pieces matched to its collider. For an enabled
 * BoxCollider2D, it lays one-unit end and middle pieces along the scaled width. For an enabled
 * CircleCollider2D, it places one circle piece scaled by the radius. Start picks the type from the
 * colliders and caches the size, then spawns the pieces once.
 */
using UnityEngine;

public class TeleportSurface : MonoBehaviour
{
    enum SurfaceType
    {
        box,
        circle
    }
    /// <summary>
    /// Box is the enum default, so if neither an enabled box nor an enabled circle collider is
    /// found, Start takes the box path.
    /// </summary>
    private SurfaceType surfaceType;
    BoxCollider2D box;
    CircleCollider2D circle;
    Vector2 size;

    [Header("SpritePieces")]
    [SerializeField] GameObject RightPiece;
    [SerializeField] GameObject LeftPiece;
    [SerializeField] GameObject MiddlePiece;
    [SerializeField] GameObject CirclePiece;

    void Start()
    {
        Collider2D[] colliders = GetComponents<Collider2D>();
        // If both kinds are enabled, whichever comes later in the array decides the type.
        foreach (Collider2D surfaceCollider in colliders)
        {
            if (surfaceCollider.enabled && surfaceCollider.GetType() == typeof(CircleCollider2D))
            {
                surfaceType = SurfaceType.circle;
                Debug.Log("IS a Circle!");
            }
            else if (surfaceCollider.enabled && surfaceCollider.GetType() == typeof(BoxCollider2D))
            {
                surfaceType = SurfaceType.box;
            }
        }
        

        if(surfaceType == SurfaceType.box)
        {
            // This fetches the first BoxCollider2D on the object, which may not be the enabled one
            // that set the type.
            box = GetComponent<BoxCollider2D>();
            // The width is in scaled units, e.g. a box 2 wide at x scale 3 gives 6.
            size = new Vector2(box.size.x * transform.localScale.x, box.size.y * transform.localScale.y);
        }
        else if (surfaceType == SurfaceType.circle)
        {
            circle = GetComponent<CircleCollider2D>();
        }
        
        SpawnMagnetSegments();
    }


    private void SpawnMagnetSegments()
    {
        if (surfaceType == SurfaceType.box)
        {
            // The pieces are children of this transform, so their world-unit offsets and their
            // widths are divided by its x scale, keeping each piece one unit wide.
            Vector3 pieceScale = new Vector3(1 / transform.localScale.x, 1, 1);
            // Width is compared exactly, so a width of exactly 1 gives one middle piece, while
            // widths below 2 other than 1 spawn nothing.
            if (size.x == 1)
            {
                GameObject.Instantiate(MiddlePiece, this.transform).transform.localScale = pieceScale;
                return;
            }
            else if (size.x >= 2)
            {
                GameObject left = GameObject.Instantiate(LeftPiece, this.transform);
                // The end pieces sit at ±(w−1)/2 world units, divided by the scale to give local
                // units; for w=4 at scale 2 that is ±1.5 world and ±0.75 local.
                left.transform.localPosition = new Vector2(-((size.x - 1) / 2) * pieceScale.x, 0);
                left.transform.localScale = pieceScale;

                GameObject right = GameObject.Instantiate(RightPiece, this.transform);
                right.transform.localPosition = new Vector2((size.x - 1) / 2 * pieceScale.x, 0);
                right.transform.localScale = pieceScale;

                if (size.x > 2)
                {
                    // This loop places w−2 middle pieces between the ends; for w=4, x=0 and 1 give
                    // −0.5 and 0.5, filling the gap between the ends at ±1.5.
                    for (int x = 0; x <= size.x - 3; x++)
                    {
                        GameObject middle = GameObject.Instantiate(MiddlePiece, this.transform);
                        middle.transform.localPosition = new Vector2((-((size.x - 1) / 2) + 1 + x) * pieceScale.x, 0);
                        middle.transform.localScale = pieceScale;
                    }
                }
            }
        }

        else if (surfaceType == SurfaceType.circle)
        {
            GameObject gfx = GameObject.Instantiate(CirclePiece, this.transform);
            // Bounds are centred at zero, so the piece sits on the parent's origin, scaled by the
            // radius; as a child it takes on the parent's scale as well.
            Vector2 circleSize = new Vector2(circle.radius, circle.radius);
            Bounds pieceBounds = new Bounds(Vector3.zero, circleSize);
            

            gfx.transform.localPosition = pieceBounds.center;
            // The Bounds size comes from a Vector2, so the local scale is (r, r, 0), e.g. radius
            // 0.5 gives (0.5, 0.5, 0).
            gfx.transform.localScale = pieceBounds.size;
        }
    }
}
