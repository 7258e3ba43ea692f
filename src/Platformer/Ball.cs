/*
 * Runs one skull enemy. It fades in at its spawn cell, turns its model to face a direction chosen
 * from an eight-entry compass table, and reports when it should fire. StartSkull reads the skull's
 * type from the map and picks the first direction. DoFire works only once the fade-in has set
 * wobject_on to 1: it turns the skull halfway through each cycle and returns true at the end. Hit
 * and Update share the hit and _death counters in a flash-then-sink pattern, and wobject_on 1 to 6
 * shows the object while other values hide it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Platformer
{
    public class Ball : IMob
    {
        public bool TouchingWiz { get; set; }
        public bool AttackWiz { get; set; }
        #region fields
        public Vector2 mapPosition;
        public Vector2 ordMapPosition;
        public Vector2 direction;

        private int _startx, _starty;

        public float _speed;
        /// <summary>
        /// Compass table indexed by _dir. Even indices are diagonals and odd ones are straight
        /// directions, e.g. 0 is (-1,1) and 3 is (1,0).
        /// </summary>
        private int[] dx = { -1, 0, 1, 1, 1, 0, -1, -1 };
        private int[] dy = { 1, 1, 1, 0, -1, -1, -1, 0 };
        private int _animateCount = 8;
        private int _animateCounter = 0;
        /// <summary>
        /// Starting at 100 makes the first eligible DoFire call count up to 101, so the second one
        /// fires.
        /// </summary>
        private int _fireCounter = 100;
        public int wobject_num;
        int _wobject_on;
        /// <summary>
        /// 1 to 6 shows the object and caches the renderers and the first renderer's colour. Other
        /// values hide it. No Animation is cached here.
        /// </summary>
        public int wobject_on
        {
            get { return _wobject_on; }
            set
            {
                _wobject_on = value;
                if (value > 0 && value < 7)
                {
                    if (_rend == null)
                    {
                        _rend = _go.GetComponentsInChildren<Renderer>();
                        _orgColour = _rend[0].material.color;
                    }
                    goSetActive(true);
                }
                else
                {
                    goSetActive(false);
                }
            }
        }
        int hit;
        int _death;
        public int _type;
        private int _dir;
        public bool ActiveItem;
        void goSetActive(bool value)
        {
            ActiveItem = value;
            _go.SetActive(value);
        }
        int statn;
        List<Fire> _fires;
        public int lv = 10;
        public CharacterController _control;
        public int kx, ky, t;

        /// <summary>
        /// Step scaled by _speed, written by SetDir alongside the unit direction.
        /// </summary>
        private float fx, fy;

        public GameObject _go;
        public Transform _trans;
        private Rect _rect = new Rect();
        public GameObject _model;
        private Shader _transShader = Shader.Find("Unlit/Transparent Color");
        private Shader _nonTransShader = Shader.Find("Standard");
        public int height=100;
        private Color tilecolour = Color.white;
        private Renderer[] _rend;
        private Color _orgColour;
        private float _fade;
        #endregion
        public Ball()
        {
            _speed = GameScreen.speed;
            
        }
        public Ball(ref GameScreen gameScreen, Vector2 startPos, ref List<Fire> fires,ref int height)
        {
            _startx = (int)startPos.x;
            _starty = (int)startPos.y;
            _fires = fires;
            mapPosition = GameScreen.ConvertFromMap2(new Vector3((startPos.x+0.2f) / 6.25f, (startPos.y+0.2f) / 6.25f, height));
            // The Vector3 is narrowed to Vector2, so height is dropped here.
            ordMapPosition = new Vector3(mapPosition.x, mapPosition.y, height);
            
            _speed = GameScreen.speed;
            // Set up object
            _go = GameScreen.CreateSprite2(0, 0, GameScreen.Skull, height);
            _go.name = "MobB" + MapLoad.gMapState._Ball.Count;

            _trans = _go.transform;
            _control = _go.GetComponentsInChildren<CharacterController>()[0];
            foreach (Transform child in _trans)
            {
                if (child.CompareTag("Model")) { _model = child.gameObject; }
            }

            // The setter shows the object, and unlike the acid, the skull stays active after
            // construction.
            wobject_on = 2;
            this.height = height;
        }
        public int tileSize
        {
            get
            {
                return GameScreen.tileSize;
            }
        }

        /// <summary>
        /// A kill adds 2 to the score and starts a stopWait-frame sink. Otherwise the skull flashes
        /// red for 5 frames without pausing.
        /// </summary>
        public void Hit(int damage)
        {
            lv -= damage;
            if (lv < 1)
            {
                MapLoad.gMapState._score += 2;
                _death = GameScreen.stopWait;
            }
            else { setColour(Color.red); hit = 5; }
        }
        public void Update()
        {
            if (_death == 0 && lv < 1)
            {
                ResetPos();
                return;
            }
            if (_death > 0)
            {
                // The skull sinks 0.2 units per frame by moving the transform directly rather than
                // through the controller.
                _trans.position -= new Vector3(0, 0.2f, 0);
                --_death;
                return;
            }
            if (hit == 1)
            {
                // The end of the red flash also switches back to the opaque shader.
                setColour(_orgColour);setNonTransparent();
                hit = 0;
            }
            else if (hit > 1)
            {
                --hit;
            }
            // Update only turns the model toward direction and never moves the skull itself.
            Quaternion target = GetTargetDirection(direction);
            if (_model.transform.rotation != target)
                _model.transform.rotation = Quaternion.Slerp(_model.transform.rotation, target, Time.deltaTime * 4f);
        }
        #region tilesToolsE
        /// <summary>
        /// Same yaw table as the acid's but with x mirrored, e.g. (1,0) gives 270 here, plus a
        /// 180-degree roll about z. Unlisted values give yaw 0.
        /// </summary>
        private Quaternion GetTargetDirection(Vector2 curdirection)
        {
            int angle = 0;
            if (curdirection.x == -1 && curdirection.y == -1) { angle = 45; }//back
            else if (curdirection.x == -1 && curdirection.y == 0) { angle = 90; }//right
            else if (curdirection.x == -1 && curdirection.y == 1) { angle = 135; }//right back
            else if (curdirection.x == 0 && curdirection.y == 1) { angle = 180; }//front
            else if (curdirection.x == 1 && curdirection.y == 1) { angle = 225; }//front right
            else if (curdirection.x == 1 && curdirection.y == 0) { angle = 270; }//left
            else if (curdirection.x == 1 && curdirection.y == -1) { angle = 315; }//back left
            else if (curdirection.x == 0 && curdirection.y == -1) { angle = 360; }//back 180
            return Quaternion.Euler(0, angle, 180);
        }
        /// <summary>
        /// Restores the spawn position and 10 lives, zeroes the alpha, and hides the object with
        /// wobject_on 400.
        /// </summary>
        private void ResetPos()
        {
            TouchingWiz = false; direction.y = 0; direction.x = 0;
            AttackWiz = false;
            mapPosition.x = ordMapPosition.x;
            mapPosition.y = ordMapPosition.y;
            direction.x = 0;
            direction.y = 0;
            lv = 10;
            _fade = 0.0f;
            
            setColour(new Color(_orgColour.r, _orgColour.g, _orgColour.b, _fade));
            wobject_num = 45;
            wobject_on = 400;
        }
        public void PutSkull()
        {
            // Going through the setter, 2 shows the object here, unlike the acid's Putacid, which
            // writes the field.
            wobject_on = 2;
            wobject_num = 45;
            direction.x = 1;
            direction.y = 0;
            mapPosition.x = ordMapPosition.x;
            mapPosition.y = ordMapPosition.y;
        }
        /// <summary>
        /// Takes the type from the map's keyx at the integer start cell and prepares a transparent,
        /// zero-alpha body. It shows the body with wobject_on 6 and places it at level
        /// (height-100)/100. _dir starts at -1 so SetDir's increment lands on index 0.
        /// </summary>
        public void StartSkull()
        {
            ordMapPosition.x = mapPosition.x;
            ordMapPosition.y = mapPosition.y;
            _type = MapLoad.gMapState._map.keyx(_startx, _starty);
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
            GameScreen.MoveGameObject4(ref _trans, mapPosition.x, mapPosition.y, (height-100)/100);
            _dir = -1;
            SetDir();
        }
        /// <summary>
        /// Advances _dir one step and forces parity by type: 0 and 3 keep diagonals, 1 and 4 keep
        /// straight directions, and 5 or any other type uses all eight. Types 3, 4 and 5 use
        /// GameScreen.speed; the rest use three times that. For type 1 from 7: 8 is even, so it
        /// becomes 9 and wraps to 1, giving (0,1).
        /// </summary>
        public void SetDir()
        {
            _speed = (GameScreen.speed*3);
            _dir += 1;
            if (_type == 0) { if (_dir % 2 == 1) _dir += 1; }
            else if(_type == 1) { if (_dir % 2 == 0) _dir += 1;  }
            else if (_type == 3) { if (_dir % 2 == 1) _dir += 1; _speed = GameScreen.speed; }
            else if (_type == 4) { if (_dir % 2 == 0) _dir += 1; _speed = GameScreen.speed; }
            else if (_type == 5) { _speed = GameScreen.speed; }
            // One subtraction suffices because _dir is at most 9 here.
            if (_dir > 7) _dir -= 8;
            fx = dx[_dir] * _speed; fy = dy[_dir] * _speed;
            direction.x = dx[_dir]; direction.y = dy[_dir];
        }
        /// <summary>
        /// Fade-in as for the acid: 0.1 more alpha per call with wobject_on 6, then the original
        /// colour, the opaque shader and wobject_on 1, which DoFire requires.
        /// </summary>
        public void CreatSkull()
        {
            int curtile;
            int _x = (int)mapPosition.x + tileSize / 2;
            int _y = (int)mapPosition.y + tileSize / 2;
            curtile = GetCurrentTile(_x, _y);
                if (_fade < _orgColour.a)
                {
                    setColour(new Color(_orgColour.r, _orgColour.g, _orgColour.b, _fade));
                    wobject_on = 6;
                    _fade += 0.1f;
                }
                else
                {
                    _fade = 1f;
                    setColour(_orgColour);
                    setNonTransparent();
                    wobject_on = 1;
                }
        }
        #endregion
        
        /*-------PLAYER MAP POSITION-------*/
        private int GetCurrentTile(int x, int y)
        {
            return MapLoad.gMapState._map.wgetworldblock(x, y);
        }
        private void SetCurrentTile(int x, int y, int tile)
        {
            MapLoad.gMapState._map.wputworldblock(x, y, tile);
            MapLoad.gMapState._map.Update(x, y);
        }
        public void Draw()
        {
            GameScreen.OverDistance(ref mapPosition, ref _model, ActiveItem);
        }
        /// <summary>
        /// Returns a copy of a 10 by 10 box at mapPosition.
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
        /// <summary>
        /// _go is null afterwards, so a later wobject_on assignment would throw.
        /// </summary>
        public void Reset()
        {
            if (_go != null) GameObject.DestroyImmediate(_go); _go = null;
            
        }
        /// <summary>
        /// From 0 after a shot, the 51st eligible call turns via SetDir. The 101st call leaves the
        /// counter at 101, and the 102nd returns true and resets it, so the skull fires every 102
        /// calls made while fully shown.
        /// </summary>
        public bool DoFire()
        {
            if (wobject_on != 1) return false;
            if (_fireCounter == 50) { SetDir(); }
            if (_fireCounter > 100) { _fireCounter = 0; return true; }
            ++_fireCounter;
            return false;
        }
        #region Transparent
        /// <summary>
        /// Renderers on layer 13 are left out of colour and shader changes.
        /// </summary>
        private void setColour(Color newcolour)
        {
            foreach (Renderer rend in _rend) { if (rend.gameObject.layer != 13)rend.material.color = newcolour; }
        }
        private void setTransparent()
        {
            foreach (Renderer rend in _rend)
            {
                if (rend.gameObject.layer != 13)
                rend.material.shader = _transShader;
            }
        }
        private void setNonTransparent()
        {
            foreach (Renderer rend in _rend)
            {
                if (rend.gameObject.layer != 13)
                    rend.material.shader = _nonTransShader;
            }
        }
        #endregion
    }
}
