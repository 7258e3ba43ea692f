/*
 * Flickers a light by setting its range each frame to 50 times the mean of the last 20 random
 * values; the moving average softens the jumps.
 */
using System;
using UnityEngine;

public class FlickerLight : MonoBehaviour
{

    public Light light;
    private int _time;
    /// <summary>
    /// Starts at zero, so the range ramps up over the first 20 frames.
    /// </summary>
    private float[] smoothing = new float[20];

    void Start()
    {
      _time = 0;
      for (int i = 0; i < smoothing.Length; i++)
      {
        smoothing[i] = 0;
      }
    }

	// Update is called once per frame
	void Update ()
    {
      float sum = 0;
      _time++;
      _time = 0;
      for (int i = 1; i < smoothing.Length; i++)
      {
        smoothing[i - 1] = smoothing[i];
        sum += smoothing[i - 1];
      }
      smoothing[smoothing.Length - 1] = UnityEngine.Random.value;
      sum += smoothing[smoothing.Length - 1];
      light.range = sum / smoothing.Length * 50f;


  }
}
