/*
 * Empty marker component; its positions serve as ordered path waypoints.
 */
using UnityEngine;

public class PathNode : MonoBehaviour {

}
