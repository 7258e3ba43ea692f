/*
 * Builds the dungeon's tile world under a "WorldMap" object, places moving objects there and keeps
 * the on-screen health, score, key and star display current. Init clears the map and loads prefabs
 * from Resources into instance fields, and CopyToStatic then publishes them to the static fields
 * that the static CreateTile overloads, OverDistance checks and placement helpers read. The static
 * World object must exist before any tile is created, because every spawned object is parented to
 * it. Map coordinates pass through GetVector, which scales them into world space, and SetMat and
 * SetMatDark share two material caches that ResetMap empties so a new level color takes effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace Platformer
{
	public class GameScreen 
	{
        /// <summary>
        /// Extra height added by the placement helpers before GetVector scales it by -7.5; with
        /// zoff 0.03 an object sits 0.225 world units higher.
        /// </summary>
        const float zoff = 0.03f;
        const float yoff = 0;
      
        /// <summary>
        /// Parent transform of every tile and object spawned here; ResetMap sets it together with
        /// _World, and CreateTile dereferences it on every call.
        /// </summary>
        public static GameObject World;
		/// <summary>
		/// Shared prefab slots read by the static CreateTile overloads; only those listed in
		/// CopyToStatic are filled from the instance fields, and Platform, Wall, Door1, Door2,
		/// Stairs and Tree must be assigned before any wall, door, stair or tree tile is built.
		/// </summary>
		public static Object Platform;
		public static Object Tree;
		public static Object Wall;
        public static Object Door1;
        public static Object Door2;
        public static Object Stairs;
        public static Object Wizard; 
		public static Object Acid; 
		public static Object KingSkull;
		public static Object Skull; 
		public static Object SmallSkull;
		public static Object Spider; 
		public static Object SpiderKing; 
		public static Object Knight; 
		public static Object Gold; 
		public static Object Fire1; 
		public static Object Fire2;
		public static Object Fire3; 
		public static Object Fire4; 
        public static Object Ball;
        public static Object Boss;


        /// <summary>
        /// Pixels per map tile; the Move helpers divide pixel positions by it before scaling, so x
        /// = 64 becomes tile 2.
        /// </summary>
        public static int tileSize = 32;
		public static float speed = 1;
		public static int stopWait = 20;

		/// <summary>
		/// These tints are compared exactly against tile colors: _upperCol and _upperCol2 lower a
		/// prefab tile by 0.3, and SubFolder uses all of them to pick a prefab subfolder.
		/// </summary>
		public static Color _upperCol = Color.Lerp (Color.white, Color.black, 0.1f);
		public static Color _upperCol3 = Color.Lerp (Color.white, Color.black, 0.2f);
        public static Color _upperCol2 = Color.Lerp(Color.cyan, Color.black, 0.5f);
        public static Color _darkred = Color.Lerp(Color.red, Color.black, 0.5f);
        public static Color _darkyellow = Color.Lerp(Color.yellow, Color.black, 0.5f);

        /// <summary>
        /// Looked up once when the class is first used; SetMat and SetMatDark assign these to
        /// cloned materials according to the requested shader name.
        /// </summary>
        private static Shader _Mobile = Shader.Find("Unlit/Texture_color");
        private static Shader _Standard = Shader.Find("Standard");
        private static Shader _Standard2 = Shader.Find("Mobile/Diffuse");

        /// <summary>
        /// Caches of tinted material clones, so renderers that share a source material also share
        /// one clone instead of each getting a new one; the dark list holds the 30 percent darker
        /// variant.
        /// </summary>
        public static List<Material> _listMats = null;
        public static List<Material> _listMatsDark = null;

        /// <summary>
        /// Tint written into "_Color" when SetMat or SetMatDark creates a clone; cached clones keep
        /// the old tint until ResetMap clears the caches.
        /// </summary>
        public static Color LevelColor;

		public UnityEngine.UI.Text _score;
        public UnityEngine.UI.Slider _hearts;
        private UnityEngine.UI.Image _inv;
        private UnityEngine.UI.Image _starScore;
        /// <summary>
        /// Last inventory value shown, so Draw reloads the key sprite only when it changes; because
        /// it starts at 0, a first call with inventory 0 leaves the image as it is.
        /// </summary>
        private int _invNo = 0;
        /// <summary>
        /// Starts at -1 so that the first Draw call sets the star image for any star score of 0 or
        /// more.
        /// </summary>
        private int _starScoreValue = -1;
        
		public GameObject _World;
		public Object _Wizard; 
		public Object _Acid; 
		public Object _KingSkull;
		public Object _Skull; 
		public Object _SmallSkull;
		public Object _Spider; 
		public Object _SpiderKing; 
		public Object _Knight; 
		public Object _Fire1; 
		public Object _Fire2;
		public Object _Fire3; 
		public Object _Fire4; 
		public Object _Gold; 
		public Object _Ball;
		public Object _Boss;
        public Object _Key1;
        public Object _Key2;
        public Object _Key3;
        public Object _Score0;
        public Object _Score1;
        public Object _Score2;
        public Object _Score3;


        /// <summary>
        /// Forwards to the full wall builder with Edge2 set to false.
        /// </summary>
        public static MapTile CreateTile(float x, float y, Material lowerfloorspr, Material topfloorspr, Material wallspr, Color tileColor, string Layer, GameObject item, Material lowerfloorwallspr, bool Edge)
        {
            return GameScreen.CreateTile(x, y, lowerfloorspr, topfloorspr, wallspr, tileColor, Layer, item, lowerfloorwallspr, Edge, false);
        }
		/// <summary>
		/// Forwards to the prefab-based builder with the object name "MapTile", which marks the
		/// tile as a static floor.
		/// </summary>
		public static MapTile CreateTile(float x, float y, Color tileColor, string Layer, GameObject item, string prefabName, float height) 
		{
            return GameScreen.CreateTile(x, y, tileColor, Layer, item, prefabName, height, "MapTile");
		}
        /// <summary>
        /// Call ResetMap first so the fresh WorldMap exists, then load each prefab from
        /// Resources/Prefabs; CopyToStatic must follow before the static helpers can use these
        /// prefabs.
        /// </summary>
        public void Init (string tileSet)
		{	
			ResetMap();
			_Wizard = FindObj("Wizard");
			_Acid = FindObj("Acid");
			_Skull = FindObj("Skull");
			_KingSkull = FindObj("KingSkull");
			_SmallSkull = FindObj("SmallSkull");
			_Spider = FindObj("Spider");
			_SpiderKing = FindObj("KingSpider");
			_Fire1 = FindObj("Fire1");
			_Fire2 = FindObj("Fire2");
			_Fire3 = FindObj("Fire3");
			_Fire4 = FindObj("Fire4");
			_Ball = FindObj("Ball");
			_Boss = FindObj("Boss");
			_Gold = FindObj("gold_coins");
			_Knight = FindObj("knight");
            _Key1 = FindObj("Key1");
            _Key2 = FindObj("Key2");
            _Score0 = FindObj("Score0");
            _Score1 = FindObj("Score1");
            _Score2 = FindObj("Score2");
            _Score3 = FindObj("Score3");
		}

        /// <summary>
        /// DestroyImmediate removes the old WorldMap at once, so the Find calls in the same frame
        /// cannot return it and the new map replaces it cleanly.
        /// </summary>
        public void ResetMap()
        {
            GameObject map = GameObject.Find("WorldMap");
            if (map != null)
            {
                Object.DestroyImmediate(map);
            }
            // Clearing the caches makes the next SetMat and SetMatDark calls build fresh clones
            // tinted with the current LevelColor.
            if (_listMats != null) _listMats.Clear();
            if (_listMatsDark != null) _listMatsDark.Clear();
            
			GameObject parent = GameObject.Find("World");
			// A new WorldMap is created only when a "World" object exists; otherwise _World and
			// World keep their previous values.
			if(parent != null) {
				map = new GameObject("WorldMap");
				map.transform.parent = parent.transform;
				map.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
				_World = map;
				World = _World;
            }
        }

		/// <summary>
		/// Returns whatever Resources.Load gives for the path under "Prefabs/", so a missing prefab
		/// shows up as a null field.
		/// </summary>
		Object FindObj(string name) {
			return Resources.Load("Prefabs/" + name);
		}

		/// <summary>
		/// Publishes the instance prefab fields to the statics that the static spawning and
		/// distance code reads; run it after Init.
		/// </summary>
		public void CopyToStatic () {
			World = _World;
			Wizard = _Wizard; 
			Acid = _Acid; 
			KingSkull = _KingSkull;
			Skull = _Skull; 
			SmallSkull = _SmallSkull;
			Spider = _Spider; 
			SpiderKing = _SpiderKing; 
			Fire1 = _Fire1; 
			Fire2 = _Fire2;
			Fire3 = _Fire3; 
			Fire4 = _Fire4; 
			Ball = _Ball;
			Boss = _Boss;
			Gold = _Gold; 
			Knight = _Knight; 
		}

		/// <summary>
		/// Shows a live item within 50 map units of the wizard and hides it beyond that, while an
		/// inactive item is always hidden. The distance is truncated, so 50.9 counts as 50 and
		/// stays visible. SetActive is called only when the state actually changes.
		/// </summary>
		public static void OverDistance(ref Vector2 item, ref GameObject go, bool ActiveItem)
		{
			if(go == null) return;
			if (ActiveItem == true) {
				int wd = (int)Vector2.Distance (MapLoad.gMapState._wizard.mapPosition, item);
				if (wd > 50) {
					if (go.activeSelf == true)
						go.SetActive (false);
				} else {
					if (go.activeSelf == false)
						go.SetActive (true);
				}
			} else {
				if (go.activeSelf == true)
					go.SetActive (false);
			}
		}
		/// <summary>
		/// Sorts a tile into three bands by its truncated distance from the wizard: over 60, from
		/// 31 to 60, and 30 or less, each with its own visibility call. For example, a distance of
		/// 45.7 becomes 45 and calls setInvisible.
		/// </summary>
		public static void OverDistance(ref MapTile currentItem)
		{
			if (currentItem == null || currentItem.go == null) return;
			
			Vector2 v = new Vector2(currentItem.Actx, currentItem.Acty);
			if (currentItem.go == null) return;
			int wd = (int)Vector2.Distance (MapLoad.gMapState._wizard.mapPosition, v);
			if (wd > 60) {
				currentItem.setInvisible2 ();
			} else if (wd > 30) {
				currentItem.setInvisible ();
			} else {
				currentItem.setVisible ();
			}
		}

		/// <summary>
		/// The three OverDistanceFromWiz checks differ only in their cutoff (200, 30 and 5). Each
		/// converts the Vector2 to a Vector3 with z = 0, truncates the distance and returns true
		/// only when it is strictly greater than the cutoff, so 200.9 still returns false here.
		/// </summary>
		public static bool OverDistanceFromWiz (Vector2 pos)
		{
			int wd = (int)Vector3.Distance (MapLoad.gMapState._wizard.mapPosition, pos);
			if (wd > 200) return true;
			return false;
		}
		public static bool OverDistanceFromWiz2 (Vector2 pos)
		{
			int wd = (int)Vector3.Distance (MapLoad.gMapState._wizard.mapPosition, pos);
            if (wd > 30) return true;
            return false;
		}
		public static bool OverDistanceFromWiz3 (Vector2 pos)
		{
			int wd = (int)Vector3.Distance (MapLoad.gMapState._wizard.mapPosition, pos);
			if (wd > 5)
				return true;
			else
				return false;
		}
        public static MapTile CreateTile(float x, float y, Color tileColor, string Layer, GameObject item, string prefabName, float height, string name)
        {
            return GameScreen.CreateTile(x, y, tileColor, Layer, item, prefabName, height, name, true);
        }


        /// <summary>
        /// Builds a tile from a prefab chosen by color. A black color returns a tile with no
        /// object. Otherwise it loads the prefab from the color subfolder, falls back to the Tiles1
        /// root and then to an empty GameObject, then tags it, tints its Front child and positions
        /// it. Any exception is logged with the prefab name and turned into an object-less tile.
        /// </summary>
        public static MapTile CreateTile (float x , float y, Color tileColor, string Layer, GameObject item, string prefabName, float height, string name, bool MiniMap)
		{
			try {
			    // Grid indices use 20 units per cell, so x = 45 and y = 120 give 2 and 6, and the
			    // D2 format writes "0206".
			    int xpos = (int)(x / 20.0f);
			    int ypos = (int)(y / 20.0f);
			    string nm = string.Format ("{0}{1,2:D2}{2,2:D2}", name, xpos, ypos);

				// The spawned object is named after the prefab; only the extra floor piece below
				// keeps the coordinate-based name.
				nm = prefabName;

				// Black marks an empty cell; the returned MapTile still carries the position and
				// item.
				if (tileColor == Color.black) return new MapTile (null, null, x, y, tileColor, item);

				// Upper tints lower the tile by 0.3 before scaling, which at -7.5 per unit raises
				// it 2.25 world units.
				if (tileColor == _upperCol || tileColor == _upperCol2)
					height -= 0.3f;
								
				// A "floor" prefab also gets a separate floor piece under it at the same spot,
				// named for example "FloorTile0206".
				if (prefabName == "floor") {
					Object floorprefab = Resources.Load ("Prefabs/Tiles1/floor");
					GameObject floor = ((GameObject)Object.Instantiate (floorprefab));
					floor.transform.parent = World.transform;
					// Position example: x = 20 and y = 40 give 3.28 and -6.32, which GetVector
					// scales to world x 102.5 and z -197.5.
					floor.transform.localPosition = GetVector(x / 6.25f + 0.08f , -y / 6.25f + 0.08f, height);
					floor.tag = "Floor";
					string flr = string.Format ("{0}{1,2:D2}{2,2:D2}", "FloorTile", xpos, ypos);
					floor.name = flr;
				}
				
				string subfolder = SubFolder (tileColor);
				string folder = "Tiles1";

				
				Object prefab = Resources.Load ("Prefabs/" + folder + "/" + subfolder + "/" + prefabName);
				GameObject go;

				if (prefab == null) {
					prefab = Resources.Load ("Prefabs/" + folder + "/" + prefabName);
					if (prefab == null) 
						go = new GameObject ();
					else
						go =((GameObject)Object.Instantiate (prefab));
				}
				else
					go = ((GameObject)Object.Instantiate (prefab));
		

				go.transform.parent = World.transform;
				go.name = nm;
				// "MapTile" objects are tagged Floor and marked static, while "Platform" objects
				// get their own tag and stay non-static.
				if (name == "MapTile") {
					go.tag = "Floor";
					go.isStatic = true;
				}
				else 
				if (name == "Platform") {
					go.tag = "Platform";
				}
				
				// The Front child is found at any depth by Search and moved to the Floor layer; a
				// prefab without one skips this step.
				Transform top = GameScreen.Search (go.transform, "Front");
				if (top != null) {
					GameObject fr = top.gameObject;
					if (fr != null) {
						MeshRenderer frontrend = fr.GetComponent<MeshRenderer> ();			
						SetColour (frontrend, tileColor);
						fr.layer = LayerMask.NameToLayer ("Floor");
					}
				}
				
				go.transform.localPosition = GetVector(x / 6.25f + 0.08f , -y / 6.25f + 0.08f, height);
				return new MapTile (go, null, x, y, tileColor, item, MiniMap, prefabName);
					
			}
			catch {
				Debug.Log (prefabName);
				return new MapTile (null, null, x, y, tileColor, item, MiniMap);
			}
		}

		/// <summary>
		/// Builds a layered tile: a base from the Platform or Wall prefab at height 0.55, plus an
		/// optional second object at height 0.23 for walls, force walls, special walls, doors,
		/// stairs or trees. Both are returned in one MapTile, and the second object is null for
		/// plain floors.
		/// </summary>
		public static MapTile CreateTile (float x , float y, Material lowerfloorspr, Material topfloorspr, Material wallspr, Color tileColor, string Layer, GameObject item, Material lowerfloorwallspr, bool Edge, bool Edge2)
		{
			string tileName = Layer;
			bool castshadow = true;
            
            // A "Map" layer is only a floor prefab at height 0.55 and returns before any base or
            // wall object is built.
            if (Layer == "Map") {
				Object pf = Resources.Load ("Prefabs/Tiles1/floor");
				GameObject go1 = ((GameObject)Object.Instantiate (pf));
				go1.transform.parent = World.transform;
				go1.name = "MapTile";
				go1.tag = "Floor";
				go1.transform.localPosition = GetVector(x / 6.25f + 0.08f , -y / 6.25f + 0.08f, 0.55f);
				return new MapTile (go1, null, x,y, tileColor,item);
			}
			
			
			// Wall, Map and Stairs all build under the name "MapTile"; for example, a Stairs layer
			// gives a base tagged Floor and a stairs object named "MapTile".
			if (tileName == "Wall" || tileName=="Map" || tileName=="Stairs") tileName = "MapTile";
			string baseName = tileName;
			// Force and special walls, stairs and trees still use the plain wall prefab as their
			// base.
			if (baseName=="Force" || baseName == "WallForce" || baseName == "WallSpec1" || baseName == "WallSpec2" || baseName == "WallSpec3" 
				|| baseName == "Stairs" || baseName == "Tree") baseName = "MapTile";
			
			MeshRenderer frontrend = null;
			MeshRenderer bottomrend = null;
			MeshRenderer leftrend = null;
			MeshRenderer centerrend = null;
			MeshRenderer toprend = null;
											
            GameObject base1;
			if (baseName == "MapPlatform") base1 = ((GameObject)Object.Instantiate (Platform));
			else {
				base1 = ((GameObject)Object.Instantiate (Wall));
                if (tileName == "MapTile") base1.tag = "Floor";
            }
            base1.name = baseName;

			// The base prefab must have a Bottom child; without it Find returns null and the
			// .gameObject access throws.
			GameObject bt = base1.transform.Find ("Bottom").gameObject;
			MeshRenderer btrend = bt.GetComponent<MeshRenderer> ();

			btrend.castShadows = false;
            SetColour(btrend, tileColor);

			// The base's bottom face is removed unless Edge is set, in which case
			// lowerfloorwallspr replaces its material when one is given.
			if (!Edge) {
				btrend.material = null;
				btrend.enabled = false;
				bt.SetActive (false);

			} else if (lowerfloorwallspr != null) {
				btrend.sharedMaterial = lowerfloorwallspr;
			}

                // Force, WallForce, special walls and MapPlatform tiles neither cast nor receive
                // shadows; Force and special walls are then handled as Wall, and MapPlatform as
                // Map.
                if (Layer == "Force") {
                    Edge = true;
                    Layer = "Wall";
                    castshadow = false;
                }

                if (Layer == "WallForce")
                {
                    Layer = "WallForce";
                    castshadow = false;
                }

                        
                if (Layer == "WallSpec1" || Layer == "WallSpec2" || Layer == "WallSpec3")
                {
                    Layer = "Wall";
                    castshadow = false;
                }

                if (Layer == "MapPlatform")
                {
                    Layer = "Map";
                    castshadow = false;
                }

                btrend.receiveShadows = castshadow;



                GameObject obj = null;

				base1.transform.parent = World.transform;

				// The Front child of the base is the floor face. It keeps lowerfloorspr or is
				// destroyed when no material is given, while the Left child is always hidden.
				GameObject front = base1.transform.Find ("Front").gameObject;
            base1.SetActive(true);
				base1.transform.localPosition = GetVector(x / 6.25f + 0.08f, -y / 6.25f + 0.08f, 0.55f);

				frontrend = front.GetComponent<MeshRenderer> ();
				frontrend.castShadows = false;
            frontrend.receiveShadows = castshadow;

            GameObject lft = base1.transform.Find ("Left").gameObject;
				lft.SetActive (false);

				if (lowerfloorspr != null) {
					frontrend.sharedMaterial = lowerfloorspr;
				} else {
					frontrend.material = null;
					frontrend.enabled = false;
					killObj (ref frontrend);
				}

				if (lowerfloorspr != null) {
					frontrend.sortingLayerName = Layer;
				}
			// Force and special walls use their own prefab from Resources/Prefabs ("ForceWall" or
			// the layer name) at wall height instead of a second Wall instance.
			if (tileName == "WallForce" || tileName == "Force")
            {
                UnityEngine.Object wallprefab = FindPrefab("ForceWall");

                obj = (GameObject)Object.Instantiate(wallprefab);
                obj.name = tileName;
                obj.transform.parent = World.transform;
                obj.transform.localPosition = GetVector(x / 6.25f + 0.08f, -y / 6.25f + 0.08f, 0.23f);
            }
            else if (tileName == "WallSpec1" || tileName == "WallSpec2" || tileName == "WallSpec3" )
			{
				UnityEngine.Object wallprefab = GameScreen.FindPrefab(tileName);
				
				obj = (GameObject)Object.Instantiate(wallprefab);
				obj.name = tileName;
				obj.transform.parent = World.transform;
				obj.transform.localPosition = GetVector(x / 6.25f + 0.08f, -y / 6.25f + 0.08f, 0.23f);
			}
			else if (Layer =="Wall") {
				obj = ((GameObject)Object.Instantiate (Wall));
				obj.name = tileName;
				obj.transform.parent = World.transform;
				GameObject bt_inner = obj.transform.Find ("Bottom").gameObject;
				GameObject lt_inner = obj.transform.Find ("Left").gameObject;
				obj.SetActive(true);

				if (wallspr == null || !Edge) {
					bt_inner.SetActive (false);
					killObj (ref bt_inner);
				}
				if (wallspr == null || !Edge2) {
					lt_inner.SetActive (false);
					killObj (ref lt_inner);
				}
					
				obj.transform.localPosition = GetVector(x / 6.25f + 0.08f , -y / 6.25f + 0.08f, 0.23f);
				// Unity's == treats an object destroyed by killObj as null, so a removed side
				// leaves its renderer variable null and the material setup skips it.
				if (bt_inner != null) bottomrend = bt_inner.GetComponent<MeshRenderer> ();
				if (lt_inner != null) leftrend = lt_inner.GetComponent<MeshRenderer> ();

				// With a wall material, each remaining side gets it on the layer's sorting layer
				// and follows castshadow; without one, the collider and side renderers are turned
				// off.
				if (wallspr != null) {
					if (bottomrend != null) {
						bottomrend.sortingLayerName = Layer;
						bottomrend.sharedMaterial = wallspr;
						bottomrend.castShadows = castshadow;
						bottomrend.receiveShadows = castshadow;
						}
					if (leftrend != null) {
						leftrend.sortingLayerName = Layer;
						leftrend.sharedMaterial = wallspr;
						leftrend.castShadows = castshadow;
						leftrend.receiveShadows = castshadow;
						}
				}
				else
				{
                        BoxCollider bc = obj.GetComponent<BoxCollider>();
                        bc.enabled = false;
						if (bottomrend != null) bottomrend.enabled = false;
						if (leftrend != null) leftrend.enabled = false;
				}

				// The wall's Front child becomes the top face, drawn on "TopFloor" with
				// topfloorspr.
				GameObject ft = obj.transform.Find ("Front").gameObject;
				toprend = ft.GetComponent<MeshRenderer> ();
				// setup rendering order
				toprend.sortingLayerName = "TopFloor";
				toprend.sharedMaterial = topfloorspr;
				toprend.castShadows = castshadow;
			}

			
			// Doors are built from the Door1 or Door2 prefab, with the bottom drawn on the "Wall"
			// sorting layer and the front on "TopFloor".
			if (Layer=="Door1" || Layer == "Door2") {			
				if (Layer =="Door1") {
					obj = ((GameObject)Object.Instantiate (Door1));
					obj.name = tileName;
				} else {
					obj = ((GameObject)Object.Instantiate (Door2));
					obj.name = tileName;
				}
					
				obj.transform.parent = World.transform;
				GameObject bt_inner = obj.transform.Find ("Bottom").gameObject;
				obj.SetActive(true);

				obj.transform.localPosition = GetVector(x / 6.25f + 0.08f , -y / 6.25f + 0.08f, 0.23f);
				bottomrend = bt_inner.GetComponent<MeshRenderer> ();
				bottomrend.sortingLayerName = "Wall";
								
				GameObject ft = obj.transform.Find ("Front").gameObject;
				toprend = ft.GetComponent<MeshRenderer> ();
				toprend.sortingLayerName = "TopFloor";
			} 
			
			if (Layer=="Stairs") {			
					obj = ((GameObject)Object.Instantiate (Stairs));

				obj.name = tileName;
				obj.transform.parent = World.transform;

				obj.SetActive(true);
				obj.transform.localPosition = GetVector(x / 6.25f + 0.08f , -y / 6.25f + 0.08f, 0.23f);
				
			} 
			
			if (Layer=="Tree") {
				obj = ((GameObject)Object.Instantiate (Tree));

				obj.name = tileName;
				obj.transform.parent = World.transform;

				obj.SetActive(true);
				obj.transform.localPosition = GetVector(x / 6.25f + 0.08f , -y / 6.25f + 0.08f, 0.23f);
				// The tree prefab needs a MeshRenderer on its root; it is drawn on the "Stairs"
				// sorting layer.
				centerrend = obj.GetComponent<MeshRenderer> ();
				// setup rendering order
				centerrend.sortingLayerName = "Stairs";

			}


            SetColour(frontrend, tileColor);
            SetColour(btrend, tileColor);
            SetColour(bottomrend, tileColor);
            SetColour(centerrend, tileColor);
            SetColour(toprend, tileColor);

            return new MapTile (base1, obj, x,y, tileColor,item, true, tileName);
		}
		/// <summary>
		/// Maps a map position to world space with 31.25 per unit on the ground plane and -7.5 per
		/// unit of height. For example, (3.28, -6.32, 0.55) becomes (102.5, -4.125, -197.5).
		/// </summary>
		public static Vector3 GetVector (float x, float y, float z) {
			return new Vector3 (x * 31.25f, z * -7.5f, y * 31.25f);
		}

		/// <summary>
		/// Same scaling as GetVector, but the y position stays on world y and the height goes to
		/// world z.
		/// </summary>
		public static Vector3 GetVector2 (float x, float y, float z) {
			return new Vector3 (x * 31.25f, y * 31.25f, z * -7.5f);
		}

		/// <summary>
		/// Reading .material gives this renderer its own material copy, so the color change touches
		/// no other renderer that shares the material.
		/// </summary>
		public static void UpdateTile(MapTile go, Material spr,Material wallspr,Color tileColor,string Layer)
		{	
			 MeshRenderer rend = go.renderer;

			rend.material = spr;
			rend.material.color = tileColor;
		}

        public static Object FindPrefab(string name)
        {
            return Resources.Load("Prefabs/" + name);
        }

        /// <summary>
        /// Recursive child search of a transform by name.
        /// </summary>
        public static Transform Search(Transform target, string name)
        {
            if (target.name == name) return target;

            for (int i = 0; i < target.childCount; ++i)
            {
                var result = Search(target.GetChild(i), name);
                if (result != null) return result;
            }

            return null;
        }

		static void SetColour (MeshRenderer destMat, Color tileColour)
        {
		}

		static void SetColour(Light light, Color tileColour)
		{
			light.color = tileColour;
		}

        /// <summary>
        /// Swaps every material on the renderer that uses either shader name for a clone with the
        /// requested shader, tinted with LevelColor. Clones are cached by shader, name and texture
        /// x offset, so identical sources share one clone. Other materials and empty slots are
        /// kept, and the whole array is written back at once, because changing single entries of
        /// sharedMaterials does not update the renderer.
        /// </summary>
        public static void SetMat(MeshRenderer mr,string Shader,string replaceShader)
        {
            if (_listMats == null)
            {
                _listMats = new List<Material>();
            }
            Material[] newMaterials = new Material[mr.sharedMaterials.Length];

            for (int j = 0; j < mr.sharedMaterials.Length; j++)
            {
                if (mr.sharedMaterials[j] != null && (mr.sharedMaterials[j].shader.name == replaceShader
                    || mr.sharedMaterials[j].shader.name == Shader)
                    )
                {
                    // Including the texture x offset keeps materials that differ only in offset
                    // apart, for example "Brick0" and "Brick0.5".
                    string mname = mr.sharedMaterials[j].name + mr.sharedMaterials[j].mainTextureOffset.x;

                    IEnumerable<Material> mats = _listMats.Where(item => item.shader.name == Shader && item.name + item.mainTextureOffset.x == mname);
                    if (mats.Any())
                    {
                        Material newmat = mats.First();
                        newMaterials[j] = newmat;
                    }
                    else
                    {
                        // Clone the shared material as it is to keep all their properties.
                        Material newMat = new Material(mr.sharedMaterials[j]);

                        //now apply your shader to it
                        if (Shader == "Standard")
                        {
                            newMat.shader = _Standard;
                        }
                        if (Shader == "Mobile/Diffuse")
                        {
                            newMat.shader = _Standard2;
                        }
                        if (Shader == "Unlit/Texture_color")
                        {
                            newMat.shader = _Mobile;
                        }

                        Color cl = LevelColor;
                        newMat.SetColor("_Color", cl);
                        _listMats.Add(newMat);

                        newMaterials[j] = newMat;
                    }

                }
                else
                {
                    newMaterials[j] = mr.sharedMaterials[j];
                }

            }

            // Copy the new materials back to the shared materials array.
            mr.sharedMaterials = newMaterials;
        }

        /// <summary>
        /// Same as SetMat, but the clones are darkened 30 percent toward black and cached only by
        /// shader and name, ignoring the texture offset.
        /// </summary>
        public static void SetMatDark(MeshRenderer mr, string Shader, string replaceShader)
        {
            if (_listMatsDark == null)
            {
                _listMatsDark = new List<Material>();
            }
            Material[] newMaterials = new Material[mr.sharedMaterials.Length];

            for (int j = 0; j < mr.sharedMaterials.Length; j++)
            {
                if (mr.sharedMaterials[j] != null && (mr.sharedMaterials[j].shader.name == replaceShader
                    || mr.sharedMaterials[j].shader.name == Shader)
                    )
                {
                    string mname = (mr.sharedMaterials[j].name);

                    IEnumerable<Material> mats = _listMatsDark.Where(item => item.shader.name == Shader && item.name == mname);
                    if (mats.Any())
                    {
                        Material newmat = mats.First();
                        newMaterials[j] = newmat;
                    }
                    else
                    {
                        // Clone the shared material as it is to keep all their properties.
                        Material newMat = new Material(mr.sharedMaterials[j]);

                        //now apply your shader to it
                        if (Shader == "Standard")
                        {
                            newMat.shader = _Standard;
                        }
                        if (Shader == "Mobile/Diffuse")
                        {
                            newMat.shader = _Standard2;
                        }
                        if (Shader == "Unlit/Texture_color")
                        {
                            newMat.shader = _Mobile;
                        }

                        Color cl = Color.Lerp(LevelColor, Color.black, 0.3f);
                        newMat.SetColor("_Color", cl);
                        _listMatsDark.Add(newMat);

                        newMaterials[j] = newMat;
                    }

                }
                else
                {
                    newMaterials[j] = mr.sharedMaterials[j];
                }

            }

            // Copy the new materials back to the shared materials array.
            mr.sharedMaterials = newMaterials;
        }

        /// <summary>
        /// Destroys the renderer's whole GameObject at once rather than at the end of the frame, so
        /// later checks in the same call see it as gone.
        /// </summary>
        static void killObj (ref MeshRenderer rend) {
			Object.DestroyImmediate (rend.gameObject);
		}
		static void killObj (ref GameObject go) {
			Object.DestroyImmediate (go);
		}

        /// <summary>
        /// Returns null for a null prefab; otherwise the instance goes under the current game
        /// screen's world object with its prefab-local transform and is made active.
        /// </summary>
        public static GameObject CreateSprite2(float x, float y, UnityEngine.Object org, int height)
        {
            if (org == null) return null;

            GameObject go = ((GameObject)Object.Instantiate(org));
            go.transform.parent = MapLoad.gMapState._gameScreen._World.transform;
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// Turns a pixel position into a local position: divide by tileSize and 6.25, then add
        /// offsets 0.05 and -0.11. For example, x = y = 64 give 0.37 and 0.21, which become world x
        /// 11.5625 and z -6.5625, with the height raised by zoff.
        /// </summary>
        public static void MoveGameObject2(ref Transform trans, float x, float y, float z)
        {
            float moveX;
            float moveY;
            float px = 0.0f;
            float py = 0.0f;
            px = 0.05f;
            py = -0.11f;
            moveX = px + (x) / tileSize / 6.25f;
            moveY = py + (y) / tileSize / 6.25f;
            trans.localPosition = GetVector(moveX, -moveY, z + zoff);
        }

		/// <summary>
		/// Same mapping as MoveGameObject2, but it takes x and z as the pixel position, keeps y as
		/// height and returns GetVector2's layout instead of moving a transform.
		/// </summary>
		public static Vector3 ConvertFromMap (Vector3 inPos) {
            float moveX;
            float moveY;
            float px = 0.0f;
            float py = 0.0f;
            px = 0.05f;
            py = -0.11f;
            moveX = px + (inPos.x) / tileSize / 6.25f;
            moveY = py + (inPos.z) / tileSize / 6.25f;
            return GetVector2(moveX, -moveY, inPos.y + zoff);
        }
		/// <summary>
		/// Divides world x and z by 31.25, then multiplies by 6.25, and negates the z result. For
		/// example, (100, y, 100) gives (20, -20, 0), and world y is dropped.
		/// </summary>
		public static Vector3 ConvertPosToMap (Vector3 inPos) {
			float moveX;
			float moveY;
			moveX = (inPos.x) / 31.25f * 6.25f;
			moveY = (inPos.z ) / 31.25f * 6.25f;
			return new Vector3(moveX, -moveY);
		}

		/// <summary>
		/// Adds the same offsets as ConvertFromMap but with no pixel scaling, so the input is
		/// already in map units.
		/// </summary>
		public static Vector3 ConvertFromMap2 (Vector3 inPos) {
			float moveX;
			float moveY;
			float px = 0.0f;
			float py = 0.0f;
			px = 0.05f;
			py = -0.11f;
			moveX = px + (inPos.x);
			moveY = py + (inPos.y);
			return GetVector2(moveX, -moveY, inPos.z + zoff);
		}


		/// <summary>
		/// A level z is turned into a height of 0.32 - 0.3z; for example, z = 1 gives 0.02, which
		/// with zoff is world y -0.375.
		/// </summary>
		public static void MoveGameObject3(ref Transform trans, float x, float y, float z)
        {
            MoveGameObject2(ref trans, x, y, 0.32f - z * 0.3f);
        }

        /// <summary>
        /// Sets world coordinates directly, 2.5 units per level above -2.5, so z = 2 gives world y
        /// 2.5.
        /// </summary>
        public static void MoveGameObject4(ref Transform trans, float x, float y, float z)
        {
            trans.localPosition = new Vector3(x, -2.5f + z * 2.5f, y);
        }

		/// <summary>
		/// A height of 100 is ground level (z = 0) and each 400 above it lowers the height argument
		/// by 0.32. So 100 gives 0.33, or world y -2.475, and 500 gives 0.01, or -0.075.
		/// </summary>
		public static void MoveWizard(ref Transform trans, float x, float y, int height)
		{
			float moveX;
			float moveY;
			float z = (height - 100f) / 400f;
			float px = 0.0f;
			float py = 0.0f;
			px = 0.05f;
			py = -0.11f;
			moveX = px + (x) / tileSize / 6.25f ;
			moveY = py + ( y ) / tileSize / 6.25f ;
			if (trans != null)
				trans.localPosition = GetVector(moveX, -moveY, 0.2f - z * 0.32f + zoff + 0.1f );
		}

        /// <summary>
        /// Reads a map position and height back from a transform. World y -2.5 gives height 100,
        /// and y 0 gives 212.16, which Convert.ToInt32 rounds to 212. A null transform leaves both
        /// values unchanged.
        /// </summary>
        public static void SetMapPositon(Transform tran, ref Vector2 mapPosition, ref int height)
        {
            if (tran == null) return;
            mapPosition.x = tran.localPosition.x;
            mapPosition.y = tran.localPosition.z;
            height = System.Convert.ToInt32((2.5f + tran.localPosition.y) / 2.229f * 100 + 100);
        }

		/// <summary>
		/// Updates the HUD, finding each UI element by name the first time. Health and score are
		/// written on every call, while the key and star images reload only when their values
		/// change. The heart, score and inventory objects must exist, but a missing StarScore
		/// object just skips the stars.
		/// </summary>
		public void Draw(int health, int score, int inventory, int starScore, Color invColor)
        {
			if(_hearts == null) {
                GameObject uihearts = GameObject.Find("UIHeartSlider");
                _hearts = uihearts.GetComponent<UnityEngine.UI.Slider>();
            }

			if(_score == null) {
                GameObject uiscore = GameObject.Find("UIScore");
                _score = uiscore.GetComponent<UnityEngine.UI.Text>();
            }

            if (_inv == null)
            {
                GameObject ui_inv = GameObject.Find("Inventory");
                _inv = ui_inv.GetComponent<UnityEngine.UI.Image>();
            }

            if (_starScore == null)
            {
                GameObject ui_scr = GameObject.Find("StarScore");
                if (ui_scr != null)
                    _starScore = ui_scr.GetComponent<UnityEngine.UI.Image>();
            }

            _hearts.value = health;            
            _score.text = score.ToString();


            // Inventory 20, 21 and 50 show Key1, Key2 and Key3 from a color folder; for example,
            // yellow gives "Prefabs/yellow/Key3". Each prefab is instantiated only long enough to
            // read its sprite, and any other value clears the image.
            if (_invNo != inventory)
            {
                string fldr = "Prefabs/";
                if (invColor == Color.yellow) fldr += "yellow/";
                if (invColor == Color.grey) fldr += "gray/";


                _invNo = inventory;
                switch (inventory) {
                    case (int)Map.tileType.Key1: {
                        Object keyPrefab = Resources.Load(fldr + "Key1");
                        GameObject key = ((GameObject)Object.Instantiate(keyPrefab));
                        _inv.sprite = key.GetComponent<SpriteRenderer>().sprite;
                        _inv.color = Color.white;
                        Object.DestroyImmediate(key);
                        break;
                        }
                    case (int)Map.tileType.Key2:
                        {
                            Object keyPrefab = Resources.Load(fldr +"Key2");
                            GameObject key = ((GameObject)Object.Instantiate(keyPrefab));
                            _inv.sprite = key.GetComponent<SpriteRenderer>().sprite;
                            _inv.color = Color.white;
                            Object.DestroyImmediate(key);
                            break;
                        }
                    case (int)Map.tileType.Key3:
                        {
                            Object keyPrefab = Resources.Load(fldr +"Key3");
                            GameObject key = ((GameObject)Object.Instantiate(keyPrefab));
                            _inv.sprite = key.GetComponent<SpriteRenderer>().sprite;
                            _inv.color = Color.white;
                            Object.DestroyImmediate(key);
                            break;
                        }
                    default:
                        _inv.sprite = null;
                        _inv.color = Color.clear;
                        break;

                }
            }


            // The raw value is remembered before capping at 3, so scores of 4 and 5 both show
            // three stars but still count as changes; a negative score clears the image.
            if (_starScore != null && _starScoreValue != starScore)
            {
                _starScoreValue = starScore;

                if (starScore > 3)
                        starScore = 3;

                switch (starScore)
                {
                    case 0:
                        {
                            var starIcon = ((GameObject)Object.Instantiate(_Score0));
                            _starScore.sprite = starIcon.GetComponent<SpriteRenderer>().sprite;
                            _starScore.color = Color.white;
                            Object.DestroyImmediate(starIcon);
                            break;
                        }
                    case 1:
                        {
                            var starIcon = ((GameObject)Object.Instantiate(_Score1));
                            _starScore.sprite = starIcon.GetComponent<SpriteRenderer>().sprite;
                            _starScore.color = Color.white;
                            Object.DestroyImmediate(starIcon);
                            break;
                        }
                    case 2:
                        {
                            var starIcon = ((GameObject)Object.Instantiate(_Score2));
                            _starScore.sprite = starIcon.GetComponent<SpriteRenderer>().sprite;
                            _starScore.color = Color.white;
                            Object.DestroyImmediate(starIcon);
                            break;
                        }
                    case 3:
                        {
                            var starIcon = ((GameObject)Object.Instantiate(_Score3));
							_starScore.sprite = starIcon.GetComponent<SpriteRenderer>().sprite;
							_starScore.color = Color.white;
							Object.DestroyImmediate(starIcon);
							break;
                        }

                    default:
                        _starScore.sprite = null;
                        _starScore.color = Color.clear;
							break;

                }
            }

        }


            

        /// <summary>
        /// Checks run in order and the last match wins, using Unity's Color equality. For example,
        /// _upperCol2 gives "cyan", and colors not listed give an empty string.
        /// </summary>
        public static string SubFolder(Color tileColor)
        {
			string str = string.Empty;
			if (tileColor == Color.green) str = "green";
			if (tileColor == Color.grey) str = "gray";
			if (tileColor == Color.red) str = "red";
			if (tileColor == _darkyellow) str = "darkyellow";
			if (tileColor == _darkred) str = "darkred";
			if (tileColor == Color.blue) str = "blue";
			if (tileColor == Color.magenta) str = "magenta";
			if (tileColor == Color.yellow) str = "yellow";
			if (tileColor == Color.cyan || tileColor == _upperCol2) str = "cyan";
			if (tileColor == _upperCol || tileColor == _upperCol3) str = "wall";
            return str;
        }
    }
}
