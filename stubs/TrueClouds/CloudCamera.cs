// Stand-in for TrueClouds (a cloud renderer): camera behaviours that render nothing.
using UnityEngine;

namespace TrueClouds
{
    public class CloudCamera : MonoBehaviour
    {
    }

    public class CloudCamera3D : CloudCamera
    {
    }
}
