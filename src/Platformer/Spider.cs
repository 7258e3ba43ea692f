/*
 * Runs a spider enemy that walks in straight lines, picks a new random axis and sign when it is
 * blocked, and attacks the wizard on contact. It never steers toward a target. StartSpider records
 * the start point and makes the spider transparent, and repeated calls to CreatSpider fade it in
 * until the opaque shader returns. Update runs once per frame through the death countdown, the hit
 * flash, the attack swing, turning, and then wandering through Move. The wobject_on setter ties
 * that state value to whether the GameObject is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Platformer
{
    public class Spider : IMob
    {
        #region Mob
        #region fields
        public Vector2 mapPosition;
        public Vector2 ordMapPosition;
        public Vector2 direction;
        private Rect _rect = new Rect();
        public int height = 100;
        private Animation _anim;
        private float _speed;
        public int wobject_num = 0;
        private int _wobject_on = 0;
        private int _stop = 0;
        private int _death = 0;
        private int _hit = 0;
        private Color tilecolour = Color.white;
        public bool ActiveItem = false;
        private int statn = 0;
        private List<Fire> _fires;

        public CharacterController _control;
        private int _animateCounter = 0;
        private int _animateCount = 8;
        public int lv = 5;

        public int kx = 0;
        public int ky = 0;
        public int t = 0;
        int fx = 0;
        int fy = 0;

        public GameObject _go;
        public Transform _trans;
        public GameObject _model;
        private Renderer[] _rend;
        private Color _orgColour;

        /// <summary>
        /// Both shaders are found at construction. The fade-in swaps between them through
        /// setTransparent and setNonTransparent.
        /// </summary>
        private Shader _transShader = Shader.Find("Unlit/Transparent Color");
        private Shader _nonTransShader = Shader.Find("Standard");
        private float _fade = 0;
        /// <summary>
        /// Counts the frames of the red flash after damage. It is separate from the _hit attack
        /// timer.
        /// </summary>
        private int hit = 0;

        #endregion
        public Spider()
        {
            _speed = GameScreen.speed;

        }
        /// <summary>
        /// Converts startPos using a divisor of 6.25, creates the sprite, finds the child tagged
        /// "Model", caches the Animation and starts the walk animation. wobject_on = 2 caches the
        /// Renderers and activates the object. _go.SetActive(false) is called directly rather than
        /// through goSetActive, so the object is hidden while ActiveItem stays true.
        /// </summary>
        public Spider(ref GameScreen gameScreen, Vector2 startPos, ref List<Fire> fires, ref int height)
        {
            _fires = fires;

            mapPosition = GameScreen.ConvertFromMap2(new Vector3((startPos.x + 0.05f) / 6.25f, (startPos.y - .11f) / 6.25f, height));
            ordMapPosition = new Vector3(mapPosition.x, mapPosition.y, height);
            _speed = GameScreen.speed;
            _go = GameScreen.CreateSprite2(0, 0, GameScreen.Spider, height);
            _go.name = "MobS" + MapLoad.gMapState._spider.Count;
            _trans = _go.transform;
            _control = _go.GetComponentsInChildren<CharacterController>()[0];

            foreach (Transform trans in _trans)
            {
                if (trans.CompareTag("Model"))
                    _model = trans.gameObject;
            }
            _anim = _go.GetComponentsInChildren<Animation>()[0];
            _anim.CrossFade("walk");
            wobject_on = 2;
            _go.SetActive(false);
            _go.layer = 9;
            this.height = height;
        }
        #endregion

        public bool TouchingWiz { get; set; }
        public bool AttackWiz { get; set; }
        /// <summary>
        /// With tileSize fixed at 10, this is always 5.
        /// </summary>
        public int halfTileSize
        {
            get { return tileSize / 2; }
        }

        #region Mob members
        /// <summary>
        /// Values 1 to 6 activate the GameObject and lazily cache the Animation and Renderers. Any
        /// other value, such as -1 or 400, deactivates it.
        /// </summary>
        public int wobject_on
        {
            get { return _wobject_on; }
            set
            {
                _wobject_on = value;
                if (value > 0 && value < 7)
                {
                    if (_anim == null)
                    {
                        _anim = _go.GetComponentsInChildren<Animation>()[0];
                    }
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

        void goSetActive(bool value)
        {
            ActiveItem = value;
            _go.SetActive(value);
        }

        /// <summary>
        /// A fixed 10, unlike SmallSkull, which reads GameScreen.tileSize.
        /// </summary>
        public int tileSize
        {
            get { return 10; }
        }

        /// <summary>
        /// Renderers on layer 13 keep their own colour.
        /// </summary>
        void setColour(Color newcolour)
        {
            foreach (var ren in _rend)
            {
                if (ren.gameObject.layer != 13)
                {
                    ren.material.color = newcolour;
                }
            }
        }

        /// <summary>
        /// Each earlier phase returns, so death, the attack swing and wandering never run in the
        /// same call.
        /// </summary>
        public void Update()
        {
            if (_death == 0 && lv < 1)
            {
                ResetPos();
                return;
            }

            // The death timer is only stopWait frames long, and the body sinks 0.1 per frame.
            if (_death > 0)
            {
                var flags = _control.Move(new Vector3(0, -0.1f, 0));
                _death--;
                return;
            }

            if (hit == 1)
            {
                setColour(_orgColour);
                hit = 0;
            }
            else if (hit > 1)
                hit--;

            // The swing lasts stopWait*2 frames. The 10 damage is applied only at 1, and only if
            // the wizard still overlaps.
            if (_hit > 0)
            {
                _hit--;
                if (_hit == 1)
                {
                    if (soverlap())
                    {
                        MapLoad.gMapState._wizard.Hit(10);
                    }
                    _anim.CrossFade("idle");
                    _stop = GameScreen.stopWait;
                }
                return;
            }

            if (soverlap())
            {
                _anim.CrossFade("attack1");
                _hit = GameScreen.stopWait * 2;
                return;
            }

            // With no direction set, Random.Range(1, 3) returns 1 or 2, which gives direction.y =
            // -1 or +1.
            if (direction.x == 0 && direction.y == 0)
            {
                int n = UnityEngine.Random.Range(1, 3);
                direction.y = ((n - 1) * 2) - 1;
                direction.x = 0;
            }

            //check which way the actor is pointing
            Quaternion targetRot = GetTargetDirection(direction);
            //if the model is not facing the target, spin it around
            if (_model.transform.rotation != targetRot)
                _model.transform.rotation = Quaternion.Slerp(_model.transform.rotation, targetRot, Time.deltaTime * 4f);
            
            // A pause skips movement but not turning, so the model finishes rotating first.
            if (_stop > 0)
            {
                _stop--;
            }
            else
            {
                float oldX = _trans.localPosition.x;
                float oldZ = _trans.localPosition.z;

                Move();

                // Movement continues in a straight line until the controller stops making
                // progress.
                if (oldX != _trans.localPosition.x || oldZ != _trans.localPosition.z)
                {
                    _anim.CrossFade("walk");
                }
                else
                {
                    // When blocked, Random.Range(1, 5) gives 1 to 4. A 3 or 4 picks a vertical
                    // direction and a 1 or 2 picks a horizontal one, and m then chooses the sign
                    // -1 or +1. The spider always pauses for stopWait frames afterwards.
                    int n = UnityEngine.Random.Range(1, 5);
                    if (n > 2)
                    {
                        int m = UnityEngine.Random.Range(1, 3);
                        direction.y = ((m - 1) * 2) - 1;
                        direction.x = 0;
                    }
                    else
                    {
                        int m = UnityEngine.Random.Range(1, 3);
                        direction.x = ((m - 1) * 2) - 1;
                        direction.y = 0;
                    }
                    _stop = GameScreen.stopWait;
                    _anim.CrossFade("walk");
                }
            }
        }

        /// <summary>
        /// Moves 0.1 per axis, with map y mapped to negative world z. Gravity of -3*deltaTime is
        /// added while the controller is not grounded, and mapPosition and height are then read
        /// back from the transform.
        /// </summary>
        private void Move()
        {
            Vector3 dir = new Vector3(direction.x/10, 0, (direction.y*-1)/10);
            int n = 0;
            float gravity = -3;
            if (_control.isGrounded)
            {
                n = 0;
            }
            if (!_control.isGrounded)
            {
                n++;
            }
            if (n == 1)
                dir += _trans.TransformDirection(new Vector3(0, gravity * Time.deltaTime, 0));
            CollisionFlags flags = _control.Move(dir);
            GameScreen.SetMapPositon(_trans, ref mapPosition, ref height);
        }

        /// <summary>
        /// lv starts at 5. A killing hit plays death1, adds 2 to the score, switches to layer 12
        /// and skips the red flash. Otherwise hit1 plays with a five-frame red flash and a pause.
        /// </summary>
        public void Hit(int damage)
        {
            lv = lv - damage; ;
            if (lv < 1)
            {
                _anim.CrossFade("death1");
                _death = GameScreen.stopWait;
                MapLoad.gMapState._score += 2;
                _go.layer = 12;
                return;
            }
            else
            {
                _anim.CrossFade("hit1");
            }

            setColour(Color.red);
            hit = 5;
            _stop = GameScreen.stopWait;
        }

        /// <summary>
        /// x is negated first, and the table is written with mirrored x signs, so each direction
        /// ends up with the same yaw as in SmallSkull. For example, (1,0) becomes (-1,0), which
        /// gives 90. Unmatched vectors such as (0,0) give 0.
        /// </summary>
        private Quaternion GetTargetDirection(Vector2 curdirection)
        {
            //get the target rotation based on curdirection
            //and return it
            curdirection.x = -curdirection.x;
            int deg = 0;
            if (curdirection.x == -1 && curdirection.y == -1)
            {
                deg = 45;
            }
            else if (curdirection.x == -1 && curdirection.y == 0)
            {
                deg = 90;
            }
            else if (curdirection.x == -1 && curdirection.y == 1)
            {
                deg = 135;
            }
            else if (curdirection.x == 0 && curdirection.y == 1)
            {
                deg = 180;
            }
            else if (curdirection.x == 1 && curdirection.y == 1)
            {
                deg = 225;
            }
            else if (curdirection.x == 1 && curdirection.y == 0)
            {
                deg = 270;
            }
            else if (curdirection.x == 1 && curdirection.y == -1)
            {
                deg = 315;
            }
            else if (curdirection.x == 0 && curdirection.y == -1)
            {
                deg = 360;
            }
            return Quaternion.Euler(0f, deg, 0f);
        }
        /// <summary>
        /// Puts the spider back at its start with lv 5, layer 9 and alpha 0. wobject_on = 400 keeps
        /// it hidden until StartSpider runs again. This method needs _anim and _orgColour to be
        /// cached already.
        /// </summary>
        private void ResetPos()
        {
            TouchingWiz = false;
            AttackWiz = false;
            mapPosition.x = ordMapPosition.x;
            mapPosition.y = ordMapPosition.y;
            wobject_num = 45;
            direction.x = 0;
            direction.y = 0;
            lv = 5;
            _fade = 0;
            _anim.CrossFade("walk");
            goSetActive(false);
            _go.layer = 9;
            setColour(new Color(_orgColour.r, _orgColour.g, _orgColour.b, _fade));
            wobject_on = 400;
        }
        /// <summary>
        /// Unlike PutSkull, this goes through the wobject_on setter, so the object becomes active.
        /// </summary>
        public void  Putspider()
        {
            wobject_on = 2;
            wobject_num = 45;
            direction.x = 1;
            direction.y = 0;
            mapPosition.x = ordMapPosition.x;
            mapPosition.y = ordMapPosition.y;
        }

        /// <summary>
        /// A start tile of Floor1 hides the spider with -1. Otherwise the spider is shown at alpha
        /// 0 with the transparent shader, and its transform is placed using (height - 100) / 100 in
        /// integer division.
        /// </summary>
        public void StartSpider()
        {
            ordMapPosition.x = mapPosition.x;
            ordMapPosition.y = mapPosition.y;
            Map.tileType maptile = MapLoad.gMapState._map.wgetworld((int)ordMapPosition.x, (int)ordMapPosition.y);
            if (maptile == Map.tileType.Floor1)
            {
                wobject_on = -1;
                return;
            }
            _fade = 0f;
            if (_rend == null)
            {
                _rend = _go.GetComponentsInChildren<Renderer>();
                _orgColour = _rend[0].material.color;
            }
            setColour(new Color(1f, 1f, 1f, _fade));
            setTransparent();
            if (_anim == null)
            {
                _anim = _go.GetComponentsInChildren<Animation>()[0];
            }
            _anim.CrossFade("walk");
            wobject_on = 6;
            GameScreen.MoveGameObject4(ref _trans, mapPosition.x, mapPosition.y, (height - 100) / 100);
        }
        /// <summary>
        /// Raises _fade by 0.1 per call while it is below the original alpha. Once it reaches that
        /// value, the original colour and opaque shader are restored and wobject_on becomes 1.
        /// </summary>
        public void CreatSpider()
        {
            int curTile;
            int xx = (int)mapPosition.x + tileSize / 2; ;
            int yy = (int)mapPosition.y + tileSize / 2;
            curTile = GetCurrentTile(xx, yy);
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

        int GetCurrentTile(int x, int y)
        {
            return MapLoad.gMapState._map.wgetworldblock(x, y);
        }
        void SetCurrentTile(int x, int y, int tile)
        {
            MapLoad.gMapState._map.wputworldblock(x, y, tile);
            MapLoad.gMapState._map.Update(x, y);
        }

        bool soverlap() { return TouchingWiz && AttackWiz; }

        Fire soverlapFires()
        {
            return null;
        }
        #region draw
        public void Draw()
        {
            GameScreen.OverDistance(ref mapPosition, ref _model, ActiveItem);
        }

        #endregion

        /// <summary>
        /// Rebuilds a cached 12 by 8 Rect at mapPosition on every read and returns a copy.
        /// </summary>
        public Rect Rect
        {
            get
            {
                _rect.x = mapPosition.x;
                _rect.y = mapPosition.y;
                _rect.width = 12;
                _rect.height = 8;

                return _rect;
            }
        }

        #endregion

        /// <summary>
        /// Destroys the GameObject immediately. Afterwards _go is null and the spider cannot be
        /// shown again.
        /// </summary>
        public void Reset()
        {
            if (_go != null)
            {
                UnityEngine.Object.DestroyImmediate(_go);
                _go = null;
            }
        }

        void setTransparent()
        {
            foreach (var ren in _rend)
            {
                if (ren.gameObject.layer != 13)
                {
                    ren.material.shader = _transShader;
                }
            }
        }

        void setNonTransparent()
        {
            foreach (var ren in _rend)
            {
                if (ren.gameObject.layer != 13)
                {
                    ren.material.shader = _nonTransShader;
                }
            }
        }
    }
}
