// Stand-in de Unity UI y de la carga de escenas de Unity: no es Unity.
namespace UnityEngine.UI {
    public class Graphic : MonoBehaviour {
        public Color color = Color.white;
    }

    public class Text : Graphic {
        public string text;
    }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour {
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name;
    }

    // La escena pedida se carga al inicio del siguiente cuadro
    public static class SceneManager {
        public static void LoadScene(string sceneName) {
            Engine.nextScene = sceneName;
        }

        public static Scene GetActiveScene() {
            return new Scene { name = Engine.activeScene };
        }
    }
}
