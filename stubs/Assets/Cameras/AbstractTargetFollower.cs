// Stand-in for the UltimateJoystick example's AbstractTargetFollower: the abstract camera behaviour that
// PivotBasedCameraRig derives from. The rig uses none of its members.
using System;
using UnityEngine;

namespace UltimateJoystickExample.ThirdPerson
{
    public abstract class AbstractTargetFollower : MonoBehaviour
    {
    }
}
