using UnityEngine;
using UnityEngine.UI;

public class FadeScreenEffectBehaviour : MonoBehaviour {
    public Image fadeImage;                 // Imagen que cubre toda la pantalla
    public float fadeTime = 0.5f;           // Duración del fade, menor a la espera antes de cambiar de escena
    private float fadeDirection = 1f;       // 1 oscurece, -1 aclara

    // Aclara la pantalla
    public void FadeOut() {
        fadeDirection = -1f;
    }

    // Oscurece la pantalla
    public void FadeIn() {
        fadeDirection = 1f;
    }

    void Update() {
        Color color = fadeImage.color;
        color.a = Mathf.Clamp(color.a + fadeDirection * Time.deltaTime / fadeTime, 0f, 1f);
        fadeImage.color = color;
    }
}
