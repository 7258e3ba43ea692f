/*
 * Builds each level inside one shared scene. Start creates or reuses the shared MapLoad.gMapState
 * and its Wizard, starts music, loads settings and makes a new GameScreen. Update acts only in
 * Playing or NextLevel mode. When the static _start is set, it picks lights, colours, skybox,
 * terrain and joysticks for the current level, builds the map, and switches to Playing. About two
 * seconds later it swaps the loading camera for the main one. It shows the dead camera when _lv
 * drops to zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using Platformer;

public class LoadMap : MonoBehaviour {

	public Material[] _skyboxes;
	public Material[] _materials;
	public Color[] mapColours;
	public int[] mapSkyBox;
	public Camera _mainCamera;
	/// <summary>
	/// Static copies of the inspector cameras, set in Start, so other code can reach them without a
	/// reference to this component.
	/// </summary>
	public static Camera mainCamera;
	public static Camera loading;
	public Camera _loading;
	public Camera _deadCamera;
	public Light MainLight;
	public Light WizardLight;

	public int skyBox = 0;
	private int deadCounter;
	/// <summary>
	/// Indexes mapColours, mapSkyBox and LevelType; levels 99 and 100 use entry 0 of the first two
	/// and "X3" as their type.
	/// </summary>
	int levelToLoad = 1;
	/// <summary>
	/// Zero means the loading timer is idle; values between 1 and 3 count up while the loading
	/// camera is shown.
	/// </summary>
	float loadingCounter = 1.0f;
	public Color mapColour = Color.white;
	public string[] LevelType = new string[100];
	public GameObject LeftJ;
	public GameObject RightJ;
	public GameObject DualJ;
	public GameObject terrian;
	public GameObject FPSCanvas;
	/// <summary>
	/// Set to true to request a level build on the next Update that runs in an allowed mode.
	/// </summary>
	public static bool _start = true;

	public static GameObject _LeftJ;
	public static GameObject _RightJ;
	public static GameObject _DualJ;

	
	void Start () {
		loading = _loading;
		mainCamera = _mainCamera;
		CrossPlatformInputManager.Init ();
		if (MapLoad.gMapState == null) {
			MapLoad.gMapState = new MapState ();
		}
		// A Wizard kept in the shared state from an earlier scene has RemoveVirtualAxes called
		// before reuse. A new one is made only when none exists.
		if (MapLoad.gMapState != null) {
			if (MapLoad.gMapState._wizard != null) {
				MapLoad.gMapState._wizard.RemoveVirtualAxes ();
			}
		}
			  
		if (MapLoad.gMapState._wizard == null) {
			MapLoad.gMapState._wizard = new Wizard ();
		}
		int lv = 50;
		int score = 0;

		// Any failure to start the music is swallowed, so the level still loads without it.
		try {
			if (Settings.MusicOn) {
				MediaPlayer.IsRepeating = true;
				MediaPlayer.Play (MediaPlayer.LoadSong ("Sounds/Music"));
			}
		}
		catch {
		}
		if (MapLoad.gMapState != null) {
			levelToLoad = MapLoad.gMapState._currentlevel;
			lv = MapLoad.gMapState._lv;
			score = MapLoad.gMapState._score;
		}
		Platformer.Settings settings = new Platformer.Settings ();
		settings.LoadSettings ();

		_LeftJ = LeftJ;
		_RightJ = RightJ;
		_DualJ = DualJ;

		if (MapLoad.gMapState == null) {
			MapLoad.gMapState = new MapState ();
		}

		if (MapLoad.gMapState!=null) {
			
			levelToLoad = MapLoad.gMapState._currentlevel;
			lv = MapLoad.gMapState._lv;
			score = MapLoad.gMapState._score;
		}

		MapLoad.gMapState._gameScreen = new GameScreen ();
		MapLoad.gMapState._gameScreen.Init (string.Empty);
		MapLoad.gMapState._gameScreen.CopyToStatic ();
		// _lv and _score are written back from the values read above, so the new GameScreen keeps
		// them.
		MapLoad.gMapState._lv = lv;
		MapLoad.gMapState._score = score;

		// With a loading camera assigned, only it renders until the timer below hands over.
		if (_loading != null) {
			_loading.enabled = true;
			_mainCamera.enabled=false;
			_deadCamera.enabled = false;
			_deadCamera.gameObject.SetActive (false);
		}

		_start = true;
	}
	
	// Update is called once per frame
	void Update () {

		// In other modes, such as Dead, nothing here runs, including the level build and the dead
		// check.
		if (PlatformerGame._gameMode != PlatformerGame.GameMode.Playing && PlatformerGame._gameMode != PlatformerGame.GameMode.NextLevel) {
			return;
		}
		if (_start == true) {
			_loading.enabled = true;
			_mainCamera.enabled=false;
			_deadCamera.enabled = false;
			_deadCamera.gameObject.SetActive (false);

			loadingCounter = 1.0f;
			_start = false;

			levelToLoad = MapLoad.gMapState._currentlevel;
			MapLoad.gMapState._gameScreen.ResetMap ();

			// The "Loading" scene name selects MainLight; any other name selects WizardLight.
			if (PlatformerGame.sceneToLoad == "Loading") {
					MainLight.enabled = true;
					MainLight.gameObject.SetActive (true);
					WizardLight.enabled=false;
					WizardLight.gameObject.SetActive (false);
				} else {
					MainLight.enabled = false;
					MainLight.gameObject.SetActive (false);
					WizardLight.enabled=true;
					WizardLight.gameObject.SetActive (true);
				}

			GameScreen.LevelColor = mapColours [0];
			if (_materials != null) {
				// Every material gets the level's colour, so mapColours must reach the highest
				// ordinary level: level 12 reads mapColours[12].
				for (int i = 1; i <= _materials.Length; i++) {
					if ((levelToLoad == 99) || (levelToLoad == 100)) {
						_materials [i - 1].color = mapColours [0];
						GameScreen.LevelColor = mapColours [0];
					} else {
						_materials [i - 1].color = mapColours [levelToLoad];
						GameScreen.LevelColor = mapColours [levelToLoad];
					}
				}
			}
			_mainCamera.enabled = false;
			_loading.enabled = true;
			// mapSkyBox maps a level to a skybox index: if mapSkyBox[12] is 3, level 12 uses
			// _skyboxes[3].
			if ((levelToLoad == 99) || (levelToLoad == 100)) {
				RenderSettings.skybox = _skyboxes [mapSkyBox [0]];
			} else {
				RenderSettings.skybox = _skyboxes [mapSkyBox [levelToLoad]];
			}

			if (Settings.GfxFPS) {
				FPSCanvas.SetActive (true);
			} else {
				FPSCanvas.SetActive (false);
			}

			// Terrain shows only on levels below 99 that are multiples of 10 and when Gfx > 0.
			// Level 20 gets a far clip of 10000, while level 21 gets 200.
			if ((levelToLoad < 99) && ((levelToLoad % 10) == 0) && (Settings.Gfx > 0)) {
				if (terrian != null) {
					terrian.SetActive (true);
				}
				_mainCamera.farClipPlane = 10000;
			} else {
				if (terrian != null) {
					terrian.SetActive (false);
				}
				_mainCamera.farClipPlane = 200;
			}
			MapLoad.gMapState.BuildNew (levelToLoad , MapLoad.gMapState._wizard);
			// Toggling the object makes Unity run OnDisable and then OnEnable on its components
			// after the rebuild.
			MapLoad.gMapState._wizard._go.SetActive(false);
			MapLoad.gMapState._wizard._go.SetActive(true);
   
			string lType = "X3";

			if ((levelToLoad<99) && (!string.IsNullOrEmpty(LevelType[levelToLoad]))) {
				lType = LevelType [levelToLoad];
			}
			Platformer.MapLoad.gMapState._map.levelType = lType;
			XNATest.game.InitLevel ();

			if (DualJ != null) {
				// Dual wins over right. The left stick appears only when joysticks are enabled and
				// not in follow mode; otherwise all three are hidden.
				if (VirtualJoystickRegion.VJDual) {
					DualJ.SetActive (true);
					LeftJ.SetActive (false);
					RightJ.SetActive (false);
				} else if (VirtualJoystickRegion.VJRight) {
						DualJ.SetActive (false);
						LeftJ.SetActive (false);
						RightJ.SetActive (true);
				} else {
						if (!VirtualJoystickRegion.VJEnabled || VirtualJoystickRegion.VJFollow) {
							DualJ.SetActive (false);
							LeftJ.SetActive (false);
							RightJ.SetActive (false);
						} else {
							DualJ.SetActive (false);
							LeftJ.SetActive (true);
							RightJ.SetActive (false);
						}
				}
			}

			MapLoad.gMapState._wizard.Draw ();
			// Leaving NextLevel here, together with clearing _start, keeps the build to once per
			// request.
			PlatformerGame._gameMode = PlatformerGame.GameMode.Playing;

		}
		// The timer starts at 1.0 and reaches 3.0 after about two seconds, or roughly 120 frames
		// at 60 fps. The main camera then takes over, and the zero value stops the timer.
		if ((loadingCounter > 0.0f) && (loadingCounter < 3.0f)) {
			loadingCounter += Time.deltaTime;
			if (loadingCounter >= 3.0f) {
				_mainCamera.enabled = true;
				_loading.enabled = false;
				_loading.gameObject.SetActive (false);
				loadingCounter = 0.0f;
			}
		}

		// Switching to Dead makes the early return above skip this on later frames, so the death
		// sound plays once.
		if ((MapLoad.gMapState._lv <= 0) && (deadCounter == 0)) {
			_mainCamera.enabled = false;
			_deadCamera.gameObject.SetActive (true);
			_deadCamera.enabled = true;
			PlatformerGame._Counter=1;
			PlatformerGame._gameMode = PlatformerGame.GameMode.Dead;
			MapLoad.gMapState._wizard.DeadSound ();
		}
	}
}
