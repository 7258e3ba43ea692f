/*
 * Each frame, copies the specularLight transform's forward direction into the water material's
 * _WorldLightDir vector so highlights follow that light.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(WaterBase))]
	public class SpecularLighting : MonoBehaviour
	{
		public void Start()
		{
			this.m_WaterBase = (WaterBase)base.gameObject.GetComponent(typeof(WaterBase));
		}

		public void Update()
		{
			// Fetches the WaterBase again if the stored reference is missing or destroyed.
			bool flag = !this.m_WaterBase;
			if (flag)
			{
				this.m_WaterBase = (WaterBase)base.gameObject.GetComponent(typeof(WaterBase));
			}
			bool flag2 = this.specularLight && this.m_WaterBase.sharedMaterial;
			if (flag2)
			{
				// Writing the shared material changes every renderer using it.
				this.m_WaterBase.sharedMaterial.SetVector("_WorldLightDir", this.specularLight.transform.forward);
			}
		}

		public Transform specularLight;

		private WaterBase m_WaterBase;
	}
}
