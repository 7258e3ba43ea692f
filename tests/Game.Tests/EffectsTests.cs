/*
 * Makes one object for each effect script in a running session and drives them for 29 frames, with
 * a right-button drag, a minimap click, a walker entering a trigger and wave displacement switched
 * off. It then checks what each effect drives: lights, rotations, colours, texture tiling, camera
 * pan, UI mesh counts, highlights, water keywords and the arrow colour.
 */
using System.Collections.Generic;
using Assets.Scripts;
using UltimateJoystickExample.ThirdPerson;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Water;
using Xunit;

namespace Game.Tests
{
	public class EffectsTests
	{
		/// <summary>
		/// Subclassed only to read the protected m_Pivot, so the test can see which child the rig
		/// took as its pivot.
		/// </summary>
		private class Rig : PivotBasedCameraRig
		{
			public Transform Pivot
			{
				get { return m_Pivot; }
			}
		}

		[Fact]
		public void EachEffectChangesWhatItDrivesWhenStepped()
		{
			Session.Start();
			// the title scene is up, so no scene load destroys the objects made below
			Session.Frames(2);

			Light torch = new GameObject("Torch").AddComponent<Light>();
			torch.gameObject.AddComponent<FlickerLight>().light = torch;
			Light candle = new GameObject("Candle").AddComponent<SoftFlicker>().GetComponent<Light>();

			GameObject turner = new GameObject("Turner");
			turner.AddComponent<Rotate>();
			GameObject upright = new GameObject("Upright");
			upright.transform.SetParent(turner.transform);
			upright.AddComponent<NoRotate>();
			GameObject fall = new GameObject("Waterfall");
			fall.transform.position = new Vector3(0, 5, 0);
			fall.AddComponent<Spin>();

			GameObject glow = new GameObject("Glow");
			MeshRenderer glowPart = Child(glow, "Part").AddComponent<MeshRenderer>();
			glow.AddComponent<RainBow>();
			MeshRenderer lava = new GameObject("Lava").AddComponent<MeshRenderer>();
			// a sheet of four columns and two rows
			lava.gameObject.AddComponent<AnimatedTexture>().columns = 4;

			Camera main = new GameObject("Main").AddComponent<Camera>();
			main.gameObject.tag = "MainCamera";
			MoveCamera pan = main.gameObject.AddComponent<MoveCamera>();

			Button miniMap = new GameObject("MiniMap").AddComponent<Button>();
			miniMap.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 100);
			GameObject resizer = new GameObject("Resizer");
			resizer.AddComponent<MiniMapResizer>().MiniMapImage = miniMap;

			Image eight = new GameObject("Eight").AddComponent<Image>();
			eight.gameObject.AddComponent<Outline8>().effectDistance = new Vector2(2, 3);
			Image ring = new GameObject("Ring").AddComponent<Image>();
			ring.gameObject.AddComponent<CircleOutline>();

			HighlightsFX highlights = main.gameObject.AddComponent<HighlightsFX>();
			OutlineController outline = new GameObject("Outline").AddComponent<OutlineController>();
			outline.outlinePostEffect = highlights;
			outline.outliners = new OutlineController.OutlineData[] { new OutlineController.OutlineData() };
			outline.outliners[0].renderer = lava;
			outline.outliners[0].color = Color.red;

			GameObject water = new GameObject("Water");
			water.AddComponent<Displace>();
			// Checked straight after AddComponent and before any frame, so Displace turns the
			// keyword on during AddComponent itself.
			Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));
			GerstnerDisplace waves = water.AddComponent<GerstnerDisplace>();
			water.GetComponent<WaterBase>().sharedMaterial = new Material(Shader.Find("Water"));
			GameObject sun = new GameObject("Sun");
			sun.transform.rotation = Quaternion.Euler(50, 30, 0);
			water.AddComponent<SpecularLighting>().specularLight = sun.transform;

			GameObject arrow = new GameObject("Arrow");
			MeshRenderer arrowLook = arrow.AddComponent<MeshRenderer>();
			ArrorHelperCollider helper = new GameObject("ArrowHelper").AddComponent<ArrorHelperCollider>();
			helper.arror = arrow;
			BoxCollider zone = helper.gameObject.AddComponent<BoxCollider>();
			zone.isTrigger = true;
			zone.size = new Vector3(4, 4, 4);
			CharacterController walker = new GameObject("Walker").AddComponent<CharacterController>();
			walker.transform.position = new Vector3(10, 0, 0);

			GameObject rigObject = new GameObject("Rig");
			GameObject pivot = Child(rigObject, "Pivot");
			// The Pivot and Camera children exist before the rig is added, since its pivot is read
			// right after AddComponent.
			Child(pivot, "Camera").AddComponent<Camera>();
			Rig rig = rigObject.AddComponent<Rig>();
			Assert.Equal(pivot.transform, rig.Pivot);

			Session.Frames(20);
			float range = torch.range;
			float intensity = candle.intensity;
			Color glowColour = glowPart.material.color;
			Vector2 offset = lava.sharedMaterial.GetTextureOffset("_MainTex");
			// Holding the right button while the pointer moves 640 pixels right in one frame pans
			// MoveCamera to the x = 2 asserted below.
			Input.mousePosition = new Vector3(100, 100, 0);
			Input.SetMouseButton(1, true);
			Session.Frames(1);
			Input.mousePosition = new Vector3(740, 100, 0);
			Session.Frames(1);
			Input.SetMouseButton(1, false);
			// SendMessage calls the resizer's Click by name; the minimap's 200 by 100 becomes the
			// 400 by 200 checked below.
			resizer.SendMessage("Click");
			// From x = 10 to the origin puts the walker inside the helper's 4-unit trigger box,
			// which the blue arrow at the end checks.
			walker.Move(new Vector3(-10, 0, 0));
			waves.enabled = false;
			Session.Frames(7);

			Assert.NotEqual(range, torch.range);
			Assert.InRange(torch.range, 10f, 40f);
			Assert.NotEqual(intensity, candle.intensity);
			Assert.InRange(candle.intensity, 0.25f, 0.5f);
			// Frames(20) + 1 + 1 + 7 makes 29 frames since the turner was made; 20.88 is 29 ×
			// 0.72, while the NoRotate child stays at 0.
			Assert.Equal(20.88f, turner.transform.eulerAngles.y, 2);
			Assert.Equal(0f, upright.transform.eulerAngles.y, 2);
			Assert.Equal(5.8f, fall.transform.eulerAngles.y, 2);
			// The waterfall bobs within 0.0125 of its start height of 5, yet is not exactly at 5.
			Assert.InRange(fall.transform.position.y, 4.9875f, 5.0125f);
			Assert.NotEqual(5f, fall.transform.position.y);
			Assert.True(glowPart.material.color.b > glowColour.b);
			// Four columns and two rows give a 0.25 by 0.5 cell; between the two samples the
			// offset moved from column 0 to column 2 in the row at y 0.5.
			Assert.Equal(new Vector2(0.25f, 0.5f), lava.sharedMaterial.GetTextureScale("_MainTex"));
			Assert.Equal(new Vector2(0f, 0.5f), offset);
			Assert.Equal(new Vector2(0.5f, 0.5f), lava.sharedMaterial.GetTextureOffset("_MainTex"));
			Assert.Equal(2f, main.transform.position.x, 3);
			Assert.Equal(new Vector2(400, 200), miniMap.GetComponent<RectTransform>().sizeDelta);
			// 54 is the six-vertex quad stream nine times: eight shifted copies plus the unchanged
			// mesh. The default 100 by 100 rect has a corner at (50, 50), which the (2, 3)
			// distance moves to (52, 53).
			Assert.Equal(54, eight.meshVertices.Count);
			Assert.Contains(new Vector3(52, 53, 0), Positions(eight));
			// Eleven copies of the six-vertex quad.
			Assert.Equal(66, ring.meshVertices.Count);
			Assert.Single(highlights.highlighted);
			Assert.Same(lava, highlights.highlighted[0].renderers[0]);
			Assert.Equal(Color.red, highlights.highlighted[0].color);
			Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_OFF"));
			Assert.False(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));
			// The cast widens the sun's forward with w = 0, which the material's _WorldLightDir
			// must hold exactly.
			Assert.Equal((Vector4)sun.transform.forward, water.GetComponent<WaterBase>().sharedMaterial.GetVector("_WorldLightDir"));
			Assert.Equal(Color.blue, arrowLook.material.color);
		}

		private static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent.transform);
			return child;
		}

		/// <summary>
		/// Only positions are kept, so Contains can match a Vector3 against the graphic's last
		/// rebuilt triangle stream.
		/// </summary>
		private static List<Vector3> Positions(Graphic graphic)
		{
			List<Vector3> positions = new List<Vector3>();
			foreach (UIVertex v in graphic.meshVertices)
			{
				positions.Add(v.position);
			}
			return positions;
		}
	}
}
