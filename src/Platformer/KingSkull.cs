/*
 * Runs one map enemy through the IMob calls. Each frame, Update works through its death, tint and
 * attack timers, then steers toward the wizard's map position and moves its CharacterController.
 * Hit takes life away and starts either a red flash or a death countdown. Whether the GameObject
 * is shown follows wobject_on, whose setter shows it for values 1 to 6 and hides it for any other
 * value. A spawn calls StartAcid once, then calls CreatAcid repeatedly to fade the model in,
 * ending in state 1, which DoFire requires. After a death, ResetPos puts it back at its recorded
 * start position, hidden and at full life.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Platformer
{
	[Serializable]
	public class KingSkull: IMob
	{
		private GameScreen _gameScreen;
		public Vector2 mapPosition;
		public Vector2 ordMapPosition;
		public Vector2 direction;
		private Animation _anim;


		public GameObject _model;
		private Slider _healthBar;

		private Rect _rect = new Rect ();
		public int height = 100;

		private float _speed;
		public int wobject_num;

		//private map state
		public int _wobject_on;
		/// <summary>
		/// Frames left to wait before the next move. It is set to GameScreen.stopWait after an
		/// attack or a blocked step, and to half that after a hit.
		/// </summary>
		private int _stop;
		/// <summary>
		/// Frames left to sink after a killing hit. While it is positive, Update only lowers the
		/// controller; once it reaches zero with lv below 1, Update calls ResetPos.
		/// </summary>
		private int _death;
		/// <summary>
		/// Attack wind-up counter, counted down in Update; damage is dealt on the frame it drops to
		/// 1.
		/// </summary>
		private int _hit;
		/// <summary>
		/// Starting at 100, DoFire first returns true on its 52nd call made in state 1, and after
		/// that on every 152nd call.
		/// </summary>
		private int _fireCounter = 100;
		public bool ActiveItem;

		//end of map state

		//private enemy state

		public bool TouchingWiz{ get; set; }

		public bool AttackWiz { get; set;}



		private int statn;

		private Vector2 acidsel;

		private Color tilecolour = Color.white;
		private int _animateCount = 8;

		private List<Fire> _fires;
		public CharacterController _control;

		/// <summary>
		/// Life points; the health bar is scaled to the same starting value of 80.
		/// </summary>
		public int lv = 80;

		private int _animateCounter;

		public int kx;
		public int ky;

		public int t;

		private int fx;
		private int fy;

		public GameObject _go;



		public Transform _trans;
		private Renderer[] _rend;
		private Color _orgColour;

		/// <summary>
		/// Alpha applied while fading in; it is stepped by CreatAcid and cleared by StartAcid and
		/// ResetPos.
		/// </summary>
		private float _fade;
		private Shader _transShader = Shader.Find("Unlit/Transparent Color");
		private Shader _nonTransShader = Shader.Find("Standard");
		/// <summary>
		/// Frames left of the red tint set by Hit; Update restores the original colour when this
		/// reaches 1.
		/// </summary>
		private int hit;

		public KingSkull ()
		{
			// Half the global speed, falling back to 0.5 when the halved value comes out as zero.
			_speed = GameScreen.speed / 2;
			if (_speed == 0) {
				_speed = 0.5f;
			}

		}

		public KingSkull (ref Map map, ref GameScreen gameScreen,  Vector2 startPos,  ref Wizard wizard, 
			                 ref List<Fire> fires, ref int height)
		{
			_fires = fires;
			_gameScreen = gameScreen;
			// The start point is rescaled and converted into map space. ordMapPosition keeps this
			// spawn point so ResetPos and Putacid can return to it.
			mapPosition = GameScreen.ConvertFromMap2 (new Vector3 ((startPos.x + 0.05f) / 6.25f, (startPos.y - 0.11f) / 6.25f, height));
			ordMapPosition = new Vector3 (mapPosition.x, mapPosition.y, height);

			_speed = GameScreen.speed / 2;
			if (_speed == 0) {
				_speed = 0.5f;
			}

			_go = GameScreen.CreateSprite2 (0, 0, GameScreen.KingSkull, height);
			_go.name = "MobQ" + MapLoad.gMapState._KingSkull.Count;
			_trans = _go.transform;


			// Takes the first CharacterController in the hierarchy; indexing [0] throws if the
			// prefab has none.
			_control = _go.GetComponentsInChildren<CharacterController> () [0];

			// If several children are tagged Model, the last one found is kept; this is the part
			// Update rotates and Draw passes on.
			foreach (Transform aChild in _trans) {
				if (aChild.CompareTag ("Model")) {
					_model = aChild.gameObject;
				}
			}

			GameObject canvas = _go.transform.Find ("Canvas").gameObject;

			GameObject slider = canvas.transform.Find ("Slider").gameObject;
			_healthBar = slider.GetComponent<Slider> ();

			_healthBar.maxValue = 80.0f;
			_healthBar.value = 80.0f;

			// Setting 2 goes through the setter while the object is still active, so the Animation
			// and Renderers get cached, since GetComponentsInChildren skips inactive children by
			// default. goSetActive then hides the object and leaves _wobject_on at 2.
			wobject_on = 2;
			goSetActive (false);

			this.height = height;
		
		}

		/// <summary>
		/// Values 1 to 6 show the object, fetching the Animation and Renderers on first use. Any
		/// other value, such as -1 or 1000, hides it. The backing field is stored before either
		/// happens.
		/// </summary>
		public int wobject_on {
			get {
				return this._wobject_on;
			}
			set {
				_wobject_on = value;
				if (value > 0 && value < 7) {
					if (_anim == null) {
						_anim = _go.GetComponentsInChildren<Animation>() [0];
					}
					if (_rend == null) {
						_rend = _go.GetComponentsInChildren<Renderer> ();
						_orgColour = _rend [0].material.color;
					}
					goSetActive (true);
				}
				else {
					goSetActive (false);
				}


			}
		}

		/// <summary>
		/// ActiveItem mirrors the GameObject's active flag so Draw can pass it on without querying
		/// Unity.
		/// </summary>
		private void goSetActive(bool value) {
			this.ActiveItem = value;
			this._go.SetActive (value);
		}

		public int tileSize {
			get { return GameScreen.tileSize; }
		}

		/// <summary>
		/// Renderers on layer 13 keep their own colour; the shader switches below use the same
		/// filter.
		/// </summary>
		private void setColour(Color newcolour) {
			foreach (Renderer rend in _rend) {

				if (rend.gameObject.layer != 13) {
					rend.material.color = newcolour;
				}
			}
		}

		//update routine called every frame
		public void Update ()
		{
			// After a killing hit, the enemy first sinks for the _death frames. Only when that
			// countdown is over does ResetPos run.
			if (_death == 0 && lv < 1) {
				ResetPos ();
				return;
			}
			else if (_death > 0) {
					_control.Move (new Vector3(0.0F, -0.1F, 0.0F));
					this._death--;
					return;
			}

			// Example: Hit sets 5, the next four updates count it down to 1, and the fifth
			// restores the colour. The enemy keeps acting during the tint.
			if (hit == 1) {
				setColour (_orgColour);
				hit = 0;
			} else if (hit > 1) {
				hit--;
			}
				

			// Trace with stopWait 10: _hit starts at 20. On the 19th frame it falls to 1, so the
			// wizard takes 15 damage if still in contact, and the idle pause is set. The 20th
			// frame only counts down, and normal behaviour resumes on the 21st.
			if (_hit > 0) {
				this._hit--;
				if (_hit == 1) {
					if (soverlap ()) {
						MapLoad.gMapState._wizard.Hit (15);
					}
					_anim.CrossFade ("Idle1");
					_stop = GameScreen.stopWait;
				}
				return;
			}

			// Contact with the wizard starts an attack instead of a move on this frame.
			if (soverlap ()) {
				_anim.CrossFade ("Attack1h1");
				_hit = (int)(GameScreen.stopWait * 2.0f);
				return;
			} 

			statn = 1;
			if (statn == 0) {
				if (direction.x == 0 && direction.y == 0) {
					int d = UnityEngine.Random.Range (1, 3);
					direction.y = (d - 1) * 2 - 1;
					direction.x = 0;
				}

				Quaternion targetRotation = GetTargetDirection (direction);
				if (_model.transform.rotation != targetRotation) {
					_model.transform.rotation = Quaternion.Slerp (
						_model.transform.rotation, targetRotation, Time.deltaTime * 4.0f);
				}

				if (_stop > 0) {
					_stop--;
					return;
				} else {
					float x = _trans.localPosition.x;
					float z = _trans.localPosition.z;
					Move ();
					if (x != _trans.localPosition.x || z != _trans.localPosition.z) {
						_anim.CrossFade ("Walk");
					} else {
						int gg = UnityEngine.Random.Range (1, 5);
						if (gg > 2) {
							int d = UnityEngine.Random.Range (1, 3);
							direction.y = (d - 1) * 2 - 1;
							direction.x = 0;
						} else {
							int d = UnityEngine.Random.Range (1, 3);
							direction.x = (d - 1) * 2 - 1;
							direction.y = 0;
						}

						_anim.CrossFade ("Walk");
						_stop = GameScreen.stopWait;
					}
				}
			} else {
				// Chase: each axis is set only when the gap to the wizard on that axis is over 1
				// map unit. Example: at x 5 with the wizard at 8, direction.x becomes 1; with the
				// wizard at 5.5 it stays 0.
				direction.y = 0;
				direction.x = 0;
				float tx = MapLoad.gMapState._wizard.mapPosition.x;
				float ty = MapLoad.gMapState._wizard.mapPosition.y;

				if (Math.Abs (mapPosition.x - tx) > 1) {
					if (mapPosition.x < tx) {
						direction.x = 1;
					}

					if (mapPosition.x > tx) {
						direction.x = -1;
					}
				}


				// The y sign is the reverse of x: a larger mapPosition.y gives +1. Move negates y
				// when it turns it into z.
				if (Math.Abs (mapPosition.y - ty) > 1) {
					if (mapPosition.y > ty) {
						direction.y = 1;
					}

					if (mapPosition.y < ty) {
						direction.y = -1;
					}
				}


				// Slerp turns the model only part of the way each frame, so facing changes are
				// smoothed over several frames.
				Quaternion targetRotation = GetTargetDirection (direction);
				if (_model.transform.rotation != targetRotation) {
					_model.transform.rotation = Quaternion.Slerp (
						_model.transform.rotation, targetRotation, Time.deltaTime * 4.0f);
				}

				if (_stop > 0) {
					_stop--;
					return;
				} else {
					// If the position is unchanged after Move, the step was blocked or the
					// direction is zero. The enemy then idles for stopWait frames before trying
					// again.
					float x = _trans.localPosition.x;
					float z = _trans.localPosition.z;
					Move ();
					if (x != _trans.localPosition.x || z != _trans.localPosition.z) {
						_anim.CrossFade ("Walk");
					} else {
						_anim.CrossFade ("Idle1");
						_stop = GameScreen.stopWait;
					}
				}
			}


		}//update()

		/// <summary>
		/// Each call steps by direction/50 on x and by -direction.y/50 on z; for example, direction
		/// (1,-1) gives (0.02, 0, 0.02). Because counter is local, gravity is added on every call
		/// made while the controller isn't grounded. SetMapPositon then copies the transform back
		/// into mapPosition and height.
		/// </summary>
		private void Move ()
		{
			Vector3 forward = new Vector3 (direction.x / 50, 0, direction.y * -1 / 50);
			int counter = 0;
			float gravity = -3f;
			if (_control.isGrounded) {
				counter = 0;
			}
			if (!_control.isGrounded) {
				counter++;
			}
			if (counter == 1) {
				forward += _trans.TransformDirection (new Vector3 (0.0f, gravity * Time.deltaTime, 0.0f));
			}
			_control.Move (forward);
			GameScreen.SetMapPositon (_trans, ref mapPosition, ref height);
		}//move 

		public void Hit (int damage)
		{
			lv -= damage;

			// A kill adds 20 to the score, moves the object to layer 12 and starts the _death
			// sink. A hit that isn't fatal updates the bar, tints the model red for five frames
			// and pauses it for half of stopWait.
			if (lv < 1) {
				_anim.CrossFade ("Hit1");
				_death = GameScreen.stopWait;
				MapLoad.gMapState._score += 20;
				_go.layer = 12;
			} else {
				_healthBar.value = lv;
				_anim.CrossFade ("Hit1");
				setColour (Color.red);
				hit = 5;
				_stop = GameScreen.stopWait / 2;
			}
		}

		/// <summary>
		/// Maps the eight unit directions to yaw angles in 45° steps; for example, (1,0) gives 90.
		/// Any other vector, including (0,0), gives 0, which faces the same way as (0,-1) at 360.
		/// </summary>
		private Quaternion GetTargetDirection (Vector2 curdirection) {
			int angle = 0;
			if (curdirection.x == 1 && curdirection.y == -1) {
				angle = 45;
			} else if (curdirection.x == 1 && curdirection.y == 0) {
				angle = 90;
			} else if (curdirection.x == 1 && curdirection.y == 1) {
				angle = 135;
			} else if (curdirection.x == 0 && curdirection.y == 1) {
				angle = 180;
			} else if (curdirection.x == -1 && curdirection.y == 1) {
				angle = 225;
			} else if (curdirection.x == -1 && curdirection.y == 0) {
				angle = 270;
			} else if (curdirection.x == -1 && curdirection.y == -1) {
				angle = 315;
			} else if (curdirection.x == 0 && curdirection.y == -1) {
				angle = 360;
			} 

			return Quaternion.Euler(0, angle, 0);
		}

		/// <summary>
		/// Restores life and the spawn point, and clears the colour's alpha to _fade (0). Setting
		/// wobject_on to 1000 keeps the object hidden, because the setter only shows values 1 to 6.
		/// </summary>
		private void ResetPos ()
		{
			TouchingWiz = false;
			AttackWiz = false;
			mapPosition.x = ordMapPosition.x;
			mapPosition.y = ordMapPosition.y;
			wobject_num = 45;
			direction.x = 0;
			direction.y = 0;
			lv = 80;
			_fade = 0;
			_anim.CrossFade("Walk");
			goSetActive (false);
			_go.layer = 9;
			setColour (new Color(_orgColour.r, _orgColour.g, _orgColour.b, _fade));

			wobject_on = 1000;
			// The bar is rescaled to the restored lv so it reads full again.
			_healthBar.maxValue = lv;
			_healthBar.value = lv;
		}

		/// <summary>
		/// Writes the backing field directly, so visibility doesn't change. statn becomes 0 or 1,
		/// because Random.Range(int, int) excludes its upper bound.
		/// </summary>
		public void Putacid ()
		{
			this._wobject_on = 2;
			statn = UnityEngine.Random.Range (1, 3) - 1;
			wobject_num = 33;
			direction.x = 1;
			direction.y = 0;
			mapPosition.x = ordMapPosition.x;
			mapPosition.y = ordMapPosition.y;
		}

		/// <summary>
		/// Records the current position as the new spawn point. A Floor1 tile there cancels the
		/// spawn by hiding the object with state -1. Otherwise the model is switched to the
		/// transparent shader at alpha 0 and state 6 is entered, so that CreatAcid can fade it in.
		/// </summary>
		public void StartAcid ()
		{
			ordMapPosition.x = mapPosition.x;
			ordMapPosition.y = mapPosition.y;
			Map.tileType curworld = MapLoad.gMapState._map.wgetworld ((int)ordMapPosition.x, (int)ordMapPosition.y);
			if (curworld == Map.tileType.Floor1) {
				
				wobject_on = -1;
				return;
			}

			_fade = 0;
			if (_rend == null) {
				_rend = _go.GetComponentsInChildren<Renderer>();
				_orgColour = _rend[0].material.color;
			}
			setTransparent();
			setColour (new Color(1, 1, 1, _fade));

			if (_anim == null) {
				_anim = _go.GetComponentsInChildren<Animation>()[0];
			}

			_anim.CrossFade("Walk");
			wobject_on = 6;
			GameScreen.MoveGameObject4 (ref _trans, mapPosition.x, mapPosition.y, (height  - 100) / 100);
		}

		public void CreatAcid ()
		{
			int curTile;
			int tx = (int)mapPosition.x + tileSize / 2;
			int ty = (int)mapPosition.y + tileSize / 2;
			curTile = GetCurrentTile (tx, ty);

			// Each call raises the alpha by 0.1 until it reaches the material's original alpha. It
			// then restores the original colour and opaque shader and sets state 1, which lets
			// DoFire count.
			if (_fade < _orgColour.a) {
				setColour (new Color(_orgColour.r, _orgColour.g, _orgColour.b, _fade));
				wobject_on = 6; 
				_fade += 0.1f;
			} else {
				_fade =  1;
				setColour(_orgColour);
				setNonTransparent();
				wobject_on = 1;
			}
		}

		/// <summary>
		/// Example: from (4, 7) with direction (1,0) and speed 2, this gives (6, 7).
		/// </summary>
		private Vector2 NewPosition (Vector2 direction, int speed)
		{
			return new Vector2 (mapPosition.x + direction.x * speed, mapPosition.y + direction.y * speed);
		}

		private void UpdatePos (Vector2 direction, int speed)
		{
			this.mapPosition = NewPosition (direction, speed);
		}

		private int GetCurrentTile (int x, int y)
		{
			return MapLoad.gMapState._map.wgetworldblock (x, y);
		}

		/// <summary>
		/// After writing the block, the map is told to refresh that same cell.
		/// </summary>
		private void SetCurrentTile (int x, int y, int tile)
		{
			MapLoad.gMapState._map.wputworldblock (x, y, tile);
			MapLoad.gMapState._map.Update (x, y);
		}

		/// <summary>
		/// An attack needs both flags set; TouchingWiz alone is not enough.
		/// </summary>
		bool soverlap ()
		{
			return TouchingWiz && AttackWiz;
		}

		Fire soverlapFires ()
		{
			return null;
		}

		//draw method called when we need to draw items
		public void Draw ()
		{
			GameScreen.OverDistance (ref mapPosition, ref _model, ActiveItem);
		}

		/// <summary>
		/// Rect is a struct, so callers get a copy of the reused field: a 10×10 box anchored at
		/// mapPosition.
		/// </summary>
		public Rect Rect {
			get {
				_rect.x = mapPosition.x;
				_rect.y = mapPosition.y;
				_rect.width = 10;
				_rect.height = 10;
				return _rect;
			}
		}

		//called on a reset for the map state
		public void Reset ()
		{
			// Clearing _go after destroying it makes a repeated Reset do nothing.
			if (this._go != null) {
				GameObject.DestroyImmediate (this._go);
				this._go = null;
			}
		}

		private void setTransparent() {
			foreach (Renderer rend in _rend) {

				if (rend.gameObject.layer != 13) {
					rend.material.shader = _transShader;
				}
			}
		}

		private void setNonTransparent()
		{
			foreach (Renderer rend in _rend) {

				if (rend.gameObject.layer != 13) {
					rend.material.shader = _nonTransShader;
				}
			}
		}


		/// <summary>
		/// Shots are only counted in state 1, the fully faded-in state; any other state returns
		/// false and leaves the counter untouched.
		/// </summary>
		public bool DoFire ()
		{
			if (wobject_on != 1) {
				return false;
			}
			if (_fireCounter > 150) {
				_fireCounter = 0;
				return true;
			}
			_fireCounter++;
			return false;
		}
	}
}
