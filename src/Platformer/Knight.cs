/*
 * Runs a patrolling map enemy through the IMob calls. Unlike KingSkull it never chases the wizard.
 * It picks a random vertical heading, walks until its CharacterController is blocked, then turns a
 * quarter turn and waits before trying again. Contact with the wizard triggers a punch whose
 * damage lands at the end of a wind-up. Hit, the death sink and ResetPos follow the same timer
 * pattern as KingSkull. The GameObject is shown only while wobject_on is between 1 and 6. Spawning
 * runs StartSpider once, then CreatSpider repeatedly to fade the model in until it reaches state
 * 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Platformer
{
	public class Knight: IMob
	{
		private GameScreen _gameScreen;
		public Vector2 mapPosition;
		public Vector2 ordMapPosition;
		public Vector2 direction;
		private Animation _anim;
		private Slider _healthBar;

		private Rect _rect = new Rect ();
		public int height = 100;

		private float _speed;
		public int wobject_num;

		//private map state
		private int _stop;
		/// <summary>
		/// Frames left to sink after a killing hit; ResetPos runs once it reaches zero.
		/// </summary>
		private int _death;
		/// <summary>
		/// Punch wind-up counter; the 10 damage lands on the frame it reaches 1.
		/// </summary>
		private int _hit;
		private int _wobject_on;
		/// <summary>
		/// Counts every frame on which Move is attempted, whether or not the knight actually moves.
		/// </summary>
		public int distance;
		public bool ActiveItem;

		//end of map state

		//private enemy state


		private int statn;

		private Vector2 acidsel;

		private Color tilecolour = Color.white;
		private int _animateCount = 8;

		private List<Fire> _fires;
		public CharacterController _control;

		/// <summary>
		/// Life points; ResetPos restores the same 50.
		/// </summary>
		public int lv = 50;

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
		private Shader _transShader = Shader.Find("Unlit/Transparent Color");
		private Shader _nonTransShader = Shader.Find("Standard");
		/// <summary>
		/// Frames left of the red hit tint; the original colour returns when this counts down to 1.
		/// </summary>
		private int hit;

		public Knight ()
		{
			// Unlike KingSkull, the knight uses the full global speed and has no zero fallback.
			_speed = GameScreen.speed;
		}

		public Knight (ref Map map, ref GameScreen gameScreen,  Vector2 startPos, ref List<Fire> fires, ref int height)
		{
			_fires = fires;
			// The start point is rescaled and converted into map space; ordMapPosition keeps it as
			// the point to return to.
			mapPosition = GameScreen.ConvertFromMap2 (new Vector3 ((startPos.x + 0.05f) / 6.25f, (startPos.y - 0.11f) / 6.25f, height));
			ordMapPosition = new Vector3 (mapPosition.x, mapPosition.y, height);
			_speed = GameScreen.speed;
			_go = GameScreen.CreateSprite2 (0, 0, GameScreen.Knight, height);
			_go.name = "MobN" + MapLoad.gMapState._knight.Count;
			_trans = _go.transform;


			_control = _go.GetComponentsInChildren<CharacterController> () [0];

			SetupHealthBar ();

			foreach (Transform aChild in _trans) {
				if (aChild.CompareTag ("Model")) {
					_model = aChild.gameObject;
				}
			}

			// The Animation is fetched here, but the Renderers are fetched only through the
			// wobject_on setter below, while the object is still active.
			_anim = _go.GetComponentsInChildren<Animation>() [0];
			_anim.CrossFade("walk");
			// State 2 makes the setter cache the Renderers and original colour. goSetActive then
			// hides the object, while _wobject_on keeps the value 2.
			wobject_on = 2;
			goSetActive (false);
			_go.layer = 9;
			this.height = height;
		}

		public bool TouchingWiz{ get; set; }

		public bool AttackWiz { get; set;}

		public int wobject_on {
			get {
				return this._wobject_on;
			}
			set {
				_wobject_on = value;
				// Values 1 to 6 show the object, fetching components on first use; any other value
				// hides it.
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

		private void goSetActive(bool value) {
			this.ActiveItem = value;
			this._go.SetActive (value);
		}

		public int tileSize {
			get { return GameScreen.tileSize; }
		}

		/// <summary>
		/// Renderers on layer 13 are never recoloured; the shader switches use the same filter.
		/// </summary>
		private void setColour(Color newcolour) {
			foreach (Renderer rend in _rend) {

				if (rend.gameObject.layer != 13) {
					rend.material.color = newcolour;
				}
			}
		}

		private void SetupHealthBar() {
		}

		private void InitHealthBar() {
		}

		private void SetHealth() {
		}
		//update routine called every frame
		public void Update ()
		{
			// Once a killing hit's sink countdown is over, ResetPos runs in place of normal
			// behaviour.
			if (_death == 0 && lv < 1) {
				ResetPos ();
				return;
			}
			else if (_death > 0) {
				_control.Move (new Vector3(0.0F, -0.1F, 0.0F));
				this._death--;
				return;
			}

			if (hit == 1) {
				setColour (_orgColour);
				hit = 0;
			} else if (hit > 1) {
				hit--;
			}


			// Example with stopWait 10: the punch lasts 20 frames. Damage is checked on frame 19,
			// frame 20 only counts down, and walking resumes on frame 21.
			if (_hit > 0) {
				this._hit--;
				if (_hit == 1) {
					if (soverlap ()) {
						MapLoad.gMapState._wizard.Hit (10);
					}
					_anim.CrossFade ("idle");
					_stop = GameScreen.stopWait;
				}
				return;
			}

			if (soverlap ()) {
				_anim.CrossFade ("punch");
				_hit = (int)(GameScreen.stopWait * 2.0f);
                return;
			} 

			// A zero heading is replaced with (0,-1) or (0,1), each with equal chance, since
			// Random.Range(1, 3) returns 1 or 2.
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

			// The knight keeps turning toward its heading while it waits; only the step itself is
			// skipped.
			if (_stop > 0) {
				_stop--;
				return;
			} else {
				float x = _trans.localPosition.x;
				float z = _trans.localPosition.z;
				
				Move ();
				distance++;
				if (x != _trans.localPosition.x || z != _trans.localPosition.z) {
					_anim.CrossFade ("walk");
				} else {

					// A blocked step turns the heading a quarter turn: (-1,0) becomes (0,1), then
					// (1,0), then (0,-1), then back to (-1,0). A diagonal heading falls through by
					// its x sign.
					if (this.direction.x == -1) {
						this.direction.x = 0;
						this.direction.y = 1;
					} else if (this.direction.x == 1) {
						this.direction.x = 0;
						this.direction.y = -1;
					} else if (this.direction.y == 1) {
						this.direction.x = 1;
						this.direction.y = 0;
					} else {
						this.direction.x = -1;
						this.direction.y = 0;
					}
					_stop = GameScreen.stopWait;
					_anim.CrossFade ("walk");
				}
			}


		}//update()

		/// <summary>
		/// Converts a unit direction into a yaw in 45° steps, such as (0,1) to 180. Any vector not
		/// listed, including (0,0), gets yaw 0.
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

		private void Move ()
		{
			
			// Steps by direction/30 per call, about 0.033 units, with y negated into z, which
			// makes the knight faster than KingSkull's /50. Because counter is local, gravity is
			// added on every call made while the controller isn't grounded.
			Vector3 direct = new Vector3 (direction.x / 30, 0, direction.y * -1 / 30);
			int counter = 0;
			float gravity = -3f;
			if (_control.isGrounded) {
				counter = 0;
			}
			if (!_control.isGrounded) {
				counter++;
			}
			if (counter == 1) {
				direct += _trans.TransformDirection (new Vector3 (0.0f, gravity * Time.deltaTime, 0.0f));
			}
			_control.Move (direct);
			GameScreen.SetMapPositon (_trans, ref mapPosition, ref height);
		}//move 

		public void Hit (int damage)
		{
			lv -= damage;

			// A kill adds 2 to the score, moves the object to layer 12 and starts the sink. A hit
			// that isn't fatal tints the knight red and pauses it for a full stopWait.
			if (lv < 1) {
				_anim.CrossFade("death");
				_death = GameScreen.stopWait;
				MapLoad.gMapState._score += 2;
				_go.layer = 12;
			} else {
				SetHealth ();
				_anim.CrossFade ("hit");
				setColour (Color.red);
				hit = 5;
				_stop = GameScreen.stopWait;
			}
		}

		private void ResetPos ()
		{
			// Clearing both contact flags keeps a knight that respawns from attacking straight
			// away because of stale contact.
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
			goSetActive (false);
			_go.layer = 9;
			setColour (new Color(_orgColour.r, _orgColour.g, _orgColour.b, _fade));
			// 400 is outside 1 to 6, so the knight stays hidden until it is placed again.
			wobject_on = 400;
			InitHealthBar ();
		}

		/// <summary>
		/// Unlike Putacid, this uses the setter, so state 2 also makes the knight visible.
		/// </summary>
		public void Putspider ()
		{
			this.wobject_on = 2;
			wobject_num = 45;
			direction.x = 1;
			direction.y = 0;
			mapPosition.x = ordMapPosition.x;
			mapPosition.y = ordMapPosition.y;
		}

		/// <summary>
		/// Takes the current position as the spawn point, and cancels the spawn with state -1 on a
		/// Floor1 tile. Otherwise it clears the alpha, switches to the transparent shader and
		/// enters state 6 for CreatSpider.
		/// </summary>
		public void StartSpider ()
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
			setColour (new Color(1, 1, 1, _fade));
			setTransparent();
			if (_anim == null) {
				_anim = _go.GetComponentsInChildren<Animation>()[0];
			}
			_anim.CrossFade("walk");
			wobject_on = 6;
			GameScreen.MoveGameObject4 (ref _trans, mapPosition.x, mapPosition.y, (height - 100) / 100);
		}

		public void CreatSpider ()
		{
			int curTile;
			int tx = (int)mapPosition.x + tileSize / 2;
			int ty = (int)mapPosition.y + tileSize / 2;
			curTile = GetCurrentTile (tx, ty);

			// Alpha rises by 0.1 per call toward the material's original alpha. When it gets
			// there, the opaque shader comes back and state 1 is set.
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

		private int GetCurrentTile (int x, int y)
		{
			return MapLoad.gMapState._map.wgetworldblock (x, y);
		}

		private void SetCurrentTile (int x, int y, int tile)
		{
			MapLoad.gMapState._map.wputworldblock (x, y, tile);
			MapLoad.gMapState._map.Update (x, y);
		}

		bool soverlap ()
		{
			return TouchingWiz && AttackWiz;
		}

		Fire soverlapFires ()
		{
			return null;
		}

		public Rect Rect {
			get {
				_rect.x = mapPosition.x;
				_rect.y = mapPosition.y;
				_rect.width = 10;
				_rect.height = 10;
				return _rect;
			}
		}

		public void Draw ()
		{
			GameScreen.OverDistance (ref mapPosition, ref _model, ActiveItem);
		}

		//private animate method
		private void Animate ()
		{
			// The counter cycles from 0 to 8. Halving it gives frame offsets 0,0,1,1,2,2, and
			// counter values 6 to 8 hold the middle frame; moving +y gives
			// 45,45,46,46,47,47,46,46,46. The x checks run last, so a non-zero x picks the frame
			// whenever both axes are set.
			this._animateCounter++;
			if (this._animateCounter > this._animateCount) {
				this._animateCounter = 0;
			}
			if (this.direction.y > 0f) {
				if (this._animateCounter / 2 < 3) {
					this.wobject_num = 45 + this._animateCounter / 2;
				} else {
					this.wobject_num = 46;
				}
			}
			if (this.direction.y < 0f) {
				if (this._animateCounter / 2 < 3) {
					this.wobject_num = 48 + this._animateCounter / 2;
				} else {
					this.wobject_num = 49;
				}
			}
			if (this.direction.x > 0f) {
				if (this._animateCounter / 2 < 3) {
					this.wobject_num = 51 + this._animateCounter / 2;
				} else {
					this.wobject_num = 52;
				}
			}
			if (this.direction.x < 0f) {
				if (this._animateCounter / 2 < 3) {
					this.wobject_num = 54 + this._animateCounter / 2;
				} else {
					this.wobject_num = 55;
				}
			}
		}

		//called on a reset for the map state
		public void Reset ()
		{
			// Destroys the GameObject and clears the reference, so a second Reset does nothing.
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
	}
}
