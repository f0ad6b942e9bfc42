using UnityEngine;

/// <summary>
/// Sits on the menu's "RalphSkin" object: one preview sprite per skin, indexed by
/// CarryoverInfo.skinNumber (IntroButtons.changeSkin), so it needs skinAmount + 1 entries.
/// </summary>
public class SkinsShow : MonoBehaviour
{
    public Sprite[] sprites;
}
