/*
 * Drives the end-of-level panel. On Start it finds the LevelManager by tag, has it finish the
 * level, then shows one of two views: the completed view with the earned stars and a Next button
 * only when another level exists, or the failed view with all stars off. Its three buttons forward
 * to LevelManager's next, retry and exit transitions.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEndedController : MonoBehaviour {
    private LevelManager levelManager;

    // Imagenes
    public Sprite starOff;
    public Sprite starOn;
    public Image imgStar1;
    public Image imgStar2;
    public Image imgStar3;
    // Botones
    public Button btnNext;
    public Button btnRetry;
    public Button btnExit;
    // Titulo del panel
    public Text title;
    /// <summary>
    /// The newline char is concatenated into the string, so the title shows on two lines.
    /// </summary>
    private string levelCompleted = "LEVEL" + '\n' + "COMPLETED";
    private string levelFailed = "LEVEL" + '\n' + "FAILED";

    // Use this for initialization
    void Start () {
        this.levelManager = GameObject.FindWithTag ("LevelManager").GetComponent<LevelManager> ();

        // This must run before the branch below, because it saves the completion progress only
        // while isLevelCompleted is set, and it stops the background music.
        this.levelManager.FinishLevel ();

        if (LevelManager.isLevelCompleted) {
            ShowLevelCompleted();
        } else {
            ShowLevelFailed();
        }

        // Habilita los botones
        this.btnExit.gameObject.SetActive(true);
        this.btnRetry.gameObject.SetActive(true);
    }

    public void ShowLevelCompleted() {
        title.text = levelCompleted;
        UpdateStars ();

        // Si existe otro nivel que jugar ...
        if(MyGameManager.Instance.NextLevelAvailable()) {
            // ... habilita el boton de siguiente nivel
            this.btnNext.gameObject.SetActive(true);
        } else {
            // Caso contrario, deshabilita el boton de siguiente nivel
            this.btnNext.gameObject.SetActive(false);
        }
    }

    public void ShowLevelFailed() {
        // Deshabilita el boton de siguiente nivel
        this.btnNext.gameObject.SetActive(false);

        title.text = levelFailed;
        this.imgStar1.sprite = starOff;
        this.imgStar2.sprite = starOff;
        this.imgStar3.sprite = starOff;
    }

    private void UpdateStars() {
        // Uses the same mapping as the HUD: a count of 1 to 3 lights that many images, and
        // anything else, such as 0, leaves all three off.
        switch (LevelManager.numStars) {
        case 1:
            this.imgStar1.sprite = starOn;
            this.imgStar2.sprite = starOff;
            this.imgStar3.sprite = starOff;
            break;
        case 2:
            this.imgStar1.sprite = starOn;
            this.imgStar2.sprite = starOn;
            this.imgStar3.sprite = starOff;
            break;
        case 3:
            this.imgStar1.sprite = starOn;
            this.imgStar2.sprite = starOn;
            this.imgStar3.sprite = starOn;
            break;
        default:
            this.imgStar1.sprite = starOff;
            this.imgStar2.sprite = starOff;
            this.imgStar3.sprite = starOff;
            break;
        }
    }

    /// <summary>
    /// This is reachable only if ShowLevelCompleted enabled the button after NextLevelAvailable
    /// returned true.
    /// </summary>
    public void PressButtonNext() {
        this.levelManager.NextLevel ();
    }

    public void PressButtonRetry() {
        this.levelManager.RetryLevel();
    }

    public void PressButtonExit() {
        this.levelManager.ExitLevel();
    }
}
