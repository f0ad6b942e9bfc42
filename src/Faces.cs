/*
 * Serializable set of sprites for one face, one per state or speed band, plus an ownership flag,
 * an id and canChange, which as a property is not serialized by Unity.
 */
using UnityEngine;


[System.Serializable]
public class Faces
{
    public Sprite standard;
    public Sprite sad;
    public Sprite happy;
    public Sprite sleepy;
    public Sprite dying;
    public Sprite drowning;
    public Sprite powerup;
    public Sprite lowSpeed;
    public Sprite midSpeed;
    public Sprite highSpeed;
    public bool isOwned;
    public int id;
    public bool canChange { get; set; }
}
