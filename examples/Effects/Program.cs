/*
 * The scenes' part for the effect components: the game's Unity scenes hold these scripts on their
 * objects, which are not written here. This program builds one such scene on the engine stand-in,
 * steps its frames, gives the input a player would to the three that wait for it, and prints for
 * each component what it drives, before and after.
 */
using System;
using System.Globalization;
using Assets.Scripts;
using UltimateJoystickExample.ThirdPerson;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Water;

namespace Effects
{
	public static class Program
	{
		// The rig keeps its pivot protected; this reads it.
		class Rig : PivotBasedCameraRig { public Transform Pivot { get { return m_Pivot; } } }

		public static void Main(string[] args)
		{
			// Invariant culture makes the printed numbers use '.' as the decimal mark on any
			// machine, so the output reads the same everywhere.
			CultureInfo inv = CultureInfo.InvariantCulture;
			// No scene is loaded, so nothing destroys the objects made here.
			Light torch = new GameObject("Torch").AddComponent<Light>();
			torch.gameObject.AddComponent<FlickerLight>().light = torch;
			Light candle = new GameObject("Candle").AddComponent<SoftFlicker>().GetComponent<Light>();
			Rotate turner = new GameObject("Turner").AddComponent<Rotate>();
			// Upright is a child of Turner, so its printed angle shows what NoRotate does while
			// Rotate turns the parent.
			NoRotate upright = Child(turner.gameObject, "Upright").AddComponent<NoRotate>();
			Spin fall = new GameObject("Waterfall").AddComponent<Spin>();
			// The waterfall starts 5 units up, and its height is printed to four decimals beside
			// its angle.
			fall.transform.position = new Vector3(0, 5, 0);
			RainBow glow = new GameObject("Glow").AddComponent<RainBow>();
			MeshRenderer glowPart = Child(glow.gameObject, "Part").AddComponent<MeshRenderer>();
			MeshRenderer lava = new GameObject("Lava").AddComponent<MeshRenderer>();
			lava.gameObject.AddComponent<AnimatedTexture>();

			Camera main = new GameObject("Main Camera").AddComponent<Camera>();
			main.gameObject.tag = "MainCamera";
			main.gameObject.AddComponent<MoveCamera>();
			Button miniMap = new GameObject("MiniMap").AddComponent<Button>();
			miniMap.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 100);
			miniMap.gameObject.AddComponent<MiniMapResizer>().MiniMapImage = miniMap;
			Image eight = new GameObject("Eight").AddComponent<Image>();
			eight.gameObject.AddComponent<Outline8>().effectDistance = new Vector2(2, 3);
			Image ring = new GameObject("Ring").AddComponent<Image>();
			ring.gameObject.AddComponent<CircleOutline>();
			HighlightsFX highlights = main.gameObject.AddComponent<HighlightsFX>();
			OutlineController outline = new GameObject("Outline").AddComponent<OutlineController>();
			outline.outlinePostEffect = highlights;
			outline.outliners = new OutlineController.OutlineData[] { new OutlineController.OutlineData() };
			outline.outliners[0].renderer = lava;

			// Displace sets its keyword as it wakes, so its "after" is taken at once; the waves are
			// switched off below.
			bool displaceBefore = Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON");
			GameObject water = new GameObject("Water");
			water.AddComponent<Displace>();
			bool displaceAfter = Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON");
			GerstnerDisplace waves = water.AddComponent<GerstnerDisplace>();
			bool wavesOffBefore = Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_OFF");
			Material waterLook = new Material(Shader.Find("Water"));
			water.GetComponent<WaterBase>().sharedMaterial = waterLook;
			GameObject sun = new GameObject("Sun");
			// Rotating the sun by (50, 30, 0) gives it a direction other than the default one.
			sun.transform.rotation = Quaternion.Euler(50, 30, 0);
			water.AddComponent<SpecularLighting>().specularLight = sun.transform;

			MeshRenderer arrowLook = new GameObject("Arrow").AddComponent<MeshRenderer>();
			ArrorHelperCollider helper = new GameObject("ArrowHelper").AddComponent<ArrorHelperCollider>();
			helper.arror = arrowLook.gameObject;
			helper.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			CharacterController walker = new GameObject("Walker").AddComponent<CharacterController>();
			walker.transform.position = new Vector3(10, 0, 0);
			GameObject rigObject = new GameObject("CameraRig");
			Child(Child(rigObject, "Pivot"), "Camera").AddComponent<Camera>();
			Rig rig = rigObject.AddComponent<Rig>();

			// Every "before" value is taken here, ahead of the 20 warm-up frames. Only the camera,
			// minimap and arrow values are taken after them, just before the input.
			float range = torch.range, intensity = candle.intensity, fallHeight = fall.transform.position.y;
			float turned = turner.transform.eulerAngles.y, held = upright.transform.eulerAngles.y, spun = fall.transform.eulerAngles.y;
			Color glowColour = glowPart.material.color;
			Vector2 offset = lava.sharedMaterial.GetTextureOffset("_MainTex");
			int eightCount = eight.meshVertices.Count, ringCount = ring.meshVertices.Count, highlighted = highlights.highlighted.Count;
			Vector4 lightDir = waterLook.GetVector("_WorldLightDir");
			// Twenty frames let the time-driven components (flicker, rotation, spin, colour,
			// texture offset) move their values before anything is printed.
			for (int i = 0; i < 20; i++)
			{
				Engine.Frame();
			}

			// The player: the right mouse button dragged half a screen right, the minimap clicked,
			// a walk into the arrow's trigger; the water's waves switched off.
			Vector3 cameraAt = main.transform.position;
			Vector2 miniMapSize = miniMap.GetComponent<RectTransform>().sizeDelta;
			Color arrowColour = arrowLook.material.color;
			Input.mousePosition = new Vector3(100, 100, 0);
			// The right button is held across two frames: one at x 100 and one at x 740. That
			// makes the pointer move 640 pixels right between them.
			Input.SetMouseButton(1, true);
			Engine.Frame();
			Input.mousePosition = new Vector3(740, 100, 0);
			Engine.Frame();
			Input.SetMouseButton(1, false);
			// SendMessage calls a method named Click on each script of the minimap object.
			miniMap.gameObject.SendMessage("Click");
			walker.Move(new Vector3(-10, 0, 0));
			waves.enabled = false;
			// The button release, the click, the walk and the switched-off waves all take effect
			// in this last frame, before anything is printed.
			Engine.Frame();

			Console.WriteLine("FlickerLight: light range " + range.ToString("0.##", inv) + " -> " + torch.range.ToString("0.##", inv));
			Console.WriteLine("SoftFlicker: light intensity " + intensity.ToString("0.###", inv) + " -> " + candle.intensity.ToString("0.###", inv));
			Console.WriteLine("Rotate: angle " + turned.ToString("0.##", inv) + " -> " + turner.transform.eulerAngles.y.ToString("0.##", inv));
			Console.WriteLine("NoRotate: child's angle " + held.ToString("0.##", inv) + " -> " + upright.transform.eulerAngles.y.ToString("0.##", inv) + " (under the turning parent)");
			Console.WriteLine("Spin: waterfall angle " + spun.ToString("0.##", inv) + " -> " + fall.transform.eulerAngles.y.ToString("0.##", inv)
				+ ", height " + fallHeight.ToString("0.####", inv) + " -> " + fall.transform.position.y.ToString("0.####", inv));
			Console.WriteLine("RainBow: part colour " + glowColour + " -> " + glowPart.material.color);
			Console.WriteLine("AnimatedTexture: texture offset " + offset + " -> " + lava.sharedMaterial.GetTextureOffset("_MainTex"));
			Console.WriteLine("MoveCamera: camera position " + cameraAt + " -> " + main.transform.position);
			Console.WriteLine("MiniMapResizer: minimap size " + miniMapSize + " -> " + miniMap.GetComponent<RectTransform>().sizeDelta);
			Console.WriteLine("Outline8: image vertices " + eightCount + " -> " + eight.meshVertices.Count);
			Console.WriteLine("CircleOutline: image vertices " + ringCount + " -> " + ring.meshVertices.Count);
			Console.WriteLine("OutlineController: highlighted renderers " + highlighted + " -> " + highlights.highlighted.Count + " (" + highlights.highlighted[0].renderers[0].name + ")");
			Console.WriteLine("Displace: WATER_VERTEX_DISPLACEMENT_ON " + displaceBefore + " -> " + displaceAfter);
			Console.WriteLine("GerstnerDisplace, switched off: WATER_VERTEX_DISPLACEMENT_OFF " + wavesOffBefore
				+ " -> " + Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_OFF"));
			Console.WriteLine("SpecularLighting: water light direction " + lightDir + " -> " + waterLook.GetVector("_WorldLightDir"));
			Console.WriteLine("ArrorHelperCollider: arrow colour " + arrowColour + " -> " + arrowLook.material.color);
			Console.WriteLine("PivotBasedCameraRig: pivot none -> " + rig.Pivot.name);
		}

		/// <summary>
		/// The child is parented with SetParent so it follows the parent's transform; Turner's
		/// rotation reaches Upright this way.
		/// </summary>
		static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent.transform);
			return child;
		}
	}
}
