/*
 * Toggles the cursor between locked-and-hidden and free-and-visible each time Escape is pressed,
 * starting out locked.
 */
using UnityEngine;

public class ChangeMouseStateOnEscape : MonoBehaviour
{
    bool isLocked = true;
    void Start()
    {
        ApplyCursorState();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            isLocked = !isLocked;
            ApplyCursorState();
        }
    }

    void ApplyCursorState()
    {
        if (isLocked)
        {
            // Locked keeps the cursor at the centre of the game view; None releases it so it can
            // leave the window.
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
    }
}
