using UnityEngine;

/// <summary>
/// Pushes this block down while the level is in Gameplay and holds it still at all other times.
/// </summary>
public class MoveVerticalBehaviour : MonoBehaviour {
	// Rigidbody
	private Rigidbody2D rb2d;
	private BoxCollider2D stopCeil;

	// Componente de colisión del Bloque a mover
	private const string COLLISION_STOP = "Stop";

	// Fuerza de salto al detectar una colisión
	public float bounceKnockBackForce;
	// Velocidad del bloque
	public float speed;
	private float fixedSpeed;

	// Use this for initialization
	void Start () {
		rb2d = GetComponent<Rigidbody2D> ();
		stopCeil = GetComponent<BoxCollider2D> ();
	}

	// Se ejecuta continuamente una cantidad de tiempo determinado
	void FixedUpdate () {
        // Verifica que el juego esta iniciado
        if(LevelManager.currentLevelStartedState == LevelStartedState.Gameplay) {
            // El bloque baja en caida libre hasta el final de la altura solicitada
            if (rb2d.transform.position.y >= -381)
            {
                // El bloque Baja
                rb2d.AddForce (Vector2.down * speed);
                // Caps the fall at speed units per second. The same value also sets the push: with
                // speed 5, a force of 5 is added each step, and the fall never passes 5 units/s.
                if (rb2d.velocity.y < -speed)
                    rb2d.velocity = new Vector2 (rb2d.velocity.x, -speed);
            } 
            else 
            {
                // Below y = -381 the block is stopped on every step.
                rb2d.velocity = Vector2.zero;
            }
        } else {
            // During the intro, pauses and cut scenes the block is held in place.
            rb2d.velocity = Vector2.zero;
        }
	}
}
