using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Las pruebas comparten el estado estático del juego
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
    // Arranca el juego desde cero con las escenas del ejemplo, como un nuevo inicio del programa
    private static void StartGame(bool clearPrefs = true) {
        Engine.Reset();
        if (clearPrefs) {
            PlayerPrefs.DeleteAll();
        }
        // These input flags are static, so a button held at the end of one test would keep moving
        // the player in the next unless cleared here.
        CharacterMoveBehaviour.moveToRight = CharacterMoveBehaviour.moveToLeft = CharacterMoveBehaviour.jump = false;
        // The store controller is a private static field; nulling it through reflection keeps
        // IAPManager from carrying over the store of an earlier test.
        typeof(IAPManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        StandInStore.paying = false;
        Scenes.StartGame();
        Engine.Frame();
    }

    // Corre hasta que la cámara llega al personaje
    private static void Play(bool clearPrefs = true) {
        StartGame(clearPrefs);
        // The start is still Idle after 60 frames and in Gameplay after 150, as CameraGlidesIn
        // checks.
        Engine.Run(150);
        Assert.Equal(LevelStartedState.Gameplay, LevelManager.currentLevelStartedState);
    }

    private static void Pause() {
        Press("PressButtonPause");
        // Pause takes hold between 27 and 33 frames after the press, so 36 frames leaves a margin.
        Seconds(0.6f);
        Assert.Equal(LevelStartedState.Paused, LevelManager.currentLevelStartedState);
    }

    // Termina el nivel como lo haría su meta
    private static void End(bool completed, int stars) {
        // Writes LevelManager's static fields directly, and the two frames that follow are enough
        // for the LevelEnded canvas to be the only one shown.
        LevelManager.isLevelCompleted = completed;
        LevelManager.numStars = stars;
        LevelManager.currentLevelState = LevelState.Ended;
        LevelManager.currentLevelEndedState = LevelEndedState.Idle;
        Engine.Run(2);
    }

    private static void Press(string handler) {
        // Scenes.Press gives false when the handler could not be pressed, as for the gamepad while
        // paused, so this fails the test at once.
        Assert.True(Scenes.Press(handler));
    }

    private static void Seconds(float seconds) {
        // Rounds to whole frames at 60 per second: Seconds(0.45f) runs 27 frames and Seconds(0.1f)
        // runs 6.
        Engine.Run((int)Math.Round(seconds * 60));
    }

    private static void Near(float expected, float actual) {
        // Inclusive, one unit either way: Near(-80, -79.3f) passes, Near(-80, -78.9f) fails.
        Assert.InRange(actual, expected - 1, expected + 1);
    }

    private static Transform Player { get { return GameObject.FindWithTag("Player").transform; } }
    private static GameObject LevelManagerObject { get { return GameObject.FindWithTag("LevelManager"); } }
    private static LevelCanvasController Canvases { get { return LevelManagerObject.GetComponent<LevelCanvasController>(); } }
    private static AudioSource Music { get { return LevelManagerObject.GetComponent<LevelManager>().musicBackground.GetComponent<AudioSource>(); } }
    /// <summary>
    /// The first active MoveVerticalBehaviour in the order Engine.ActiveBehaviours lists them.
    /// </summary>
    private static Transform Block { get { return Engine.ActiveBehaviours().OfType<MoveVerticalBehaviour>().First().transform; } }

    private static string Shown() {
        LevelCanvasController c = Canvases;
        // Active canvas names in the fixed order HUD, Gamepad, Pause, LevelEnded; an empty string
        // means none is shown.
        return string.Join(" ", new[] { c.canvasHUD, c.canvasGamepad, c.canvasPause, c.canvasLevelEnded }.Where(o => o.activeSelf).Select(o => o.name));
    }

    private static string Lit(Sprite starOn, params Image[] stars) {
        // One character per star, 1 when its sprite is the very starOn object; two lit of three
        // reads 110.
        return string.Concat(stars.Select(s => s.sprite == starOn ? "1" : "0"));
    }

    [Fact]
    public void RunPushesUpToMaxVelocityTurnsAndEasesToAStop() {
        Play();
        Rigidbody2D rb = Player.GetComponent<Rigidbody2D>();
        Animator anim = Player.GetComponent<Animator>();
        float maxVelocity = Player.GetComponent<CharacterMoveBehaviour>().maxVelocity, x = Player.position.x;
        Press("PressButtonRight");
        // Checked every frame of the first second: velocity must never overshoot maxVelocity nor
        // go negative while accelerating.
        for (int i = 0; i < 60; i++) {
            Engine.Frame();
            Assert.InRange(rb.velocity.x, 0, maxVelocity);
        }
        Assert.Equal(maxVelocity, anim.GetFloat("Speed_x"));
        Assert.True(Player.position.x > x + 150);
        Assert.Equal(1, Player.localScale.x);
        Press("NoPressButtonRight");
        Press("PressButtonLeft");
        // 0.2 seconds of Left flips the facing and reverses the velocity; one idle second then
        // brings Speed_x to within 0.01 of zero.
        Seconds(0.2f);
        Press("NoPressButtonLeft");
        Assert.Equal(-1, Player.localScale.x);
        Assert.True(rb.velocity.x < 0);
        Seconds(1);
        Assert.Equal(0, anim.GetFloat("Speed_x"), 0.01);
    }

    [Fact]
    public void JumpLiftsOnlyFromTheGroundAndLands() {
        Play();
        Rigidbody2D rb = Player.GetComponent<Rigidbody2D>();
        Animator anim = Player.GetComponent<Animator>();
        float ground = Player.position.y;
        Press("PressButtonJump");
        Seconds(0.2f);
        Assert.True(Player.position.y > ground + 30);
        Assert.True(anim.GetBool("Jumping"));
        Assert.False(anim.GetBool("Grounded"));
        float rising = rb.velocity.y;
        // A second press in the air must add no lift: three frames later the upward velocity is
        // lower than before.
        Press("PressButtonJump");
        Engine.Run(3);
        Assert.True(rb.velocity.y < rising);
        Seconds(1.5f);
        // Compared as floats with no tolerance, so landing must restore exactly the starting
        // height.
        Assert.Equal(ground, Player.position.y);
        Assert.True(anim.GetBool("Grounded"));
        Assert.False(anim.GetBool("Jumping"));
    }

    [Fact]
    public void NoMoveWhileTheCameraGlidesInPausedOrOnceEnded() {
        StartGame();
        PlayerInputController input = Player.GetComponent<PlayerInputController>();
        Vector3 start = Player.position;
        // Input goes straight to the component, bypassing Scenes.Press, while the level is still
        // Idle.
        input.PressButtonRight();
        input.PressButtonJump();
        Engine.Run(60);
        Assert.Equal(LevelStartedState.Idle, LevelManager.currentLevelStartedState);
        Assert.Equal(start, Player.position);
        Engine.Run(90);
        Pause();
        Assert.False(Scenes.Press("PressButtonRight"));
        Seconds(1);
        Press("PressButtonResume");
        Seconds(0.5f);
        End(true, 3);
        // Once ended, even direct input must leave the player where it started.
        input.PressButtonRight();
        Seconds(1);
        Assert.Equal(start, Player.position);
    }

    [Fact]
    public void CameraGlidesInThenFollowsWithTheLookAheadWithinItsLimits() {
        StartGame();
        Transform camera = Camera.main.transform;
        Engine.Run(60);
        Assert.Equal(LevelStartedState.Idle, LevelManager.currentLevelStartedState);
        Engine.Run(90);
        Assert.Equal(LevelStartedState.Gameplay, LevelManager.currentLevelStartedState);
        // At the start of play the camera sits 80 units ahead of a player facing right.
        Assert.Equal(Player.position.x + 80, camera.position.x);
        // Mira a la izquierda: la cámara cambia de lado después de timingChangeDirection pasos
        Press("PressButtonLeft");
        Engine.Run(2);
        Press("NoPressButtonLeft");
        // Eight frames after turning, the camera is still over 60 units to the right, and it
        // settles near -80 after 90 more.
        Engine.Run(6);
        Assert.True(camera.position.x - Player.position.x > 60);
        Engine.Run(90);
        Near(-80, camera.position.x - Player.position.x);
        // Al borde izquierdo del nivel
        Press("PressButtonLeft");
        Seconds(1.5f);
        Press("NoPressButtonLeft");
        Seconds(1);
        Assert.True(Player.position.x < -150);
        // The player is past -150, but the camera stops at -80.
        Near(-80, camera.position.x);
    }

    [Fact]
    public void LevelStartCreatesThePlayerSetsTheMusicFadesInAndShowsTheHudAtGameplay() {
        StartGame();
        // Muting survives the restart only through PlayerPrefs, which StartGame(false) keeps.
        MyGameManager.Instance.MuteMusic();
        StartGame(false);
        Assert.NotSame(MyGameManager.Instance.PlayerForGamePlay().transform, Player);
        Assert.NotNull(Player.GetComponent<CharacterMoveBehaviour>());
        Assert.Equal((Vector3)LevelManagerObject.GetComponent<LevelManager>().playerPosition, Player.position);
        Assert.True(Music.mute);
        Image fade = LevelManagerObject.GetComponent<FadeScreenEffectBehaviour>().fadeImage;
        // The fade image starts opaque and is fully clear after 60 frames, while no canvas shows
        // until play begins.
        Assert.Equal(1, fade.color.a);
        Engine.Run(60);
        Assert.Equal(0, fade.color.a);
        Assert.Equal("", Shown());
        Engine.Run(90);
        Assert.Equal("HUD Gamepad", Shown());
    }

    [Fact]
    public void HudShowsCoinsAndStarsAndPausesHalfASecondLater() {
        Play();
        HUDController hud = Canvases.canvasHUD.GetComponent<HUDController>();
        MyGameManager.Instance.BuyCoins(250);
        Engine.Frame();
        Assert.Equal("250", hud.numCoins.text);
        foreach (var stars in new[] { (0, "000"), (2, "110"), (3, "111") }) {
            LevelManager.numStars = stars.Item1;
            Engine.Frame();
            Assert.Equal(stars.Item2, Lit(hud.starOn, hud.imgStar1, hud.imgStar2, hud.imgStar3));
        }
        Press("PressButtonPause");
        // Not yet paused after 27 frames, paused after 33.
        Seconds(0.45f);
        Assert.Equal(LevelStartedState.Gameplay, LevelManager.currentLevelStartedState);
        Seconds(0.1f);
        Assert.Equal(LevelStartedState.Paused, LevelManager.currentLevelStartedState);
    }

    [Fact]
    public void PauseMenuShowsAloneResumesAndKeepsSoundAndMusic() {
        Play();
        Pause();
        Assert.Equal("Pause", Shown());
        float y = Block.position.y;
        Seconds(1);
        Assert.Equal(y, Block.position.y);
        PauseController pause = Canvases.canvasPause.GetComponent<PauseController>();
        Text sound = pause.soundButton.GetComponentInChildren<Text>(), music = pause.musicButton.GetComponentInChildren<Text>();
        Assert.Equal("Sound ON Music ON", sound.text + " " + music.text);
        Press("PressButtonSound");
        Press("PressButtonMusic");
        Engine.Frame();
        // Each toggle shows on the next frame: the labels read OFF, the sound label turns black
        // and both sources are muted.
        Assert.Equal("Sound OFF Music OFF", sound.text + " " + music.text);
        Assert.Equal(Color.black, sound.color);
        Assert.True(pause.soundButton.GetComponentInChildren<AudioSource>().mute);
        Assert.True(Music.mute);
        Press("PressButtonResume");
        // Resuming is delayed too: still Paused after 21 frames, back to HUD and Gamepad after 27.
        Seconds(0.35f);
        Assert.Equal(LevelStartedState.Paused, LevelManager.currentLevelStartedState);
        Seconds(0.1f);
        Assert.Equal("HUD Gamepad", Shown());
        // La siguiente vez que se juega
        Play(false);
        Pause();
        sound = Canvases.canvasPause.GetComponent<PauseController>().soundButton.GetComponentInChildren<Text>();
        // The sound setting outlived the restart, and pressing Music again unmutes the music.
        Assert.Equal("Sound OFF", sound.text);
        Press("PressButtonMusic");
        Engine.Frame();
        Assert.False(Music.mute);
    }

    [Fact]
    public void LevelEndedShowsTheResultStarsAndNext() {
        Play();
        End(true, 2);
        LevelEndedController ended = Canvases.canvasLevelEnded.GetComponent<LevelEndedController>();
        Assert.Equal("LevelEnded", Shown());
        Assert.False(Music.isPlaying);
        Assert.Equal("LEVEL\nCOMPLETED", ended.title.text);
        Assert.Equal("110", Lit(ended.starOn, ended.imgStar1, ended.imgStar2, ended.imgStar3));
        Assert.True(ended.btnNext.gameObject.activeSelf && ended.btnRetry.gameObject.activeSelf && ended.btnExit.gameObject.activeSelf);
        // Último nivel
        MyGameManager.Instance.LoadNextLevel();
        // The next level is the last one, so its ended screen hides Next even when completed.
        Engine.Run(150);
        End(true, 3);
        ended = Canvases.canvasLevelEnded.GetComponent<LevelEndedController>();
        Assert.False(ended.btnNext.gameObject.activeSelf);
        // Nivel perdido, en una escena con Next visible al inicio
        MyGameManager.Instance.ReloadCurrentScene();
        Engine.Run(150);
        ended = Canvases.canvasLevelEnded.GetComponent<LevelEndedController>();
        // Forced visible to check that a failed level hides Next and lights no stars, though two
        // were set.
        ended.btnNext.gameObject.SetActive(true);
        End(false, 2);
        Assert.Equal("LEVEL\nFAILED", ended.title.text);
        Assert.Equal("000", Lit(ended.starOn, ended.imgStar1, ended.imgStar2, ended.imgStar3));
        Assert.False(ended.btnNext.gameObject.activeSelf);
    }

    [Fact]
    public void RetryNextAndExitLoadTheirScenesAfterTheFade() {
        Play();
        Pause();
        GameObject level = LevelManagerObject;
        Press("PressButtonRetry");
        // Retry waits for the fade: at 42 frames the old level is still there, fully faded, and by
        // 48 frames a new one has replaced it.
        Seconds(0.7f);
        Assert.Same(level, LevelManagerObject);
        Assert.Equal(1, level.GetComponent<FadeScreenEffectBehaviour>().fadeImage.color.a);
        Seconds(0.1f);
        Assert.NotSame(level, LevelManagerObject);
        Engine.Run(150);
        End(true, 1);
        Press("PressButtonNext");
        // Next and Exit keep the same 42-to-48-frame timing.
        Seconds(0.7f);
        Assert.Equal(Scenes.Level1, SceneManager.GetActiveScene().name);
        Seconds(0.1f);
        Assert.Equal(Scenes.Level2, SceneManager.GetActiveScene().name);
        Engine.Run(150);
        End(false, 0);
        Press("PressButtonExit");
        Seconds(0.7f);
        Assert.Equal(Scenes.Level2, SceneManager.GetActiveScene().name);
        Seconds(0.1f);
        Assert.Equal(Scenes.SelectLevel, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CoinPacksAddCoinsOnlyOncePaid() {
        // The restore message is only seen on the console; the console is put back in finally so
        // later tests write to the real one.
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try {
            Play();
            Assert.NotNull(IAPManager.Instance.price_basicPackCoins);
            Assert.NotNull(IAPManager.Instance.price_proPackCoins);
            Press("BuyBasicPackCoins");
            Assert.Equal(0, MyGameManager.Instance.NumCoins());
            StandInStore.paying = true;
            Press("BuyBasicPackCoins");
            Assert.Equal(1500, MyGameManager.Instance.NumCoins());
            Press("BuyProPackCoins");
            // The pro pack adds 10000 on top of the basic pack's 1500.
            Assert.Equal(11500, MyGameManager.Instance.NumCoins());
            IAPManager.Instance.ProcessPurchase(new PurchaseEventArgs(new Product("unknown")));
            Assert.Equal(11500, MyGameManager.Instance.NumCoins());
            Press("RestorePurchases");
            Assert.Contains("Not supported on this platform", output.ToString());
            Play(false);
            Assert.Equal(11500, MyGameManager.Instance.NumCoins());
        } finally {
            Console.SetOut(console);
        }
    }

    [Fact]
    public void LevelEndedTitleBlinksEveryHalfSecondFromOneSecond() {
        Play();
        End(true, 1);
        Text title = Canvases.canvasLevelEnded.GetComponent<LevelEndedController>().title;
        // The title stays solid through 54 frames, is hidden at 66, then alternates every 30
        // frames.
        Seconds(0.9f);
        Assert.Equal(1, title.color.a);
        Seconds(0.2f);
        Assert.Equal(0, title.color.a);
        Seconds(0.5f);
        Assert.Equal(1, title.color.a);
        Seconds(0.5f);
        Assert.Equal(0, title.color.a);
    }

    [Fact]
    public void BlockFallsAtMostAtItsSpeedInPlayAndStopsBelowTheLimit() {
        StartGame();
        Rigidbody2D rb = Block.GetComponent<Rigidbody2D>();
        float speed = Block.GetComponent<MoveVerticalBehaviour>().speed, y = Block.position.y;
        Engine.Run(60);
        Assert.Equal(y, Block.position.y);
        Engine.Run(90);
        for (int i = 0; i < 90; i++) {
            Engine.Frame();
            // During play, the vertical velocity never exceeds the block's speed downward and
            // never turns upward.
            Assert.InRange(rb.velocity.y, -speed, 0);
        }
        Assert.True(Block.position.y < y - 100);
        // Con el tiempo corriendo fuera del juego: Retry desde la pausa
        Pause();
        y = Block.position.y;
        Press("PressButtonRetry");
        Seconds(0.5f);
        Assert.Equal(y, Block.position.y);
        // 160 frames for the new level's start plus three seconds of falling take the block below
        // -381, and it stays there a second later.
        Engine.Run(160);
        Seconds(3);
        y = Block.position.y;
        Assert.True(y < -381);
        Seconds(1);
        Assert.Equal(y, Block.position.y);
    }
}
