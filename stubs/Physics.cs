// Stand-in del motor Unity: no es Unity. Física 2D simple, sin solver general: gravedad,
// velocidad y aterrizaje sobre colliders estáticos (los que no tienen Rigidbody2D).
using System;
using System.Linq;

namespace UnityEngine {
    public enum ForceMode2D { Force, Impulse }

    public struct LayerMask {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float mass = 1, gravityScale = 1;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) {
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1);
        }
    }

    public class Collider2D : Component {
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);
    }

    public static class Physics2D {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        // Un collider de las capas de la máscara que toca el círculo, o null
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) {
            // Only BoxCollider2D shapes are tested, without scale or rotation, and the first hit
            // in creation order is returned; Unity tests every Collider2D shape using its
            // transform.
            foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)) {
                BoxCollider2D box = o.GetComponent<BoxCollider2D>();
                if (box == null) {
                    continue;
                }
                Vector3 center = o.transform.position;
                float dx = Math.Max(Math.Abs(point.x - center.x) - box.size.x / 2, 0);
                float dy = Math.Max(Math.Abs(point.y - center.y) - box.size.y / 2, 0);
                if (dx * dx + dy * dy <= radius * radius) {
                    return box;
                }
            }
            return null;
        }

        // Un paso de física: gravedad, movimiento y aterrizaje
        internal static void Step() {
            float dt = Time.fixedDeltaTime;
            var grounds = Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<Rigidbody2D>() == null)
                .Select(o => o.GetComponent<BoxCollider2D>()).Where(b => b != null).ToList();
            foreach (GameObject body in Engine.objects.Where(o => o.activeInHierarchy).ToList()) {
                Rigidbody2D rb = body.GetComponent<Rigidbody2D>();
                if (rb == null) {
                    continue;
                }
                rb.velocity += gravity * rb.gravityScale * dt;
                Vector3 from = body.transform.position;
                Vector3 to = from + (Vector3)(rb.velocity * dt);
                BoxCollider2D box = body.GetComponent<BoxCollider2D>();
                if (box != null && rb.velocity.y <= 0) {
                    foreach (BoxCollider2D ground in grounds) {
                        Vector3 center = ground.transform.position;
                        float top = center.y + ground.size.y / 2, half = box.size.y / 2;
                        if (Math.Abs(to.x - center.x) < (box.size.x + ground.size.x) / 2 && from.y - half >= top - 0.01f && to.y - half < top) {
                            to.y = top + half;
                            rb.velocity = new Vector2(rb.velocity.x, 0);
                        }
                    }
                }
                body.transform.position = to;
            }
        }
    }
}
