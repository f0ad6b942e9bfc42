/*
 * Does nothing; its only method, Start, has an empty body.
 */
using UnityEngine;

public class ToggleStuff : MonoBehaviour
{
    void Start()
    {
    }
}
