using UnityEngine;

public class TeleportSurface : MonoBehaviour
{
    enum SurfaceType
    {
        box,
        circle
    }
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
        // The last enabled circle or box collider decides the type; with none, the default box is
        // kept.
        Collider2D[] compArray = GetComponents<Collider2D>();
        foreach (Collider2D comp in compArray)
        {
            if (comp.enabled && comp.GetType() == typeof(CircleCollider2D))
            {
                surfaceType = SurfaceType.circle;
                Debug.Log("IS a Circle!");
            }
            else if (comp.enabled && comp.GetType() == typeof(BoxCollider2D))
            {
                surfaceType = SurfaceType.box;
            }
        }
        

        if(surfaceType == SurfaceType.box)
        {
            box = GetComponent<BoxCollider2D>();
            // Size in world units, so a scaled object still gets one piece per unit.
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
            // Exact float comparison; widths below 2 other than exactly 1 spawn no pieces.
            if (size.x == 1)
            {
                GameObject.Instantiate(MiddlePiece, this.transform);
                return;
            }
            else if (size.x >= 2)
            {
                GameObject left = GameObject.Instantiate(LeftPiece, this.transform);
                // End pieces sit (width - 1) / 2 from the centre, e.g. width 4 puts them at -1.5
                // and 1.5.
                left.transform.localPosition = new Vector2(-((size.x - 1) / 2), 0);

                GameObject right = GameObject.Instantiate(RightPiece, this.transform);
                right.transform.localPosition = new Vector2((size.x - 1) / 2, 0);

                if (size.x > 2)
                {
                    // Fills width - 2 middle pieces one unit apart, e.g. width 4 gives pieces at
                    // -0.5 and 0.5.
                    for (int x = 0; x <= size.x - 3; x++)
                    {
                        GameObject middle = GameObject.Instantiate(MiddlePiece, this.transform);
                        middle.transform.localPosition = new Vector2(-((size.x - 1) / 2) + 1 + x, 0);
                    }
                }
            }
        }

        else if (surfaceType == SurfaceType.circle)
        {
            GameObject gfx = GameObject.Instantiate(CirclePiece, this.transform);
            // Bounds are centred at zero, so the piece sits on the parent's origin, scaled by
            // radius times scale.
            Vector2 circleSize = new Vector2(circle.radius * transform.localScale.x, circle.radius * transform.localScale.y);
            Bounds boundCheck = new Bounds(Vector3.zero, circleSize);
            

            gfx.transform.localPosition = boundCheck.center;
            gfx.transform.localScale = boundCheck.size;
        }
    }
}
