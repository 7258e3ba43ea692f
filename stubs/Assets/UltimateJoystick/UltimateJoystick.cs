// Stand-in for the UltimateJoystick store asset: an on-screen joystick registered under joystickName whose
// stick position (each axis -1..1) the host's touch input sets.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UltimateJoystick : MonoBehaviour
{
    private static List<UltimateJoystick> joysticks = new List<UltimateJoystick>();

    public string joystickName;
    public Vector2 position;

    private void Awake()
    {
        joysticks.Add(this);
    }

    private void OnDestroy()
    {
        joysticks.Remove(this);
    }

    // the position of the active joystick of that name; zero when there is none
    public static Vector2 GetPosition(string joystickName)
    {
        foreach (UltimateJoystick j in joysticks)
        {
            if (j != null && j.isActiveAndEnabled && j.joystickName == joystickName)
                return j.position;
        }
        return Vector2.zero;
    }
}
