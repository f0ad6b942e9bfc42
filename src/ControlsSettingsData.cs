/*
 * Holds key and axis bindings per ButtonNames entry and makes them XML-serializable. XmlSerializer
 * cannot write a Dictionary, so both dictionaries are XmlIgnore and mirrored by arrays of
 * SerializeableKeyValue pairs, built on each read and turned back into fresh dictionaries on each
 * write. A new instance has null dictionaries; Setup fills in defaults chosen by the detected
 * controller type.
 */
using System.Collections.Generic;
using UnityEngine;
using static InputManager;
using System.Linq;
using System.Xml.Serialization;

[System.Serializable]
public class ControlsSettingsData {

	[XmlIgnore] public Dictionary<ButtonNames, KeyCode[]> buttonKeys;
	[XmlIgnore] public Dictionary<ButtonNames, AxisData> buttonAxes;

    /// <summary>
    /// Returns an empty array, not null, when no bindings exist; each pair holds the same KeyCode
    /// array object as the dictionary.
    /// </summary>
    [XmlElement("buttonMapping")] public SerializeableKeyValue<ButtonNames, KeyCode[]>[] buttonKeysSerializeable {
        get
        {
            List<SerializeableKeyValue<ButtonNames, KeyCode[]>> elements = new List<SerializeableKeyValue<ButtonNames, KeyCode[]>>();
            if(buttonKeys != null)
            {
                elements.AddRange(buttonKeys.Keys.Select((ButtonNames key) => { return new SerializeableKeyValue<ButtonNames, KeyCode[]> { Key = key, Value = buttonKeys[key] }; }));
            }

            return elements.ToArray();
        }
        // Replaces the whole dictionary; a duplicate key makes Add throw, and a null array fails
        // in the foreach.
        set
        {
            buttonKeys = new Dictionary<ButtonNames, KeyCode[]>();
            foreach(SerializeableKeyValue<ButtonNames, KeyCode[]> element in value)
            {
                buttonKeys.Add(element.Key, element.Value);
            }
        }
    }

    /// <summary>
    /// Same pattern as buttonKeysSerializeable, for axis bindings.
    /// </summary>
    [XmlElement("axisMapping")] public SerializeableKeyValue<ButtonNames, AxisData>[] buttonAxesSerializeable
    {
        get
        {
            List<SerializeableKeyValue<ButtonNames, AxisData>> elements = new List<SerializeableKeyValue<ButtonNames, AxisData>>();
            if (buttonAxes != null)
            {
                elements.AddRange(buttonAxes.Keys.Select((ButtonNames key) => { return new SerializeableKeyValue<ButtonNames, AxisData> { Key = key, Value = buttonAxes[key] }; }));
            }

            return elements.ToArray();
        }
        set
        {
            buttonAxes = new Dictionary<ButtonNames, AxisData>();
            foreach (SerializeableKeyValue<ButtonNames, AxisData> element in value)
            {
                buttonAxes.Add(element.Key, element.Value);
            }
        }
    }

    /// <summary>
    /// Dictionaries stay null until Setup runs or the XML setters fill them.
    /// </summary>
    public ControlsSettingsData()
	{
		buttonKeys = null;
		buttonAxes = null;
	}

	/// <summary>
	/// Needs InputManager.Instance to exist; each call discards any earlier bindings.
	/// </summary>
	public void Setup() {
        buttonKeys = new Dictionary<ButtonNames, KeyCode[]>();
		buttonAxes = new Dictionary<ButtonNames, AxisData>();

        // Each button gets one keyboard or mouse key and one joystick button; a PS4 controller
        // numbers its buttons differently, so power1 maps to JoystickButton1 instead of
        // JoystickButton0.
        if (InputManager.Instance.CheckForPopularControllers() == ControllerType.ps4)
        {
            buttonKeys.Add(ButtonNames.power1, new KeyCode[] { KeyCode.Mouse0, KeyCode.JoystickButton1 });
            buttonKeys.Add(ButtonNames.power2, new KeyCode[] { KeyCode.Mouse1, KeyCode.JoystickButton2 });
            buttonKeys.Add(ButtonNames.restartCheckpoint, new KeyCode[] { KeyCode.T, KeyCode.JoystickButton8 });
            // restartSpeedrun starts with no key in either slot.
            buttonKeys.Add(ButtonNames.restartSpeedrun, new KeyCode[] { KeyCode.None, KeyCode.None });
        }
        else
        {
            buttonKeys.Add(ButtonNames.power1, new KeyCode[] { KeyCode.Mouse0, KeyCode.JoystickButton0 });
            buttonKeys.Add(ButtonNames.power2, new KeyCode[] { KeyCode.Mouse1, KeyCode.JoystickButton1 });
            buttonKeys.Add(ButtonNames.restartCheckpoint, new KeyCode[] { KeyCode.T, KeyCode.JoystickButton6 });
            buttonKeys.Add(ButtonNames.restartSpeedrun, new KeyCode[] { KeyCode.None, KeyCode.None });
        }

		// Axes refer to named input axes; up and right are given opposite bool values.
		buttonAxes.Add(ButtonNames.up, new AxisData("AxisY", true));
        buttonAxes.Add(ButtonNames.right, new AxisData("AxisX", false));
	}
}

/// <summary>
/// Plain pair with public read/write properties so XmlSerializer can write and read it.
/// </summary>
[System.Serializable]
public class SerializeableKeyValue<T1, T2>
{
    public T1 Key { get; set; }
    public T2 Value { get; set; }
}
