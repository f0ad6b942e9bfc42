/*
 * At start, hides its object without Steam, or with Steam when disableWithSteamInstead is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableForNonSteam : MonoBehaviour 
{
    [SerializeField]
    private bool disableWithSteamInstead;
	void Start () {
        if(SteamManager.Initialized == disableWithSteamInstead)
        {
            gameObject.SetActive(false);
        }
        
	}
}
