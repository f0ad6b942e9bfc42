using UnityEngine;

/// <summary>
/// Hint system on the persistent object: Ralph registers himself and the direction of his last
/// push click here.
/// </summary>
public class ContextHints : MonoBehaviour
{
    public RalphController ralphRef;
    public Vector2 ralphClick;
}
