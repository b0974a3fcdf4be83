using UnityEngine;

/// <summary>
/// Shows exactly one set of canvases for the current level state. LevelManager calls it only when a
/// state changes.
/// </summary>
public class LevelCanvasController : MonoBehaviour {
    public GameObject canvasPause;
    public GameObject canvasHUD;
    public GameObject canvasGamepad;
    public GameObject canvasLevelEnded;

    // Actualiza el canvas en base a los estados del juego
    public void UpdateCanvas() {
        // Si el estado del juego es diferente a Paused, deshabilita la pausa del juego
        if (LevelManager.currentLevelStartedState != LevelStartedState.Paused && Time.timeScale <= 0.1f) {
            // Any state other than Paused restores normal time. Leaving the pause through any path
            // therefore restarts the game clock, as long as timeScale was at or below 0.1.
            Time.timeScale = 1;
        }

        // Estado del Juego: Iniciado
        if (LevelManager.currentLevelState == LevelState.Started) {
            // Estado del Juego
            switch(LevelManager.currentLevelStartedState)
            {
                // NoStarted leaves the canvases exactly as they were.
                case LevelStartedState.NoStarted:
                    break;
                case LevelStartedState.Idle:
                    // Canvas Apagados
                    CanvasOff ();
                    break;
                case LevelStartedState.Gameplay:
                    // Canvas de Juego
                    CanvasGameplay();
                    break;
                case LevelStartedState.Paused:
                    // Canvas Juego Pausado
                    CanvasPaused();
                    break;
                case LevelStartedState.CutScene:
                    // Canvas Cuando Inicia la Escena
                    CanvasStartedCutScene();
                    break;
            }
        }
        // Estado del Juego: Finalizado
        else if (LevelManager.currentLevelState == LevelState.Ended) {
            // The ended sub-state is consulted only once the main state is Ended.
            switch(LevelManager.currentLevelEndedState) 
            {
                case LevelEndedState.NoEnded:
                    break;
                case LevelEndedState.Idle:
                    // Canvas Nivel Finalizado
                    CanvasPanelLevelEnded();
                    break;
                case LevelEndedState.CutScene:
                    // Canvas Cuando Finaliza el nivel
                    CanvasEndedCutScene ();
                    break;
            }
        }
    }

    // [Canvas HUD] Muestra u oculta el canvas del heads up display
    private void ShowCanvasHUD(bool show) {
        if (show) {
            // These checks use activeInHierarchy. Under an inactive parent, show still calls
            // SetActive(true), and hide leaves the object's own active flag untouched.
            if (!canvasHUD.gameObject.activeInHierarchy) {
                canvasHUD.gameObject.SetActive (true);
            }
        } else {
            if (canvasHUD.gameObject.activeInHierarchy) {
                canvasHUD.gameObject.SetActive (false);
            }
        }
    }

    // [Canvas HUD] Muestra u oculta el canvas del los botones para el movimiento del personaje
    private void ShowCanvasGamepad(bool show) {
        if (show) {
            if (!canvasGamepad.gameObject.activeInHierarchy) {
                canvasGamepad.gameObject.SetActive (true);
            }
        } else {
            if (canvasGamepad.gameObject.activeInHierarchy) {
                canvasGamepad.gameObject.SetActive (false);
            }
        }
    }

    // [Canvas HUD] Muestra u oculta el canvas pause
    private void ShowCanvasPause(bool show) {
        if (show) {
            if (!canvasPause.gameObject.activeInHierarchy) {
                canvasPause.gameObject.SetActive (true);
            }
        } else {
            if (canvasPause.gameObject.activeInHierarchy) {
                canvasPause.gameObject.SetActive (false);
            }
        }
    }

    // [Canvas HUD] Muestra u oculta el canvas con el panel de Fin del Personaje
    private void ShowCanvasLevelEnded(bool show) {
        if (show) {
            if (!canvasLevelEnded.gameObject.activeInHierarchy) {
                canvasLevelEnded.gameObject.SetActive (true);
            }
        } else {
            if (canvasLevelEnded.gameObject.activeInHierarchy) {
                canvasLevelEnded.gameObject.SetActive (false);
            }
        }
    }

    // [Canvas HUD] Apaga todos los canvas
    private void CanvasOff() {
        // Every Canvas method below calls this first, so earlier panels never stay visible.
        ShowCanvasHUD (false);
        ShowCanvasGamepad (false);
        ShowCanvasPause (false);
        ShowCanvasLevelEnded (false);
    }

    // [Canvas HUD] Muestra el canvas para el juego
    private void CanvasGameplay() {
        // Se deshabilitan todos los canvas
        CanvasOff ();

        // Se habilita la visualización del canvas del HDU y movimiento del personaje
        ShowCanvasHUD (true);
        ShowCanvasGamepad (true);
    }

    // [Canvas HUD] Muestra solo el canvas del HDU
    private void CanvasStartedCutScene() {
        CanvasOff ();
        ShowCanvasHUD (true);
    }

    // [Canvas HUD] Muestra solo el canvas de Pausa
    private void CanvasPaused() {
        CanvasOff ();
        ShowCanvasPause (true);
    }

    /// <summary>
    /// The level-ended panel's Start runs FinishLevel, so showing it here is what finishes the
    /// level.
    /// </summary>
    private void CanvasPanelLevelEnded() {
        CanvasOff ();
        ShowCanvasLevelEnded (true);
    }

    /// <summary>
    /// The ending cut scene runs with no canvas visible.
    /// </summary>
    private void CanvasEndedCutScene() {
        CanvasOff ();
    }
}
