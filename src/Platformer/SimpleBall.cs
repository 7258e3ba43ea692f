/*
 * Runs a single projectile that launches from a fixed origin, moves forward through a
 * CharacterController and changes course or state on collisions and special tiles. The int state
 * in wobject_on steers everything. State 1 is flying, and state 3 is expiring and drops to 0 on
 * the next Update. Any other value, including the 2 set when a force tile is struck, makes each
 * Update call ForceKill. StartBall resets the ball and sets state 1, whose setter builds or reuses
 * the sprite through CreateFireSprite. HitWiz and HitSpecial respond when the ball reaches the
 * wizard or a tile, and Reset destroys the sprite so the next launch creates a fresh one.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace Platformer
{
    [Serializable]
    public class SimpleBall
    {

        public Vector2 mapPosition;
        public Vector2 mapPosition2;
        public Vector2 ordMapPosition;
        public Vector2 direction;
        public float _speed;

        public int wobject_num;
        public int index;
        private Rect _rect = new Rect();
        private int _damage = 2;
        public CharacterController _control;
        public GameObject _go;
        public Transform _trans;
        public int distance;
        public int maxdistance = 150;
        public int _wobject_on;
        public int height = 100;
        /// <summary>
        /// Both constructors set speed to three times GameScreen.speed. The ball size is a quarter
        /// of this class's tileSize, which is itself half of GameScreen.tileSize.
        /// </summary>
        public SimpleBall()
        {
            _speed = GameScreen.speed * 3; ;
            _ballSize = tileSize / 4;
        }
        public SimpleBall(Vector2 startPos)
        {
            mapPosition = startPos;
            // The launch origin is copied so each StartBall restarts from here rather than from
            // where the last flight ended.
            ordMapPosition = new Vector2(startPos.x, startPos.y);
            _speed = GameScreen.speed * 3;
            _ballSize = tileSize / 4;
        }
        Color tilecolour = Color.white;
        public int wobject_on
        {
            get { return _wobject_on; }
            // Setting 1 always runs CreateFireSprite, which makes the sprite on first use and
            // reactivates it afterwards. Any other value hides an existing sprite and does nothing
            // when there is none yet.
            set
            {
                _wobject_on = value;
                if (_go != null)
                    if (value == 1)
                        CreateFireSprite();
                    else
                    {
                        goSetActive(false);
                        _go.SetActive(false);
                    }
                else
                    if (value == 1)
                        CreateFireSprite();
            }
        }
        public bool ActiveItem;
        private void goSetActive(bool value)
        {
            ActiveItem = value;
        }
        public int tileSize
        {
            get { return GameScreen.tileSize / 2; }
        }
        /// <summary>
        /// Uses speed three times GameScreen.speed and dist 20. Through the four-argument overload
        /// this also gives damage 5.
        /// </summary>
        public void StartBall(Vector2 direction, int height)
        {
            StartBall(direction, height, GameScreen.speed * 3, 20);
        }
        /// <summary>
        /// Order matters here. Height and direction are set before wobject_on becomes 1, because
        /// CreateFireSprite reads them to create, place and orient the sprite. The position starts
        /// one direction step from the origin. maxdistance is twice dist, so dist 20 allows 40
        /// counted steps.
        /// </summary>
        public void StartBall(Vector2 newdirection, int height, float speed, int dist, int damage)
        {
            this.height = height;
            mapPosition = new Vector2(ordMapPosition.x, ordMapPosition.y);
            _speed = speed;
            this.direction = newdirection;
            mapPosition += this.direction;
            fx = this.direction.x * _speed;
            fy = this.direction.y * _speed;
            wobject_on = 1;
            wobject_num = 79;
            maxdistance = dist * 2;
            distance = 0;
            _damage = damage;
        }
        public void StartBall(Vector2 newdirection, int height, float speed, int dist)
        {
            StartBall(newdirection, height, speed, dist, 5);
        }
        Vector2 acidsel;
        List<Fire> _fires;
        float fx;
        float fy;
        int lv;
        private int _ballSize;
        /// <summary>
        /// Each flying Update moves and then counts a step. With maxdistance 40, the 42nd flying
        /// Update sees distance 41 in FireMove and switches to 3. The following Update sets 0,
        /// which hides the sprite.
        /// </summary>
        public void Update()
        {
            if (wobject_on == 1)
            {
                FireMove(_speed);
                distance++;
            }
            else if (wobject_on == 3)
            {
                wobject_on = 0;
            }
            else
            {
                // Reached for 0, 2 and any other state, so ForceKill runs on every Update while
                // the ball is not flying or expiring.
                ForceKill();
            }
        }
        private void FireMove(float speed)
        {
            UpdatePos(direction, speed);
            if (distance > maxdistance)
            {
                wobject_on = 3;
                return;
            }
        }
        private void Move()
        {
            Vector3 direction = new Vector3(this.direction.x / 60, 0, this.direction.y * -1 / 60);
            int onPhysics = 0;
            float gravity = -3;
            if (_control.isGrounded) { onPhysics = 0; }
            if (!_control.isGrounded)
            {
                onPhysics += 1;
            }
            if (onPhysics == 1)
            {
                direction += _trans.TransformDirection(new Vector3(0, gravity * Time.deltaTime, 0));
            }
            CollisionFlags collisionFlags = _control.Move(direction);
            GameScreen.SetMapPositon(_trans, ref mapPosition, ref height);
        }
        /// <summary>
        /// Sets state 0 first, which hides the sprite, then applies this ball's damage to the
        /// wizard.
        /// </summary>
        public void HitWiz()
        {
            wobject_on = 0;
            MapLoad.gMapState._wizard.Hit(_damage);

        }
        /// <summary>
        /// x and y are tile coordinates, and the map is queried at x*16, y*16. A web that the map
        /// reports as destroyed at this height ends the flight through state 3.
        /// </summary>
        public void HitSpecial(int x, int y)
        {
            int key_x = x * 16;
            int key_y = y * 16;
            int key_x2 = x * 32;
            int key_y2 = y * 32;
            Map.tileType type = MapLoad.gMapState._map.wgetworld(key_x, key_y);
            if (type == Map.tileType.Web)
            {
                if (MapLoad.gMapState._map.DestroyWeb(key_x, key_y, height))
                {
                    wobject_on = 3;
                    return;
                }
            }
            int savex = (int)Math.Round(direction.x);
            int savey = (int)Math.Round(direction.y);

            // Each force tile sets a fixed unit direction, deactivates the force, records the tile
            // in mapPosition2 and switches to state 2. From then on, Update calls ForceKill to
            // walk onward from that tile.
            if (type == Map.tileType.Force4)
            {
                direction.x = 0;
                direction.y = 1;
                _speed = GameScreen.tileSize;
                MapLoad.gMapState._map.DeactiveForce(key_x, key_y);
                mapPosition2 = new Vector2(x, y);
                wobject_on = 2;
            }
            if (type == Map.tileType.Force1)
            {
                direction.x = 1;
                direction.y = 0;
                _speed = GameScreen.tileSize;
                MapLoad.gMapState._map.DeactiveForce(key_x, key_y);
                mapPosition2 = new Vector2(x, y);
                wobject_on = 2;
            }
            if (type == Map.tileType.Force3)
            {
                direction.x = 0;
                direction.y = -1;
                _speed = GameScreen.tileSize;
                MapLoad.gMapState._map.DeactiveForce(key_x, key_y);
                mapPosition2 = new Vector2(x, y);
                wobject_on = 2;
            }
            if (type == Map.tileType.Force2)
            {
                direction.x = -1;
                direction.y = 0;
                _speed = GameScreen.tileSize;
                MapLoad.gMapState._map.DeactiveForce(key_x, key_y);
                mapPosition2 = new Vector2(x, y);
                wobject_on = 2;
            }
            // Special2 turns the direction a quarter turn using the rounded old values, so (1,0)
            // becomes (0,-1) and (0,1) becomes (1,0). The ball is recentred on the tile and turned
            // to face the new way, and the turn counts toward maxdistance.
            if (type == Map.tileType.Special2)
            {
                direction.x = (int)Math.Round(direction.y);
                direction.y = savex * -1;
                SetMapPositionMiddle(new Vector2(x, y));
                _go.transform.forward = new Vector3(direction.x, 0, direction.y);
                distance++;
                return;
            }
            // Special3 reverses the direction, for example (1,0) to (-1,0), with the same
            // recentring and step count.
            if (type == Map.tileType.Special3)
            {
                direction.x *= -1;
                direction.y *= -1;
                SetMapPositionMiddle(new Vector2(x, y));
                _go.transform.forward = new Vector3(direction.x, 0, direction.y);
                distance++;
                return;
            }
            // Special1 only acts at height 100. It takes the map's keyx/keyy result for this tile,
            // offsets it by one step of the current direction and moves the ball there.
            if (height == 100)
                if (type == Map.tileType.Special1)
                {
                    int key_x1 = MapLoad.gMapState._map.keyx(x, y) + (int)direction.x;
                    int key_y1 = MapLoad.gMapState._map.keyy(x, y) + (int)direction.y;
                    x = key_x1;
                    y = key_y1;
                    SetMapPositionMiddle(new Vector2(x, y));
                    distance++;
                }
        }
        public void SetMapPosition(Vector2 newMapPosition)
        {
            int half = tileSize / 2;
            Vector2 playerPos = new Vector2(newMapPosition.x, newMapPosition.y);
            // The level argument uses integer division: height 100 gives 0, 200 gives 1 and 150
            // still gives 0.
            GameScreen.MoveGameObject4(ref _trans, playerPos.x, playerPos.y, (height - 100) / 100);
        }


        public void SetMapPositionMiddle(Vector2 newMapPosition)
        {
            int half_x = (int)(newMapPosition.x / 16) * 16 + 8;
            int half_y = (int)(newMapPosition.y / 16) * 16 + 8;
            half_x *= 2;
            half_y *= 2;
            // Places the ball at the scene position GameScreen.ConvertFromMap returns for the
            // passed tile.
            Vector2 pos = GameScreen.ConvertFromMap(newMapPosition);
            SetMapPosition(pos);
        }
        Vector2 NewPosition(Vector2 direction, float speed)
        {
            return new Vector2(mapPosition.x + direction.x * speed, mapPosition.y + direction.y * speed);
        }
        private void UpdatePos(Vector2 direction, float speed)
        {
            float oldpos_x = _trans.localPosition.x;
            float oldpos_z = _trans.localPosition.z;
            CollisionFlags collisionFlags;

            // For the first ten counted steps the ball barely moves, only 0.002 along forward.
            // After that it moves the full speed each Update.
            if (distance < 10)
            {
                collisionFlags = _control.Move(_trans.forward * 0.002f);
            }
            else
            {
                collisionFlags = _control.Move(_trans.forward * speed);
            }
            GameScreen.SetMapPositon(_trans, ref mapPosition, ref height);
            // Any side contact from this move ends the flight through state 3.
            if ((collisionFlags & CollisionFlags.Sides) != 0)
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
            MapLoad.gMapState._map.Update(x, y);
        }
        public void Draw()
        {
            if (_go != null)
            {
                // Only flying or expiring balls are passed to OverDistance.
                if (wobject_on == 1 || wobject_on == 3)
                {
                    GameScreen.OverDistance(ref mapPosition, ref _go, ActiveItem);
                }
            }
        }
        /// <summary>
        /// Truncated map position with a square the size of this class's tileSize.
        /// </summary>
        public Rect Rect
        {
            get
            {
                _rect.x = (int)mapPosition.x;
                _rect.y = (int)mapPosition.y;
                _rect.width = tileSize;
                _rect.height = tileSize;
                return _rect;
            }
        }
        /// <summary>
        /// Destroys the sprite at once and clears the reference, so the next state 1 creates a new
        /// one.
        /// </summary>
        public void Reset()
        {
            if (_go != null)
            {
                UnityEngine.Object.DestroyImmediate(_go);
                _go = null;
            }
        }
        private void CreateFireSprite()
        {
            // The sprite is built only once per ball, and later launches reuse it.
            if (_go == null)
            {
                _go = GameScreen.CreateSprite2(mapPosition.x, mapPosition.y, GameScreen.Ball, height);
                _trans = _go.transform;
                // The name is "Simp" plus index padded to two digits; for example, index 3 gives
                // "Simp03".
                _go.name = string.Format("{0}{1,2:D2}", "Simp", index);
                _go.SetActive(false);
                // At Gfx 0 the direct child named "BallLight" is switched off. If several children
                // match, the last one found is used.
                if (Settings.Gfx == 0)
                {
                    GameObject lightObj = null;
                    foreach (Transform child in _trans.transform)
                    {
                        if (child.gameObject.name == "BallLight")
                        {
                            lightObj = child.gameObject;
                        }
                    }
                    if (lightObj != null)
                        if (Settings.Gfx == 0)
                            lightObj.SetActive(false);
                }
            }
            _go.transform.forward = new Vector3(direction.x, 0, direction.y);
            SetMapPosition(mapPosition);
            // Passing true includes inactive objects, which the lookup needs because a newly made
            // sprite was deactivated above.
            _control = _go.GetComponentsInChildren<CharacterController>(true)[0];
            distance = 0;
            _go.SetActive(true);
            goSetActive(true);
        }
        /// <summary>
        /// Steps mapPosition2 by one rounded direction step and asks the map to destroy a force at
        /// that tile, scaled by 16. While that succeeds the state is left unchanged, so the next
        /// Update continues the walk. On the first failure the speed returns to Fire.Speed and the
        /// state goes to 0.
        /// </summary>
        public void ForceKill()
        {
            Vector2 addmap = new Vector2(Convert.ToInt32(direction.x), Convert.ToInt32(direction.y));
            mapPosition2 += addmap;
            if (!MapLoad.gMapState._map.DestroyForce(Convert.ToInt32(mapPosition2.x) * 16, Convert.ToInt32(mapPosition2.y) * 16))
            {
                _speed = Fire.Speed;
                wobject_on = 0;
            }
        }
    }
}
