/*
 * Sets the attached light's intensity every frame from Perlin noise, blending between the
 * inspector's minimum and maximum.
 */
using UnityEngine;

[RequireComponent (typeof (Light))]
public class SoftFlicker : MonoBehaviour {
 
	//set these maximum and minimum variables in the inspector or script
	public float minIntensity = 0.25f;
	public float maxIntensity = 0.5f;
	 
	private Light _light;
	private float random;
 
	void Start () {		  
		// Picks a random row of the noise field, so lights started together flicker out of step.
		random = Random.Range(0.0f, 65535.0f);
		//just grabbing the light on this game object
		 _light = GetComponent<Light>();
    }
     
	//Flicker by lerping (blending) between the min/max intensity values using Perlin noise
	void Update () {
     
		float noise = Mathf.PerlinNoise(random,Time.time);
		// Lerp clamps noise to 0–1, e.g. 0.5 gives 0.375 with the defaults.
		_light.intensity = Mathf.Lerp(minIntensity, maxIntensity, noise);
	}
}
