using UnityEngine;

/// <summary>
/// A critter that reacts when Ralph slams into the ground near it. Every collider on Ralph's
/// critter layer carries one.
/// </summary>
public interface ICritter
{
    void RalphSlam(Vector2 direction);
}
