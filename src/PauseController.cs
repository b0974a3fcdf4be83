using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pause menu: resume, retry, exit, and the sound and music toggles.
/// </summary>
public class PauseController : MonoBehaviour {
    private LevelManager levelManager;

    // Botones para prender y apagar sonido y musica
    public Button soundButton;
    public Button musicButton;

    // Use this for initialization
    void Start () {
        this.levelManager = GameObject.FindWithTag ("LevelManager").GetComponent<LevelManager> ();

        // Carga el boton de sonido ON/OFF
        if (MyGameManager.Instance.IsSoundOn ()) {
            LoadSoundButtonOn ();
        } else {
            LoadSoundButtonOff ();
        }

        // Carga el boton de musica ON/OFF
        if (MyGameManager.Instance.IsMusicOn ()) {
            LoadMusicButtonOn ();
        } else {
            LoadMusicButtonOff ();
        }
    }

    // Reanuda el juego
    public void PressButtonResume()
    {
        // Espera 0.4 sec
        StartCoroutine(WaitForRealSeconds(0.4f));
    }

    // Espera de tiempo usado para cuando la funcion
    public IEnumerator WaitForRealSeconds(float time) {
        // realtimeSinceStartup ignores timeScale, so this wait finishes while the game is paused
        // at 0. A scaled wait would never end.
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time) {
            yield return null;
        }

        // Reanuda el juego
        ResumeLevel ();
    }

    // Reanuda el juego
    void ResumeLevel() {
        // Restores timeScale to 1 and sets Gameplay; LevelCanvasController then swaps the
        // canvases.
        this.levelManager.ResumeLevel();
    }

	// Vuelve a juga el nivel
	public void PressButtonRetry() {
		// Safe to call while paused, because RetryLevel restores timeScale before its delayed
		// reload.
		this.levelManager.RetryLevel();
	}

	// Sale del nivel
	public void PressButtonExit() {
		this.levelManager.ExitLevel();
	}

    // Prende y Apaga el sonido
    public void PressButtonSound() {
        if (MyGameManager.Instance.IsSoundOn ()) {
            // Mutes the AudioSource under the button together with the stored setting, so the
            // toggle itself plays according to the new state.
            soundButton.GetComponentInChildren<AudioSource> ().mute = true;
            MyGameManager.Instance.MuteSound ();
            LoadSoundButtonOff ();
        } else {
            soundButton.GetComponentInChildren<AudioSource> ().mute = false;
            MyGameManager.Instance.SoundsActivated ();
            LoadSoundButtonOn ();
        }
    }

    // Carga el boton de sonido ON
    void LoadSoundButtonOn() {
        // The label text and its colour both show the current state: white for on, black for off.
        soundButton.GetComponentInChildren<Text> ().text = "Sound ON";
        soundButton.GetComponentInChildren<Text>().color = Color.white;
    }

    // Carga el boton de sonido OFF
    void LoadSoundButtonOff() {
        soundButton.GetComponentInChildren<Text> ().text = "Sound OFF";
        soundButton.GetComponentInChildren<Text> ().color = Color.black;
    }

    // Prende y Apaga la musica
    public void PressButtonMusic() {
        // Only the stored setting changes here. LevelManager.Update reads it every frame and mutes
        // the background music to match.
        if (MyGameManager.Instance.IsMusicOn ()) {
            MyGameManager.Instance.MuteMusic ();
            LoadMusicButtonOff ();
        } else {
            MyGameManager.Instance.MusicActivated ();
            LoadMusicButtonOn ();
        }
    }

    // Carga el boton de musica ON
    void LoadMusicButtonOn() {
        musicButton.GetComponentInChildren<Text> ().text = "Music ON";
        musicButton.GetComponentInChildren<Text>().color = Color.white;
    }

    // Carga el boton de musica OFF
    void LoadMusicButtonOff() {
        musicButton.GetComponentInChildren<Text> ().text = "Music OFF";
        musicButton.GetComponentInChildren<Text> ().color = Color.black;
    }
}
