// Stand-ins for the engine's standard assets: the sample pause menu, and cross-platform input read
// from the same input device as Input.
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    // Turns the pause menu off and time back on.
    public void MenuOff()
    {
        enabled = false;
        Time.timeScale = 1f;
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) { return Input.GetAxis(name); }
        public static bool GetButtonDown(string name) { return Input.GetButtonDown(name); }
        public static bool GetButton(string name) { return Input.GetButton(name); }
        public static bool GetButtonUp(string name) { return Input.GetButtonUp(name); }
    }
}
