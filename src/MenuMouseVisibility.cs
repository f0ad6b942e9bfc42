using UnityEngine;

public class MenuMouseVisibility : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Mouse movement shows the cursor and navigation input hides it. If both happen in one
        // frame, the cursor ends hidden.
        if(Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            if (!Cursor.visible)
                Cursor.visible = true;
        }
        if(Input.GetAxis(InputManager.Instance.horizontal) != 0 || Input.GetAxis(InputManager.Instance.Vertical) != 0)
        {
            if (Cursor.visible)
                Cursor.visible = false;
        }
    }
}
