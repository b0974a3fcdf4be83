/*
 * Blinks the Text on this object by flipping its alpha between 0 and 1 every half second, starting
 * one second after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkBehaviour : MonoBehaviour {
    private Text text;
    private Color textColor;
    // Use this for initialization
    void Start () {
        text = GetComponent<Text> ();
        textColor = text.color;

        // Alterna la visibilidad del texto cada 0.5 segundos
        InvokeRepeating("BlinkEffect", 1, 0.5f);
    }

    void BlinkEffect() {
        // Any alpha up to 0.5, such as an initial 0.3, switches to opaque first.
        if (text.color.a <= 0.5f) {
            text.color = new Color(textColor.r, textColor.g, textColor.b, 1f);
        } else {
            text.color = new Color(textColor.r, textColor.g, textColor.b, 0f);
        }
    }
}
