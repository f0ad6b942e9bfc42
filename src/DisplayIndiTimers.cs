using UnityEngine;
using UnityEngine.UI;

public class DisplayIndiTimers : MonoBehaviour
{
    public Text[] textFields;
    // Start is called before the first frame update
    void Start()
    {
        for(int i = 0; i < textFields.Length;i++) {
            // Index i+1 because textFields[0] shows levelDataList[1]; element 0 is never shown.
            if(CarryoverInfo.Instance.levelDataList[i+1].bestTime < 3601) {
                // Rounded to the tenth shown first, so 59.97 carries into "01:00.0".
                float totalSeconds = Mathf.Round(CarryoverInfo.Instance.levelDataList[i+1].bestTime * 10) / 10;
                // Minutes wrap at one hour, hence the 3601 limit; 75.5 shows "01:15.5".
                string minutes = Mathf.Floor((totalSeconds % 3600) / 60).ToString("00");
                string seconds = (totalSeconds % 60).ToString("00.0");
                textFields[i].text = "Best: "+ minutes +":"+ seconds;
            } else {
                textFields[i].text = "Too slow";
            }
        }
    }

}
