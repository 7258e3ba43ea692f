/*
 * Holds a single inspector flag, generateLightmapUV, defaulting to false.
 */
using UnityEngine;

public class SimpleMeshCombineMaster : MonoBehaviour
{
	public bool generateLightmapUV = false;
}
