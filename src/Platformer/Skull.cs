/*
 * An enemy that fades in at its spawn point, turns to face the wizard, reports shots when close,
 * and sinks away and respawns when its life runs out. The wobject_on setter ties visibility to
 * state: values 1 to 6 show the object and cache its renderers and original colour, and anything
 * else hides it. StartSkull prepares a fully transparent skull in state 6, and CreatSkull is then
 * called repeatedly to fade it in until it reaches state 1. Only in state 1 does DoFire report a
 * shot. Hit lowers life, and Update runs the red hit flash, the sinking death and the reset to
 * spawn.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Platformer
{
    public class Skull : IMob
    {
        public Vector2 mapPosition;
        public Vector2 ordMapPosition;
        public Vector2 direction;
        private float _speed;
        public int wobject_num;
        Color tilecolour = Color.white;

        public CharacterController _control;

        private Rect _rect = new Rect();
        private int _animateCount = 8;
        private int _animateCounter;
        public int kx;
        public int ky;
        public int t;
        int fx;
        int fy;
        int _fireCounter = 100;
        public GameObject _go;
        public Transform _trans;
        public GameObject _model;
        private Renderer[] _rend;
        private int _wobject_on;
        /// <summary>
        /// Updates left on the red hit tint.
        /// </summary>
        private int hit;
        /// <summary>
        /// Updates left in the sinking death; it only becomes nonzero after a fatal hit.
        /// </summary>
        private int _death;
        /// <summary>
        /// Life points, restored to 10 on respawn.
        /// </summary>
        public int lv = 10;
        private Color _orgColour;
        private float _fade;
        public int height = 100;
        public bool ActiveItem;
        int statn;
        private List<Fire> _fires;
        public bool TouchingWiz { get; set; }
        public bool AttackWiz { get; set; }

        public int wobject_on
        {
            get { return _wobject_on; }
            set
            {
                _wobject_on = value;
                // States 1 to 6 show the skull. The first such set also caches the renderers and
                // takes the first renderer's colour as the original that tints revert to. Other
                // values, such as the 400 from ResetPos, hide it.
                if (value > 0 && value < 7)
                {
                    if (_rend == null)
                    {
                        _rend = _go.GetComponentsInChildren<Renderer>();
                        _orgColour = _rend[0].material.color;
                    }
                    goSetActive(true);
                    return;
                }
                goSetActive(false);
            }
        }
        private void goSetActive(bool value)
        {
            ActiveItem = value;
            _go.SetActive(value);
        }
        public Skull()
        {
            _speed = GameScreen.speed;
        }
        public Skull(ref GameScreen gameScreen, Vector2 startPos, ref List<Fire> fires, ref int height)
        {
            _fires = fires;
            // The start position is offset by 0.2, divided by 6.25 and converted with the height
            // as z. Assigning the result to a Vector2 keeps only x and y.
            mapPosition = GameScreen.ConvertFromMap2(new Vector3((startPos.x + 0.2f) / 6.25f, (startPos.y + 0.2f) / 6.25f, height));
            ordMapPosition = new Vector3(mapPosition.x, mapPosition.y, height);
            _speed = GameScreen.speed;
            _go = GameScreen.CreateSprite2(0, 0, GameScreen.Skull, height);
            // Named from the number of skulls already in the map state's list, so with three
            // listed this one becomes "MobK3".
            _go.name = "MobK" + MapLoad.gMapState._skull.Count;
            _trans = _go.transform;
            _control = _go.GetComponentsInChildren<CharacterController>()[0];
            // The last direct child tagged "Model" becomes _model, which Draw passes to
            // OverDistance.
            foreach (Transform child in _trans)
                if (child.CompareTag("Model"))
                    _model = child.gameObject;
            // State 2 shows the object and, through the setter, caches the renderers before any
            // colour change is attempted.
            wobject_on = 2;
            this.height = height;
        }

        public int tileSize
        {
            get { return GameScreen.tileSize; }
        }
        /// <summary>
        /// A fatal hit adds 2 to the score and starts the death countdown at GameScreen.stopWait.
        /// Otherwise the skull turns red and the hit counter is set to 5.
        /// </summary>
        public void Hit(int damage)
        {
            lv -= damage;
            if (lv < 1)
            {
                MapLoad.gMapState._score += 2;
                _death = GameScreen.stopWait;
            }
            else
            {
                setColour(Color.red);
                hit = 5;
            }
        }
        /// <summary>
        /// Both shaders are looked up when the skull is constructed. setTransparent and
        /// setNonTransparent switch between them.
        /// </summary>
        Shader _transShader = Shader.Find("Unlit/Transparent Color"),
        _nonTransShader = Shader.Find("Standard");
        public void Update()
        {
            // Death runs in two phases. While _death counts down, the skull sinks 0.2 units per
            // Update. Once it reaches 0 with life still below 1, the skull resets to spawn.
            if (_death == 0 && lv < 1)
            {
                ResetPos();
                return;
            }
            else if (_death > 0)
            {
                _trans.position -= new Vector3(0, 0.2f, 0);
                _death--;
                return;
            }
            // The counter falls by one per Update from 5. At 1 the original colour and opaque
            // shader are restored, so the tint shows for four Updates.
            if (hit == 1)
            {
                setColour(_orgColour);
                setNonTransparent();
                hit--;
            }
            else if (hit > 1)
                hit--;
            int key_x;
            int key_y;
            int half = tileSize / 2;
            key_x = (int)(mapPosition.x) + half;
            key_y = (int)(mapPosition.y) + half;
            float disp = 0.3f;
            Vector3 a = MapLoad.gMapState._wizard._trans.position;
            // The target is the wizard's position at the skull's own height, so the skull only
            // turns about the vertical axis. The rotation eases toward it at twice the frame time
            // per Update.
            Vector3 toWizard = new Vector3(MapLoad.gMapState._wizard._trans.position.x, _go.transform.position.y, MapLoad.gMapState._wizard._trans.position.z) - _go.transform.position;
            Quaternion rt = Quaternion.LookRotation(-toWizard, Vector3.down);
            _go.transform.rotation = Quaternion.Slerp(_go.transform.rotation, rt, Time.deltaTime * 2.0f);
            // Only direction changes here, because it is passed as SmoothDamp's velocity
            // reference; the returned position is not stored.
            Vector2.SmoothDamp(mapPosition, MapLoad.gMapState._wizard.mapPosition, ref direction, disp, 1, 1);
        }
        /// <summary>
        /// Maps each of the eight unit grid directions to a yaw in degrees, for example (1,0) to
        /// 270 and (0,-1) to 360. Any other vector, including zero, gives 0.
        /// </summary>
        Quaternion GetTargetDirection(Vector2 curdirection)
        {
            int degree = 0;
            if (curdirection.x == -1 && curdirection.y == -1) { degree = 45; }
            else if (curdirection.x == -1 && curdirection.y == 0) { degree = 90; }
            else if (curdirection.x == -1 && curdirection.y == 1) { degree = 135; }
            else if (curdirection.x == 0 && curdirection.y == 1) { degree = 180; }
            else if (curdirection.x == 1 && curdirection.y == 1) { degree = 225; }
            else if (curdirection.x == 1 && curdirection.y == 0) { degree = 270; }
            else if (curdirection.x == 1 && curdirection.y == -1) { degree = 315; }
            else if (curdirection.x == 0 && curdirection.y == -1) { degree = 360; }
            return Quaternion.Euler(0, degree, 0);
        }
        /// <summary>
        /// Restores the spawn position, full life and zero alpha, then sets state 400, which hides
        /// the skull until it is started again.
        /// </summary>
        void ResetPos()
        {
            TouchingWiz = false;
            AttackWiz = false;
            mapPosition.x = ordMapPosition.x;
            mapPosition.y = ordMapPosition.y;
            direction.x = direction.y = 0;
            lv = 10;
            _fade = 0.0f;
            setColour(new Color(_orgColour.r, _orgColour.g, _orgColour.b, _fade));
            wobject_num = 45;
            wobject_on = 400;
        }
        /// <summary>
        /// Puts the skull back at its spawn in visible state 2, heading along +x.
        /// </summary>
        public void PutSkull()
        {
            wobject_on = 2;
            wobject_num = 45;
            direction.x = 1;
            direction.y = 0;
            mapPosition.x = ordMapPosition.x;
            mapPosition.y = ordMapPosition.y;
        }
        /// <summary>
        /// Makes the current position the spawn point. The object is hidden and then set to state
        /// 6, which shows it again, but fully transparent so CreatSkull can fade it in.
        /// </summary>
        public void StartSkull()
        {
            ordMapPosition.x = mapPosition.x;
            ordMapPosition.y = mapPosition.y;
            _fade = 0.0f;
            if (_rend == null)
            {
                _rend = _go.GetComponentsInChildren<Renderer>();
                _orgColour = _rend[0].material.color;
            }
            goSetActive(false);
            setTransparent();
            setColour(new Color(1f, 1f, 1f, _fade));
            wobject_on = 6;
            GameScreen.MoveGameObject4(ref _trans, mapPosition.x, mapPosition.y, (height - 100) / 100);
        }
        /// <summary>
        /// Each call raises alpha by 0.1 while it is below the original alpha, keeping state 6.
        /// Once alpha reaches the original, the original colour and opaque shader return and the
        /// state becomes 1. With an original alpha of 1 this takes about ten calls.
        /// </summary>
        public void CreatSkull()
        {
            int key_x;
            int key_y;
            int half = tileSize / 2;
            key_x = (int)(mapPosition.x) + half;
            key_y = (int)(mapPosition.y) + half;
            int onBlock;
            onBlock = GetCurrentTile(key_x, key_y);
            if (_fade < _orgColour.a)
            {
                setColour(new Color(_orgColour.r, _orgColour.g, _orgColour.b, _fade));
                wobject_on = 6;
                _fade += 0.1f;
            }
            else
            {
                _fade = 1.0f;
                setColour(_orgColour);
                setNonTransparent();
                wobject_on = 1;
            }
        }
        int GetCurrentTile(int x, int y)
        {
            return MapLoad.gMapState._map.wgetworldblock(x, y);
        }
        void SetCurrentTile(int x, int y, int tile)
        {
            MapLoad.gMapState._map.wputworldblock(x, y, tile);
            MapLoad.gMapState._map.Update(x, y);
        }
        /// <summary>
        /// Fixed 10 by 10 box at the map position.
        /// </summary>
        public Rect Rect
        {
            get
            {
                _rect.x = mapPosition.x;
                _rect.y = mapPosition.y;
                _rect.width = 10;
                _rect.height = 10;
                return _rect;
            }
        }
        public void Draw()
        {
            GameScreen.OverDistance(ref mapPosition, ref _model, ActiveItem);
        }
        public void Reset()
        {
            if (_go != null)
            {
                UnityEngine.Object.DestroyImmediate(_go);
                _go = null;
            }
        }
        /// <summary>
        /// The counter climbs past 100 first. After that, a wizard within 100 map units triggers a
        /// shot and resets the count to 0. A wizard out of range holds the count at 101, so the
        /// shot comes as soon as the wizard is close. From the starting value of 100, the earliest
        /// shot is on the second call.
        /// </summary>
        public bool DoFire()
        {
            if (wobject_on != 1)
            {
                return false;
            }
            if (_fireCounter > 100)
            {
                if (Vector2.Distance(mapPosition, MapLoad.gMapState._wizard.mapPosition) < 100)
                {
                    _fireCounter = 0;
                    return true;
                }
                else
                    _fireCounter = 101;
            }
            else
                _fireCounter++;
            return false;
        }
        /// <summary>
        /// Renderers on layer 13 are skipped here and in the two shader switches below.
        /// </summary>
        void setColour(Color newcolour)
        {
            foreach (Renderer rend in _rend)
                if (rend.gameObject.layer != 13)
                    rend.material.color = newcolour;
        }
        void setTransparent()
        {
            foreach (Renderer rend in _rend)
                if (rend.gameObject.layer != 13)
                    rend.material.shader = _transShader;
        }
        void setNonTransparent()
        {
            foreach (Renderer rend in _rend)
                if (rend.gameObject.layer != 13)
                    rend.material.shader = _nonTransShader;
        }
    }
}
