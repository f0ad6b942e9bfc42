/*
 * Pushes this body when it enters certain triggers. Objects named ForceAdd and ForceAddUp give
 * fixed impulses. SpeedPlatform-tagged objects give a launch whose direction and strength come
 * from that platform's SpeedPlatform settings, followed by a GivePower call on the platform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZalderenTriggers : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The impulses are 7 to the right or 100 upwards; an object with neither name and no
        // SpeedPlatform tag has no effect.
        if(collision.gameObject.name=="ForceAdd")
            GetComponent<Rigidbody2D>().AddForce(new Vector2(7, 0), ForceMode2D.Impulse);
        if (collision.gameObject.name == "ForceAddUp")
            GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 100), ForceMode2D.Impulse);


        if (collision.gameObject.CompareTag("SpeedPlatform"))
        {
            // The launch runs in a coroutine so it can wait a frame when the platform's
            // delayOneFrame is set.
            StartCoroutine(IE_ApplySpeedPlatform(collision, collision.gameObject.GetComponent<SpeedPlatform>().delayOneFrame));
        }
    }

    IEnumerator IE_ApplySpeedPlatform(Collider2D collision, bool delayOneFrame)
    {

        // yield return 0 waits one frame before launching.
        if (delayOneFrame)
            yield return 0;

        //Remove ralph collider if bool is set
        if (collision.GetComponent<SpeedPlatform>().removeSolidRalph)
            GetComponent<CircleCollider2D>().enabled = false;

        //Reset velocity to 0
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;

        // The angle is the platform's override, or its z rotation truncated to whole degrees; for
        // example, 44.9 becomes 44.
        int angle;
        if (collision.GetComponent<SpeedPlatform>().overrideAngle)
            angle = collision.GetComponent<SpeedPlatform>().angle;
        else
            angle = (int)(collision.transform.rotation.eulerAngles.z);

        int amount = collision.gameObject.GetComponent<SpeedPlatform>().speedPlatformBoi;

        // Rotating the right vector by the angle about z gives the launch direction: 0 degrees
        // points right, 90 up, 45 to about (0.707, 0.707). The impulse is that unit direction
        // times speedPlatformBoi, applied after velocity was zeroed, so arrival speed does not
        // carry over.
        Vector3 forceDirection = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right;
        forceDirection = forceDirection.normalized;
        GetComponent<Rigidbody2D>().AddForce((forceDirection * amount), ForceMode2D.Impulse);

        //Calculate power
        collision.GetComponent<SpeedPlatform>().GivePower();
    }

}
