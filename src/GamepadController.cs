using UnityEngine;

/// <summary>
/// Forwards UI button events to the player's PlayerInputController.
/// </summary>
public class GamepadController : MonoBehaviour {
    private GameObject player;
    private PlayerInputController playerInputController;

    // Use this for initialization
    void Start () {
        FindPlayer ();
    }
	
	// Update is called once per frame
	void Update () {
    }

    // Encontrar al jugador
    void FindPlayer() {
        // LevelManager creates the player in Awake, and every Awake in the scene runs before any
        // Start. That is why this tag lookup in Start can find it.
        if (player == null) {
            player = GameObject.FindWithTag ("Player");
            playerInputController = player.GetComponent<PlayerInputController> ();
        }
    }

    // Presionar el boton saltar
    public void PressButtonJump() {
        playerInputController.PressButtonJump ();
    }

    // Presionar el boton derecha
    public void PressButtonRight() {
        playerInputController.PressButtonRight ();
    }

    // Presionar el boton izquierda
    public void PressButtonLeft() {
        playerInputController.PressButtonLeft ();
    }

    // Dejar de Presionar el boton derecha
    public void NoPressButtonRight() {
        playerInputController.NoPressButtonRight ();
    }

    // Dejar de Presionar el boton izquierda
    public void NoPressButtonLeft() {
        playerInputController.NoPressButtonLeft ();
    }
}
