using UnityEngine;

/// <summary>
/// Owns the level state machine. It is kept in static fields that the camera, movement, canvases
/// and HUD read each frame.
/// </summary>
public class LevelManager : MonoBehaviour {
    public static LevelState currentLevelState;                     // Estado del juego
    public static LevelStartedState currentLevelStartedState;       // Estado del juego durante la partida
    public static LevelEndedState currentLevelEndedState;           // estado del juego al terminar la partida

    public static bool isLevelCompleted;                            // Se guarda si se completo el nivel
    public static int numStars;                                     // Numero de estrellas del nivel
    public static bool isSceneReady;                                // Verifica si se cargo la escena

    private LevelState lastLevelState;                              // Ultimo estado del juego
    private LevelStartedState lastLevelStartedState;                // Ultimo estado del juego durante la partida
    private LevelEndedState lastLevelEndedState;                    // Ultimo estado del juego al terminar la partida

    public GameObject musicBackground;                              // Musica de fondo
    private LevelCanvasController levelCanvasController;            // Componente para activar los paneles de acuerdo a los estados del juego
    /// <summary>
    /// Stored as a Vector2, so the player spawns at z = 0.
    /// </summary>
    public Vector2 playerPosition;                                  // Posición Inicial del personaje
    private FadeScreenEffectBehaviour fadeScreenEffect;             // Componente que realiza el efecto del Fade en pantalla

    /// <summary>
    /// Static fields keep their values across scene loads, so every level state is reset here. The
    /// player is created here so that Start methods elsewhere can find it by tag.
    /// </summary>
    void Awake() {
        isSceneReady = false;                                                                       // Variable en false por defecto
        currentLevelState = LevelState.Idle;                                                        // Estado del juego inicia en Desocupado
        currentLevelStartedState = LevelStartedState.NoStarted;                                     // Estado del juego durante la partida comienza: no ha empezado aun
        currentLevelEndedState = LevelEndedState.NoEnded;                                           // Estado del juego al terminar la partida comienza: no ha terminado aun

        // Crea el jugador
        Instantiate(MyGameManager.Instance.PlayerForGamePlay(), playerPosition, Quaternion.identity);
    }

    /// <summary>
    /// Moves to Started/Idle. CameraController then pans to the player and switches to Gameplay
    /// when it arrives.
    /// </summary>
    void Start () {
        levelCanvasController = GetComponent<LevelCanvasController> ();                             // Obtiene el componente LevelCanvasController
        fadeScreenEffect = GetComponent<FadeScreenEffectBehaviour>();                               // Obtiene el componente FadeScreenEffectBehaviour

        // Prende y Apaga la musica dependiendo lo asignado en la configuración
        musicBackground.GetComponent<AudioSource> ().mute = !MyGameManager.Instance.IsMusicOn();  

        // Velocidad del juego
        Time.timeScale = 1;
        // Asigna el número de estrellas tomada en en el juego inicia en 0
        numStars = 0;

        currentLevelState = LevelState.Started;                                                     // Estado del juego Iniciado
        currentLevelStartedState = LevelStartedState.Idle;                                          // Estado del juego durante la partida Idle
        isLevelCompleted = false;                                                                   // Se Asigna como no culminado el juego
        // Invoke counts scaled time, which is why timeScale is set to 1 above. The fade starts at
        // 0.25 s and the scene is marked ready at 1 s.
        this.Invoke("ShowFadeOut", 0.25f);                                                          // Se muestra el efecto del fade out
        this.Invoke ("SceneReady", 1.0f);                                                           // Solo Carga la escena hasta que se termine el fade in para no traer problemas de retardo
    }

    private void SceneReady() {
        // Nothing shown here waits on this flag; it only records that the delay has passed.
        isSceneReady = true;                                                                        // Cuando termine el fade in, ya empieza el juego
    }

    // Efecto Fade Out
    private void ShowFadeOut() {
        fadeScreenEffect.FadeOut ();                                                                // Se muestra el efecto del fade out
    }

    // Efecto Fade In
    private void ShowFadeIn() {
        fadeScreenEffect.FadeIn ();                                                                  // Se muestra el efecto del fade in
    }

    void Update () {
        // Prende y Apaga la musica dependiendo lo asignado en la configuración
        musicBackground.GetComponent<AudioSource> ().mute = !MyGameManager.Instance.IsMusicOn();

        // Si el estado del jego cambio, entonces cambia el canvas que se muestra
        if (LevelStateChanged ()) {
            // The canvases are rebuilt only on a state change, not every frame.
            levelCanvasController.UpdateCanvas ();
        }
    }

    // Verifica si el estado del juego cambio
    private bool LevelStateChanged() {
        // Verifica si se cambio el estado general del juego: Desocupado (Idle), Iniciado (Started), Terminado (Ended)
        if (currentLevelState != lastLevelState) {
            // Se guarda los estados anteriores y se cambian en base a la selección
            this.lastLevelState = currentLevelState;
            this.lastLevelStartedState = currentLevelStartedState;
            this.lastLevelEndedState = currentLevelEndedState;
            return true;
        }

        // Verifica si se cambio el estado del juego durante la partida: No Iniciado (NoStarted), En Espera (Idle), Jugable (Gameplay), Cut Scene (CutScene)
        if (currentLevelStartedState != lastLevelStartedState) {
            // Se guarda los estados anteriores y se cambian en base a la selección
            this.lastLevelState = currentLevelState;
            this.lastLevelStartedState = currentLevelStartedState;
            this.lastLevelEndedState = currentLevelEndedState;
            return true;
        }

        // Verifica si se cambio el estado del juego al final de la partida: No Finalizado (NoEnded), En Espera (Idle) CutScene al finalizar (CutScene)
        if (currentLevelEndedState != lastLevelEndedState) {
            // Se guarda los estados anteriores y se cambian en base a la selección
            this.lastLevelState = currentLevelState;
            this.lastLevelStartedState = currentLevelStartedState;
            this.lastLevelEndedState = currentLevelEndedState;
            return true;
        }

        return false;
    }

    // Terminar el juego y guardar el progreso
    public void FinishLevel() {
        // Invoca al finalizar el nivel
        MyGameManager.Instance.LevelFinnished();
        
        // LevelFinnished runs for every outcome, but the coins are saved only for a completed
        // level.
        if (isLevelCompleted) {
            // Guarda las monedas obtenidas al terminar el juego
            MyGameManager.Instance.LevelCompleted();
        }
        
        // Apaga el sonido background del nivel
        musicBackground.GetComponent<AudioSource>().Stop();
    }

    // Pausar el juego
    public void PauseLevel() {
        // Detener tiempo
        Time.timeScale = 0f;
        // Cambia el estado del juego a pausa
        currentLevelStartedState = LevelStartedState.Paused;
    }

    // Cambia el estado del juego a pausa invocando la función
    void ChangeLevelStateToPause() {
        // Cambia el estado del juego a pausa
        currentLevelStartedState = LevelStartedState.Paused;
    }

    // Reanudar el juego
    public void ResumeLevel() {
        // Recuperar tiempo
        Time.timeScale = 1;
        // Cambia el estado del juego a jugable
        currentLevelStartedState = LevelStartedState.Gameplay;
    }

    // Cambia el estado del juego a reanudado invocando la función
    void ChangeLevelStateToGameplay() {
        // Cambia el estado del juego a jugable
        currentLevelStartedState = LevelStartedState.Gameplay;
    }

    // Reinicia el juego
    public void RetryLevel() {
        // Recuperar tiempo
        Time.timeScale = 1;
        // Efecto de transición
        ShowFadeIn ();
        // Vuelve a cargar el nivel
        this.Invoke ("ReloadSceneLevel", 0.75f);
    }

    // Sale del juego
    public void ExitLevel() {
        // Recuperar tiempo
        Time.timeScale = 1;
        // Efecto de transición
        ShowFadeIn ();
        // vuelve a la seleción de nivel
        this.Invoke ("LoadSceneSelectLevel", 0.75f);
    }

    /// <summary>
    /// Unlike RetryLevel and ExitLevel, this leaves Time.timeScale unchanged. The 0.75 s Invoke
    /// fires only while timeScale is above zero.
    /// </summary>
    public void NextLevel() {
        // Efecto de transición
        ShowFadeIn ();
        // Carga el siguiente nivel
        this.Invoke ("LoadNextLevel", 0.75f);
    }

    // Recarga el la escena actual
    void ReloadSceneLevel() {
        // RetryLevel resets timeScale to 1 before invoking this. From the pause menu, the scaled
        // 0.75 s delay would otherwise never elapse.
        MyGameManager.Instance.ReloadCurrentScene();
    }

    // Carga el siguiente nivel
    void LoadNextLevel() {
        MyGameManager.Instance.LoadNextLevel();
    }

    // Carga la escena de selección del nivel
    void LoadSceneSelectLevel() {
        // For the same reason, ExitLevel resets timeScale before invoking this.
        MyGameManager.Instance.LoadSceneSelectLevel();
    }
}
