/*
 * Drives one spider enemy in a 3D scene: it is built hidden, prepared by StartSpider, faded in by
 * repeated CreatSpider calls, and then stepped once per frame by Update. Update works through a
 * fixed order: reset after death, death sinking, the red hit flash, the attack countdown, turning,
 * pauses, and finally wandering, with periodic steering toward the wizard and a turn whenever Move
 * makes no progress. The frame countdowns in _death, hit, _hit and _stop carry state between Hit
 * and Update. The wobject_on setter makes the object visible for values 1 to 6.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Platformer
{
  public class SpiderKing : IMob
  {
    private GameScreen _gameScreen;
    /// <summary>
    /// ordMapPosition is the spawn point: ResetPos and Putspider copy it back into mapPosition, and
    /// StartSpider overwrites it with the current mapPosition.
    /// </summary>
    public Vector2 mapPosition, ordMapPosition;
    public Vector2 direction;
    private Animation _anim;

    public int height = 100;
    private Slider _healthBar;

    private float _speed;

    // texture and animation data
    public int wobject_num = 0;

    /// <summary>
    /// Frame countdowns: _stop pauses movement, _death counts the sinking frames after a fatal Hit,
    /// and _hit times one attack swing.
    /// </summary>
    private int _stop = 0;
    private int _death = 0;
    private int _hit = 0;
    /// <summary>
    /// Counts moving frames. While it is between 101 and 150, Update may steer toward the wizard,
    /// and above 150 it wraps to 0, so steering covers about 50 of every 150 moving frames.
    /// </summary>
    public int distance = 0;

    private int _wobject_on = 0;
    /// <summary>
    /// _animateCounter runs from 0 to 8 before wrapping, so Animate sees nine steps per cycle.
    /// </summary>
    private int _animateCount = 8;
    private Rect _rect = new Rect();
    public bool ActiveItem = false;
    private Color tilecolour = Color.white;
    /// <summary>
    /// Health points. Hit subtracts from it, and ResetPos restores 50, matching the slider maximum
    /// set in the constructor.
    /// </summary>
    public int lv = 50;
    private int statn = 1;
    private Vector2 acidsel = new Vector2(0, 0);
    private List<Fire> _fires;

    public CharacterController _control;
    private int _animateCounter;
    public int kx;
    public int ky;
    public int t;
    private int fx;
    private int fy;
    public GameObject _go;
    public Transform _trans;
    public GameObject _model;
    private Renderer[] _rend;
    private Color _orgColour;
    private float _fade;
    /// <summary>
    /// Frames left of the red hit flash; Update restores the original colour when it reaches 1.
    /// </summary>
    private int hit;
    /// <summary>
    /// Both shaders are looked up once per instance. setTransparent switches to the transparent one
    /// so that colour alpha can fade the model in, and setNonTransparent switches back.
    /// </summary>
    private Shader _transShader = Shader.Find("Unlit/Transparent Color");
    private Shader _nonTransShader = Shader.Find("Standard");

    public SpiderKing()
    {
      _speed = GameScreen.speed;
    }

    public SpiderKing(ref Map map, ref GameScreen gameScreen, Vector2 startPos, ref List<Fire> fires, ref int height)
    {
      _fires = fires;

      // need to start at 0.05, -0.11
      mapPosition = GameScreen.ConvertFromMap2(new Vector3((startPos.x + 0.05f) / 6.25f, (startPos.y - 0.11f) / 6.25f, height));
      // Kept as the spawn point; the z component is dropped because the field is a Vector2.
      ordMapPosition = new Vector3(mapPosition.x, mapPosition.y, height);

      _speed = GameScreen.speed;
      _go = GameScreen.CreateSprite2(0.0f, 0.0f, GameScreen.SpiderKing, height);
      // Suffixed with the current number of entries in the map state's spider king list.
      _go.name = "MobO" + MapLoad.gMapState._spiderKing.Count;
      _trans = _go.transform;
      _control = _go.GetComponentsInChildren<CharacterController>()[0];

      GameObject canvas = _go.transform.Find("Canvas").gameObject;
      _healthBar = canvas.transform.Find("Slider").gameObject.GetComponent<Slider>();
      _healthBar.maxValue = 50;
      _healthBar.value = 50;

      // Only direct children are scanned; if several carry the Model tag, the last one wins.
      foreach (Transform child in _trans)
      {
        if (child.CompareTag("Model"))
        {
          _model = child.gameObject;
        }
      }

      _anim = _go.GetComponentsInChildren<Animation>()[0];
      _anim.CrossFade("walk");

      // Setting wobject_on to 2 runs the setter's caching of renderers and the original colour
      // before the object is hidden again.
      wobject_on = 2;
      goSetActive(false);

      _go.layer = 9; // dont allow to be hit
      this.height = height;
    }

    private void goSetActive(bool value)
    {
      ActiveItem = value;
      _go.SetActive(value);
    }

    public int tileSize
    {
      get
      {
        return GameScreen.tileSize;
      }
    }

    private void setColour(Color newcolour)
    {
      foreach (var rend in _rend)
      {
        if (rend.gameObject.layer != 13)// just the base
        {
          rend.material.color = newcolour;
        }
      }
    }

    public void Update()
    {
      // A spider whose death countdown has finished is returned to its spawn point and hidden.
      if (_death == 0 && lv < 1)
      {
        ResetPos();
        return;
      }
      if (_death > 0)
      {
        _death--;
        // While dying, the controller is pushed down 0.1 per frame so the body sinks.
        _control.Move(new Vector3(0, -0.1f, 0));
        return;
      }

      if (hit == 1)
      {
        setColour(_orgColour);
        hit = 0;
      }
      else if (hit > 1)
        hit--;
      // The attack lasts stopWait * 2 frames. Damage lands on the frame where the counter reaches
      // 1, and only if soverlap still holds; the spider then pauses for stopWait frames.
      if (_hit > 0)
      {
        _hit--;
        if (_hit == 1)
        {
          if (soverlap())
            MapLoad.gMapState._wizard.Hit(10);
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

      // Random.Range with int bounds excludes the maximum, so res is 1 or 2 and direction.y
      // becomes -1 or 1.
      if (direction.x == 0 && direction.y == 0)
      {
        int res = UnityEngine.Random.Range(1, 3);
        direction.y = (res - 1) * 2 - 1;
        direction.x = 0;
      }

      Quaternion targetRotation = GetTargetDirection(direction);
      if (_model.transform.rotation != targetRotation)
      {
        // Turns gradually toward the facing for the current direction, interpolating by deltaTime
        // * 4 each frame.
        _model.transform.rotation = Quaternion.Slerp(_model.transform.rotation, targetRotation, Time.deltaTime * 4);
      }

      // Rotation still runs during a pause, so the model can finish turning.
      if (_stop > 0)
      {
        _stop--;
        return;
      }

      // Position before moving, used below to detect being blocked.
      float xpos = _trans.localPosition.x;
      float zpos = _trans.localPosition.z;

      if (distance > 100)
      {
        // Steering applies only when OverDistanceFromWiz2 returns false for the spawn point. Each
        // axis is set only when the gap exceeds 1, so an axis that is nearly aligned stays 0.
        if (!GameScreen.OverDistanceFromWiz2(ordMapPosition))
        {
          direction.y = 0;
          direction.x = 0;
          var wx = MapLoad.gMapState._wizard.mapPosition.x;
          var wy = MapLoad.gMapState._wizard.mapPosition.y;
          if (Math.Abs(mapPosition.x - wx) > 1)
          {
            if (mapPosition.x < wx)
              direction.x = 1;
            if (mapPosition.x > wx)
              direction.x = -1;
          }
          if (Math.Abs(mapPosition.y - wy) > 1)
          {
            // Unlike x, direction.y is 1 when the spider's y is greater than the wizard's; Move
            // negates it into z.
            if (mapPosition.y > wy)
              direction.y = 1;
            if (mapPosition.y < wy)
              direction.y = -1;
          }
        }
        if (distance > 150)
          distance = 0;
      }


      Move();
      distance++;

      // If x and z did not change, the move was blocked and the direction turns. (-1,0) becomes
      // (0,1), (1,0) becomes (0,-1), (0,1) becomes (1,0), and anything else becomes (-1,0). A
      // diagonal chase direction falls under its x case, so (1,1) becomes (0,-1).
      if (xpos != _trans.localPosition.x || zpos != _trans.localPosition.z)
        _anim.CrossFade("walk");
      else
      {
        if (direction.x == -1.0f)
        {
          direction.x = 0;
          direction.y = 1;
        }
        else if (direction.x == 1.0f)
        {

          direction.x = 0;
          direction.y = -1;
        }
        else if (direction.y == 1.0f)
        {
          direction.x = 1;
          direction.y = 0;
        }
        else
        {
          direction.x = -1;
          direction.y = 0;
        }
        _stop = GameScreen.stopWait;
        _anim.CrossFade("walk");
      }
    }

    private Quaternion GetTargetDirection(Vector2 curdirection)
    {
      // Gives the yaw in degrees for eight directions. (0,-1) gives 360, the same facing as 0, and
      // any other vector, including (0,0), stays at 0.
      int angle = 0;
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

    private void Move()
    {
      // Each unit of direction moves 0.1 per call, with direction.y negated into z: (1,0) gives
      // (0.1,0,0) and (0,1) gives (0,0,-0.1).
      Vector3 speedVector = new Vector3(direction.x / 10, 0, direction.y * -1 / 10);

      float gravity = -3f;

      // counter is local and starts at 0 on each call, so gravity is added exactly when the
      // controller is not grounded.
      int counter = 0;
      if (_control.isGrounded)
        counter = 0;

      if (!_control.isGrounded)
        counter++;

      if (counter == 1)
        speedVector += _trans.TransformDirection(0, gravity * Time.deltaTime, 0);

      _control.Move(speedVector);
      // mapPosition and height are refreshed from the transform after every move; Update and Rect
      // read them.
      GameScreen.SetMapPositon(_trans, ref mapPosition, ref height);
    }

    public void Hit(int damage)
    {
      lv -= damage;

      // With lv below 1, Update sinks the body for _death frames and then calls ResetPos.
      if (lv < 1)
      {
        _anim.CrossFade("death1");
        _death = GameScreen.stopWait;

        MapLoad.gMapState._score += 2;

        _go.layer = 12; // pass through now
      }
      else
      {
        _healthBar.value = lv;
        _anim.CrossFade("hit1");
        setColour(Color.red);

        // Five frames of red before Update restores the colour, with movement paused by _stop
        // meanwhile.
        hit = 5;
        _stop = GameScreen.stopWait;
      }
    }

    /// <summary>
    /// Set from outside the class. soverlap needs both TouchingWiz and AttackWiz to be true before
    /// an attack starts or lands.
    /// </summary>
    public bool TouchingWiz
    {
      get;
      set;
    }

    public bool AttackWiz
    {
      get;
      set;
    }

    private void ResetPos()
    {
      TouchingWiz = false;
      AttackWiz = false;

      mapPosition.x = ordMapPosition.x;
      mapPosition.y = ordMapPosition.y;
      wobject_num = 45;
      direction.x = 0;
      direction.y = 0;
      lv = 50;
      _fade = 0;
      _anim.CrossFade("walk");
      _go.SetActive(false);
      _go.layer = 9; // dont allow to be hit

      // Alpha 0, so a later fade-in starts from invisible.
      setColour(new Color(_orgColour.r, _orgColour.g, _orgColour.b, _fade));
      // 400 lies outside 1 to 6, so the setter deactivates the object and clears ActiveItem.
      wobject_on = 400; // make invisable

      _healthBar.maxValue = lv;
      _healthBar.value = lv;
    }

    /// <summary>
    /// Reactivates the spider at its spawn point heading right, without touching health or colour.
    /// </summary>
    public void Putspider()
    {
      wobject_on = 2;
      wobject_num = 45;
      direction.x = 1;
      direction.y = 0;
      mapPosition.x = ordMapPosition.x;
      mapPosition.y = ordMapPosition.y;
    }

    /// <summary>
    /// Takes the spawn point from wherever the spider is now. On a Floor1 tile it is deactivated
    /// with -1 and nothing else is prepared.
    /// </summary>
    public void StartSpider()
    {
      ordMapPosition.x = mapPosition.x;
      ordMapPosition.y = mapPosition.y;
      var wblock = MapLoad.gMapState._map.wgetworld((int)ordMapPosition.x, (int)ordMapPosition.y);
      if (wblock == Map.tileType.Floor1)
      {
        wobject_on = -1;
        return;
      }
      _fade = 0;
      // Renderers and the original colour are cached once, because setColour and the shader swaps
      // iterate over them.
      if (_rend == null)
      {
        _rend = _go.GetComponentsInChildren<Renderer>();
        _orgColour = _rend[0].material.color;
      }

      setColour(new Color(1, 1, 1, _fade));
      setTransparent();

      if (_anim == null)
        _anim = _go.GetComponentsInChildren<Animation>()[0];
      _anim.CrossFade("walk");
      // 6 marks the fading-in state, which CreatSpider keeps until the fade completes.
      wobject_on = 6;
      // The height argument uses integer division: 100 gives 0 and 250 gives 1.
      GameScreen.MoveGameObject4(ref _trans, mapPosition.x, mapPosition.y, (height - 100) / 100);
    }

    /// <summary>
    /// Called repeatedly after StartSpider. Each call raises alpha by 0.1 until it reaches the
    /// original alpha, so an opaque colour takes about ten calls. It then restores the opaque
    /// shader and sets wobject_on to 1.
    /// </summary>
    public void CreatSpider()
    {
      int curTile = 0;
      int xp = (int)mapPosition.x + tileSize / 2;
      int yp = (int)mapPosition.y + tileSize / 2;
      curTile = GetCurrentTile(xp, yp);
      if (_fade < _orgColour.a)
      {
        setColour(new Color(_orgColour.r, _orgColour.g, _orgColour.b, _fade));
        wobject_on = 6;
        _fade += 0.1f;
      }
      else
      {
        _fade = 1;
        setColour(_orgColour);
        setNonTransparent();
        wobject_on = 1;
      }
    }

    private int GetCurrentTile(int x, int y)
    {
      return MapLoad.gMapState._map.wgetworldblock(x, y);
    }

    /// <summary>
    /// Writes the block first and then refreshes that cell on the map.
    /// </summary>
    private void SetCurrentTile(int x, int y, int tile)
    {
      MapLoad.gMapState._map.wputworldblock(x, y, tile);
      MapLoad.gMapState._map.Update(x, y);
    }

    private bool soverlap()
    {
      return TouchingWiz && AttackWiz;
    }

    private Fire soverlapFires()
    {
      return null;
    }

    /// <summary>
    /// Rebuilt on each read as a 10 by 10 box at mapPosition; Rect is a struct, so callers get a
    /// copy.
    /// </summary>
    public Rect Rect
    {
      get
      {
        _rect.x = mapPosition.x;
        _rect.y = mapPosition.y;
        _rect.width = 10.0f;
        _rect.height = 10.0f;
        return _rect;
      }
    }

    public void Draw()
    {
      GameScreen.OverDistance(ref mapPosition, ref _model, ActiveItem);
    }

    /// <summary>
    /// Picks a sprite frame, three per direction, from bases 45, 48, 51 and 54. _animateCounter / 2
    /// gives 0 to 4: values 0 to 2 add to the base, and 3 or 4 hold base + 1. The x checks come
    /// last, so diagonal directions show the horizontal frames.
    /// </summary>
    private void Animate()
    {
      _animateCounter++;
      if (_animateCounter > _animateCount)
        _animateCounter = 0;

      if (direction.y > 0)
      {
        if (_animateCounter / 2 < 3)
          wobject_num = (45 + (_animateCounter / 2));
        else
          wobject_num = 46;
      }
      if (direction.y < 0)
      {
        if (_animateCounter / 2 < 3)
          wobject_num = (48 + (_animateCounter / 2));
        else
          wobject_num = 49;
      }
      if (direction.x > 0)
      {
        if (_animateCounter / 2 < 3)
          wobject_num = (51 + (_animateCounter / 2));
        else
          wobject_num = 52;
      }
      if (direction.x < 0)
      {
        if (_animateCounter / 2 < 3)
          wobject_num = (54 + (_animateCounter / 2));
        else
          wobject_num = 55;
      }
    }

    /// <summary>
    /// Destroys the object immediately and clears the reference, so a second call does nothing.
    /// </summary>
    public void Reset()
    {
      if (_go != null)
      {
        GameObject.DestroyImmediate(_go);
        _go = null;
      }
    }

    /// <summary>
    /// Values 1 to 6 activate the spider, caching the animation, renderers and original colour on
    /// first use; any other value, such as -1 or 400, hides it. The code uses 6 while fading in, 1
    /// when fully shown, and 2 from the constructor and Putspider.
    /// </summary>
    public int wobject_on
    {
      get
      {
        return _wobject_on;
      }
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

    private void setTransparent()
    {
      foreach (var rend in _rend)
      {
        if (rend.gameObject.layer != 13)// just the base
        {
          rend.material.shader = _transShader;
        }
      }
    }

    private void setNonTransparent()
    {
      foreach (var rend in _rend)
      {
        if (rend.gameObject.layer != 13)// just the base
        {
          rend.material.shader = _nonTransShader;
        }
      }
    }
  }
}
