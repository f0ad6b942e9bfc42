/*
 * Places a cursor sprite around the player's transform every frame. While a controller is in use
 * the sprite is shown and offset by the stick; otherwise it is hidden and kept on ralph.
 */
using UnityEngine;

public class ControllerCursor : MonoBehaviour
{
    public Transform ralph;
    SpriteRenderer spriteRenderer;

    private void Start()
    {
        this.spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        if (InputManager.Instance.controllerIsUsed)
        {

            // The stick axis is scaled by 1.8, so a full push of (1, 0) puts the cursor 1.8 units
            // to the right of ralph.
            var cursorOffset = InputManager.Instance.GetControllerAxis() * 1.8f;
            this.spriteRenderer.enabled = true;
            this.transform.position = ralph.position + 
                new Vector3(cursorOffset.x, 
                cursorOffset.y, 
                this.transform.position.z);
        }
        else
        {
            this.spriteRenderer.enabled = false;
            this.transform.position = ralph.position + new Vector3(0f, 0f, transform.position.z);
        }
    }
}
