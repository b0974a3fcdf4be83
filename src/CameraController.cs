using UnityEngine;

/// <summary>
/// Follows the object tagged Player, keeps it offset ahead in the direction it faces, and keeps the
/// view inside the four limit objects.
/// </summary>
public class CameraController : MonoBehaviour {
    private GameObject target;              // Objeto del Jugador
    public float horizontalOffset;
    public float verticalOffset;
    public GameObject limitBottom;
    public GameObject limitLeft;
    public GameObject limitTop;
    public GameObject limitRight;
    public float smoothTime;
    public int timingChangeDirection;

    private Vector3 targetPosition;
    private bool isLookingRight;
    private int currentTiming;
    private float camWidth, camHeight;

    private void Awake() {
    }

    private void Start() {
        // These are the world x and y of the screen's right and top edges, read once. The clamps
        // below use them as half extents, which holds only if the camera is centred on the origin
        // at Start.
        camWidth = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x;
        camHeight = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y;
    }

    private void Update() {
        // Si el objeto de Unity a seguir con la cámara no fue asignado al inicio ...
        if (target == null) {
            // ... busca el objeto con el tag Player y le asigna su posición.
            target = GameObject.FindWithTag("Player");

            // Facing comes from the sign of the scale, which CharacterMoveBehaviour sets to 1 or
            // -1. A zero scale counts as facing right here.
            if (target.transform.localScale.x >= 0) {
                isLookingRight = true;
            } else {
                isLookingRight = false;
            }
        }
    }

    /// <summary>
    /// The camera moves only while the level is Started. During Gameplay it eases by Lerp, with
    /// smoothTime as the fraction of the remaining gap per step: 0.1 closes 10%, and 1 snaps.
    /// </summary>
    private void FixedUpdate() {
        // Si el objeto de Unity a seguir con la cámara ya habia sido asignado al inicio ...
        if (target != null) {
            // ... obtiene la posición del objeto a seguir y asigna la posición eje x e y, manteniendo la posición en eje z
            targetPosition = new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z);

            // Si el juego se ha iniciado
            if (LevelManager.currentLevelState == LevelState.Started) {
                // Evalua la posición del objeto con las opciones de la dirección que mira el personaje y si recientemente cambio de dirección
                // para no calcular el cambio lento de la posición caso la dirección del personaje cambia rapidamente.
                // Lego, lo adecua a los limites derecho, izquierdo y superior.
                float clampPositionX;
                // Hysteresis: after the sprite flips, the offset stays on the old side until the
                // flip has lasted beyond timingChangeDirection fixed steps. With 10, the switch
                // happens on the 11th step, and flipping back resets the count.
                if (isLookingRight) {
                    if (target.transform.localScale.x > 0) {
                        clampPositionX = Mathf.Clamp(targetPosition.x + horizontalOffset,
                            limitLeft.transform.position.x + camWidth, limitRight.transform.position.x - camWidth);

                        // Facing matches the remembered side, so any pending switch count is
                        // discarded.
                        currentTiming = 0;
                    } else {
                        if (timingChangeDirection <= currentTiming) {
                            clampPositionX = Mathf.Clamp(targetPosition.x - horizontalOffset,
                                limitLeft.transform.position.x + camWidth, limitRight.transform.position.x - camWidth);

                            isLookingRight = false;
                            currentTiming = 0;
                        } else {
                            clampPositionX = Mathf.Clamp(targetPosition.x + horizontalOffset,
                                limitLeft.transform.position.x + camWidth, limitRight.transform.position.x - camWidth);

                            currentTiming += 1;
                        }
                    }
                } else {
                    // Here a scale of exactly zero counts as facing left, unlike the check in
                    // Update.
                    if (target.transform.localScale.x > 0) {
                        if (timingChangeDirection <= currentTiming) {
                            clampPositionX = Mathf.Clamp(targetPosition.x + horizontalOffset,
                                limitLeft.transform.position.x + camWidth, limitRight.transform.position.x - camWidth);

                            currentTiming = 0;
                            isLookingRight = true;
                        } else {
                            clampPositionX = Mathf.Clamp(targetPosition.x - horizontalOffset,
                                limitLeft.transform.position.x + camWidth, limitRight.transform.position.x - camWidth);

                            currentTiming += 1;
                        }
                    } else {
                        clampPositionX = Mathf.Clamp(targetPosition.x - horizontalOffset,
                            limitLeft.transform.position.x + camWidth, limitRight.transform.position.x - camWidth);

                        currentTiming = 0;
                    }
                }

                // Adecua los limites superiores e inferiores
                float clampPositionY = Mathf.Clamp(targetPosition.y + verticalOffset,
                    limitBottom.transform.position.y + camHeight, limitTop.transform.position.y - camHeight);

                // Asigna la nueva posición de la cámara
                targetPosition = new Vector3(clampPositionX, clampPositionY, targetPosition.z);

                // Si el jugador esta en juego ...
                if (LevelManager.currentLevelStartedState == LevelStartedState.Gameplay) {
                    // ... cambia la posición de la cámara en base al objeto, esto realiza lo que se conoce como desplazamiento.
                    // Caso contrario el personaje se queda en el centro de la cámara.
                    transform.position = Vector3.Lerp(transform.position, targetPosition, smoothTime);
                } else if (LevelManager.currentLevelStartedState == LevelStartedState.Idle) {
                    // In the Idle intro the camera moves at a fixed 100 world units per second,
                    // ignoring smoothTime.
                    float speed = 100 * Time.deltaTime;
                    transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed);

                    // MoveTowards lands exactly on the target, so this equality does end the intro
                    // and hands control to Gameplay.
                    if (transform.position == targetPosition) {
                        LevelManager.currentLevelStartedState = LevelStartedState.Gameplay;
                    }
                }
            }
        }
    }
}
