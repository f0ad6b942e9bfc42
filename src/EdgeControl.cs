/*
 * Holds a target direction and reverse flag, with no behaviour itself.
 */
using UnityEngine;

public class EdgeControl : MonoBehaviour {
	public Vector2 changeDirectionTo;
	public bool reverseDirection = true;

}
