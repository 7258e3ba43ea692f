/*
 * A boss enemy that is stepped one frame at a time by Update, which runs a small state machine.
 * Each frame it handles a death countdown, a red hit flash and a pending strike on the wizard,
 * then lets DecideMood choose between idle, roaming, attacking and a three-phase jump. Movement
 * goes through the CharacterController, and Move writes the resulting position back into
 * mapPosition and height. Hit lowers lv and starts either a hit reaction or the death countdown,
 * after which Update calls ResetPos to hide the boss at ordMapPosition. StartSpider followed by
 * one CreatSpider call per frame fades the model in before wobject_on becomes 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Platformer
{
    /// <summary>
    /// Shared game state such as the wizard, the map and the score is reached through
    /// MapLoad.gMapState rather than held here.
    /// </summary>
    public class Boss  : IMob
    {

        /// <summary>
        /// DecideMood draws Random.Range(0, 4) and casts it to this enum, so only the first four
        /// values can be picked at random; reordering the members changes which moods are
        /// reachable.
        /// </summary>
        private enum moodState
        {
            Idle,
            Roaming,
            Attacking,
            StartJump,
            Hitting,
            None,
            EndJump,
            MovingJump
        }
        private GameScreen _gameScreen;
        /// <summary>
        /// ordMapPosition is the spawn point that ResetPos, Putspider and a fall below the floor
        /// return to. Each direction component is -1, 0 or 1, and direction.y is negated into world
        /// z when moving.
        /// </summary>
        public Vector2 mapPosition, ordMapPosition, direction;
        private Animation _anim;
        private UnityEngine.UI.Slider _healthBar;

        private Rect _rect = new Rect();
        private float _speed;
        /// <summary>
        /// distance counts frames spent in the current mood and is compared with _moodDistance.
        /// height feeds MoveGameObject4 as (height - 100) / 100 in integer maths, so 100 to 199
        /// give 0.
        /// </summary>
        public int wobject_num, distance, height = 100;
        /// <summary>
        /// _stop is a pause in frames, _death is the frames left to sink after dying, _hit is the
        /// frames until a swing lands, and _hitCount is the number of hits taken since the last
        /// jump.
        /// </summary>
        private int _stop, _death, _hit, _hitCount;
        moodState _currentState;
        /// <summary>
        /// Frame budget for the current mood; Random.Range(10, 20) * 50 yields 500 to 950 in steps
        /// of 50.
        /// </summary>
        private int _moodDistance = 100;
        /// <summary>
        /// The state whose animation was last started, so CrossFade runs only when the state
        /// changes.
        /// </summary>
        private moodState _oldState = moodState.None;
        int _wobject_on;
        public bool ActiveItem;
        private int statn;
        private Vector2 acidsel;
        private List<Fire> _fires;

        public CharacterController _control;
        private Color tilecolour = Color.white;
        private int _animateCounter, _animateCount = 8;

        public GameObject _go;
        public Transform _trans;
        /// <summary>
        /// lv is health; 200 matches the health bar maximum set in the constructor and in ResetPos.
        /// </summary>
        public int lv = 200, kx, ky, t;
        private int fx, fy;
        public GameObject _model;

        private Renderer[] _rend;
        private Color _orgColour;
        /// <summary>
        /// The transparent shader is swapped in during the fade-in so that alpha changes are
        /// visible; the Standard shader is put back afterwards.
        /// </summary>
        private Shader _transShader = Shader.Find("Unlit/Transparent Color");
        private Shader _nonTransShader = Shader.Find("Standard");
        /// <summary>
        /// Alpha used during the fade-in; it starts at 0 and rises by 0.1 per CreatSpider call.
        /// </summary>
        float _fade;

        /// <summary>
        /// Frames of red tint left; Hit sets it to 5 and Update restores the colour when it reaches
        /// 1.
        /// </summary>
        private int _beingHit;

        /// <summary>
        /// Sets only the speed and creates no GameObject, so Reset checks _go for null.
        /// </summary>
        public Boss()
        {
            _speed = GameScreen.speed;
        }

        /// <summary>
        /// startPos is shifted and divided by 6.25 before conversion, e.g. (6.2, 12.61) becomes (1,
        /// 2). Setting wobject_on to 2 runs the setter, which caches the animation, renderers and
        /// colour, and the boss is then hidden again on the next line.
        /// </summary>
        public Boss(ref Map map, ref GameScreen gameScreen, Vector2 startPos, ref List<Fire> fires, ref int height)
        {
            _fires = fires;
            mapPosition = GameScreen.ConvertFromMap2(new Vector3((startPos.x + 0.05f) / 6.25f, (startPos.y -0.11f)/6.25f, height));
            ordMapPosition = new Vector3(mapPosition.x, mapPosition.y, height);
            _speed = GameScreen.speed;
            _go = GameScreen.CreateSprite2(0, 0, GameScreen.Boss, height);
            _go.name = "MobX" + MapLoad.gMapState._Boss.Count;
            _trans = _go.transform;
            // Takes the first CharacterController found among the children; all movement goes
            // through it.
            _control = _go.GetComponentsInChildren<CharacterController>()[0];
            GameObject canvas = _go.transform.Find("Canvas").gameObject;
            _healthBar = canvas.transform.Find("Slider").gameObject.GetComponent<UnityEngine.UI.Slider>();
            _healthBar.maxValue = 200;
            _healthBar.value = 200;
            // Only direct children are checked, and if several carry the "Model" tag the last one
            // wins.
            foreach (Transform trans in _trans)
            {
                if (trans.CompareTag("Model"))
                {
                    _model = trans.gameObject;
                }

            }
            _anim = _go.GetComponentsInChildren<Animation>()[0];
            _anim.playAutomatically = true;
            wobject_on = 2;
            goSetActive(false);
            _go.layer = 9;
            this.height = height;
            _currentState = moodState.Idle;
            // The first mood lasts 500 to 950 frames.
            _moodDistance = Random.Range(10, 20) * 50;
        }

        #region Public properties

        public bool TouchingWiz { get; set; }
        public bool AttackWiz { get; set; }

        /// <summary>
        /// A value from 1 to 6 shows the boss and anything else hides it. The code uses 1 for live,
        /// 6 for fading in, 400 for parked and -1 when placement fails. The setter lazily caches
        /// the renderers and the first renderer's colour, which setColour and ResetPos depend on.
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
                        _anim = _go.GetComponentsInChildren<Animation>()[0];

                    if (_rend == null)
                    {
                        _rend = _go.GetComponentsInChildren<Renderer>();
                        _orgColour = _rend[0].material.color;
                    }
                    goSetActive(true);
                }
                else
                    goSetActive(false);
            }
        }

        /// <summary>
        /// Keeps ActiveItem in step with the GameObject's active flag; Draw reads ActiveItem.
        /// </summary>
        private void goSetActive(bool value)
        {
            ActiveItem = value;
            _go.SetActive(value);
        }

        #endregion

        public int tileSize
        {
            get { return GameScreen.tileSize; }
        }

        /// <summary>
        /// Renderers on layer 13 are skipped, so they keep their own colour; the shader swaps use
        /// the same filter.
        /// </summary>
        private void setColour(Color newcolour)
        {
            foreach (Renderer item in _rend)
            {
                if (item.gameObject.layer != 13)
                    item.material.color = newcolour;
            }
        }
        
        /// <summary>
        /// Update will allow the mob to move.
        /// </summary>
        public void Update()
        {
            // Health is gone and the death countdown has run out, so the boss is parked and reset.
            if (_death == 0 && lv < 1)
            {
                ResetPos();      
                return;
            }

            //do this when dead
            if (_death > 0)
            {
                // While the death countdown runs, the body sinks 0.1 units per frame and nothing
                // else happens.
                _control.Move(new Vector3(0, -0.1f,0));
                _death--;
                return;
            }



            //change back to not red
            if (_beingHit == 1)
            {
                // _beingHit counts down each frame, and the original colour returns on its last
                // frame.
                setColour(_orgColour);
                _beingHit = 0;
            }
            else if (_beingHit > 1)
                _beingHit--;


            //hit wizard
            if (_hit > 0)
            {
                // The swing lasts stopWait * 2 frames, and damage is checked only at count 1, so
                // the wizard is hurt only if still touching when the swing ends.
                _hit--;
                if (_hit == 1)
                {
                    if (soverlap())   //only hit when it can touch the wizard
                        MapLoad.gMapState._wizard.Hit(10);
                    _anim.CrossFade("idle00");
                    _currentState = moodState.Attacking;
                    // After a swing the boss waits stopWait frames in Attacking before it moves.
                    _stop = GameScreen.stopWait;

                }
                return;
            }

            // DecideMood returns at once in the jump states, so the jump phases below run without
            // being interrupted.
            DecideMood();

            if (_currentState == moodState.StartJump)
            {
                if (_currentState != _oldState)
                {
                    _anim.CrossFade("appair00");
                    _oldState = _currentState;
                }
                // The boss rises 0.2 units per frame until its local y reaches 10, then flies for
                // up to 100 frames.
                if (_trans.localPosition.y < 10)
                {
                    //rise up
                    _control.Move(new Vector3(0, 0.2f, 0));
                }
                if (_trans.localPosition.y >= 10)
                {
                    _moodDistance = 100;
                    _currentState = moodState.MovingJump;
                    _anim.CrossFade("appair00");
                    // The heading toward the wizard is fixed at launch and is not updated during
                    // flight.
                    SetDirToWiz();
                }
                return;
            }
            if (_currentState == moodState.EndJump)
            {
                // On landing the mood timer is reset and the boss goes straight into attacking.
                if (_control.isGrounded)
                {
                    distance = 0;
                    _moodDistance = Random.Range(10, 20) * 50;
                    _anim.CrossFade("idle00");
                    _currentState = moodState.Attacking;
                }
                else
                {
                    _control.Move(new Vector3(0, -0.2f, 0));
                    // Having fallen below -10, the boss snaps back to its spawn point with height
                    // 125, which passes (125 - 100) / 100 = 0.
                    if (_trans.localPosition.y < -10)
                    {
                        mapPosition = ordMapPosition;
                        height = 125;
                        GameScreen.MoveGameObject4(ref _trans, mapPosition.x, mapPosition.y, (height - 100) / 100);
                    }
                }
                return;

            }
            if (_currentState == moodState.MovingJump)
            {
                if (_moodDistance > 0)
                {
                    // The boss moves 0.1 units per axis per frame, with map y flipped into world
                    // z.
                    Vector3 diff = new Vector3(direction.x / 10, 0, direction.y * -1 / 10);
                    float oldX = _trans.localPosition.x; float oldZ = _trans.localPosition.z;
                    _control.Move(diff);

                    // If the controller did not move, the boss is blocked, so the jump ends early.
                    if (oldX == _trans.localPosition.x && oldZ == _trans.localPosition.z)
                    {
                        direction.y = 0;
                        direction.x = 0;
                        _currentState = moodState.EndJump;
                        _anim.CrossFade("appair00");
                    }

                    _moodDistance--;
                }
                else
                {
                    _currentState = moodState.EndJump;
                    _anim.CrossFade("appair00");
                }
                return;
            }

            //begin "stay still"

            if (_oldState != _currentState)
                if (_currentState == moodState.Idle)
                {
                    // On entering Idle the boss stops moving; Random.Range(0, 2) on ints gives 0
                    // or 1, so idle00 or idle01 plays.
                    direction.x = 0;
                    direction.y = 0;
                    int aa = Random.Range(0, 2);
                    _anim.CrossFade("idle0" + aa);
                    _oldState = moodState.Idle;
                }

            if (_currentState == moodState.Idle)
            {
                // When a clip finishes another random idle variant starts, so idling keeps
                // looping.
                if (!_anim.isPlaying)
                {
                    int aa = Random.Range(0, 2);
                    _anim.Play("idle0" + aa);
                }
                return;
            }

            //end "stay still"


            if (Attack())
                return;

            /* 
             * _stop here do as idle so can check attack at any time
             * stop after changed direction to attack
             */
            if (_stop > 0)
            {
                // This pause follows a hit, a swing or a blocked roam. Attack is checked before
                // it, so the boss can still strike while paused.
                _stop--;
                return;
            }

            if (_oldState != _currentState)
            {
                _anim.CrossFade("walk");
                _oldState = _currentState;
            }
            if (!_anim.isPlaying)     //idle animation create problems
                _anim.Play("walk");

            //new direction if roaming
            if (_currentState == moodState.Roaming && direction.x == 0 && direction.y == 0)
            {
                // ax is 1 or 2, so (ax - 1) * 2 - 1 gives -1 or 1, and ay picks the axis; for
                // example ax = 2, ay = 1 gives direction (1, 0).
                int ax = Random.Range(1, 3);
                int ay = Random.Range(0, 2);
                if (ay == 0)
                {
                    direction.y = ((ax - 1) * 2 - 1);
                    direction.x = 0;
                }
                else
                {
                    direction.x = ((ax - 1) * 2 - 1);
                    direction.y = 0;
                }
            }

            //new direction if attacking
            if (_currentState == moodState.Attacking)
            {
                // The boss steps toward the wizard on each axis where the gap exceeds 1 unit. A
                // larger map y gives +1, matching the z flip in Move.
                direction.y = 0;
                direction.x = 0;
                float wizX = MapLoad.gMapState._wizard.mapPosition.x;
                float wizY = MapLoad.gMapState._wizard.mapPosition.y;
                if (Math.Abs(mapPosition.x - wizX) > 1)
                {
                    if (mapPosition.x < wizX)
                        direction.x = 1;
                    if (mapPosition.x > wizX)
                        direction.x = -1;
                }

                if (Math.Abs(mapPosition.y - wizY) > 1)
                {
                    if (mapPosition.y > wizY)
                        direction.y = 1;
                    if (mapPosition.y < wizY)
                        direction.y = -1;
                }
            }

            // The model turns toward the heading at a rate of 4 * deltaTime per frame instead of
            // snapping.
            Quaternion model_rotation = GetTargetDirection(direction);
            if (_model.transform.rotation != model_rotation)
                _model.transform.rotation = Quaternion.Slerp(_model.transform.rotation, model_rotation, Time.deltaTime * 4.0f);

            // Try to move in the current direction.
            float cx = _trans.localPosition.x; float cy = _trans.localPosition.z;
            Move();
            // A roaming boss that did not move clears its direction and pauses so a new one is
            // drawn later; an attacking boss keeps pushing.
            if (cx == _trans.localPosition.x && cy == _trans.localPosition.z)
            {
                if (_currentState == moodState.Roaming)
                {
                    direction.y = 0;
                    direction.x = 0;
                    _stop = GameScreen.stopWait;
                }
            }
        }

        /// <summary>
        /// Uses the same 1-unit dead zone and sign rules as the attacking block in Update, and is
        /// called once when a jump launches.
        /// </summary>
        private void SetDirToWiz()
        {
            direction.y = 0;
            direction.x = 0;
            float wizX = MapLoad.gMapState._wizard.mapPosition.x;
            float wizY = MapLoad.gMapState._wizard.mapPosition.y;
            if (Math.Abs(mapPosition.x - wizX) > 1)
            {
                if (mapPosition.x < wizX)
                    direction.x = 1;
                if (mapPosition.x > wizX)
                    direction.x = -1;
            }

            if (Math.Abs(mapPosition.y - wizY) > 1)
            {
                if (mapPosition.y > wizY)
                    direction.y = 1;
                if (mapPosition.y < wizY)
                    direction.y = -1;
            }
        }

        /// <summary>
        /// Checks run in priority order: being hit forces Attacking, then a jump, then timer expiry
        /// with a random new mood, then the leash check.
        /// </summary>
        private void DecideMood()
        {
            if (_currentState == moodState.StartJump || 
                _currentState == moodState.EndJump || 
                _currentState == moodState.MovingJump)
                return;
            // Counts frames only outside the jump states.
            distance++;
            if (_beingHit > 0)
            {
                distance = 0;
                _currentState = moodState.Attacking;
                return;
            }
            //part 1 decide when to jump 

            if (_hitCount > 5 && GameScreen.OverDistanceFromWiz3(mapPosition))
            {
                _hitCount = 0;
                _currentState = moodState.StartJump;
                return;
            }

            if (distance > _moodDistance)
            {
                distance = 0;
                _moodDistance = Random.Range(10, 20)*50;         //  *50 is not exact rounded, but should work on all , make game evenly
                // The int overload returns 0 to 3, giving Idle, Roaming, Attacking or StartJump;
                // Idle gets a short 100-frame timer.
                _currentState = (moodState)Random.Range(0, 4);
                if (_currentState == moodState.Idle)
                    _moodDistance = 100;
            }
            //part 2. check if inside 20 tiles
            if (_currentState == moodState.Attacking && GameScreen.OverDistanceFromWiz2(mapPosition))
            {
                // Attacking only continues while OverDistanceFromWiz2 reports the wizard is in
                // range; otherwise the boss roams.
                _currentState = moodState.Roaming;

            }

        }

        /// <summary>
        /// When both contact flags are set, starts a random attack00 to attack02 clip and arms
        /// _hit. It also turns the model toward the wizard at the model's own height, so it turns
        /// only horizontally. Returning true makes Update skip movement for this frame.
        /// </summary>
        private bool Attack()
        {
            if (soverlap())
            {
                int aa = Random.Range(0, 3);
                _currentState = moodState.Hitting;
                _anim.CrossFade("attack0" + aa);
                _hit = GameScreen.stopWait * 2;
                Vector3 dirToTarget = ((new Vector3 (MapLoad.gMapState._wizard._trans.position.x, _model.transform.position.y,MapLoad.gMapState._wizard._trans.position.z ) ) - _model.transform.position);

                // Rotate towards target.
                var toRotation = Quaternion.LookRotation(dirToTarget, Vector3.up);
                if (_model.transform.rotation != toRotation)
                {
                    var step = 0.1f;
                    // Quaternion.Lerp clamps t to 1, and t here is Time.time * 0.1, so after 10
                    // seconds of play time the turn completes in one frame.
                    _model.transform.rotation = Quaternion.Lerp(_model.transform.rotation, toRotation, Time.time * step);
                }
                return true;
            }
            return false;
        }

        
        /// <summary>
        /// Gets the model rotation for one of the 8 directions.
        /// </summary>
        /// <param name="curdirection"></param>
        /// <returns></returns>
        private Quaternion GetTargetDirection(Vector2 curdirection)
        {

            //correct for which way the file is moving.
            int angle = 0;
            // Maps each of the eight unit headings to a yaw in steps of 45 degrees; (0, 0) and any
            // other value give 0.
            if (curdirection.x == 1 && curdirection.y == -1)
                angle = 45;
            else if (curdirection.x == 1 && curdirection.y == 0)
                angle = 90;
            else if (curdirection.x == 1 && curdirection.y == 1)
                angle = 135;
            else if (curdirection.x == 0 && curdirection.y == 1)
                angle = 180;
            else if (curdirection.x == -1 && curdirection.y == 1)
                angle = 225;
            else if (curdirection.x == -1 && curdirection.y == 0)
                angle = 270;
            else if (curdirection.x == -1 && curdirection.y == -1)
                angle = 315;
            else if (curdirection.x == 0 && curdirection.y == -1)
                angle = 360;
            return Quaternion.Euler(0, angle, 0);

        }

        /// <summary>
        /// try to perform the motion described by _direction.
        /// </summary>
        private void Move()
        {
            // counter starts at 0 on every call, so gravity of -3 * deltaTime is added whenever
            // the controller is not grounded.
            Vector3 diff = new Vector3(direction.x / 10, 0, direction.y * -1 / 10);
            int counter = 0;
            float gravity = -3f;
            if (_control.isGrounded)
                counter = 0;
            if (!_control.isGrounded)
                counter++;
            if (counter == 1)
                diff += _trans.TransformDirection(new Vector3(0, gravity * Time.deltaTime, 0));

            _control.Move(diff);
            // Writes the controller's new position back into mapPosition and height, which the
            // distance checks and the next frame's steering use.
            GameScreen.SetMapPositon(_trans, ref mapPosition, ref height);

        }

        /// <summary>
        /// The damage is reported to the game state before death is checked. A killing blow adds 2
        /// to the score, moves the boss to layer 12 and starts the death countdown that Update
        /// turns into ResetPos.
        /// </summary>
        public void Hit(int damage)
        {
            lv -=damage;
            MapLoad.gMapState.WizardShootBoss(damage);
            if (lv < 1)
            {
                _hitCount = 0;
                _anim.CrossFade("die");        
                _death = GameScreen.stopWait;
                MapLoad.gMapState._score += 2;
                _go.layer = 12;
            }
            else
            {
                _hitCount++;
                 // A surviving hit updates the bar, flashes red for 5 frames and pauses movement
                 // for stopWait frames.
                 _healthBar.value = lv;
                int ak = Random.Range(0, 3);
                _anim.CrossFade("gethit0" + ak);
                setColour(Color.red);
                _beingHit = 5;                                      //longer this is, slower response hit, less hit counts
                _stop = GameScreen.stopWait;
            }

        }

        /// <summary>
        /// Puts the boss back to its original position after it died.
        /// </summary>
        private void ResetPos()
        {
            // Restores full health and the spawn point and clears the contact flags and heading,
            // so the boss comes back in a fresh state.
            TouchingWiz = false;
            AttackWiz = false;
            mapPosition.x = ordMapPosition.x;
            mapPosition.y = ordMapPosition.y;
            wobject_num = 45;
            direction.x = 0;
            direction.y = 0;
            lv = 200;
            _fade = 0;

            _anim.Play("walk");
            _go.SetActive(false);

            _go.layer = 9;
            // The colour is set to zero alpha so that a later StartSpider fade begins from
            // invisible.
            setColour(new Color(_orgColour.r, _orgColour.g, _orgColour.b, _fade));

            //set off to put it into the bay
            wobject_on = 400;
            _healthBar.maxValue = lv;
            _healthBar.value = lv;
            _currentState = moodState.Idle;         //reset
            _oldState = _currentState;              //reset

        }

        /// <summary>
        /// Called to activate the newly made spider.
        /// </summary>
        public void Putspider()
        {
            // Shows the boss at its spawn point facing +x.
            wobject_on = 2;
            wobject_num = 45;
            direction.x = 1;
            direction.y = 0;
            mapPosition.x = ordMapPosition.x;
            mapPosition.y = ordMapPosition.y;

        }

        /// <summary>
        /// Crete the spider
        /// Start should set the fader and create shader
        /// each frame then call Creatspider to update the fader
        /// ... and at the end, revert back to non-transparent shader (standard)
        /// </summary>
        public void StartSpider()
        {
            // The current position becomes the new spawn point. A Floor1 tile marks the boss with
            // -1 and stops before any fade setup.
            ordMapPosition.x = mapPosition.x;
            ordMapPosition.y = mapPosition.y;
            Map.tileType maptile = MapLoad.gMapState._map.wgetworld((int)ordMapPosition.x, (int)ordMapPosition.y);
            if (maptile == Map.tileType.Floor1)
            {
                wobject_on = -1;                //cannot add more mob, item, sprite
                return;
            }
            _fade = 0;
            if (_rend == null)
            {
                _rend = _go.GetComponentsInChildren<Renderer>();
                _orgColour = _rend[0].material.color;
            }
            // White at zero alpha under the transparent shader makes the boss invisible at the
            // start of the fade.
            setColour(new Color(1, 1, 1, _fade));
            setTransparent();
            if (_anim == null)
                _anim = _go.GetComponentsInChildren<Animation>()[0];

            _anim.Play("walk");

            wobject_on = 6;
            // Places the transform at mapPosition with the level derived from height.
            GameScreen.MoveGameObject4(ref _trans, mapPosition.x, mapPosition.y, (height - 100) / 100);
        }

        /// <summary>
        /// Called each frame to fadein the spider and then onces spider is nomral
        /// it will set the flag to nomal (alive)
        /// </summary>
        public void CreatSpider()
        {
            int oldTile;
            // The tile is read at the boss's position offset by half a tile.
            int tilex = (int)mapPosition.x + tileSize / 2;
            int tiley = (int)mapPosition.y + tileSize / 2;
            oldTile = GetCurrentTile(tilex, tiley);
            // Alpha rises by 0.1 per call; with an original alpha of 1 this takes about ten calls,
            // after which the exact colour and the opaque shader are restored and the boss goes
            // live.
            if (_fade < _orgColour.a)
            {
                setColour(new Color(_orgColour.r, _orgColour.g, _orgColour.b, _fade));
                wobject_on = 6;
                _fade += 0.1f;                   //fadein effect
            }
            else
            {
                _fade = 1;
                setColour(_orgColour);
                setNonTransparent();
                wobject_on = 1;             //spider is live
            }
        }

        private int GetCurrentTile(int x, int y)
        {
            return MapLoad.gMapState._map.wgetworldblock(x, y);
        }

        /// <summary>
        /// After writing the block, the map's Update is also called for that cell.
        /// </summary>
        private void SetCurrentTile(int x, int y, int tile)
        {
            MapLoad.gMapState._map.wputworldblock(x, y, tile);
            MapLoad.gMapState._map.Update(x, y);
        }

        /// <summary>
        /// Both flags are set from outside; a strike needs both to be true.
        /// </summary>
        private bool soverlap()
        {
            return TouchingWiz && AttackWiz;
        }

        private Fire soverlapFires()
        {
            return null;
        }

        /// <summary>
        /// Rect is a struct, so every caller gets its own 10 by 10 copy at mapPosition.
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
        /// Mirrors ActiveItem onto the model child and calls SetActive only when the state differs.
        /// </summary>
        public void Draw()
        {
            if (ActiveItem)
            {
                if (!_model.activeSelf)
                    _model.SetActive(true);

            }
            else
            {
                if (_model.activeSelf)
                    _model.SetActive(false);

            }

        }

        /// <summary>
        /// The counter cycles from 0 to 8, and counter / 2 gives frame offsets 0,0,1,1,2,2, then 1
        /// for counts 6 to 8. Facing +y therefore gives 45,45,46,46,47,47,46,46,46. The x checks
        /// come last, so an x heading overrides a y heading.
        /// </summary>
        private void Animate()
        {
            _animateCounter++;
            if (_animateCounter > _animateCount)
                _animateCounter = 0;
            if (direction.y > 0)
            {
                if (_animateCounter / 2 < 3)
                {
                    wobject_num = 45 + (_animateCounter / 2);
                }
                else
                {
                    wobject_num = 46;
                }
            }
            if (direction.y < 0)
            {
                if (_animateCounter / 2 < 3)
                {
                    wobject_num = 48 + (_animateCounter / 2);
                }
                else
                {
                    wobject_num = 49;
                }
            }
            if (direction.x > 0)
            {
                if (_animateCounter / 2 < 3)
                {
                    wobject_num = 51 + (_animateCounter / 2);
                }
                else
                {
                    wobject_num = 52;
                }
            }
            if (direction.x < 0)
            {

                if (_animateCounter / 2 < 3)
                {
                    wobject_num = 54 + (_animateCounter / 2);
                }
                else
                {
                    wobject_num = 55;
                }
            }
        }

        public void Reset()
        {
            if (_go != null)
            {                                                //_go is null when play model standalone
                // DestroyImmediate removes the object at once, and clearing _go keeps a second
                // Reset call from doing anything.
                UnityEngine.GameObject.DestroyImmediate(_go);
                _go = null;
            }

        }

        #region fade boss
        /// <summary>
        /// Switches to the transparent shader on every renderer not on layer 13, matching the
        /// filter in setColour.
        /// </summary>
        private void setTransparent()
        {
            foreach (Renderer item in _rend)
            {
                if (item.gameObject.layer != 13)
                    item.material.shader = _transShader;
            }
        }

        /// <summary>
        /// Puts the Standard shader back once the fade has finished.
        /// </summary>
        private void setNonTransparent()
        {
            foreach (Renderer item in _rend)
            {
                if (item.gameObject.layer != 13)
                    item.material.shader = _nonTransShader;
            }
        }
        #endregion
    }
}
