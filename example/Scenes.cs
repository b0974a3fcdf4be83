// Arma el juego como lo harían las escenas y los prefabs de Unity: aquí el anfitrión los crea en código.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes {
    public const string Level1 = "Level1", Level2 = "Level2", SelectLevel = "SelectLevel";
    /// <summary>
    /// Layer 8 links the ground and the player. The ground gets layer 8 and the player's mask is 1
    /// &lt;&lt; 8 = 256, so changing only one of them stops OverlapCircle from finding the ground.
    /// </summary>
    private const int GROUND_LAYER = 8;

    // Crea los objetos que se mantienen entre escenas y pide el primer nivel
    public static void StartGame() {
        // Engine.Load looks a scene up by name, so every name must be registered before any load
        // asks for it.
        Engine.AddScene(Level1, BuildLevel);
        Engine.AddScene(Level2, BuildLevel);
        Engine.AddScene(SelectLevel, () => { });        // Su pantalla no es parte de este código
        // Awake runs only after the whole block has finished, so the manager's fields are already
        // set when its Awake marks it DontDestroyOnLoad. That keeps the manager and its IAPManager
        // child across scene loads.
        Engine.Build(() => {
            GameObject manager = new GameObject("MyGameManager");
            MyGameManager myGameManager = manager.AddComponent<MyGameManager>();
            // BuildPlayer turns the player into a prefab, which keeps it out of the object list:
            // it gets no Awake, no updates and no physics, and FindWithTag never returns it.
            myGameManager.playerForGamePlay = BuildPlayer();
            myGameManager.levels = new[] { Level1, Level2 };
            myGameManager.sceneSelectLevel = SelectLevel;
            Child(manager, "IAPManager").AddComponent<IAPManager>();
        });
        SceneManager.LoadScene(Level1);
    }

    // Llama al manejador en cada componente activo que lo tiene, como el OnClick de un botón;
    // el personaje recibe sus botones a través del gamepad
    public static bool Press(string handler) {
        bool answered = false;
        // ActiveBehaviours returns a snapshot, so a handler that activates a canvas does not
        // change which components this press reaches.
        foreach (MonoBehaviour behaviour in Engine.ActiveBehaviours().Where(b => b.gameObject.tag != "Player")) {
            // DeclaredOnly stops inherited members such as GetType or ToString from answering.
            // Only a public method with no parameters, declared on the component's own class and
            // matching the name's case exactly, is called.
            MethodInfo method = behaviour.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes);
            method?.Invoke(behaviour, null);
            // Every matching component is called, not just the first. The result is true if at
            // least one of them had the method.
            answered |= method != null;
        }
        return answered;
    }

    // Prefab del personaje
    private static GameObject BuildPlayer() {
        GameObject player = new GameObject("Player") { tag = "Player" };
        // With Physics2D.gravity at -9.81, a scale of 100 pulls the player down at 981 units per
        // second squared.
        player.AddComponent<Rigidbody2D>().gravityScale = 100;
        player.AddComponent<BoxCollider2D>().size = new Vector2(32, 32);
        player.AddComponent<Animator>();
        CharacterMoveBehaviour move = player.AddComponent<CharacterMoveBehaviour>();
        move.runForce = 5000;
        move.maxVelocity = 200;
        move.jumpForce = 400;
        // GroundCheck sits 16 below the centre, on the bottom edge of the 32-high box, so with
        // radius 2 the ground is found when the feet are within 2 units of it.
        move.groundCheck = Child(player, "GroundCheck", new Vector2(0, -16)).transform;
        move.groundCheckRadius = 2;
        move.groundLayer = 1 << GROUND_LAYER;
        player.AddComponent<PlayerInputController>();
        Engine.MakePrefab(player);
        return player;
    }

    // Escena de un nivel
    private static void BuildLevel() {
        // Both controllers get these same two sprites, so Lit can count the stars on either canvas
        // by comparing them with starOn.
        Sprite starOff = new Sprite { name = "StarOff" }, starOn = new Sprite { name = "StarOn" };

        GameObject hud = Canvas("HUD");
        HUDController hudController = hud.AddComponent<HUDController>();
        hudController.numCoins = Child(hud, "Coins").AddComponent<Text>();
        hudController.starOff = starOff;
        hudController.starOn = starOn;
        hudController.imgStar1 = Child(hud, "Star1").AddComponent<Image>();
        hudController.imgStar2 = Child(hud, "Star2").AddComponent<Image>();
        hudController.imgStar3 = Child(hud, "Star3").AddComponent<Image>();

        GameObject gamepad = Canvas("Gamepad");
        gamepad.AddComponent<GamepadController>();

        GameObject pause = Canvas("Pause");
        PauseController pauseController = pause.AddComponent<PauseController>();
        pauseController.soundButton = SwitchButton(pause, "Sound");
        pauseController.musicButton = SwitchButton(pause, "Music");

        GameObject levelEnded = Canvas("LevelEnded");
        LevelEndedController levelEndedController = levelEnded.AddComponent<LevelEndedController>();
        levelEndedController.title = Child(levelEnded, "Title").AddComponent<Text>();
        levelEndedController.title.gameObject.AddComponent<BlinkBehaviour>();
        levelEndedController.starOff = starOff;
        levelEndedController.starOn = starOn;
        levelEndedController.imgStar1 = Child(levelEnded, "Star1").AddComponent<Image>();
        levelEndedController.imgStar2 = Child(levelEnded, "Star2").AddComponent<Image>();
        levelEndedController.imgStar3 = Child(levelEnded, "Star3").AddComponent<Image>();
        levelEndedController.btnNext = HiddenButton(levelEnded, "Next");
        levelEndedController.btnRetry = HiddenButton(levelEnded, "Retry");
        levelEndedController.btnExit = HiddenButton(levelEnded, "Exit");

        GameObject levelManagerObject = new GameObject("LevelManager") { tag = "LevelManager" };
        LevelManager levelManager = levelManagerObject.AddComponent<LevelManager>();
        // Tracing the spawn point: the ground's top is at 0 (centre -20, height 40) and the
        // player's half height is 16, so a centre at y 16 stands exactly on the ground.
        levelManager.playerPosition = new Vector2(100, 16);
        levelManager.musicBackground = Child(levelManagerObject, "Music");
        levelManager.musicBackground.AddComponent<AudioSource>();
        LevelCanvasController canvases = levelManagerObject.AddComponent<LevelCanvasController>();
        canvases.canvasHUD = hud;
        canvases.canvasGamepad = gamepad;
        canvases.canvasPause = pause;
        canvases.canvasLevelEnded = levelEnded;
        FadeScreenEffectBehaviour fade = levelManagerObject.AddComponent<FadeScreenEffectBehaviour>();
        fade.fadeImage = Child(levelManagerObject, "Fade").AddComponent<Image>();
        // Black has alpha 1, so each level starts fully dark. Once FadeOut is called, alpha falls
        // by (1/60)/0.5 = 1/30 per frame and clears in 30 frames at a time scale of 1.
        fade.fadeImage.color = Color.black;

        GameObject camera = Marker("Main Camera", new Vector3(0, 0, -10));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 180;
        CameraController cameraController = camera.AddComponent<CameraController>();
        cameraController.horizontalOffset = 80;
        cameraController.verticalOffset = 60;
        cameraController.smoothTime = 0.1f;
        cameraController.timingChangeDirection = 10;
        cameraController.limitLeft = Marker("LimitLeft", new Vector2(-400, 0));
        cameraController.limitRight = Marker("LimitRight", new Vector2(1000, 0));
        cameraController.limitBottom = Marker("LimitBottom", new Vector2(0, -200));
        cameraController.limitTop = Marker("LimitTop", new Vector2(0, 400));

        // With no Rigidbody2D, the ground is a static surface for Physics2D.Step. Its 1200 by 40
        // box centred at (0, -20) covers x from -600 to 600.
        GameObject ground = Marker("Ground", new Vector2(0, -20));
        ground.layer = GROUND_LAYER;
        ground.AddComponent<BoxCollider2D>().size = new Vector2(1200, 40);

        // Bloque que cae, fuera del suelo
        GameObject block = Marker("Block", new Vector2(800, 100));
        // A gravity scale of 0 adds no gravity, so any vertical motion comes from its own
        // behaviour. At x 800 it lies 800 from the ground's centre, which is more than (32 + 1200)
        // / 2 = 616, so Step never lands it on the ground.
        block.AddComponent<Rigidbody2D>().gravityScale = 0;
        block.AddComponent<BoxCollider2D>().size = new Vector2(32, 32);
        block.AddComponent<MoveVerticalBehaviour>().speed = 200;
    }

    private static GameObject Marker(string name, Vector3 position) {
        GameObject marker = new GameObject(name);
        marker.transform.position = position;
        return marker;
    }

    private static GameObject Child(GameObject parent, string name, Vector2 position = default(Vector2)) {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        // The parent is set first, so the world position parent + offset leaves localPosition
        // equal to the offset. The default offset places the child exactly on its parent.
        child.transform.position = parent.transform.position + (Vector3)position;
        return child;
    }

    // Los canvas están inactivos al inicio, como en la escena
    private static GameObject Canvas(string name) {
        GameObject canvas = new GameObject(name);
        // Inactive canvases get no Awake, Start or Update until they are activated.
        canvas.SetActive(false);
        return canvas;
    }

    private static Button HiddenButton(GameObject canvas, string name) {
        GameObject button = Child(canvas, name);
        // The button object is hidden before its Button is added. Show reports the Next button as
        // shown or hidden from this flag.
        button.SetActive(false);
        return button.AddComponent<Button>();
    }

    // Botón con su texto y su sonido
    private static Button SwitchButton(GameObject canvas, string name) {
        GameObject button = Child(canvas, name);
        button.AddComponent<AudioSource>();
        // Show finds this Text through GetComponentInChildren, which in this engine finds nothing
        // while the canvas is inactive.
        Child(button, "Label").AddComponent<Text>();
        return button.AddComponent<Button>();
    }
}
