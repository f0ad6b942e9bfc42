/*
 * Ends editing of this object's InputField when the configured submit or cancel button is
 * released.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamepadInputFieldHelper : MonoBehaviour
{

    private InputField _inputField;

    void Start()
    {
        _inputField = GetComponent<InputField>();
    }

    void Update()
    {
        if (Input.GetButtonUp(InputManager.Instance.submit) || Input.GetButtonUp(InputManager.Instance.cancel))
        {
            _inputField.DeactivateInputField();
        }
    }
}
