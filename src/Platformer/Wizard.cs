/*
 * The Wizard class tracks the player's map position and drives the first-person controller by
 * writing virtual input axes. It also applies tile effects (pickups, keys, doors, lift platforms,
 * teleports, exits) to the shared map state in MapLoad.gMapState. ResetValues must run first: it
 * finds the scene object, its controllers and an audio source, and Update returns early while
 * _trans is still null. Each frame, Update reads the position back from the transform, counts down
 * the key and teleport cooldowns, and writes the movement axes unless a dual or right joystick
 * mode leaves that to UpdateMove. Picking up a key swaps tile type, colour and link coordinates
 * between the map and ko, ko_colour, kx and ky. OpenDoor and CloseDoor then treat kx, ky as the
 * door's tile.
 */
using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Characters.FirstPerson;
using System.Collections.Generic;

namespace Platformer
{
	public class Wizard
	{
		public int MovementRange = 100;
		/// <summary>
		/// UpdateMovement writes turning to the first axis name, forward movement to
		/// verticalAxisName and sideways movement to horizontalAxisName2.
		/// </summary>
		public string horizontalAxisName = "Mouse X";
		public string horizontalAxisName2 = "Horizontal";
		public string verticalAxisName = "Vertical";
		
		/// <summary>
		/// Integer division on both properties, so GameScreen.tileSize 32 gives tileSize 16 and
		/// halfTileSize 4.
		/// </summary>
		public int halfTileSize
		{
			get {return tileSize/4;}
		}
		
		public int tileSize
		{
			get {return GameScreen.tileSize/2;}
		}
		public GameObject _go;
		public Transform _trans;
		/// <summary>
		/// Refreshed each Update from the transform by GameScreen.SetMapPositon, which also
		/// rewrites height.
		/// </summary>
		public Vector2 mapPosition;
		// use for when jump room but don't want to re position player on map
		public Vector2 StartMapPosition;
		// use for when smooth translate
		public Vector2 newPosition;
		
		public CharacterController _control;
		public FirstPersonController _fps;
		public Camera _camera;
		
		public int height = 100;
		//empty, door, exit, wall etc
		public Map.tileType ko; 
		/// <summary>
		/// kx, ky are the link coordinates taken from a picked-up key's tile, and OpenDoor and
		/// CloseDoor use them as the door's tile; both zero means nothing is pending and CloseDoor
		/// returns at once. kx1, ky1 only hold the old values during the swap in PickUpKeyItem.
		/// </summary>
		public int kx;
		public int ky;
		private int kx1;
		private int ky1;
		/// <summary>
		/// The colour that goes with ko; PickUpKeyItem exchanges it with the map colour of the tile
		/// it takes.
		/// </summary>
		public Color ko_colour = Color.white;
		
		public GameObject _pickUpItem;
		/// <summary>
		/// Hit uses up shield before any life is lost; hit is set to 5 whenever damage is taken.
		/// </summary>
		private int shield;
		private int hit;

		public int wobject_num;

		public Vector3 direction;

		/// <summary>
		/// Set to 20 when a teleport happens and lowered by one each Update, so Teleport does
		/// nothing again until it reaches zero.
		/// </summary>
		private int _teleported;

		/// <summary>
		/// Set to 10 after a key pickup or a platform switch; both actions stay blocked until
		/// Update has counted it back to zero.
		/// </summary>
		private int _pickeupkey;

		public AudioSource _audio;
		public GameObject _model;
		
		public SoundEffect _hit;
		public SoundEffect _door;
		public SoundEffect _plat;
		public SoundEffect _fire;
		public SoundEffect _star;
		public SoundEffect _pickup;
		public SoundEffect _tele;
		public SoundEffect _dead;

		/// <summary>
		/// Sets both the live position and the position a fall respawns to.
		/// </summary>
		public void SetStart(Vector2 start)
		{
			mapPosition = start;
			StartMapPosition = start;
		}

		/// <summary>
		/// Only the clips are loaded here; _audio is created in ResetValues, so the sound methods
		/// would hit a null AudioSource if called before it.
		/// </summary>
		public Wizard()
		{
			_hit = MediaPlayer.LoadSoundEffect("Sounds/HIT");
			_door = MediaPlayer.LoadSoundEffect("Sounds/DOOR");
			_fire = MediaPlayer.LoadSoundEffect("Sounds/FIRE");
			_star = MediaPlayer.LoadSoundEffect("Sounds/STAR");
			_pickup = MediaPlayer.LoadSoundEffect("Sounds/PICK");
			_tele = MediaPlayer.LoadSoundEffect("Sounds/TELE");
			_dead = MediaPlayer.LoadSoundEffect("Sounds/WIND");
			_plat = MediaPlayer.LoadSoundEffect("Sounds/PLAT");
			CreateVirtualAxes();
		}

		public void CreateVirtualAxes()
		{

		}
		
		public void RemoveVirtualAxes()
		{

		}
		
		/// <summary>
		/// previousMapTilePosition gets a value off the map, and ko, kx, ky are cleared so the
		/// wizard carries nothing.
		/// </summary>
		public void ResetValues()
		{
			previousMapTilePosition = new Vector2(-1 * GameScreen.tileSize, -1 * GameScreen.tileSize);
			currentMapTilePosition = mapPosition;
			justPickedUpKey = false;

			ko = Map.tileType.Floor1;
			kx = 0;
			ky = 0;
			
			// get a reference to the Wizard
			if (_go == null)
			{
				// The search by name runs only when no object has been assigned already.
				_go = GameObject.Find("Wizard");
			}
			_trans = _go.transform;
			
			// Each lookup includes inactive children and takes the first match; indexing [0]
			// throws if none exists.
			_control = _go.GetComponentsInChildren<CharacterController>(true)[0];
			_fps = _go.GetComponentsInChildren<FirstPersonController>(true)[0];
			_camera = _go.GetComponentsInChildren<Camera>(true)[0];

			// Replaces the child camera found above with the first object tagged MainCamera.
			_camera = GameObject.FindGameObjectsWithTag("MainCamera")[0].GetComponent<Camera>();
			if (_audio == null)
			{
				// Adds the AudioSource only once, so repeated resets do not stack components.
				_audio = _go.AddComponent<AudioSource>();
			}
		}
		
		private bool IsSameVector(Vector2 Vect1, Vector2 Vect2)
		{
			return (Vect1.x == Vect2.x && Vect1.y == Vect2.y);
		}

		public void Draw()
		{
			DrawWizard(mapPosition.x, mapPosition.y);
		}
		
		private void DrawWizard(float x, float y)
		{
			GameScreen.MoveWizard(ref _trans, x, y, height);
		}

		public bool justPickedUpKey = false;
		private Vector2 previousMapTilePosition;
		private Vector2 currentMapTilePosition;
		public void Update(Vector3 move)
		{
			if (_trans == null) { return; }

			// if falls off map bring it back to the start
			GameScreen.SetMapPositon(_trans, ref mapPosition, ref height);
			// A local y below -10 counts as a fall: the wizard is placed back at StartMapPosition
			// at height 125.
			if (_trans.localPosition.y < -10)
			{
				height = 125;
				mapPosition = StartMapPosition;
				Draw();
			}

			// wizards current position
			Vector3 currentMapPostion = GameScreen.ConvertFromMap(_trans.localPosition);
			previousMapTilePosition = currentMapTilePosition;
			// Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4.
			currentMapTilePosition = new Vector2(Convert.ToInt32(currentMapPostion.x), Convert.ToInt32(currentMapPostion.y));

			if (previousMapTilePosition != currentMapTilePosition)
			{
				// used for pick up key so it doesn't repeatidly bounce on and off tile
				justPickedUpKey = false;
			}

			if (_teleported > 0) 
			{
				_teleported--;
			}

			if (_pickeupkey > 0) 
			{
				_pickeupkey--;
			}

			// Scales input by frame time; at 60 fps deltaTime is about 0.0167, giving a speed of
			// about 0.83.
			float speed = Time.deltaTime * 50;
			
			// dual and right joysticks handle wizard movement in UpdateMove
			if (!VirtualJoystickRegion.VJDual && !VirtualJoystickRegion.VJRight)
			{
				if (VirtualJoystickRegion.VJFollow)
				{
					UpdateMovement(move.x, -move.y, move.z, speed);
				}
				else if (!VirtualJoystickRegion.VJEnabled)
				{
					UpdateMovement(move.x, -move.y, move.z, speed);
				}
			}

			UpdateDirection(_trans.forward);

			// Once a door is opened ko becomes Door1, so CloseDoor advances the door animation one
			// step per frame until it resets ko.
			if (this.ko == Map.tileType.Door1)
			{
				CloseDoor();
			}

		}

		// added to fix flikering on consol
		public void UpdateMove()
		{
			float speed = Time.deltaTime * 40;
			if (VirtualJoystickRegion.VJDual)
			{
				Vector2 joySL = UltimateJoystick.GetPosition("Joy1");
				Vector2 joySR = UltimateJoystick.GetPosition("Joy2");
				// if running
				if (joySL.x >= -0.5f && joySL.x <= 0.5f && joySL.y >= -0.5f && joySL.y <= 0.5f )
				{
					_fps.m_IsWalking =true;
				}
				else
				{
					_fps.m_IsWalking =false;
				}
				UpdateMovement(joySR.x * 1.1f, joySL.y, joySL.x, speed);
			}
			else if (VirtualJoystickRegion.VJRight)
			{
				// A single stick turns with x and moves forward with y, with no sideways movement;
				// only y decides walking.
				Vector2 joyAll = UltimateJoystick.GetPosition("RJoy1");
				UpdateMovement(joyAll.x * 1.1f, joyAll.y, 0, speed);
				if (joyAll.y >= -0.5f && joyAll.y <= 0.5f )
				{
					_fps.m_IsWalking =true;
				}
				else
				{
					_fps.m_IsWalking =false;
				}
			}
			else if (!VirtualJoystickRegion.VJFollow && VirtualJoystickRegion.VJEnabled)
			{
				Vector2 joyAll = UltimateJoystick.GetPosition("LJoy1");
				// if running
				if (joyAll.y >= -0.5f && joyAll.y <= 0.5f )
				{
					_fps.m_IsWalking =true;
				}
				else
				{
					_fps.m_IsWalking =false;
				}
				UpdateMovement(joyAll.x * 1.1f, joyAll.y, 0, speed);
			}

		}
		
		/// <summary>
		/// Each value is scaled by speed before it is written, unlike Turn, which writes its value
		/// raw.
		/// </summary>
		private void UpdateMovement(float x, float y, float z, float speed)
		{
			CrossPlatformInputManager.SetAxis(horizontalAxisName, x * speed);
			CrossPlatformInputManager.SetAxis(verticalAxisName, y * speed);
			CrossPlatformInputManager.SetAxis(horizontalAxisName2, z * speed);
		}

		public void Turn(float x)
		{
			CrossPlatformInputManager.SetAxis(horizontalAxisName, x);
		}
		public void UpdateDirection(Vector3 move)
		{
			direction = move;
		}
		
		/// <summary>
		/// x and y are tile coordinates, multiplied by 16 for wgetworld. The destination level is
		/// read from the exit tile's keyx. On levels that are multiples of 10, destination 0 maps
		/// to -2 and destination 10 maps to -3, so on level 20 destination 10 gives -3 while on
		/// level 15 it gives 10.
		/// </summary>
		public void ReachedExit(int x, int y)
		{
			Map.tileType power = Map.tileType.Empty;
			power = MapLoad.gMapState._map.wgetworld(x * 16, y * 16);
			
			if (power == Map.tileType.Exit && MapLoad.gMapState._currentlevel == PlatformerGame.levelIndex)
			{
				int destlevel = MapLoad.gMapState._map.keyx(x, y);

				if (MapLoad.gMapState._currentlevel % 10 == 0)
				{
					if (destlevel == 0)
					{
						MapLoad.gMapState._currentlevel = -2;
					}
					else if (destlevel == 10)
					{
						MapLoad.gMapState._currentlevel = -3;
					}
					else
					{
						MapLoad.gMapState._currentlevel = destlevel;
					}
				}
				else
				{
					MapLoad.gMapState._currentlevel = destlevel;
				}
			}
		}

		/// <summary>
		/// Pos is in pixel units. Each matching pickup turns its tile into block 1 and clears its
		/// item: gold adds 2 to the score, Bottle1 adds 15 to _lv, Bottle3 adds 1 to _firef, and a
		/// star adds 5 unless the level type is "P".
		/// </summary>
		public void PickUpItem(Vector2 Pos)
		{
			Map.tileType power = Map.tileType.Empty;
			power = MapLoad.gMapState._map.wgetworld((int) Pos.x, (int) Pos.y);

			if (power == Map.tileType.Gold )
			{
				// add gold to bag
				MapLoad.gMapState.WizardPickUpGold();
				PickupSound();
				MapLoad.gMapState._score += 2;
				
				MapLoad.gMapState._map.wputworldblock((int) Pos.x, (int) Pos.y, 1);
				MapLoad.gMapState._map.UpdatePickUp((int) Pos.x, (int) Pos.y, null);
			}
			if (power == Map.tileType.Bottle1)
			{
				PickupSound();
				MapLoad.gMapState._lv += 15;
			
				MapLoad.gMapState._map.wputworldblock((int) Pos.x, (int) Pos.y, 1);
				MapLoad.gMapState._map.UpdatePickUp((int) Pos.x, (int) Pos.y, null);
			}
			if (power == Map.tileType.Bottle3)
			{
				PickupSound();
				MapLoad.gMapState._firef += 1;
			
				MapLoad.gMapState._map.wputworldblock((int) Pos.x, (int) Pos.y, 1);
				MapLoad.gMapState._map.UpdatePickUp((int) Pos.x, (int) Pos.y, null);
			}

			if (power == Map.tileType.Star && MapLoad.gMapState.currentleveltype != "P")
			{
				StarSound();
				MapLoad.gMapState.WizardPickUpStar();
				MapLoad.gMapState._score += 5;
			
				MapLoad.gMapState._map.wputworldblock((int) Pos.x, (int) Pos.y, 1);
				MapLoad.gMapState._map.UpdatePickUp((int) Pos.x, (int) Pos.y, null);
			}
		}
		/// <summary>
		/// wobject_num becomes -5 here, but Teleport overwrites it with 40 when a jump happens.
		/// </summary>
		public void TeleportEnd(Vector2 Pos)
		{
			wobject_num = -5;
		
			int tx = (int)Pos.x;
			int ty = (int)Pos.y;
		
			Teleport(new Vector2(tx, ty));
		}
		
		public void PickUpKey(Vector2 Pos)
		{
			Map.tileType power = MapLoad.gMapState._map.wgetworld((int) Pos.x, (int) Pos.y);

			#region power
			// && binds tighter than ||, so this accepts the enum range Key1 to Key2, or Key3. It
			// is skipped while a door type is carried, during the cooldown, or while map items are
			// still updating.
			if (power >= Map.tileType.Key1 && power <= Map.tileType.Key2 || power == Map.tileType.Key3)
			{
				if (ko < Map.tileType.Door1 || ko > Map.tileType.Door2)
				{
					if (this.ko != Map.tileType.Door3)
					{
						if (_pickeupkey == 0)
						{
							// used to stop multiple keys being moved at the same time
							if (MapLoad.gMapState._map._itemsToUpdate == null || MapLoad.gMapState._map._itemsToUpdate.Count == 0)
							{
								_pickeupkey = 10;
								PickupSound();
								PickUpKeyItem(Pos, power);
							}
						}
					}
				}
			}
			#endregion power

			#region changeplatform
			// The switch tile's link names the first platform of a chain; Down raises it (value 1)
			// and Up lowers it (value 2).
			if ((power == Map.tileType.Up || power == Map.tileType.Down) && _pickeupkey == 0)
			{
				if (MapLoad.gMapState._map.platformToMove == null || MapLoad.gMapState._map.platformToMove.Count == 0)
				{
					_pickeupkey = 10;

					int keyx = MapLoad.gMapState._map.keyx((int) Pos.x / 16, (int) Pos.y / 16);
					int keyy = MapLoad.gMapState._map.keyy((int) Pos.x / 16, (int) Pos.y / 16);

					SetUpDown(keyx, keyy, power);
					// down
					if (power == Map.tileType.Down)
					{
						SetPlatforms(keyx, keyy, 1);
					}
					else
					{
						SetPlatforms(keyx, keyy, 2);
					}
				}
			}
			#endregion changeplatform
		}

		/// <summary>
		/// Scans the 90 by 90 tile grid; every switch linked to the same platform is coloured
		/// white, except those of the pressed type, which turn grey.
		/// </summary>
		private void SetUpDown(int destx, int desty, Map.tileType kb)
		{
			int tilesize = 16;

			for (int y = 0; y < 90; y++)
			{
				for (int x = 0; x < 90; x++)
				{
					Map.tileType power = MapLoad.gMapState._map.wgetworld(x * tilesize, y * tilesize);
					int keyx = MapLoad.gMapState._map.keyx(x, y);
					int keyy = MapLoad.gMapState._map.keyy(x, y);

					switch (power)
					{
					case Map.tileType.Up:
					case Map.tileType.Down:
						if (keyx == destx && keyy == desty)
						{
							int currentFloor = 0;
							Color colour = Color.white;
							if (power == kb)
							{
								currentFloor = 1;
								colour = Color.gray;
							}
							MapTile mt = MapLoad.gMapState._map.GetTile(x, y);
							mt.setItemColour(colour);
						}
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Each tile's keyx, keyy points to the next platform in the chain. For example, a target
		/// (5,7) linked to (6,7), which links to (0,0), sets (5,7) and (6,7) and then stops,
		/// because the loop ends when either coordinate is zero or less.
		/// </summary>
		private void SetPlatforms(int destx, int desty, int value)
		{
			// get current tile so would like to set this
			SetPlatform(destx, desty, value);
			// now find src
			int keyx = MapLoad.gMapState._map.keyx(destx , desty);
			int keyy = MapLoad.gMapState._map.keyy(destx , desty);
			
			// now move through the linked blocks
			for (int x = keyx, y = keyy; x > 0 && y > 0; x = keyx, y = keyy)
			{
				SetPlatform(x , y, value);
				// now find src
				keyx = MapLoad.gMapState._map.keyx(x , y);
				keyy = MapLoad.gMapState._map.keyy(x , y);
			}
		}
		
		// floorHeight is the level where the platform should be set to
		private void SetPlatform(int destx, int desty, int floorHeight)
		{
			// (0,0) means "no link", so it is ignored.
			if (destx == 0 && desty == 0) { return; }
			MapTile mt = MapLoad.gMapState._map.GetTile(destx , desty);
			if (mt == null) { return; }

			if (MapLoad.gMapState._map.platformToMove == null)
			{
				MapLoad.gMapState._map.platformToMove = new List<Map.platformMove>();
			}

			// Value 1 moves a platform from height 5 to 50 and value 2 from 50 to 5; any other
			// value adds nothing.
			if (floorHeight == 1)
				MapLoad.gMapState.AddPlatform(new Map.platformMove{currentHeight=5, newHeight=50, item=mt});
			else if (floorHeight == 2)
				MapLoad.gMapState.AddPlatform(new Map.platformMove{currentHeight=50, newHeight=5, item=mt});
		}

		/// <summary>
		/// Swaps the carried item with the key tile: the tile gets ko, ko_colour, the previous game
		/// object and the old link, and the wizard takes the key. For example, carrying Floor1 with
		/// link (0,0) and picking up Key1 linked to (12,4) leaves the tile as Floor1 with link
		/// (0,0), with ko Key1, kx 12 and ky 4. The new kx, ky are read before setkeyx overwrites
		/// them.
		/// </summary>
		public void PickUpKeyItem(Vector2 Pos, Map.tileType kb)
		{
			GameObject previtem = _pickUpItem;
			MapTile item = MapLoad.gMapState._map.GetTile((int) Pos.x / 16, (int) Pos.y / 16);
			_pickUpItem = item.item;

			Color REP = MapLoad.gMapState._map._colour.GetValue((int) Pos.x / 16, (int) Pos.y / 16);
			MapLoad.gMapState._map._colour.SetValue((int) Pos.x / 16, (int) Pos.y / 16, ko_colour);
			ko_colour = REP;

			MapLoad.gMapState._map.wputworldblock((int) Pos.x, (int) Pos.y, (int)ko);
			
			// set wall and it colour
			ko = kb;

			MapLoad.gMapState._map.UpdatePickUp((int) Pos.x, (int) Pos.y, previtem);

			kx1 = kx;
			ky1 = ky;

			kx = MapLoad.gMapState._map.keyx((int) Pos.x / 16, (int) Pos.y / 16);
			ky = MapLoad.gMapState._map.keyy((int) Pos.x / 16, (int) Pos.y / 16);

			MapLoad.gMapState._map.setkeyx((int) Pos.x / 16, (int) Pos.y / 16, kx1);
			MapLoad.gMapState._map.setkeyy((int) Pos.x / 16, (int) Pos.y / 16, ky1);
		}
		
		/// <summary>
		/// Opens only on the tile the carried key links to, with Key1 or Key2, and only if that
		/// tile's floor value times 100 matches the wizard's level: 100 below height 170, otherwise
		/// 200. At height 150 a floor value of 1 opens.
		/// </summary>
		public void OpenDoor(Vector2 Pos)
		{
			int centreHeight = 0;
			if (this.height < 170)
			{
				centreHeight = 100;
			}
			else
			{
				centreHeight = 200;
			}
			if ((int)Pos.x / 16 == kx && (int)Pos.y / 16 == ky)
			{
				if (this.ko == Map.tileType.Key1 || this.ko == Map.tileType.Key2)
				{
					int floor = MapLoad.gMapState._map._level.GetFloorValue(kx, ky) * 100;
					if (floor == centreHeight)
					{
						this.ko = Map.tileType.Door1;
						CloseDoorSound();
					}
				}
			}
		}

		/// <summary>
		/// Opens without any position, key or height check.
		/// </summary>
		public void OpenDoor()
		{
			this.ko = Map.tileType.Door1;
			CloseDoorSound();
		}

		public void CloseDoor()
		{
			CloseDoor(false);
		}

		/// <summary>
		/// Advances the door at kx, ky by one step per call. Yellow or grey doors slide door1 +0.1
		/// and door2 -0.1 in z, finishing once door1 reaches z ≥ 1. Other doors with panels rotate
		/// 10 degrees per call; the quaternion z is sin(angle/2), so from unrotated 0.7 is passed
		/// at 90 degrees, after 9 calls. Now jumps straight to the end state. Finishing sets the
		/// tile to block 1 and clears kx, ky and ko, which stops Update calling this.
		/// </summary>
		public void CloseDoor(bool Now)
		{
			if (kx == 0 && ky == 0)
			{
				return;
			}

			Map.tileType check = MapLoad.gMapState._map.wgetworld(kx * 16, ky * 16);
			MapTile mt = MapLoad.gMapState._map.GetTile(kx, ky);
			Color colour = MapLoad.gMapState._map._colour.GetValue(kx, ky);
			if (colour == Color.yellow || colour == Color.grey)
			{
				if (check == Map.tileType.Door1 || check == Map.tileType.Door2)
				{
					if (mt.door1 != null)
					{
						if (check == Map.tileType.Door1 || check == Map.tileType.Door2)
						{
							if (mt.door1 != null)
							{
								if (mt.door1.transform.localPosition.z >= 1 || Now)
								{
									// put in now position
									if (Now)
									{
										mt.door1.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
										mt.door2.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
									}

									MeshRenderer r = mt.renderer;
									if (r != null)
									{
										r.material.color = MapLoad.gMapState._map._colour.GetValue(kx, ky);
									}
									MapLoad.gMapState._map.wputworldblock(kx * 16, ky * 16, 1);
									kx = 0;
									ky = 0;
									this.ko = Map.tileType.Floor1;
									return;
								}
							}
						}
						mt.door1.transform.localPosition = new Vector3(
							0.0f,
							0.0f,
							mt.door1.transform.localPosition.z + 0.1f);
						mt.door2.transform.localPosition = new Vector3(
							0.0f,
							0.0f,
							mt.door2.transform.localPosition.z - 0.1f);
					}
				}
			}
			else 
			{
				if (check == Map.tileType.Door1 || check == Map.tileType.Door2)
				{
					if (mt.door1 != null)
					{
						if (check == Map.tileType.Door1 || check == Map.tileType.Door2)
						{
							if (mt.door1 != null)
							{
								if (mt.door1.transform.localRotation.z > 0.7f || Now)
								{
									// put in now position
									if (Now)
									{
										mt.door1.transform.Rotate(new Vector3(0, 0, 90));
										mt.door2.transform.Rotate(new Vector3(0, 0, 90));
									}

									MeshRenderer r = mt.renderer;
									if (r != null)
									{
										r.material.color = MapLoad.gMapState._map._colour.GetValue(kx, ky);
									}
									MapLoad.gMapState._map.wputworldblock(kx * 16, ky * 16, 1);
									kx = 0;
									ky = 0;
									this.ko = Map.tileType.Floor1;
									return;
								}
							}
						}
						mt.door1.transform.Rotate(new Vector3(0, 0, 10));
						mt.door2.transform.Rotate(new Vector3(0, 0, 10));
						return;
					}
				}

				if (check == Map.tileType.Door1 || check == Map.tileType.Door2)
				{
					// A wall without panels shrinks by 0.04 in z and sinks per call; from scale
					// 1.0 it is destroyed after about 24 calls.
					if (mt.go.transform.localScale.z <= 0.05f || Now)
					{
						MeshRenderer r = mt.renderer;
						if (r != null)
						{
							r.material.color = MapLoad.gMapState._map._colour.GetValue(kx, ky);
						}
						mt.destroyWall();
						MapLoad.gMapState._map.wputworldblock(kx * 16, ky * 16, 1);
						MapLoad.gMapState._map.Update(kx * 16, ky * 16);
						kx = 0;
						ky = 0;
						this.ko = Map.tileType.Floor1;
						return;
					}
				}

				if (mt.go != null)
				{
					mt.go.transform.localScale = new Vector3(
						mt.go.transform.localScale.x,
						mt.go.transform.localScale.y,
						mt.go.transform.localScale.z - 0.04f);
					mt.go.transform.localPosition = new Vector3(
						mt.go.transform.localPosition.x,
						mt.go.transform.localPosition.y - 0.02f,
						mt.go.transform.localPosition.z);
				}
			}

		}
		
		/// <summary>
		/// Each hit with a shield up removes one shield point and no life; without a shield, pain
		/// is taken from _lv.
		/// </summary>
		public void Hit(int pain)
		{
			if (this.shield > 0)
			{
				this.shield--;
				
				if (this.shield == 0)
				{
					this.SetShield(false);
				}
			}
			else
			{
				MapLoad.gMapState._lv -= pain;
				this.hit = 5;
				if (Settings.Soundfx)
				{
					this._audio.PlayOneShot(_hit.Clip);
				}
			}
		}
		
		private void SetShield(bool value)
		{
		}

		public Vector2 mapCenterPosition()
		{
			return new Vector2(mapPosition.x, mapPosition.y);
		}
		
		/// <summary>
		/// Offsets both coordinates by halfTileSize, so with halfTileSize 4 the point (32,48)
		/// becomes (36,52).
		/// </summary>
		public Vector2 newMapCenterPosition()
		{
			// add half the tilesize for consistency
			return new Vector2(newPosition.x + halfTileSize, newPosition.y + halfTileSize);
		}

		/// <summary>
		/// The telepod's link gives the destination tile. newPosition is stored in units of 16,
		/// while the transform is moved in GameScreen.tileSize units to the destination floor value
		/// times 100.
		/// </summary>
		public void Teleport(Vector2 Pos)
		{
			if (_teleported == 0)
			{
				// return to other telepod is selected
				int keyx = MapLoad.gMapState._map.keyx((int) Pos.x / 16, (int) Pos.y / 16);
				int keyy = MapLoad.gMapState._map.keyy((int) Pos.x / 16, (int) Pos.y / 16);
	
				if (keyx > 0 && keyy > 0)
				{
					TeleportSound();
					newPosition = new Vector2();
					
					// get the level floor height
					int floor = MapLoad.gMapState._map._level.GetFloorValue(keyx, keyy) * 100;
	
					wobject_num = 40;
					newPosition.x = keyx * 16;
					newPosition.y = keyy * 16;
					
					_teleported = 20;
					GameScreen.MoveWizard(ref _trans, keyx * GameScreen.tileSize, keyy * GameScreen.tileSize, floor);
				}
			}
		}

		/// <summary>
		/// All the sound methods play only when Settings.Soundfx is on.
		/// </summary>
		public void TeleportSound()
		{
			if (Settings.Soundfx)
			{
				this._audio.PlayOneShot(_tele.Clip);
			}
		}
		
		public void CloseDoorSound()
		{
			if (Settings.Soundfx)
			{
				this._audio.PlayOneShot(_door.Clip);
			}
		}
		
		public void FireSound()
		{
			if (Settings.Soundfx)
			{
				this._audio.PlayOneShot(_fire.Clip);
			}
		}
		
		public void StarSound()
		{
			if (Settings.Soundfx)
			{
				this._audio.PlayOneShot(_star.Clip);
			}
		}
		
		public void PickupSound()
		{
			if (Settings.Soundfx)
			{
				this._audio.PlayOneShot(_pickup.Clip);
			}
		}
		
		public void PlatformSound()
		{
			if (Settings.Soundfx)
			{
				this._audio.PlayOneShot(_plat.Clip);
			}
		}
		
		public void DeadSound()
		{
			if (Settings.Soundfx)
			{
				this._audio.PlayOneShot(_dead.Clip);
			}
		}
	}
}
