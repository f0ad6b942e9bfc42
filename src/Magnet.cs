/*
 * Turns a box- or circle-shaped collider into a switchable pull zone. While activated, each frame
 * it finds up to five colliders on playerLayer inside the zone and calls Pull on their Gravity
 * components: along the magnet's up axis for a box, or toward the centre for a circle. Start sizes
 * the zone from the collider, scale and length, then lays out the background sprite, particle
 * shapes, emission, colours, sound waypoints and the visible magnet pieces. Activate toggles the
 * state, swapping every MagnetSprite child and starting or stopping effects, while Update fades
 * the background and culls particles; Start must run first because it fills sprites, particles and
 * the renderer references.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class Magnet : MonoBehaviour
{
    private BoxCollider2D box;
    private CircleCollider2D circle;
    /// <summary>
    /// size is the collider size times localScale for a box, or the full diameter of collider
    /// radius plus length for a circle.
    /// </summary>
    private Vector2 size, direction;
    [SerializeField] public Color effectColor = Color.white;
    [SerializeField] private float arrowNumberMultiplier = 1;
    private Renderer particleSystemRenderer;
    [SerializeField] private LayerMask playerLayer;
    [SerializeField] private float length;
    /// <summary>
    /// Fixed buffers for the non-allocating overlap queries, so at most five colliders are handled
    /// per frame; slot i of checkMultipleGravity is filled from slot i of checkMultipleCollider.
    /// </summary>
    private Collider2D[] checkMultipleCollider = new Collider2D[5];
    private Gravity[] checkMultipleGravity = new Gravity[5];

    private enum MagnetType
    {
        box, circle
    }
    /// <summary>
    /// Serialized starting state; Start applies it with no click sound and an instant background
    /// fade.
    /// </summary>
    [SerializeField] public bool activated = false;

    /// <summary>
    /// fadeSpeed is background alpha gained or lost per second; maxFade is the alpha reached when
    /// fully on.
    /// </summary>
    [SerializeField] private float fadeSpeed, maxFade;
    [SerializeField] private bool overwriteForce;
    [SerializeField] private float overwriteForceValue;
    [Header("ParticleRefs")]
    [SerializeField] ParticleSystem upwardsEffect;
    [SerializeField] ParticleSystem lightning;
    [Header("SoundEffectsRefs")]
    [SerializeField] private AudioSource audioOn, audioOff;
    private SpatialSoundManager spatialSoundManagerStatic;
    [Header("MagnetPieces")]
    [SerializeField] private GameObject RightPiece;
    [SerializeField] private GameObject LeftPiece, MiddlePiece, CirclePiece;
    [Header("States")]
    [SerializeField] bool ignoreRalphDistance;
    private Transform ralphRef;
    //Fade out variables
    private Color arrowColor;
    private SoundFollow soundFollow;

    /// <summary>
    /// Set on the first frame a Gravity is found in the zone and cleared when the zone is empty or
    /// the magnet is off, so the velocity cut in Update happens once per entry.
    /// </summary>
    private bool ralphHit;

    private MagnetType magnetType;

    /// <summary>
    /// For a box this is the local pull area; for a circle Start replaces it with a small core box
    /// around the centre used to cull particles.
    /// </summary>
    private Bounds particleBounds;
    //ParticleVariables
    private Transform backgroundEffectObject;
    private ParticleSystem.Particle[] particles;

    private Vector2 startOffset;
    private RaycastHit2D playerUnderBoxCast;

    private void Start()
    {
        // Half a unit below the pivot along the rotated down axis, which is where the pull area
        // begins at the magnet's face.
        startOffset = transform.rotation * new Vector2(0, -0.5f);
        //fadeOut
        arrowColor = effectColor;
        particleSystemRenderer = upwardsEffect.GetComponent<Renderer>();

        // Rounded so the exact comparisons with 0, 90, 180 and 270 below can match, and reused as
        // the overlap box angle.
        angle = Mathf.Round(transform.rotation.eulerAngles.z);

        Collider2D[] colliders = GetComponents<Collider2D>();
        // The last enabled collider in GetComponents order decides the type; with none enabled it
        // stays box, the enum's default first member.
        foreach(Collider2D col in colliders)
        {
            if (col.enabled && col.GetType() == typeof(CircleCollider2D))
            {
                magnetType = MagnetType.circle;
            } 
            else if (col.enabled && col.GetType() == typeof(BoxCollider2D))
            {
                magnetType = MagnetType.box;
            }
        }

        // Sized to maxParticles so GetParticles in Update can return every live particle.
        particles = new ParticleSystem.Particle[upwardsEffect.main.maxParticles];
        if (magnetType == MagnetType.box)
        {

            box = GetComponent<BoxCollider2D>();
            size = new Vector2(box.size.x * transform.localScale.x, box.size.y * transform.localScale.y);
            // Example: length 4 gives centre y -2.5 and height 4, so the area runs from -0.5 (the
            // face edge) to -4.5 in local space, size.x wide.
            particleBounds = new Bounds(new Vector3(0, -(length / 2f + 0.5f), 0), new Vector3(size.x, length, 1));
            //particle stuff
            backgroundEffectObject = transform.GetChild(0);
            backgroundEffectSpriteRenderer = backgroundEffectObject.GetComponent<SpriteRenderer>();
            magnetAreaTrueBounds = GetTrueBounds();

            //sounds
            soundFollow = transform.Find("Sounds").GetComponent<SoundFollow>();
            soundFollow.waypoints = new Vector2[2];
            // Waypoints sit at the centres of the two end pieces; size.x 5 puts them at local x -2
            // and 2.
            soundFollow.waypoints[0] = transform.TransformPoint(new Vector2(-((size.x - 1) / 2), 0));
            soundFollow.waypoints[1] = transform.TransformPoint(new Vector2((size.x - 1) / 2, 0));
            if (GetComponentInChildren<MovePlatform>() != null)
            {
                soundFollow.movingPlatform = true;
                soundFollow.sizeX = size.x;
            }
            //
            //background effect setup
            //
            backgroundEffectObject.localPosition = new Vector3(particleBounds.center.x, particleBounds.center.y - 0.06f, backgroundEffectObject.position.z);
            backgroundEffectSpriteRenderer.size = new Vector2(particleBounds.size.x + 0.2f, particleBounds.size.y + 0.12f);
            //
            //particle shape setup
            //
            ParticleSystem.ShapeModule particleShape = upwardsEffect.shape;
            particleShape.scale = new Vector3(particleBounds.size.x, particleBounds.size.y, 0);
            particleShape = lightning.shape;
            particleShape.scale = new Vector3(size.x, particleShape.scale.y, particleShape.scale.z);
            ParticleSystem.EmissionModule emission = upwardsEffect.emission;
            // One arrow per second per 16 square units, times the multiplier; a 4 by 8 area with
            // multiplier 1 emits 32/16 = 2 per second.
            emission.rateOverTime = arrowNumberMultiplier * ((particleBounds.size.x * particleBounds.size.y) / (4 * 4));
            //
            //particle colors
            //
            if (effectColor == Color.white)
            {
                float effR = 0.5f, effG = 0.5f, effB = 0.5f, arrowR = 0, arrowG = 0, arrowB = 0;


                if (angle == 0)
                {
                    effB = arrowB = 1f;
                }
                else if (angle == 90)
                {
                    effG = arrowG = 1f;
                }
                else if (angle == 180)
                {
                    effB = arrowB = 1f;
                    effG = arrowG = 1f;
                }
                else if (angle == 270)
                {
                    effG = arrowG = 1f;
                    effR = arrowR = 1f;
                }
                arrowColor = new Color(arrowR, arrowG, arrowB);
                effectColor = new Color(effR, effG, effB, backgroundEffectSpriteRenderer.color.a);
            }
        }
        else if (magnetType == MagnetType.circle)
        {
            circle = GetComponent<CircleCollider2D>();
            // Example: radius 0.5, length 2 and scale 1 give a 5 by 5 area.
            size = new Vector2((circle.radius + length) * 2 * transform.localScale.x, (circle.radius + length) * 2 * transform.localScale.y);
            backgroundEffectObject = transform.GetChild(1);
            backgroundEffectSpriteRenderer = backgroundEffectObject.GetComponent<SpriteRenderer>();


            // In the circle layout child 0's sprite is hidden and child 1 serves as the
            // background.
            transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;

            particleBounds = new Bounds(Vector3.zero, size);
            backgroundEffectObject.localPosition = new Vector3(particleBounds.center.x, particleBounds.center.y, backgroundEffectObject.localPosition.z);
            backgroundEffectObject.localScale = particleBounds.size;

            //
            //particleshape change
            //
            Vector2 radius = new Vector2(circle.radius * transform.localScale.x, circle.radius * transform.localScale.y);
            // particleBounds now becomes the inner core box, 0.8 times the scaled radius per side;
            // radius 0.5 gives a 0.4 by 0.4 box, and Update kills arrows that reach it.
            particleBounds = new Bounds(Vector3.zero, radius * 0.8f);
            ParticleSystem.ShapeModule particleShape = lightning.shape;
            particleShape.shapeType = ParticleSystemShapeType.Circle;
            particleShape.position = Vector3.zero;
            particleShape.scale = Vector3.one;
            // Lightning rings the collider edge while arrows spawn on the outer edge at radius
            // plus length.
            particleShape.radius = circle.radius;
            particleShape = upwardsEffect.shape;
            particleShape.radius = circle.radius + length;
        }
        spatialSoundManagerStatic = transform.Find("Sounds").Find("Static").GetComponent<SpatialSoundManager>();
        //
        //background effect color
        backgroundEffectSpriteRenderer.color = new Color(effectColor.r, effectColor.g, effectColor.b, backgroundEffectSpriteRenderer.color.a);

        var main = upwardsEffect.main;
        main.startColor = new Color(arrowColor.r, arrowColor.g, arrowColor.b, main.startColor.color.a);
        //
        SpawnMagnetSegments();

        if (!upwardsEffect.isPlaying)
            upwardsEffect.Play();



        sprites = GetComponentsInChildren<MagnetSprite>();
        // Initial state is applied muted and with the background snapped, so no click plays at
        // scene start.
        ChangeMagnets(activated);
        StartEffects(true);
        FadeBackground(true);
    }

    public void Activate()
    {
        // Toggles only; the background fade follows gradually through Update.
        activated = !activated;

        ChangeMagnets(activated);

        StartEffects();
    }

    private void SpawnMagnetSegments()
    {
        if (magnetType == MagnetType.box)
        {
            // One piece per unit of width: size.x 1 spawns a single middle piece, and size.x 4
            // puts ends at -1.5 and 1.5 with two middles at -0.5 and 0.5.
            if (size.x == 1)
            {
                Instantiate(MiddlePiece, transform);
            }
            else if (size.x >= 2)
            {
                Instantiate(LeftPiece, transform).transform.localPosition = new Vector2(-((size.x - 1) / 2), 0);
                Instantiate(RightPiece, transform).transform.localPosition = new Vector2((size.x - 1) / 2, 0);

                if (size.x > 2)
                {
                    for (int i = 0; i <= size.x - 3; i++)
                    {
                        GameObject middlePiece = Instantiate(MiddlePiece, transform);
                        middlePiece.transform.localPosition = new Vector2(-((size.x - 1) / 2) + 1 + i, 0);
                    }
                }
            }
        }
        else if (magnetType == MagnetType.circle)
        {
            Vector2 radius = new Vector2(circle.radius * transform.localScale.x, circle.radius * transform.localScale.y);
            // The circle piece sits at the centre, scaled to half the scaled radius per axis.
            Bounds pieceBounds = new Bounds(Vector3.zero, radius);

            GameObject middlePiece = Instantiate(CirclePiece, transform);
            middlePiece.transform.localPosition = pieceBounds.center;
            middlePiece.transform.localScale = pieceBounds.size / 2;
        }
    }
    
    private void StartEffects()
    {
        StartEffects(false);
    }
    /// <summary>
    /// mute only suppresses the on/off clicks; the static hum still fades to its start volume or to
    /// zero over 0.2 seconds.
    /// </summary>
    private void StartEffects(bool mute)
    {
        if (activated)
        {
            if (upwardsEffect != null)
            {
                particleSystemRenderer.enabled = true;
            }
            // Each click gets a random pitch between 0.8 and 1.2.
            lightning.Play();
            if (!mute)
            {
                audioOn.pitch = Random.Range(0.8f, 1.2f);
                audioOn.Play();
            }
            spatialSoundManagerStatic.FadeToVolume(spatialSoundManagerStatic.startVolume,0.2f,false);
        }
        else
        {
            if (upwardsEffect != null)
            {
                particleSystemRenderer.enabled = false;
            }
            lightning.Stop();
            if (!mute)
            {
                audioOff.pitch = Random.Range(0.8f, 1.2f);
                audioOff.Play();
            }
            spatialSoundManagerStatic.FadeToVolume(0, 0.2f,false);
            
        }
    }
    
    private MagnetSprite[] sprites;

    /// <summary>
    /// Relies on sprites having been collected in Start.
    /// </summary>
    private void ChangeMagnets(bool isOn)
    {
        foreach (MagnetSprite sprite in sprites)
        {
            sprite.ChangeSprite(isOn);
        }
    }

    private void FadeBackground()
    {
        FadeBackground(false);
    }

    private SpriteRenderer backgroundEffectSpriteRenderer;
    private Bounds magnetAreaTrueBounds;

    private float angle;
    /// <summary>
    /// Moves alpha by fadeSpeed times deltaTime toward maxFade or 0 and clamps it there; at
    /// fadeSpeed 2 and 60 fps that is about 0.033 per frame, while instant snaps straight to the
    /// end value.
    /// </summary>
    private void FadeBackground(bool instant)
    {
        float a = backgroundEffectSpriteRenderer.color.a;
        a += !activated ? -fadeSpeed * Time.deltaTime : fadeSpeed * Time.deltaTime;
        a = Mathf.Clamp(a, 0, maxFade);
        if (instant)
        {
            a = !activated ? 0 : maxFade;
        }
        Color c = backgroundEffectSpriteRenderer.color;
        c.a = a;
        backgroundEffectSpriteRenderer.color = c;
    }

    // Update is called once per frame
    void Update()
    {
        FadeBackground();

        // When off, nothing is pulled and particles are not culled, but ralphHit is reset so the
        // next entry gets its velocity cut.
        if(activated == false)
        {
            if (ralphHit)
            {
                ralphHit = false;
            }
            return;
        }

        int checkCounter = CheckIfMultipleUnder();

        if (checkCounter > 0)
        {
            for (int i = 0; i < checkCounter; i++)
            {
                Gravity pl = checkMultipleGravity[i];
                // A slot is null when the overlapping collider carries no Gravity component.
                if (pl != null)
                {
                    // Only the first Gravity handled on the entering frame gets the velocity cut.
                    if (!ralphHit)
                    {
                        ralphHit = true;
                        if (magnetType == MagnetType.box)
                        {
                            Vector2 stopVel = Vector2.zero;
                            Rigidbody2D rb = pl.transform.GetComponent<Rigidbody2D>();
                            // Each velocity component is multiplied by minus the up axis
                            // component, rounded to hundredths so rotation noise reads as zero; a
                            // positive result means motion against up. Example: up (0,1) and
                            // velocity y -3 give plVelY 3, stopVel (0,-3), and subtracting it
                            // zeroes the vertical speed. When both results are positive, the y
                            // case replaces the x case.
                            float plVelX = rb.velocity.x * -(Mathf.Round(transform.up.x * 100) / 100), plVelY = rb.velocity.y * -(Mathf.Round(transform.up.y * 100) / 100);
                            if (plVelX < 0)
                            {
                            }
                            else if (plVelX > 0)
                            {
                                stopVel = new Vector2(rb.velocity.x, 0);
                            }
                            if (plVelY < 0)
                            {
                            }
                            else if (plVelY > 0)
                            {
                                stopVel = new Vector2(0, rb.velocity.y);
                            }

                            rb.velocity -= stopVel;
                        }
                    }
                    // Force is set every frame before pulling, either the fixed override or the
                    // body's own normalForce.
                    if (overwriteForce)
                    {
                        pl.force = overwriteForceValue;
                    }
                    else
                    {
                        pl.force = pl.normalForce;
                    }
                    
                    if(magnetType == MagnetType.box)
                    {
                        pl.Pull(transform.up);
                    }
                    else if(magnetType == MagnetType.circle)
                    {
                        pl.Pull((transform.position - pl.transform.position).normalized);
                    }
                }
            }
        }
        else
        {
            if (ralphHit)
            {
                ralphHit = false;
            }
        }

        // From here both types test particle positions against particleBounds centred on zero, at
        // the size stored in Start.
        particleBounds.center = Vector2.zero;
        if (magnetType == MagnetType.box)
        {
            int numParticlesAlive = upwardsEffect.GetParticles(particles);

            // Change only the particles that are alive
            for (int i = 0; i < numParticlesAlive; i++)
            {
                // A negative remaining lifetime makes the particle system remove the particle on
                // its next update.
                if (!particleBounds.Contains(particles[i].position))
                {
                    particles[i].remainingLifetime = -1.0f;
                }
            }

            // Apply the particle changes to the particle system
            upwardsEffect.SetParticles(particles, numParticlesAlive);
        }
        else if(magnetType == MagnetType.circle)
        {
            int numParticlesAlive = upwardsEffect.GetParticles(particles);

            // Change only the particles that are alive
            for (int i = 0; i < numParticlesAlive; i++)
            {
                // The circle culls the opposite way: arrows are killed once they reach the inner
                // core.
                if (particleBounds.Contains(particles[i].position))
                {
                    particles[i].remainingLifetime = -1.0f;
                }
            }

            // Apply the particle changes to the particle system
            upwardsEffect.SetParticles(particles, numParticlesAlive);
        }
    }

    private int CheckIfMultipleUnder()
    {
        int howMany = 0;
        if (magnetType == MagnetType.box)
        {
            // Box centre: pivot plus startOffset plus half the length along the rotated down axis;
            // length 4 places it 2.5 units below the pivot.
            Vector2 offsetVector = transform.rotation * (new Vector2(0, -length / 2));
            // The box size comes from magnetAreaTrueBounds, which Start computes once, so its size
            // is (box.size.x - 0.2, length - 0.2) using the unscaled collider width.
            howMany = Physics2D.OverlapBoxNonAlloc((Vector2)transform.position + startOffset + offsetVector, magnetAreaTrueBounds.size, angle, checkMultipleCollider,playerLayer);
        }
        else if(magnetType == MagnetType.circle)
        {
            // Radius is length plus the unscaled collider radius.
            howMany = Physics2D.OverlapCircleNonAlloc(transform.position, length + circle.radius, checkMultipleCollider,playerLayer);
        }
        if (howMany > 0)
        {
            for (int i = 0; i < howMany; i++)
            {
                // Only slots below howMany are written this frame.
                if (checkMultipleCollider[i] != null && checkMultipleCollider[i].transform != null)
                {
                    checkMultipleGravity[i] = checkMultipleCollider[i].transform.GetComponent<Gravity>();
                }
            }
        }
        return howMany;
    }

    private Bounds GetTrueBounds()
    {
        Vector2 offsetVector = transform.rotation * (new Vector2(0, -length / 2));
        // The 0.2 inset on both axes keeps the overlap box slightly inside the drawn area.
        return new Bounds((Vector2)transform.position + startOffset + offsetVector, new Vector2(box.size.x, length) - new Vector2(0.2f, 0.2f));
    }


    /// <summary>
    /// Finds a single Gravity: for a box, the first hit of a box cast from the face along minus up
    /// for length; for a circle, any collider in the radius. Returns null when there is no hit or
    /// the hit has no Gravity.
    /// </summary>
    private Gravity CheckIfPlayerIsUnder()
    {
        Collider2D hitCollider = null;
        if (magnetType == MagnetType.box)
        {
            // Quaternion.Angle gives an unsigned angle, unlike the signed Z angle used in
            // CheckIfMultipleUnder.
            float angle = Quaternion.Angle(Quaternion.identity, transform.rotation);
            playerUnderBoxCast = Physics2D.BoxCast((Vector2)transform.position + startOffset, size, angle, -transform.up, length, playerLayer);
            hitCollider = playerUnderBoxCast.collider;
            if (hitCollider != null && hitCollider.transform != null && hitCollider.transform.GetComponent<Gravity>() != null)
            {
                return hitCollider.transform.GetComponent<Gravity>();
            }
        }
        else if(magnetType == MagnetType.circle)
        {
            hitCollider = Physics2D.OverlapCircle(transform.position, length + circle.radius, playerLayer);

            if (hitCollider != null && hitCollider.transform != null && hitCollider.transform.GetComponent<Gravity>() != null)
            {
                return hitCollider.transform.GetComponent<Gravity>();
            }
        }


        return null;
    }

    /// <summary>
    /// Draws the zone in red in the editor: the two side edges and far edge of the box area, or a
    /// wire sphere at length plus radius. It redetects the type and overwrites magnetType, box and
    /// size as it goes.
    /// </summary>
    void OnDrawGizmos()
    {
        Vector2 start = transform.rotation * new Vector2(0f, -0.5f);
        Collider2D[] colliders = GetComponents<Collider2D>();
        foreach(Collider2D col in colliders)
        {
            if (col.enabled && col.GetType() == typeof(CircleCollider2D))
            {
                magnetType = MagnetType.circle;
            } 
            else if (col.enabled && col.GetType() == typeof(BoxCollider2D))
            {
                magnetType = MagnetType.box;
            }
        }
        Gizmos.color = Color.red;
        if (magnetType == MagnetType.box)
        {
            box = GetComponent<BoxCollider2D>();
            size = new Vector2(box.size.x * transform.localScale.x, box.size.y * transform.localScale.y);
            Vector2 width = new Vector2(box.size.x * transform.localScale.x, 0);
            width = transform.rotation * width;
            Vector2 posStart = transform.position + (Vector3)start;
            Gizmos.DrawLine(posStart - width / 2, posStart - width / 2 - (Vector2)transform.up * length);
            Gizmos.DrawLine(posStart + width / 2, posStart + width / 2 - (Vector2)transform.up * length);
            Gizmos.DrawLine(posStart - width / 2 - (Vector2)transform.up * length, posStart + width / 2 - (Vector2)transform.up * length);
        }
        else if(magnetType == MagnetType.circle)
        {
            Gizmos.DrawWireSphere(transform.position, (length) + GetComponent<CircleCollider2D>().radius);
        }
        Gizmos.color = Color.green;
    }
}
