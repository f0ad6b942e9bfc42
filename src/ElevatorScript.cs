/*
 * Scripted elevator driven through its MovePlatform. The first player touch runs an optional
 * shake, turns the sprite blue, retags the object Teleport and lets the platform move. Riding into
 * triggers named Wait1, Wait2 and Wait3 pauses it while a scene event plays, then resumes it.
 * Those events release two walls and two robots, shake and release WallCrush, or shake the
 * elevator and set its speed to 10. A SpeedUp trigger sets speed 40. Start reads CarryoverInfo
 * flags that skip the shake and, in the halfway case, move the elevator to TPplat first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElevatorScript : MonoBehaviour
{
    /// <summary>
    /// Latches the start, so touching the elevator again does not rerun TurnBlue.
    /// </summary>
    public bool isBlue;
    public bool skipAnim;

    /// <summary>
    /// One latch per wait trigger, so each pause plays once per scene load.
    /// </summary>
    public bool waited1;
    public bool waited2;
    public bool waited3;

    public GameObject Wall1;
    public GameObject Wall2;

    MovePlatform _movePlatform;

    public GameObject WallCrush;
    public Transform TPplat;

    public GameObject robo1;
    public GameObject robo2;

    void Start()
    {
        // All coroutines and the SpeedUp branch use this reference, so the MovePlatform must be on
        // the same object.
        _movePlatform = GetComponent<MovePlatform>();

        if (CarryoverInfo.Instance.lvl32SkipAnim)
        {
            skipAnim = true;
        }

        // The halfway resume moves x and y to TPplat, keeps z, and skips the shake; either flag
        // alone sets skipAnim.
        if (CarryoverInfo.Instance.lvl32ElevatorHalf)
        {
            transform.position = new Vector3(TPplat.position.x, TPplat.position.y, transform.position.z);
            skipAnim = true;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.CompareTag("Player") && !isBlue)
        {
            Debug.Log("Elevator started");
            isBlue = true;
            StartCoroutine(TurnBlue());
        }

        if(collision.gameObject.name == "Wait1" && !waited1)
        {
            waited1 = true;
            StartCoroutine(Wait1());
        }

        if (collision.gameObject.name == "Wait2" && !waited2)
        {
            waited2 = true;
            StartCoroutine(Wait2());
        }

        if (collision.gameObject.name == "Wait3" && !waited3)
        {
            waited3 = true;
            StartCoroutine(Wait3());
        }

        // SpeedUp has no latch, so repeated entries just reassign the same two values.
        if(collision.gameObject.name == "SpeedUp")
        {
            _movePlatform.speed = 40;
            _movePlatform.disableCounterPush = true;
        }
    }

    IEnumerator TurnBlue()
    {
        // When not skipped, the shake is five up-down pairs ending at the start height, and the
        // whole delay is 0.5 + 9×0.1 + 1 = 2.4 seconds.
        if (!skipAnim)
        {
            yield return new WaitForSeconds(.5f);
            this.transform.position += new Vector3(0, .2f, 0);
            yield return new WaitForSeconds(.1f);
            this.transform.position -= new Vector3(0, .2f, 0);
            yield return new WaitForSeconds(.1f);
            this.transform.position += new Vector3(0, .2f, 0);
            yield return new WaitForSeconds(.1f);
            this.transform.position -= new Vector3(0, .2f, 0);
            yield return new WaitForSeconds(.1f);
            this.transform.position += new Vector3(0, .2f, 0);
            yield return new WaitForSeconds(.1f);
            this.transform.position -= new Vector3(0, .2f, 0);
            yield return new WaitForSeconds(.1f);
            this.transform.position += new Vector3(0, .2f, 0);
            yield return new WaitForSeconds(.1f);
            this.transform.position -= new Vector3(0, .2f, 0);
            yield return new WaitForSeconds(.1f);
            this.transform.position += new Vector3(0, .2f, 0);
            yield return new WaitForSeconds(.1f);
            this.transform.position -= new Vector3(0, .2f, 0);

            yield return new WaitForSeconds(1f);
        }
        // The colour and tag change before wait is cleared, so the elevator is already marked when
        // it starts moving.
        this.GetComponent<SpriteRenderer>().color = Color.blue;
        this.gameObject.tag = "Teleport";
        _movePlatform.wait = false;
    }

    IEnumerator Wait1()
    {
        // Wait1 timeline: the elevator stops, both walls are released after 2 s, the robots'
        // direction changes resume after 4 s, and the elevator moves again after 7 s.
        _movePlatform.wait = true;

        yield return new WaitForSeconds(2);
        Wall1.GetComponent<MovePlatform>().wait = false;
        Wall2.GetComponent<MovePlatform>().wait = false;
        yield return new WaitForSeconds(2f);

        robo1.GetComponent<RoboEnemyLogic>().ignoreDirectionChange = false;
        robo2.GetComponent<RoboEnemyLogic>().ignoreDirectionChange = false;
        yield return new WaitForSeconds(3f);

        _movePlatform.wait = false;

    }

    IEnumerator Wait2()
    {
        _movePlatform.wait = true;

        yield return new WaitForSeconds(2);

        // Two right-left pairs of 0.2 units leave WallCrush at its start; it is released 2.8 s in
        // and the elevator resumes 8 s later, 10.8 s in total.
        WallCrush.transform.position += new Vector3(.2f, 0, 0);
        yield return new WaitForSeconds(.1f);
        WallCrush.transform.position -= new Vector3(.2f, 0, 0);
        yield return new WaitForSeconds(.1f);
        WallCrush.transform.position += new Vector3(.2f, 0, 0);
        yield return new WaitForSeconds(.1f);
        WallCrush.transform.position -= new Vector3(.2f, 0, 0);

        yield return new WaitForSeconds(.5f);

        WallCrush.GetComponent<MovePlatform>().wait = false;

        yield return new WaitForSeconds(8f);

        _movePlatform.wait = false;

    }

    IEnumerator Wait3()
    {
        _movePlatform.wait = true;

        yield return new WaitForSeconds(.5f);

        // The elevator shakes itself and pauses 1.3 s in total, then resumes at speed 10 until a
        // SpeedUp trigger raises it to 40.
        this.transform.position += new Vector3(.2f, 0, 0);
        yield return new WaitForSeconds(.1f);
        this.transform.position -= new Vector3(.2f, 0, 0);
        yield return new WaitForSeconds(.1f);
        this.transform.position += new Vector3(.2f, 0, 0);
        yield return new WaitForSeconds(.1f);
        this.transform.position -= new Vector3(.2f, 0, 0);

        yield return new WaitForSeconds(.5f);

        _movePlatform.speed = 10f;
        _movePlatform.wait = false;

    }
}
