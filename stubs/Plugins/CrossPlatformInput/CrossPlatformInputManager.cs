// Stand-in for the CrossPlatformInput asset: its manager reads the engine stand-in's axes and buttons.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) => Input.GetAxis(name);

        public static bool GetButtonDown(string name) => Input.GetButtonDown(name);
    }
}
