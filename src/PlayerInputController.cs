using UnityEngine;

public class PlayerInputController : MonoBehaviour {
    // Presionar el boton derecha
    public void PressButtonRight() {
        CharacterMoveBehaviour.moveToRight = true;
    }

    // Presionar el boton izquierda
    public void PressButtonLeft() {
        CharacterMoveBehaviour.moveToLeft = true;
    }

    // Presionar el boton saltar
    public void PressButtonJump() {
        CharacterMoveBehaviour.jump = true;
    }

    // Dejar de Presionar el boton derecha
    public void NoPressButtonRight() {
        CharacterMoveBehaviour.moveToRight = false;
    }

    // Dejar de Presionar el boton izquierda
    public void NoPressButtonLeft() {
        CharacterMoveBehaviour.moveToLeft = false;
    }
}
