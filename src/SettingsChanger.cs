using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using System;

/// <summary>
/// Dropdown indices map straight into resolutions and refreshRates, so option order must match
/// those lists.
/// </summary>
public class SettingsChanger : MonoBehaviour //on separate object for changing settings
{
	public Dropdown resolutionDropdown;
	public Dropdown refreshRateDropdown;
	public Toggle fullScreen;
	public Toggle lockCursor;
	public Toggle vSync;
	public Toggle waterReflections;
	public Toggle heatWaves;

	Resolution[] resolutions;
	private List<int> refreshRates;
	private List<int> screenRefreshRates;
	int maxRefresh;

	void Start() //sets up the resolutions
	{
		// Refresh rate is dropped before Distinct, so one entry remains per width and height pair.
		resolutions = Screen.resolutions.Select(resolution => new Resolution { width = resolution.width, height = resolution.height }).Distinct().ToArray(); //code for setting up all the available resolutions

        screenRefreshRates = new List<int>();
        for (int i = 0; i < Screen.resolutions.Length; i++) //finding all the different refreshrates on the current screen
        {
            if (!screenRefreshRates.Contains(Screen.resolutions[i].refreshRate))
                screenRefreshRates.Add(Screen.resolutions[i].refreshRate);
        }

        //set the max refreshrate if there is one
        maxRefresh = Mathf.Max(screenRefreshRates.ToArray());

        //clears the other options for the resolution dropdown menu
		resolutionDropdown.ClearOptions();

        //creates a list for all the resolutions that can be used
		List<string> options = new List<string>();
		int currentResolutionIndex = 0; //sets current index to 0;

        //pairs the resolution options width and height into a string
		for (int i = 0; i < resolutions.Length; i++)
		{
			string option = resolutions[i].width + " x " + resolutions[i].height; //string formatting
			options.Add(option); //adds it to the list

			//sets current index to the pref Resolution
			if (resolutions[i].width == Screen.width && resolutions[i].height == Screen.height)
            {
				currentResolutionIndex = i;
            } 
		}

        //adds all the options to the dropdown menu and refreshes the selected dropdown item
		resolutionDropdown.AddOptions(options);
		resolutionDropdown.value = currentResolutionIndex;
		resolutionDropdown.RefreshShownValue();

        //adds a default to the refreshRates list of -1
        refreshRates = new List<int>();
        // -1 and 5000 are sentinels shown as "Default" and "Uncapped"; after sorting, -1 is first
        // and 5000 last, matching the labels added before and after the loop.
        refreshRates.Add(-1);
        refreshRates.Add(30);
        refreshRates.Add(60);
        refreshRates.Add(120);
        refreshRates.Add(144);
        refreshRates.Add(5000);
        for (int i = 0; i < Screen.resolutions.Length; i++) //finding all the different refreshrates on the current screen
        {
            // Screen rates are merged without duplicates so each index stays unique.
            if (!refreshRates.Contains(Screen.resolutions[i].refreshRate))
                refreshRates.Add(Screen.resolutions[i].refreshRate);
        }

        // Sorting must happen before labels are built, or dropdown index and refreshRates index
        // would disagree.
        refreshRates.Sort();

        //clears the other options for the refresh rate dropdown menu
        refreshRateDropdown.ClearOptions();

        //creates a list for all the refresh rates that can be used
        List<string> refreshOptions = new List<string>();

        //pairs the refresh rate to the options and shows them as displays   
        refreshOptions.Add("Default");   
        // Assumes no screen rate exceeds 5000, otherwise the "Uncapped" label would sit off its
        // value.
        foreach (int refreshRate in refreshRates)
        {
            if (refreshRate != -1 && refreshRate != 5000)
                refreshOptions.Add(refreshRate.ToString());
        }
        refreshOptions.Add("Uncapped");

        //adds all the options to the dropdown menu and refreshes the selected dropdown item
        refreshRateDropdown.AddOptions(refreshOptions);
        // A saved frame rate not in the list falls back to index 0, the -1 default.
        refreshRateDropdown.value = refreshRates.Contains(CarryoverInfo.Instance.graphicsSettings.frameRate) ? refreshRates.IndexOf(CarryoverInfo.Instance.graphicsSettings.frameRate) : 0;
        refreshRateDropdown.RefreshShownValue();

        fullScreen.isOn = Screen.fullScreen; //sets the variable to the boolean based on the current status of the game
        lockCursor.isOn = Cursor.lockState == CursorLockMode.Confined;
		vSync.isOn = (QualitySettings.vSyncCount == 1 ? true : false);
		waterReflections.isOn = CarryoverInfo.Instance.graphicsSettings.waterReflections;
		heatWaves.isOn = CarryoverInfo.Instance.graphicsSettings.heatWaves;
	}

    public void SetFullscreen (bool isFullscreen)
    {
		Screen.fullScreen = isFullscreen;
        CarryoverInfo.Instance.graphicsSettings.fullscreen = isFullscreen;
	}

	public void setResolution (int resolutionIndex) //sets the resolution based on the selections
	{
		Resolution resolution = resolutions[resolutionIndex];
		// Always requests the highest refresh rate found on the screen, whatever the chosen
		// resolution supports.
		Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen, maxRefresh); //sets the resolution and the max refreshrate for the resolution if there is one
        CarryoverInfo.Instance.graphicsSettings.resolution = resolution;
    }

	public void setRefreshRate (int refreshRateIndex)
    {
        // The value goes straight to targetFrameRate, so -1 means platform default and 5000 acts
        // as effectively uncapped.
        int refreshRate = refreshRates[refreshRateIndex];
        Application.targetFrameRate = refreshRate;
        CarryoverInfo.Instance.graphicsSettings.frameRate = refreshRate;
    }

    public void setVSync (bool useVSync) //sets the variable to the toggle boolean
	{
		QualitySettings.vSyncCount = (useVSync ? 1 : 0);
        CarryoverInfo.Instance.graphicsSettings.vSync = useVSync;
    }

    public void setCursorLocked (bool isLocked) //auto locks player cursor if true
    {
        if (isLocked)
            Cursor.lockState = CursorLockMode.Confined;
        else
            Cursor.lockState = CursorLockMode.None;
        // Only changes the stored value; nothing is written to disk until SaveSettings is called.
        CarryoverInfo.Instance.graphicsSettings.lockCursor = isLocked;
    }

    public void setWaterReflections (bool isUsed)
    {
        CarryoverInfo.Instance.graphicsSettings.waterReflections = isUsed;
    }

    public void setHeatWaves(bool isUsed)
	{
		CarryoverInfo.Instance.graphicsSettings.heatWaves = isUsed;
    }

    public void SaveSettings ()
    {
        CarryoverInfo.Instance.SaveSettings();
    }
}
