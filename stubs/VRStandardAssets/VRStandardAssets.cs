// Stand-in for VR Standard Assets (gaze): the host's gaze calls Over and Out on the item looked at.
using System;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    public class VRInteractiveItem : MonoBehaviour
    {
        public event Action OnOver;
        public event Action OnOut;

        public void Over () { OnOver?.Invoke (); }
        public void Out () { OnOut?.Invoke (); }
    }

    public class VREyeRaycaster : MonoBehaviour
    {
        public bool ShowLineRenderer = true;
    }

    public class SelectionRadial : MonoBehaviour
    {
        public bool IsVisible { get; private set; }

        public void Show () { IsVisible = true; }
        public void Hide () { IsVisible = false; }
    }

    public class VRCameraFade : MonoBehaviour
    {
    }
}
