using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the CarryoverInfo object and holds every skin, indexed by CarryoverInfo.skinNumber;
/// RalphController.SetSkin puts the chosen one on Ralph.
/// </summary>
public class SkinList : MonoBehaviour
{
    public List<Faces> skinsList = new List<Faces>();
}
