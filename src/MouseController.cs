/*
 * Raises the pressed event on a left-button press and the released event on release, only while
 * Utilities.MOUSE_GAME_ENABLED is set.
 */
using UnityEngine;
using UnityEngine.Events;

public class MouseController : MonoBehaviour
{
    public UnityEvent onPlayerMousePressed;
    public UnityEvent onPlayerMouseReleased;

    void Update()
    {
        if (Utilities.MOUSE_GAME_ENABLED)
        {
            if (Input.GetMouseButtonDown(0))
            {
                onPlayerMousePressed.Invoke();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                onPlayerMouseReleased.Invoke();
            }
        }
    }
}
