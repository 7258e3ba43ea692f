/*
 * Drives one fireball through a small state machine kept in wobject_on: 1 is flying, 2 is clearing
 * a row of force tiles, 3 is a short burn-out, and 0 is idle. Setting the state does the side
 * work: it builds or reuses the sprite for the current fire power, moves the transform away, or
 * hides the object. Update advances one tick per call. While flying, the ball moves through its
 * CharacterController and stops after a side collision or 150 ticks. Every other state except the
 * burn-out runs ForceKill. FireController calls HitSpecial when the ball enters a special tile,
 * and HitSpecial can turn, reverse, teleport or stop it.
 */
using UnityEngine;
using System;

namespace Platformer
{
    public class Fire
    {
        GameObject _light;
        public Vector2 mapPosition;
        public Vector2 mapPosition2;
        public Vector3 direction;
        public float _speed;
        /// <summary>
        /// Static, so all fires share it; the constructor sets it to speed * 6 and every launch in
        /// CreateFireSprite overwrites it with speed * 3.
        /// </summary>
        public static float Speed = 8f;
        public Rect _rect = new Rect();
        public int height = 100;
        public int damage = 1;
        /// <summary>
        /// Power level of the cached _fire1 sprite; a different damage on the next launch forces a
        /// rebuild.
        /// </summary>
        private int oldDamage = 1;
        public int wobject_num;
        public GameObject _go;
        public Transform _trans;
        public GameObject _model;
        /// <summary>
        /// Counts ticks, not world units; flight ends once it passes 150.
        /// </summary>
        public int distance;
        public int index;

        public CharacterController _control;
        Color tilecolour = Color.white;
        GameObject _fire1;
        GameObject _bang;
        public int _wobject_on;
        public bool ActiveItem;
        /// <summary>
        /// Tick counter for the burn-out state; CreateBangSprite sets it to 3, which gives four
        /// Update calls before the state returns to 0.
        /// </summary>
        private int _health;

        public Fire()
        {
        }

        public Fire(GameScreen gameScreen, Vector2 startPos)
        {
            Speed = GameScreen.speed * 6f;
            mapPosition = startPos;
            _speed = Speed;
            wobject_num = 0;
        }

        /// <summary>
        /// With a sprite present, 1 launches, 3 starts the burn-out and any other value hides the
        /// object. Before any sprite exists, 1 launches, 2 calls CreateBangSprite and other values
        /// do nothing.
        /// </summary>
        public int wobject_on
        {
            get { return _wobject_on; }
            set
            {
                _wobject_on = value;
                if (_go != null)
                {
                    if (value == 1)
                    {
                        CreateFireSprite();
                    }
                    else if (value == 3)
                    {
                        CreateBangSprite();
                    }
                    else
                    {
                        goSetActive(false);
                        _go.SetActive(false);
                    }
                }
                else
                {
                    if (value == 1)
                    {
                        CreateFireSprite();
                    }
                    else if (value == 2)
                    {
                        CreateBangSprite();
                    }
                }
            }
        }

        /// <summary>
        /// ActiveItem mirrors whether the ball is shown; Draw passes it to OverDistance.
        /// </summary>
        void goSetActive(bool value)
        {
            ActiveItem = value;
        }

        void CreateFireSprite()
        {
            // Fire power comes from the shared map state and is clamped to 1..4, so _firef 0 gives
            // damage 1 and _firef 6 gives damage 4.
            damage = MapLoad.gMapState._firef;
            if (MapLoad.gMapState._firef < 1)
            {
                damage = 1;
            }
            if (MapLoad.gMapState._firef > 4)
            {
                damage = 4;
            }
            // The sprite is reused between launches while the power is unchanged. A new power
            // destroys the old sprite, so the switch below builds the matching prefab.
            if (oldDamage != damage)
            {
                if (_fire1 != null)
                {
                    UnityEngine.Object.DestroyImmediate(_fire1);
                }
                _fire1 = null;
            }
            oldDamage = damage;
            if (_fire1 == null)
            {
                switch (damage)
                {
                    case 1:
                        _fire1 = GameScreen.CreateSprite2(mapPosition.x, mapPosition.y, GameScreen.Fire1, height);
                        break;
                    case 2:
                        _fire1 = GameScreen.CreateSprite2(mapPosition.x, mapPosition.y, GameScreen.Fire2, height);
                        break;
                    case 3:
                        _fire1 = GameScreen.CreateSprite2(mapPosition.x, mapPosition.y, GameScreen.Fire3, height);
                        break;
                    case 4:
                        _fire1 = GameScreen.CreateSprite2(mapPosition.x, mapPosition.y, GameScreen.Fire4, height);
                        break;
                }
                // The name is "Fire" plus a two-digit index, so index 3 gives Fire03.
                // FireController parses the digits after the fourth character back into the list
                // index.
                _fire1.name = string.Format("{0}{1,2:D2}", "Fire", index);

                // Created inactive and only activated further down, after _go, its facing and its
                // state are set.
                _fire1.SetActive(false);
                foreach (Transform child in _fire1.transform)
                {
                    if (child.CompareTag("Model"))
                    {
                        _model = child.gameObject;
                    }
                }

                // The first CharacterController under the sprite, inactive as it is, is the one
                // UpdatePos moves.
                _control = _fire1.GetComponentsInChildren<CharacterController>(true)[0];
            }

            Speed = GameScreen.speed * 3f;
            _speed = Speed;
            // The previously shown object is hidden before _go switches to the new sprite.
            if (_go != null)
            {
                _go.SetActive(false);
            }
            _go = _fire1;
            // UpdatePos moves along _trans.forward, so this line sets the flight direction.
            _go.transform.forward = direction;
            goSetActive(true);
            _go.SetActive(true);

            // Only the burn-out state reads _health, and CreateBangSprite resets it, so this value
            // is replaced before it is counted.
            _health = 20;

            _trans = _go.transform;

            GameObject lightObj = null;

            foreach (Transform child in _trans.transform)
            {
                if (child.gameObject.name == "BallLight")
                {
                    lightObj = child.gameObject;
                }
            }

            // The tick count starts again at each launch, and the ball's light is switched off
            // when Settings.Gfx is 0.
            distance = 0;
            if (lightObj != null && Settings.Gfx == 0)
            {
                lightObj.SetActive(false);
            }
        }

        /// <summary>
        /// Maps the eight unit grid steps to yaw angles in 45-degree steps, for example (1, 0)
        /// gives 270 and (0, 1) gives 360. Any other input, including (0, 0), gives yaw 0.
        /// </summary>
        private Quaternion GetTargetDirection(Vector2 curdirection)
        {
            int angle = 0;
            if (curdirection.x == -1 && curdirection.y == 1)
            {
                angle = 45;
            }
            else if (curdirection.x == -1 && curdirection.y == 0)
            {
                angle = 90;
            }
            else if (curdirection.x == -1 && curdirection.y == -1)
            {
                angle = 135;
            }
            else if (curdirection.x == 0 && curdirection.y == -1)
            {
                angle = 180;
            }
            else if (curdirection.x == 1 && curdirection.y == -1)
            {
                angle = 225;
            }
            else if (curdirection.x == 1 && curdirection.y == 0)
            {
                angle = 270;
            }
            else if (curdirection.x == 1 && curdirection.y == 1)
            {
                angle = 315;
            }
            else if (curdirection.x == 0 && curdirection.y == 1)
            {
                angle = 360;
            }
            return Quaternion.Euler(0f, angle, 0f);
        }

        void CreateBangSprite()
        {
            _health = 3;
            // Moves the transform to -100 on every axis; the object stays active until the
            // burn-out ends.
            GameScreen.MoveGameObject4(ref _trans, -100f, -100f, -100f);
        }

        public int tileSize
        {
            // Half a map tile, used as the side length of Rect.
            get { return GameScreen.tileSize / 2; }
        }

        public void Update()
        {
            // The tick count goes up after the move, so the check in FireMove sees the previous
            // count.
            if (wobject_on == 1)
            {
                FireMove(_speed);
                distance++;
            }
            else if (wobject_on == 3)
            {
                if (_health < 1)
                {
                    wobject_on = 0;
                }
                else
                {
                    _health--;
                }
            }
            else
            {
                ForceKill();
            }
        }

        /// <summary>
        /// Moves without counting distance or checking the state.
        /// </summary>
        public void Update(float speed)
        {
            FireMove(speed);
        }

        public void Draw()
        {
            if (_go != null)
            {
                // Only flying or burning balls are passed to OverDistance.
                if (wobject_on == 1 || wobject_on == 3)
                {
                    GameScreen.OverDistance(ref mapPosition, ref _go, ActiveItem);
                }
            }
        }

        Vector2 NewPosition(Vector2 direction, float speed)
        {
            return new Vector2(mapPosition.x + (direction.x * speed), mapPosition.y + (direction.y * speed));
        }

        void UpdatePos(Vector2 direction, float speed)
        {
            float heroX = _trans.localPosition.x;
            float heroZ = _trans.localPosition.z;
            // Each tick moves a fixed 0.5 units along the transform's forward axis. SetMapPositon
            // then writes the resulting map position and height back into this object.
            CollisionFlags flags = _control.Move(_trans.forward * 0.5f);
            GameScreen.SetMapPositon(_trans, ref mapPosition, ref height);
            // A wall hit on a side ends the flight and starts the burn-out.
            if ((flags & CollisionFlags.Sides) != 0)
            {
                wobject_on = 3;
            }
        }

        int GetCurrentTile(int x, int y)
        {
            return MapLoad.gMapState._map.wgetworldblock(x, y);
        }

        void SetCurrentTile(int x, int y, int tile)
        {
            MapLoad.gMapState._map.wputworldblock(x, y, tile);
            // After writing a tile, the map is updated at that cell.
            MapLoad.gMapState._map.Update(x, y);
        }

        void FireMove(float speed)
        {
            UpdatePos(direction, speed);
            // The move runs before the check, so the tick that passes the limit still moves. With
            // distance starting at 0, the ball moves 152 times.
            if (distance > 150)
            {
                wobject_on = 3;
                return;
            }
        }

        public void HitSpecial(int x, int y)
        {
            // Map lookups use 16 units per tile, so tile (3, 5) is read at (48, 80).
            int tilex = x * 16;
            int tiley = y * 16;
            int movex = x * 16 * 2;
            int movey = y * 16 * 2;
            Map.tileType tile = MapLoad.gMapState._map.wgetworld(tilex, tiley);
            if (tile == Map.tileType.Web)
            {
                // A destroyed web stops the ball. If DestroyWeb returns false, the ball carries on
                // to the checks below.
                if (MapLoad.gMapState._map.DestroyWeb(tilex, tiley, height))
                {
                    wobject_on = 3;
                    return;
                }
            }
            // Taken before any branch changes direction; Special2 needs the old x component.
            int fx = (int)Math.Round(direction.x);
            int fy = (int)Math.Round(direction.z);
            // Each force tile sets a fixed axis direction: Force4 gives +z, Force1 gives +x,
            // Force3 gives -z and Force2 gives -x. It also sets the speed to a full tile,
            // deactivates the force, records the tile in mapPosition2 and switches to state 2.
            // That state hides the ball and lets Update's ForceKill step along the new direction.
            if (tile == Map.tileType.Force4)
            {
                direction.x = 0;
                direction.z = 1;
                _speed = GameScreen.tileSize;
                MapLoad.gMapState._map.DeactiveForce(tilex, tiley);
                mapPosition2 = new Vector2(x, y);
                wobject_on = 2;
            }
            if (tile == Map.tileType.Force1)
            {
                direction.x = 1;
                direction.z = 0;
                _speed = GameScreen.tileSize;
                MapLoad.gMapState._map.DeactiveForce(tilex, tiley);
                mapPosition2 = new Vector2(x, y);
                wobject_on = 2;
            }
            if (tile == Map.tileType.Force3)
            {
                direction.x = 0;
                direction.z = -1;
                _speed = GameScreen.tileSize;
                MapLoad.gMapState._map.DeactiveForce(tilex, tiley);
                mapPosition2 = new Vector2(x, y);
                wobject_on = 2;
            }
            if (tile == Map.tileType.Force2)
            {
                direction.x = -1;
                direction.z = 0;
                _speed = GameScreen.tileSize;
                MapLoad.gMapState._map.DeactiveForce(tilex, tiley);
                mapPosition2 = new Vector2(x, y);
                wobject_on = 2;
            }
            // Quarter turn: the new x is the old z and the new z is the old x negated, so (x 1, z
            // 0) becomes (x 0, z -1). The ball is re-centred on the tile and the model faces the
            // new way.
            if (tile == Map.tileType.Special2)
            {
                direction.x = (int)Math.Round(direction.z);
                direction.z = fx * -1;
                SetMapPositionMiddle(new Vector2(x, y));
                _go.transform.forward = new Vector3(direction.x, 0, direction.z);
                // Special tiles also count toward the 150-tick flight limit.
                distance++;
                return;
            }
            if (tile == Map.tileType.Special3)
            {
                // Reverses the ball in both axes, then re-centres it and turns the model as for
                // Special2.
                direction.x *= -1;
                direction.z *= -1;
                SetMapPositionMiddle(new Vector2(x, y));
                _go.transform.forward = new Vector3(direction.x, 0, direction.z);
                distance++;
                return;
            }
            if (tile == Map.tileType.Special1)
            {
                // Jumps to the tile that keyx and keyy give for this one and keeps the current
                // direction.
                int tilex2 = MapLoad.gMapState._map.keyx(x, y);
                int tiley2 = MapLoad.gMapState._map.keyy(x, y);
                x = tilex2;
                y = tiley2;
                SetMapPositionMiddle(new Vector2(x, y));
                distance++;
            }
        }

        public void SetMapPosition(Vector2 newMapPosition)
        {
            int offSety = tileSize / 2;
            Vector2 mapposition = new Vector2(newMapPosition.x, newMapPosition.y);
            // Height maps to the vertical axis around 100, so height 100 gives 0 and height 150
            // gives 0.5.
            GameScreen.MoveGameObject4(ref _trans, mapposition.x, mapposition.y, (height - 100) / 100f);
        }

        public void SetMapPositionMiddle(Vector2 newMapPosition)
        {
            // Places the ball at a fixed 6.5-unit offset inside the tile. The vertical value is
            // 0.3 when the floor value is 1 and -0.3 otherwise.
            int floortile = MapLoad.gMapState._map._level.GetFloorValue((int)newMapPosition.x, (int)newMapPosition.y);
            if (floortile == 1)
            {
                GameScreen.MoveGameObject2(ref _trans, newMapPosition.x * GameScreen.tileSize + 6.5f, newMapPosition.y * GameScreen.tileSize + 6.5f, 0.3f);
            }
            else
            {
                GameScreen.MoveGameObject2(ref _trans, newMapPosition.x * GameScreen.tileSize + 6.5f, newMapPosition.y * GameScreen.tileSize + 6.5f, -0.3f);
            }
        }

        public void ForceKill()
        {
            // Each call steps mapPosition2 one tile along the direction, starting from the force
            // tile itself, and destroys a force there. After a Force1 hit at (4, 2), the first
            // call checks (5, 2), which is read at (80, 32).
            Vector2 pos = new Vector2(Convert.ToInt32(direction.x), Convert.ToInt32(direction.z));
            mapPosition2 += pos;
            if (!MapLoad.gMapState._map.DestroyForce(Convert.ToInt32(mapPosition2.x) * 16, Convert.ToInt32(mapPosition2.y) * 16))
            {
                // The ball goes idle only when no force was destroyed on this step; speed returns
                // to the shared flight speed.
                _speed = Speed;
                wobject_on = 0;
            }
        }

        public Rect Rect
        {
            get
            {
                // A square of half a tile whose corner is the map position truncated toward zero.
                _rect.x = (int)mapPosition.x;
                _rect.y = (int)mapPosition.y;
                _rect.width = tileSize;
                _rect.height = tileSize;
                return _rect;
            }
        }

        public void Reset()
        {
            // Hides the object before clearing the state, because with no sprite yet, state 0
            // hides nothing.
            if (_go != null)
            {
                _go.SetActive(false);
            }
            goSetActive(false);
            wobject_on = 0;
        }
    }

}
