/*
 * Holds one map cell's scene objects and switches them between fog states. The constructors take a
 * spawned tile, find its Floor, Colliders, Light and Door children, and rename trigger colliders
 * with the cell coordinates. They also collect the renderers of combined floor meshes and can
 * create a minimap marker. SetLower and SetLower2 attach the floors beneath, whose renderers join
 * the same shader swaps. setVisible, setInvisible and setInvisible2 switch object groups and
 * shaders, and fogactive skips repeat calls. FadeItem lowers an item's alpha step by step until
 * the item is hidden.
 */
using System;
using UnityEngine;

namespace Platformer
{
    public class MapTile
    {
        public GameObject floorGo; //original floor object
        #region combined meshes
        public GameObject combinedGo; //final combined lighting
        public GameObject combinedWallGo; //final combined floor
        public GameObject lowercombinedGo; //shadow behind for visible
        public GameObject lowercombinedWallGo;//shadow behind for visible
        #endregion
        #region plats
        public GameObject goPlat;
        public GameObject goPlatColl;
        #endregion
        public GameObject go; //everything
        public GameObject wallgo; //everything
        #region Door Handling
        public GameObject door;
        public GameObject door1;
        public GameObject door1obj;
        public MeshRenderer door1renderer;
        public GameObject door2;
        public GameObject door2obj;
        public MeshRenderer door2renderer;
        #endregion
        #region item items
        public GameObject item;
        public GameObject itemFloor;
        public MeshRenderer itemrenderer;
        #endregion
        /// <summary>
        /// renderer is switched on and off by the fog states but is not assigned anywhere in this
        /// class.
        /// </summary>
        public MeshRenderer renderer;
        public MeshRenderer wallrenderer;
        public MeshRenderer wallrendererside;
        public MeshRenderer walltoprenderer;
        /// <summary>
        /// x and y are grid cell coordinates, used in collider names and minimap placement. Actx
        /// and Acty copy the tile object's local x and z positions.
        /// </summary>
        public float x;
        public float y;
        public float Actx;
        public float Acty;
        public Color color;

        public float destsizex;
        public float destsizey;
        public float destsizez;
        public bool destroyed = false;
        /// <summary>
        /// Item alpha for FadeItem; it starts at 1 and drops by 0.3 on each call.
        /// </summary>
        public float _fade = 1f;
        /// <summary>
        /// Fog state: -1 until the first state call, 0 visible, 1 background, 2 low. Each state
        /// method returns early when the tile is already in its state.
        /// </summary>
        private short fogactive = -1;

        private Renderer[] _itemRend;
        /// <summary>
        /// Renderers under the _Combined children of this tile's Floor and of the two lower floors.
        /// setStandard and setMobile swap shaders on all three sets.
        /// </summary>
        private MeshRenderer[] _mat;
        private MeshRenderer[] _matlow;
        private MeshRenderer[] _matlow2;
        /// <summary>
        /// Colour of the first item renderer at construction, kept so that FadeItem changes only
        /// the alpha.
        /// </summary>
        private Color _orgColour;
        private GameObject _miniMap;
        public MapTile()
        {
        }

        /// <summary>
        /// Chains on with a minimap and an empty prefab name suffix.
        /// </summary>
        public MapTile(GameObject newgo, GameObject newWallgo, float x, float y, Color color, GameObject item)
            : this (newgo, newWallgo, x, y, color, item, true)
        {
        }

        public MapTile(GameObject newgo, GameObject newWallgo, float x, float y, Color color, GameObject item
            , bool MiniMap)
            : this(newgo, newWallgo, x, y, color, item, MiniMap, string.Empty)
        {

        }
        public MapTile(GameObject newgo, GameObject newWallgo, float x, float y, Color color, GameObject item
            , bool MiniMap, string name)
        {
            this.x = x;
            this.y = y;
            this.color = color;
            this.go = newgo;
            this.wallgo = newWallgo;
            // _miniMap is still null in a fresh instance, so only the MiniMap flag decides here.
            if (MiniMap  && _miniMap == null)
            {
                CreateMiniMap(name);                
            }
            if (go != null && go.transform != null)
            {
                Transform child = go.transform.Find("Floor");
                if (child != null)
                {
                    bool found = false;
                    foreach (Transform transform in child)
                    {
                        // If several _Combined children exist, the renderers of the last one are
                        // kept.
                        if (transform.gameObject.name.StartsWith("_Combined"))
                        {
                            found = true;
                            try
                            {
                                MeshRenderer[] theMaterial = transform.gameObject.GetComponentsInChildren<MeshRenderer>();
                                if (theMaterial != null)
                                {
                                    _mat = theMaterial;
                                }
                            }
                            catch (System.Exception) { }
                        }
                    }
                    // Original meshes are removed only when a combined version exists, so a tile
                    // without one keeps its separate meshes.
                    if (found)
                    {
                        //if combined found then destroy original Floor collection meshes
                        foreach (Transform transform in child)
                        {
                            //dont destroy the original particle source holder for smoke
                            if (!transform.gameObject.name.StartsWith("_Combined"))
                            {
                                ParticleSystem particle = transform.gameObject.GetComponent<ParticleSystem>();
                                if (particle == null)
                                    GameObject.Destroy(transform.gameObject);
                            }
                        }
                    }

                    // Floor becomes combinedWallGo whether or not a _Combined child was found.
                    combinedWallGo = child.gameObject;
                    Transform child1 = combinedWallGo.transform.Find("Plat");
                    if (child1 != null)
                    {
                        goPlat = child1.gameObject;
                    }
                }

                child = go.transform.Find("Colliders");
                if(child != null)
                {
                    // PlatCol, if present, is kept as goPlatColl, alongside goPlat from the Floor.
                    Transform child1 = child.gameObject.transform.Find("PlatCol");
                    if (child1 != null)
                    {
                        goPlatColl = child1.gameObject;
                    }
                    child1 = child.gameObject.transform.Find("Exit");
                    if (child1 != null)
                    {
                        // Collider names become a prefix plus two-digit x and y, so the Exit in
                        // cell (3, 12) is named Exit0312. Values of 100 or more take three digits.
                        child1.gameObject.name = string.Format("{0}{1,2:D2}{2,2:D2}", "Exit", (int)x, (int)y);
                    }
                    child1 = child.gameObject.transform.Find("Spec1_collider");
                    if (child1 != null)
                    {
                        child1.gameObject.name = string.Format("{0}{1,2:D2}{2,2:D2}", "Spe1", (int)x, (int)y);
                    }
                    child1 = child.gameObject.transform.Find("Spec2_collider");
                    if (child1 != null)
                    {
                        child1.gameObject.name = string.Format("{0}{1,2:D2}{2,2:D2}", "Spe2", (int)x, (int)y);
                    }
                    child1 = child.gameObject.transform.Find("Spec3_collider");
                    if (child1 != null)
                    {
                        child1.gameObject.name = string.Format("{0}{1,2:D2}{2,2:D2}", "Spe3", (int)x, (int)y);
                    }

                }

                // Light is kept as combinedGo, which the fog states switch off in every state
                // except visible.
                child = go.transform.Find("Light");
                if (child != null)
                {
                    combinedGo = child.gameObject;

                    // Only disabled lights are removed; enabled ones and children without a Light
                    // stay.
                    foreach (Transform transform in child)
                    {
                        Light light = transform.gameObject.GetComponent<Light>();
                        if (light != null && !light.enabled)
                            GameObject.Destroy(transform.gameObject);
                    }

                }
                child = go.transform.Find("Door");
                if (child != null)
                {
                    // A Door child replaces the wall object passed in and also becomes door.
                    // Door1, Door2, their DoorObj children and DoorOpen must all exist, because
                    // .gameObject is read straight off each Find result.
                    wallgo = go.transform.Find("Door").gameObject;
                    if (wallgo != null)
                    {
                        door1 = wallgo.transform.Find("Door1").gameObject;
                        door2 = wallgo.transform.Find("Door2").gameObject;           
        
                        wallrenderer = wallgo.GetComponent<MeshRenderer>();
                        door1obj = door1.transform.Find("DoorObj").gameObject;
                        door1renderer = door1obj.GetComponent<MeshRenderer>();
                        door2obj = door2.transform.Find("DoorObj").gameObject;
                        door2renderer = door2obj.GetComponent<MeshRenderer>();
                    }
                    door = wallgo;
                    GameObject dooropen = go.transform.Find("DoorOpen").gameObject;
                    if (dooropen != null)
                    {
                        dooropen.name = string.Format("{0}{1,2:D2}{2,2:D2}", "Door", (int)x, (int)y);
                    }

                }
            }

            if (item != null)
            {
                // An item must have a Floor child. The child tagged Model supplies itemrenderer,
                // and if several match, the last one wins.
                itemFloor = item.transform.Find("Floor").gameObject;

                foreach (Transform child in itemFloor.transform)
                {
                    if (child.CompareTag("Model"))
                    {
                        itemrenderer = child.GetComponent<MeshRenderer>();
                    }
                 } 

                // Each marker under the item's Floor renames its matching collider, which sits
                // directly under the item, to the marker prefix plus the cell coordinates.
                Transform child1 = itemFloor.transform.Find("Tele");
                if (child1 != null)
                {
                    GameObject collider = item.transform.Find("TeleCollider").gameObject;
                    if (collider != null)
                    {
                        collider.name = string.Format("{0}{1,2:D2}{2,2:D2}", "Tele", (int)x, (int)y);
                    }
                }
                child1 = itemFloor.transform.Find("Down");
                if (child1 != null)
                {
                    GameObject collider = item.transform.Find("DownCollider").gameObject;
                    if (collider != null)
                    {
                        collider.name = string.Format("{0}{1,2:D2}{2,2:D2}", "Down", (int)x, (int)y);
                    }
                }
                child1 = itemFloor.transform.Find("Up");
                if (child1 != null)
                {
                    GameObject collider = item.transform.Find("UpCollider").gameObject;
                    if (collider != null)
                    {
                        collider.name = string.Format("{0}{1,2:D2}{2,2:D2}", "Up", (int)x, (int)y);
                    }
                }
                child1 = itemFloor.transform.Find("WebW");
                if (child1 != null)
                {
                    GameObject collider = item.transform.Find("WebCollider").gameObject;
                    if (collider != null)
                    {
                        collider.name = string.Format("{0}{1,2:D2}{2,2:D2}", "WebW", (int)x, (int)y);
                    }
                }

                // Both force colliders get the same Forc name, so either one maps back to this
                // cell.
                if (item.name.StartsWith("Force1") || item.name.StartsWith("Force2") || item.name.StartsWith("Force3") || item.name.StartsWith("Force4"))
                {
                    child1 = item.transform.Find("Collider");
                    if (child1 != null)
                    {
                        GameObject collider = child1.transform.Find("Force_collider1").gameObject;
                        if (collider != null)
                        {
                            collider.name = string.Format("{0}{1,2:D2}{2,2:D2}", "Forc", (int)x, (int)y);
                        }
                        GameObject collider1 = child1.transform.Find("Force_collider2").gameObject;
                        if (collider1 != null)
                        {
                            collider1.name = string.Format("{0}{1,2:D2}{2,2:D2}", "Forc", (int)x, (int)y);
                        }
                    }
                }
            }

            this.item = item;
            // _itemRend is null on entry here, so this collects all item renderers when there is
            // an item and stays null when there is not.
            if (_itemRend == null && item != null)
            {
                _itemRend = item.GetComponentsInChildren<Renderer>();
            }
            else
            {
                _itemRend = null;
            }

            if (_itemRend != null){
                try{
                // If the first material has no _Color property, _orgColour keeps its default of
                // clear black, and FadeItem then sets rgb to zero.
                if(_itemRend.Length > 0 &&
                    _itemRend[0].material != null && _itemRend[0].material.HasProperty("_Color") ){
                    _orgColour = _itemRend[0].material.color;
                  }

                }catch(Exception){
                    Debug.LogError("Error getting org colour:" + item.name);
                }
            }
            
            if (go != null && go.transform != null)
            {
                Actx = go.transform.localPosition.x;
                Acty = go.transform.localPosition.z;
            }
            // Standard shaders go on the collected renderers here. fogactive stays -1, so the
            // first fog state call always takes effect.
            setStandard();

        }

        /// <summary>
        /// Renames the new item to itemName plus the two-digit position, so item must be non-null.
        /// itemFloor, itemrenderer and _orgColour keep their old values.
        /// </summary>
        public void SetItem(string itemName, GameObject item, int newPosx, int newPosy)
        {
            this.item = item;

            if (item != null)
            {
                _itemRend = item.GetComponentsInChildren<Renderer>();
            }
            else
            {
                _itemRend = null;
            }
            this.item.name = string.Format("{0}{1,2:D2}{2,2:D2}", itemName, newPosx, newPosy);
        }

        /// <summary>
        /// Attaches the floor below. Its _Combined renderers join the shader swaps as _matlow, its
        /// Floor becomes lowercombinedWallGo, and its Light becomes lowercombinedGo; the fog state
        /// methods toggle both.
        /// </summary>
        public void SetLower(GameObject lower)
        {
            wallgo = lower;
            if (wallgo != null)
            {
                Transform child = wallgo.transform.Find("Floor");
                if (child != null)
                {
                    foreach (Transform transform in child)
                    {
                        if (transform.gameObject.name.StartsWith("_Combined"))
                        {
                            try
                            {
                                MeshRenderer[] theMaterial = transform.gameObject.GetComponentsInChildren<MeshRenderer>();
                                if (theMaterial != null)
                                {
                                    _matlow = theMaterial;
                                }
                            }
                            catch (System.Exception) { }
                        }
                    }
                    lowercombinedWallGo = child.gameObject;
               }
                child = wallgo.transform.Find("Light");
                if (child != null)
                {
                    lowercombinedGo = child.gameObject;
                }

            }
        }

        /// <summary>
        /// Attaches a second lower floor whose renderers go to _matlow2. Its Floor, not a Light,
        /// becomes lowercombinedGo, replacing the one SetLower set.
        /// </summary>
        public void SetLower2(GameObject lower)
        {
            wallgo = lower;
            if (wallgo != null)
            {
                Transform child = wallgo.transform.Find("Floor");
                if (child != null)
                {
                    foreach (Transform transform in child)
                    {
                        if (transform.gameObject.name.StartsWith("_Combined"))
                        {
                            try
                            {
                                MeshRenderer[] theMaterial = transform.gameObject.GetComponentsInChildren<MeshRenderer>();
                                if (theMaterial != null)
                                {
                                    _matlow2 = theMaterial;
                                }
                            }
                            catch (System.Exception) { }
                        }
                    }
                    lowercombinedGo = child.gameObject;
                }
            }
        }

        /// <summary>
        /// The destroyed flag stops later setVisible calls from reactivating combinedGo and
        /// combinedWallGo.
        /// </summary>
        public void destroy()
        {
            destroyed = true;
            this.go.SetActive(false); 
        }

        //next floor down
        public void destroyWall()
        {
            // door is set only when the constructor found a Door child, so call this only for such
            // tiles.
            this.door.SetActive(false);
        }
        public void DestroyItem()
        {
            itemFloor = null;
            if ( ( this.item) != null)
            {
                // The item is destroyed at once, and clearing itemFloor stops setItemVisible from
                // touching it.
                GameObject.DestroyImmediate(this.item, false);
                this.item = null;
            }
        }

        public void HideItem(){
            itemFloor = null;
            if ((this.item) != null)
            {
                // The item is deactivated but kept. Dropping both references means later fog
                // changes leave it hidden.
                this.item.SetActive(false);
                this.item = null;
            }
        }

        public void setVisible()
        {
            //fog states: visible 0
            //fog_background 1
            //fog_low        2
            if (fogactive == 0)
                return;
            else
                fogactive = 0;

            // Visible shows both lower groups and this floor's groups, except that a destroyed
            // tile keeps its own groups hidden.
            if (lowercombinedGo != null)
                lowercombinedGo.SetActive(true);
            if (lowercombinedWallGo != null)
                lowercombinedWallGo.SetActive(true);

            bool notDestroyed = !destroyed;
            if (combinedGo != null)
                combinedGo.SetActive(notDestroyed);
            if (combinedWallGo != null)
                combinedWallGo.SetActive(notDestroyed);
            if (renderer != null)
                renderer.enabled = true;

            // The minimap marker is hidden at creation and shown from the first visible or
            // background state on; nothing here hides it again.
            if(_miniMap != null)
                _miniMap.SetActive(true);

            setStandard();
            setItemVisible(true);
        }

        //only if this floor lower - less effects, no destryed flag...
        public void setInvisible()
        {
            // The minimap is switched on before the state check, so even a repeat call shows it.
            if (_miniMap != null)
                _miniMap.SetActive(true);
            if (fogactive == 1)
                return;
            else
                fogactive = 1;
            // Background hides combinedGo and lowercombinedGo, keeps both floor groups, disables
            // renderer and switches the renderers to the dark unlit shader.
            if (lowercombinedGo != null)
                lowercombinedGo.SetActive(false);
            if (lowercombinedWallGo != null)
                lowercombinedWallGo.SetActive(true);
            if (combinedGo != null)
                combinedGo.SetActive(false);
            if (combinedWallGo != null)
                combinedWallGo.SetActive(true);
            if (renderer != null)
                renderer.enabled = false;

            setMobile();
            // Doors or the item floor stay shown in the background state.
            setItemVisible(true);
        }


        /// <summary>
        /// Swaps every collected floor renderer to the dark unlit shader; setStandard reverses this
        /// on the next visible state.
        /// </summary>
        private void setMobile()
        {

            // Each renderer set may be absent, so each one is checked on its own.
            try
            {
                if (_mat != null)
                {
                    foreach (MeshRenderer mr in _mat)
                    {
                        SetMobileItem(mr);
                    }
                }
                if (_matlow != null)
                {
                    foreach (MeshRenderer mr in _matlow)
                    {
                        SetMobileItem(mr);
                    }
                }
                if (_matlow2 != null)
                {
                    foreach (MeshRenderer mr in _matlow2)
                    {
                        SetMobileItem(mr);
                    }
                }
            }
            catch (System.Exception)
            {

                throw;
            }
        }

        private void SetMobileItem(MeshRenderer mr)
        {
  
            // GameScreen.SetMatDark receives the unlit shader name first and Standard second.
            GameScreen.SetMatDark(mr, "Unlit/Texture_color", "Standard");
        }

        private void SetStandardItem(MeshRenderer mr)
        {
            // A Settings.Gfx value of 0 picks Mobile/Diffuse and any other value picks Standard,
            // with the alternative name passed second.
            if (Settings.Gfx == 0)
            {
                GameScreen.SetMat(mr, "Mobile/Diffuse", "Standard");
            }
            else
            {
                GameScreen.SetMat(mr, "Standard", "Unlit/Texture_color");
            }
        }

        /// <summary>
        /// Applies the quality-dependent shader to all three renderer sets. It runs on construction
        /// and on each change to the visible state.
        /// </summary>
        private void setStandard()
        {
            try{

            if(_mat != null )
            {
                foreach(MeshRenderer mr in _mat)
                        {
                SetStandardItem(mr); 
                        }
            }
            if (_matlow != null)
                    {
                        foreach (MeshRenderer mr in _matlow)
                        {
                SetStandardItem(mr); 
                        }
                    }
            if (_matlow2 != null)
            {
                foreach (MeshRenderer mr in _matlow2)
                {
                    SetStandardItem(mr);
                }
            }
            }catch(Exception){
                throw;
            }
        }

        /// <summary>
        /// A tile with door objects toggles both DoorObj children and never an item floor; door2obj
        /// is read whenever door1obj is set.
        /// </summary>
        private void setItemVisible(bool value){
            if (door1obj != null)
            {
                door1obj.SetActive(value);
                door2obj.SetActive(value);
            }
            else if(itemFloor != null)
            {
                itemFloor.SetActive(value);
            }
        }
        public void setInvisible2()
        {      
            // Low fog hides every group of this floor and the floors below, plus the doors or
            // item, with no shader change.
            if (fogactive == 2)
                return;

            else
            fogactive = 2;
            if (lowercombinedGo != null)
                lowercombinedGo.SetActive(false);
            if (lowercombinedWallGo != null)
                lowercombinedWallGo.SetActive(false);
            if (combinedGo != null)
                combinedGo.SetActive(false);
            if (combinedWallGo != null)
                combinedWallGo.SetActive(false);
            if (renderer != null)
                renderer.enabled = false;            
            setItemVisible(false);
        }

        public void setItemColour(Color newcolour)
        {
            // _itemRend must be non-null, so this needs an item to have been set.
            foreach (Renderer rend in _itemRend)
                   rend.material.color = newcolour;
        }

        /// <summary>
        /// Four calls apply alphas 1, 0.7, 0.4 and 0.1 and return true. _fade then sits near -0.2,
        /// so the fifth call hides the item and returns false, as does every later call, because
        /// nothing here resets _fade.
        /// </summary>
        public bool FadeItem()
        {
            if (_fade > 0)
            {
                setItemColour(new Color(_orgColour.r, _orgColour.g, _orgColour.b, _fade));
                _fade -= 0.3f;
                return true;
            }
            else
            {
                this.HideItem();
                return false;
            }
        }

        private void CreateMiniMap(string name)
        {
            // Floor values below 2 select the miniMap prefab, and other values select miniMap2.
            int Floor = MapLoad.gMapState._map._level.GetFloorValue((int)x, (int)y);

            string colFolder = GameScreen.SubFolder(color);
            string rootFolder = "Tiles1";
            string miniMapType = string.Empty;
            if (Floor < 2)
            {
                miniMapType = "miniMap";
            }
            else
            {
                miniMapType = "miniMap2";
            }

            // Lookup tries the colour subfolder with the name suffix, then the plain prefab in
            // Tiles1, then an empty GameObject, so _miniMap is always set after this.
            UnityEngine.Object prefab = Resources.Load("Prefabs/" + rootFolder + "/" + colFolder + "/" + miniMapType + name);
            if (prefab == null)
            {
                prefab = Resources.Load("Prefabs/" + rootFolder + "/" + miniMapType);
                if (prefab == null)
                {
                    _miniMap = new GameObject();
                }
                else
                {
                    _miniMap = (GameObject)GameObject.Instantiate(prefab);
                }
            }
            else
            {
                _miniMap = (GameObject)GameObject.Instantiate(prefab);
            }
            _miniMap.transform.parent =
                MapLoad.gMapState._gameScreen._World.transform;
            _miniMap.name = "MiniMap";
            _miniMap.tag = "Floor";
            // Cell coordinates are divided by 6.25, y is negated, and both get an offset of 0.08.
            // For example, cell (10, 5) passes 1.68, -0.72 and 2 to GameScreen.GetVector.
            _miniMap.transform.localPosition = GameScreen.GetVector(x / 6.25f + 0.08f, -y / 6.25f + 0.08f, 2);
            //turn off until mostly shroud
            _miniMap.SetActive(false);
        }

    }
}
