// Stand-in for the standard assets' ImageEffectBase (global namespace): the base of camera image effects; renders nothing.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
}
