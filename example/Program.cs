// Hace la parte del anfitrión (Unity): arma el juego, aprieta los botones que se escriben
// (un número N corre N cuadros) y muestra en una línea lo que se ve en pantalla.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static System.FormattableString;

// Registers both levels on BuildLevel and an empty SelectLevel, builds the objects kept across
// scenes, then asks for Level1.
Scenes.StartGame();
// One frame runs before the first Show, so every component shown has already gone through Start
// and one Update.
Engine.Frame();
Console.WriteLine(Show());
for (string line; (line = Console.ReadLine()) != null;) {
    line = line.Trim();
    // Any whole number runs that many frames. For example, 3 runs three frames, while 0 or -2 runs
    // none but still prints the screen.
    if (int.TryParse(line, out int frames)) {
        Engine.Run(frames);
    } else if (line.Length > 0 && !Scenes.Press(line)) {
        Console.WriteLine("Ningún componente activo responde a " + line);
    }
    Console.WriteLine(Show());
}

static string Show() {
    string screen = SceneManager.GetActiveScene().name + " | " + LevelManager.currentLevelState + "/" + LevelManager.currentLevelStartedState + "/" + LevelManager.currentLevelEndedState;
    GameObject levelManager = GameObject.FindWithTag("LevelManager");
    // Without an active LevelManager, as in the empty SelectLevel scene, only the scene name and
    // the three states are printed.
    if (levelManager == null) {
        return screen;
    }
    Transform player = GameObject.FindWithTag("Player").transform;
    // Facing comes from the sign of localScale.x: above 0 prints right, and 0 or below prints
    // left. The block is the first active MoveVerticalBehaviour.
    screen += " | player " + Position(player.position) + (player.localScale.x > 0 ? " right" : " left") + " | camera " + Position(Camera.main.transform.position)
        + " | block " + Position(Engine.ActiveBehaviours().OfType<MoveVerticalBehaviour>().First().transform.position) + " |";
    LevelCanvasController canvases = levelManager.GetComponent<LevelCanvasController>();
    // Only active canvases are listed, and always in the order HUD, Gamepad, Pause, LevelEnded.
    foreach (GameObject canvas in new[] { canvases.canvasHUD, canvases.canvasGamepad, canvases.canvasPause, canvases.canvasLevelEnded }.Where(c => c.activeSelf)) {
        screen += " " + canvas.name;
        HUDController hud = canvas.GetComponent<HUDController>();
        PauseController pause = canvas.GetComponent<PauseController>();
        LevelEndedController ended = canvas.GetComponent<LevelEndedController>();
        if (hud != null) {
            screen += Invariant($" (coins {hud.numCoins.text}, stars {Lit(hud.starOn, hud.imgStar1, hud.imgStar2, hud.imgStar3)})");
        } else if (pause != null) {
            screen += $" ({pause.soundButton.GetComponentInChildren<Text>().text}, {pause.musicButton.GetComponentInChildren<Text>().text})";
        } else if (ended != null) {
            // Newlines in the title become spaces so the screen stays on one line.
            screen += $" ({ended.title.text?.Replace('\n', ' ')}, stars {Lit(ended.starOn, ended.imgStar1, ended.imgStar2, ended.imgStar3)}, next {(ended.btnNext.gameObject.activeSelf ? "shown" : "hidden")})";
        }
    }
    bool muted = levelManager.GetComponent<LevelManager>().musicBackground.GetComponent<AudioSource>().mute;
    return screen + " | music " + (muted ? "muted" : "on") + Invariant($" | fade {levelManager.GetComponent<FadeScreenEffectBehaviour>().fadeImage.color.a:0.00}");
}

static string Position(Vector3 position) {
    // Invariant keeps a dot as the decimal separator in any culture, so a position prints as
    // (100.0, 16.0).
    return Invariant($"({position.x:0.0}, {position.y:0.0})");
}

static int Lit(Sprite starOn, params Image[] stars) {
    // Counts the images that show the lit sprite. With stars 1 and 2 lit, the result is 2.
    return stars.Count(star => star.sprite == starOn);
}
