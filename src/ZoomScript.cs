/*
 * When an object tagged Player leaves this trigger, it looks up that player's camera. Depending on
 * zoomOut, it tells the camera's SmoothFollow2D to zoom out by zoomOutAmount or to zoom back in.
 */
using UnityEngine;

public class ZoomScript : MonoBehaviour
{
    public bool zoomOut = false;
    [SerializeField]
    private float zoomOutAmount;
    void OnTriggerExit2D(Collider2D collision){
        if (collision.gameObject.CompareTag ("Player")) {
            var cam = collision.gameObject.GetComponent<RalphController> ().camInst;
            if (zoomOut) {
                cam.GetComponent<SmoothFollow2D>().ZoomOut(zoomOutAmount);
            } else if(!zoomOut){
                cam.GetComponent<SmoothFollow2D> ().ZoomIn ();
            }
        }      
    }
}
