/*
 * Drives one acid enemy. It fades in at its spawn cell, chases the wizard through a
 * CharacterController, attacks while touching, and on death sinks and is reset hidden to its
 * origin. Integer frame counters (_stop, _hit, hit, _death) sequence these states across Update
 * calls, which return early while one of them is running. wobject_on doubles as the visibility
 * switch. StartAcid prepares a transparent, invisible body, and each CreatAcid call raises its
 * alpha until it is opaque and wobject_on becomes 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Platformer
{
    [System.Serializable]
    public class Acid : IMob
    { 
        /// <summary>
        /// soverlap needs both flags true, and that is what starts and lands an attack. ResetPos
        /// clears both.
        /// </summary>
        public bool TouchingWiz { get; set; }
        public bool AttackWiz { get; set; }
        private GameScreen _gameScreen;
        public Vector2 mapPosition;
        /// <summary>
        /// Spawn point. ResetPos and Putacid restore it, and StartAcid overwrites it with the
        /// current mapPosition.
        /// </summary>
        public Vector2 ordMapPosition;

        /// <summary>
        /// Each axis holds -1, 0 or 1. GetTargetDirection turns it into a yaw, and Move turns it
        /// into a 1/60-unit step with y negated for z.
        /// </summary>
        public Vector2 direction;

        private Animation _anim;
        public GameObject _model;

        private float _speed;
        private int _animateCount = 8;
        private int _animateCounter;
        public int wobject_num;
        public int _wobject_on;
        /// <summary>
        /// Values 1 to 6 show the object. The first such set caches the first Animation, the
        /// renderers and the first renderer's colour. Anything else (0, negatives, 7 or more, such
        /// as StartAcid's -1 and ResetPos's 400) hides it. The field is stored first, so the getter
        /// returns the new value either way.
        /// </summary>
        public int wobject_on
        {
            get { return _wobject_on; }
            set
            {
                _wobject_on = value;
                if (value > 0 && value <7)
                {
                    if (_anim == null)
                        _anim = _go.GetComponentsInChildren<Animation>()[0];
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
        /// <summary>
        /// _stop pauses movement for that many frames. _death counts down the sinking after a kill.
        /// _hit counts down an attack. The separate hit field holds the red flash.
        /// </summary>
        int _stop;
        int _death;
        int _hit;
        public bool ActiveItem;
        void goSetActive(bool value)
        {
            ActiveItem = value;
            _go.SetActive(value);
        }
        int statn;

        Vector2 acidsel = new Vector2();
        List<Fire> _fires;

        public CharacterController _control;
        public int kx, ky, t;
        private int fx, fy;

        public GameObject _go;
        public Transform _trans;
        private Rect _rect = new Rect();
        private Shader _transShader = Shader.Find("Unlit/Transparent Color");
        private Shader _nonTransShader = Shader.Find("Standard");
        public int height=100;
        private Color tilecolour = Color.white;
        private Renderer[] _rend;
        private Color _orgColour;
        private float _fade;
        int hit;
        /// <summary>
        /// Lives. With the default 3, three hits of 1 start the death countdown.
        /// </summary>
        public int lv = 3;
        public Acid()
        {
            _speed = GameScreen.speed / 2;
            if (_speed == 0.0f) _speed = 0.5f;
           
           
        }
        public Acid(ref Map map, ref GameScreen gameScreen, Vector2 startPos, ref Wizard wizard, ref List<Fire> fires, ref int height)
        {
            
            _fires = fires;
            _gameScreen = gameScreen;
            mapPosition = GameScreen.ConvertFromMap2(new Vector3((startPos.x+0.05f) / 6.25f, (startPos.y-0.11f) / 6.25f, height));
            // The Vector3 is implicitly narrowed to Vector2, so z is dropped and height lives in
            // its own field.
            ordMapPosition = new Vector3(mapPosition.x, mapPosition.y,height);
            
            
            _speed = GameScreen.speed/2;
            if (_speed == 0.0f) _speed = 0.5f;
            // Set up object
            _go = GameScreen.CreateSprite2(0, 0, GameScreen.Acid, height);
            _go.name = "MobA" + MapLoad.gMapState._acid.Count;
            _trans = _go.transform;
            // Indexing [0] throws if the object has no CharacterController in its children.
            _control = _go.GetComponentsInChildren<CharacterController>()[0];
            // If several children carry the Model tag, the last one found wins.
            foreach (Transform child in _trans)
            {
                if (child.CompareTag("Model")){ _model = child.gameObject;}
            }
            // Going through the setter with 2 caches the Animation and renderers.
            // goSetActive(false) then hides the object without changing _wobject_on.
            wobject_on = 2;
            goSetActive(false);
            this.height = height;
        }
        public int tileSize
        {
            get
            {
                return GameScreen.tileSize;
            }
        }

        public void Update()
        {
            // Once the death countdown has reached zero with no lives left, the acid returns to
            // its spawn hidden. Nothing else runs that frame.
            if (_death == 0 && lv < 1)
            {
                ResetPos();
                return;
            }
            if (_death > 0)
            {

                // The acid sinks 0.1 units per frame through the controller for stopWait frames,
                // and everything else is skipped meanwhile.
                CollisionFlags flags = _control.Move(new Vector3(0, -0.1f, 0));
                --_death;
                return;
            }
            // Red-flash countdown started by Hit at 5. The original colour is restored when it
            // reaches 1.
            if (hit == 1)
            {
                setColour(_orgColour);
                hit = 0;
            }
            else if (hit > 1)
            {
                --hit;
            }
            // The damage check runs once, when _hit drops to 1, which is stopWait*2-1 frames after
            // the attack began. It lands only if the two still overlap, and then the acid idles
            // for stopWait frames.
            if (_hit > 0)
            {
                --_hit;
                if (_hit == 1)
                {
                    if (soverlap())
                    {
                        MapLoad.gMapState._wizard.Hit(10);
                    }
                    _anim.CrossFade("Idle1");
                    _stop = GameScreen.stopWait;
                }
                return;
            }
            // Starting an attack skips movement. _hit then blocks it until the countdown ends.
            if (soverlap())
            {
                _anim.CrossFade("Attack1h1");
                _hit = GameScreen.stopWait*2;
                return;
            }
            statn = 1;
          if(statn==0){
            if (direction.x == 0 && direction.y == 0)
            { int re = UnityEngine.Random.Range(1, 3); direction.y = (re - 1) * 2 - 1; direction.x = 0; }
            Quaternion target = GetTargetDirection(direction);
            if (_model.transform.rotation != target)
                _model.transform.rotation = Quaternion.Slerp(_model.transform.rotation, target, Time.deltaTime * 4f);
            if (_stop > 0) { --_stop; return; }
            float tpx = _trans.localPosition.x;
            float tpz = _trans.localPosition.z;
            Move();
            if (tpx != _trans.localPosition.x || tpz != _trans.localPosition.z)
                _anim.CrossFade("Walk");
            else
            {
                int r = UnityEngine.Random.Range(1, 5);
                if(r>2)
                { int re = UnityEngine.Random.Range(1, 3); direction.y = (re - 1) * 2 - 1; direction.x = 0; }
                else
                { int re = UnityEngine.Random.Range(1, 3); direction.x = (re - 1) * 2 - 1; direction.y = 0; }
                _anim.CrossFade("Walk");
                _stop = GameScreen.stopWait;
            }
          }
            else
            {
                // Each axis is set only when the gap to the wizard exceeds one unit. Within one
                // unit on both axes, direction stays (0,0), there is no horizontal step, and the
                // acid idles. direction.y is +1 when the acid's map y is greater than the
                // wizard's, which is the opposite sign convention from x.
                direction.y = 0; direction.x = 0;
                float wizX= MapLoad.gMapState._wizard.mapPosition.x;
                float wizY = MapLoad.gMapState._wizard.mapPosition.y;
                if (Math.Abs(mapPosition.x - wizX) > 1)
                {
                    if (mapPosition.x < wizX) direction.x = 1;
                    if (mapPosition.x > wizX) direction.x = -1;
                }
                if (Math.Abs(mapPosition.y - wizY) > 1)
                {
                    if (mapPosition.y > wizY) direction.y = 1;
                    if (mapPosition.y < wizY) direction.y = -1;
                }
                Quaternion target = GetTargetDirection(direction);
                // The model keeps turning even while _stop pauses movement.
                if (_model.transform.rotation != target)
                    _model.transform.rotation = Quaternion.Slerp(_model.transform.rotation, target, Time.deltaTime * 4f);
                if (_stop > 0) { --_stop; return; }
                float tpx = _trans.localPosition.x;
                float tpz = _trans.localPosition.z;
                Move();
                // Only x and z are compared, so falling alone does not count as walking. A blocked
                // step plays Idle and pauses for stopWait frames.
                if (tpx != _trans.localPosition.x || tpz != _trans.localPosition.z)
                    _anim.CrossFade("Walk");
                else
                {
                    _anim.CrossFade("Idle1");
                    _stop = GameScreen.stopWait;
                }
            }
        }
        void Move()
        {
            // The step is 1/60 unit per call on each axis, not scaled by deltaTime.
            Vector3 newpos = new Vector3(direction.x / 60f, 0f, direction.y * -1 / 60f);

            // counter is a local that starts at 0 on every call, so the gravity step is added on
            // every call made while not grounded.
            int counter = 0;
            float gravity = -3f; // default: -3.0

            if (_control.isGrounded)
                counter = 0;
            if (!_control.isGrounded)
                counter++;
            if (counter == 1)
                newpos += _trans.TransformDirection(new Vector3(0, gravity * Time.deltaTime, 0));


            CollisionFlags flags = _control.Move(newpos);
            // mapPosition and height are passed by ref to GameScreen.SetMapPositon once the
            // controller has moved.
            GameScreen.SetMapPositon(_trans, ref mapPosition,ref height);
        }

        public void Hit(int damage)
        {
            lv -= damage;
            // A kill plays Hit1, sinks for stopWait frames, adds 1 to the score and moves the
            // object to layer 12, which ResetPos sets back to 9. A survived hit flashes red for 5
            // frames and pauses movement for stopWait/2 frames.
            if (lv < 1)
            {
                _anim.CrossFade("Hit1");
                _death = GameScreen.stopWait;
                MapLoad.gMapState._score += 1;
                _go.layer = 12;
            }
            else { _anim.CrossFade("Hit1"); setColour(Color.red); hit = 5;_stop=GameScreen.stopWait/2; }
        }

        #region tilesToolsE
        /// <summary>
        /// Maps the eight unit directions to yaw in 45-degree steps, e.g. (1,0) gives 90 and (0,1)
        /// gives 180. (0,-1) gives 360, the same facing as 0, and (0,0) or any other value gives 0.
        /// </summary>
        private Quaternion GetTargetDirection(Vector2 curdirection)
        {
            int angle = 0;
            if (curdirection.x == 1 && curdirection.y == -1) { angle = 45; }//back
            else if (curdirection.x == 1 && curdirection.y == 0) { angle = 90; }//right
            else if (curdirection.x == 1 && curdirection.y == 1) { angle = 135; }//right back
            else if (curdirection.x == 0 && curdirection.y == 1) { angle = 180; }//front
            else if (curdirection.x == -1 && curdirection.y == 1) { angle = 225; }//front right
            else if (curdirection.x == -1 && curdirection.y == 0) { angle = 270; }//left
            else if (curdirection.x == -1 && curdirection.y == -1) { angle = 315; }//back left
            else if (curdirection.x == 0 && curdirection.y == -1) { angle = 360; }//back 180
            return Quaternion.Euler(0, angle, 0);
        }
        /// <summary>
        /// Restores 3 lives, the spawn position, layer 9 and the Walk animation. It sets the
        /// original RGB with alpha 0 and hides the object through wobject_on 400, which is outside
        /// 1 to 6.
        /// </summary>
        private void ResetPos()
        {
            TouchingWiz = false;
            AttackWiz = false; direction.y = 0; direction.x = 0;
            mapPosition.x = ordMapPosition.x;
            mapPosition.y = ordMapPosition.y;
            wobject_num = 45;
            direction.x = 0;
            direction.y = 0;
            lv = 3;
            _fade = 0.0f;
            _anim.CrossFade("Walk");
            goSetActive(false);
            _go.layer = 9;
            setColour(new Color(_orgColour.r, _orgColour.g, _orgColour.b, _fade));
            wobject_on = 400;
        }
        public void Putacid()
        {
            // Writing the backing field directly means the object is neither shown nor hidden
            // here.
            _wobject_on = 2;
            // Random.Range with int bounds excludes the upper one, so this yields 0 or 1.
            statn = UnityEngine.Random.Range(1, 3) - 1;
            wobject_num = 33;
            direction.x = 1;
            direction.y = 0;
            mapPosition.x=ordMapPosition.x;
            mapPosition.y=ordMapPosition.y;
        }
        /// <summary>
        /// Makes the current position the spawn. On a Floor1 tile it hides the acid and stops.
        /// Otherwise it switches to the transparent shader, sets white at alpha 0, and shows the
        /// object with wobject_on 6.
        /// </summary>
        public void StartAcid()
        {
            ordMapPosition.x = mapPosition.x;
            ordMapPosition.y = mapPosition.y;
            Map.tileType _itile = MapLoad.gMapState._map.wgetworld((int)ordMapPosition.x, (int)ordMapPosition.y);
            if (_itile == Map.tileType.Floor1)
            {
                wobject_on = -1;
               return;
            }
            _fade = 0.0f;
            if (_rend == null)
            {
                _rend = _go.GetComponentsInChildren<Renderer>();
                _orgColour = _rend[0].material.color;
            }
           setTransparent();
            setColour(new Color(1f, 1f, 1f, _fade));
            if (_anim == null)
                _anim = _go.GetComponentsInChildren<Animation>()[0];
            _anim.CrossFade("Walk");
            wobject_on = 6;
            // (height - 100) / 100 is integer division, so a height of 100 gives level 0 and 250
            // gives 1.
            GameScreen.MoveGameObject4(ref _trans, mapPosition.x, mapPosition.y, (height - 100) / 100);
         }
        /// <summary>
        /// One fade-in step per call. While alpha is below the original colour's alpha, it rises by
        /// 0.1 and wobject_on stays 6. After that the original colour and opaque shader return and
        /// wobject_on becomes 1. With an original alpha of 1, this takes about ten calls.
        /// </summary>
        public void CreatAcid()
        {
            int curtile;
            int _x = (int)mapPosition.x + tileSize / 2;
            int _y = (int)mapPosition.y + tileSize / 2;
            curtile = GetCurrentTile(_x, _y);
            {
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
        }
        /// <summary>
        /// Offsets mapPosition by direction times speed per axis, e.g. (5,5) plus (1,0)*2 gives
        /// (7,5). UpdatePos stores the result.
        /// </summary>
        private Vector2 NewPosition(Vector2 direction, int speed)
        {
            Vector2 newpos = new Vector2();

            newpos.x = mapPosition.x + (direction.x * speed);
            newpos.y = mapPosition.y + (direction.y * speed);
            return newpos;
        }
        private void UpdatePos(Vector2 direction, int speed)
        {
            Vector2 newpos = NewPosition(direction, speed);

            mapPosition = newpos;
        }
        /*-------PLAYER MAP POSITION-------*/
        private int GetCurrentTile(int x, int y)
        {
            return MapLoad.gMapState._map.wgetworldblock(x, y);
        }
        /// <summary>
        /// Writes the world block, then has the map update that same cell.
        /// </summary>
        private void SetCurrentTile(int x, int y, int tile)
        {
            MapLoad.gMapState._map.wputworldblock(x, y, tile);
            MapLoad.gMapState._map.Update(x, y);
        }
        
        private bool soverlap()
        {
            if (TouchingWiz == true && AttackWiz == true) { return true; } else { return false; }
        }
        #endregion
        private Fire soverlapFires()
        {
            return null;
        }
        public void Draw()
        {
            GameScreen.OverDistance(ref mapPosition,ref _model,ActiveItem );
        }
        /// <summary>
        /// Rect is a struct, so each get returns a copy of a 10 by 10 box at mapPosition. The field
        /// only serves as scratch space.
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
        public void Reset()
        {
            // _go is null afterwards, so any later wobject_on assignment would throw.
            if (_go != null) GameObject.DestroyImmediate(_go); _go = null;
        }
        #region Transparent
        /// <summary>
        /// All three helpers skip renderers on layer 13. Reading material gives each renderer its
        /// own material instance.
        /// </summary>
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
        private void setColour(Color newcolour)
        {
            foreach (Renderer rend in _rend) { if (rend.gameObject.layer != 13)rend.material.color = newcolour; }
        }
        #endregion
    }
}
