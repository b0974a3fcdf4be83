using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MyGameManager : MonoBehaviour {
    public static MyGameManager Instance;                           // Única instancia, se mantiene entre escenas

    public GameObject playerForGamePlay;                            // Prefab del personaje
    public string[] levels;                                         // Escenas de los niveles, en orden
    public string sceneSelectLevel;                                 // Escena de selección de nivel

    // Claves de los datos guardados
    private const string PREFS_COINS = "Coins";
    private const string PREFS_MUSIC = "Music";
    private const string PREFS_SOUND = "Sound";

    private int numCoins;                                           // Monedas del jugador

    void Awake() {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        numCoins = PlayerPrefs.GetInt(PREFS_COINS, 0);
    }

    public int NumCoins() {
        return numCoins;
    }

    // Agrega las monedas compradas y las guarda de inmediato
    public void BuyCoins(int coins) {
        numCoins += coins;
        SaveCoins();
    }

    public GameObject PlayerForGamePlay() {
        return playerForGamePlay;
    }

    // Configuración de la musica, prendida por defecto
    public bool IsMusicOn() {
        return PlayerPrefs.GetInt(PREFS_MUSIC, 1) == 1;
    }

    public void MuteMusic() {
        PlayerPrefs.SetInt(PREFS_MUSIC, 0);
    }

    public void MusicActivated() {
        PlayerPrefs.SetInt(PREFS_MUSIC, 1);
    }

    // Configuración del sonido, prendido por defecto
    public bool IsSoundOn() {
        return PlayerPrefs.GetInt(PREFS_SOUND, 1) == 1;
    }

    public void MuteSound() {
        PlayerPrefs.SetInt(PREFS_SOUND, 0);
    }

    public void SoundsActivated() {
        PlayerPrefs.SetInt(PREFS_SOUND, 1);
    }

    // Al terminar el nivel, ganado o perdido, guarda los datos
    public void LevelFinnished() {
        PlayerPrefs.Save();
    }

    // Al completar el nivel, guarda las monedas obtenidas
    public void LevelCompleted() {
        SaveCoins();
    }

    private void SaveCoins() {
        PlayerPrefs.SetInt(PREFS_COINS, numCoins);
        PlayerPrefs.Save();
    }

    // Posición del nivel actual en la lista de niveles
    private int CurrentLevel() {
        return Array.IndexOf(levels, SceneManager.GetActiveScene().name);
    }

    public bool NextLevelAvailable() {
        return CurrentLevel() + 1 < levels.Length;
    }

    public void ReloadCurrentScene() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void LoadNextLevel() {
        SceneManager.LoadScene(levels[CurrentLevel() + 1]);
    }

    public void LoadSceneSelectLevel() {
        SceneManager.LoadScene(sceneSelectLevel);
    }
}
