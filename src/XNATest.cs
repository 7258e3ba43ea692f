/*
 * Keeps one shared Platformer.PlatformerGame alive across scene loads, calling its Update on the
 * physics timestep and UpdateFPS once per rendered frame; the first Start also creates a hidden,
 * persistent sound object whose AudioSource feeds Platformer.MediaPlayer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class XNATest : MonoBehaviour {
    public static Platformer.PlatformerGame game;
    public static GameObject soundGo;

    // Use this for initialization
    private void Start () {
        DontDestroyOnLoad (this);
        // The fields are static, so any later XNATest reuses the existing game and sound object
        // instead of rebuilding them.
        if(game == null) {
            game = new Platformer.PlatformerGame ();
            var obj = Resources.Load ("Prefabs/Sound");
            var audioGo = (GameObject)Instantiate (obj);
            audioGo.SetActive (false);
            DontDestroyOnLoad (audioGo);
            soundGo = audioGo;
            var audioSource = audioGo.GetComponent<AudioSource> ();
            if (audioSource == null) {
                Platformer.MediaPlayer.AudioSource = audioGo.AddComponent<AudioSource>();
            } else {
                Platformer.MediaPlayer.AudioSource = audioSource;
            }
        }
    }

    void FixedUpdate () {
        game.Update ();
    }

    private void Update () {
        game.UpdateFPS ();
    }
}
