// Stand-in for the UltimateButton store asset: an on-screen button registered under buttonName; the host sets
// pressed, and GetButtonDown/GetButtonUp tell a change of it against the previous frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UltimateButton : MonoBehaviour
{
    private static List<UltimateButton> buttons = new List<UltimateButton>();

    public string buttonName;
    public bool pressed;

    private int sampledFrame = -1;
    private bool current;
    private bool previous;

    private void Awake()
    {
        buttons.Add(this);
    }

    private void OnDestroy()
    {
        buttons.Remove(this);
    }

    private void Update()
    {
        Sample();
    }

    // reads pressed once per frame; a frame that was not read counts as unchanged
    private void Sample()
    {
        if (sampledFrame == Time.frameCount)
            return;
        previous = sampledFrame < 0 ? false : current;
        current = pressed;
        sampledFrame = Time.frameCount;
    }

    private static UltimateButton Get(string buttonName)
    {
        foreach (UltimateButton b in buttons)
        {
            if (b != null && b.isActiveAndEnabled && b.buttonName == buttonName)
                return b;
        }
        return null;
    }

    // pressed in this frame and not in the previous one
    public static bool GetButtonDown(string buttonName)
    {
        UltimateButton b = Get(buttonName);
        if (b == null)
            return false;
        b.Sample();
        return b.current && !b.previous;
    }

    // released in this frame after being pressed in the previous one
    public static bool GetButtonUp(string buttonName)
    {
        UltimateButton b = Get(buttonName);
        if (b == null)
            return false;
        b.Sample();
        return !b.current && b.previous;
    }
}
