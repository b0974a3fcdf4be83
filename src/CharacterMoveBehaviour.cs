using UnityEngine;

/// <summary>
/// Moves the player through Rigidbody2D forces, using static input flags that are set from outside
/// this class.
/// </summary>
public class CharacterMoveBehaviour : MonoBehaviour {
    // Componentes
    private Rigidbody2D rb2d;
    private Animator anim;

    // Nombre de los parametros animados.
    private const string ANIM_PARAM_NAME_GROUNDED = "Grounded";
    /// <summary>
    /// These strings must match the parameter names in the Animator controller, or the Set calls do
    /// nothing.
    /// </summary>
    private const string ANIM_PARAM_NAME_JUMPING = "Jumping";
    private const string ANIM_PARAM_NAME_SPEED_X = "Speed_x";
    private const string ANIM_PARAM_NAME_SPEED_Y = "Speed_y";

    // Parametros de movimiento
    // Fuerza en movimiento de correr
    public float runForce;
    // Velocidad Máxima
    public float maxVelocity;
    // Fuerza Salto de Correr
    public float jumpForce;
    // Boolean permitir o no los movimientos
    public static bool isMoveAvailable;

    // Parametros de movimiento desde los botones de juego
    public static bool moveToRight, moveToLeft, jump;

    // Colissión con el Ground
    public Transform groundCheck;
    public float groundCheckRadius;
    public LayerMask groundLayer;
    /// <summary>
    /// isJumping only drives the animator; the jump itself depends on isGrounded.
    /// </summary>
    private bool isGrounded, isJumping;

    // Use this for initialization
    void Start () {
        rb2d = GetComponent<Rigidbody2D> ();
        anim = GetComponent<Animator> ();
    }

    // Update is called once per frame
    void Update() {
        // Animaciones
        // Velocidad de Carrera
        anim.SetFloat(ANIM_PARAM_NAME_SPEED_X, Mathf.Abs(rb2d.velocity.x));
        // Colision con el piso
        anim.SetBool(ANIM_PARAM_NAME_GROUNDED, isGrounded);
        // Velocidad de Caida
        anim.SetFloat(ANIM_PARAM_NAME_SPEED_Y, rb2d.velocity.y);
        // Esta Saltando
        anim.SetBool(ANIM_PARAM_NAME_JUMPING, isJumping);

    }

    /// <summary>
    /// The order each step is: ground check, horizontal damping, input forces, then the clamp to
    /// maxVelocity. The clamp runs only while movement is available.
    /// </summary>
    void FixedUpdate () {
        // Primero, verifica si la personaje toca la concdición del objeto ground
        isGrounded = (Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, groundLayer) != null);

        // Verifica si el personaje toco el suelo
        if (isGrounded) {
            // Reduccion de velocidad al correr
            Vector3 easeVelocity = rb2d.velocity;
            // This is horizontal damping per fixed step, stronger on the ground than in the air.
            // For example, 4 units/s with no input becomes 3 on the ground and 3.2 in the air.
            easeVelocity.x *= 0.75f;
            // Velocidad de rb
            rb2d.velocity = easeVelocity;

            // Si toca el piso, no saltando
            if (isJumping) {
                isJumping = false;
            }
        }
        // En caso no esta tocado el suelo ...
        else {
            // Reduccion de velocidad al correr
            Vector3 easeVelocity = rb2d.velocity;
            easeVelocity.x *= 0.8f;
            // Velocidad de rb
            rb2d.velocity = easeVelocity;
        }

        // Solo hay movimientos mientras el nivel está iniciado y en juego
        isMoveAvailable = LevelManager.currentLevelState == LevelState.Started && LevelManager.currentLevelStartedState == LevelStartedState.Gameplay;

        // Verifica si el jugador va moverse
        if (isMoveAvailable) {
            // Salto
            if (jump) {
                Jump();
                // A press is consumed even when the player is not grounded, so a jump pressed in
                // the air is dropped, not buffered.
                jump = false;
            }

            // Caminar sobre el nivel
            // Derecha
            if (moveToRight) {
                // Right wins when both directions are held. The ±1 scale set in the move methods
                // is the facing that CameraController reads.
                MovePlayerRight ();
            } else if (moveToLeft) {
                // Izquierda
                MovePlayerLeft ();
            }

            // Adecua la velocidad del personaje a la velocidad máxima establecida
            float clampVelocityX = Mathf.Clamp(rb2d.velocity.x, -maxVelocity, maxVelocity);
            // Establece la nueva velocidad en el eje X y mantiene la velocidad en el eje Y
            rb2d.velocity = new Vector2(clampVelocityX, rb2d.velocity.y);
        } else {
            // Caso contrario, no movimiento para el jugador
            jump = false;
            // Input that arrives outside Gameplay is discarded rather than replayed later.
            moveToRight = false;
            moveToLeft = false;
        }
    }

    // Movimiento Derecha
    private void MovePlayerRight() {
        // Desplazamiento del personaje por fuerzas del rb2d en la derecha del vector x
        rb2d.AddForce(Vector2.right * runForce);

        // Nueva escala del jugador
        transform.localScale = new Vector3(1f, 1f, 1f);
    }

    // Movimiento Izquierda
    private void MovePlayerLeft() {
        // Desplazamiento del personaje por fuerzas del rb2d en la izquierda del vector x
        rb2d.AddForce(Vector2.left * runForce);

        // Nueva escala del jugador
        transform.localScale = new Vector3(-1f, 1f, 1f);
    }
    
    // Salto
    private void Jump() {
        // Si la resuelta de colisión del rb2d en el objeto ground
        if (isGrounded) {
            // Animación del jugador, esta saltando
            isJumping = true;
            // Desplazamiento en vertical
            rb2d.velocity = new Vector2(rb2d.velocity.x, 0);
            // Agregar fuerza para que salte
            rb2d.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
        }
    }

    public void StopMovePlayer() {
        // Clears both axes, including any fall or jump speed.
        rb2d.velocity = Vector2.zero;
    }
}
