/*
 * Keeps the level HUD in step with the static level state. Every frame it lights up to three star
 * images from LevelManager.numStars and refreshes the coin count from MyGameManager. Its pause
 * button defers to the LevelManager found by tag.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDController : MonoBehaviour {
    // Estrellas
    public Text numCoins;
    public Image imgStar1;
    public Image imgStar2;
    public Image imgStar3;
    public Sprite starOff;
    public Sprite starOn;
    private LevelManager levelManager;

    // Use this for initialization
    void Start () {
        imgStar1.sprite = starOff;
        imgStar2.sprite = starOff;
        imgStar3.sprite = starOff;
        numCoins.text = MyGameManager.Instance.NumCoins().ToString();
        levelManager = GameObject.FindWithTag ("LevelManager").GetComponent<LevelManager> ();
    }
	
	// Update is called once per frame
	void Update () {
		// Any value outside 1 to 3, including the 0 set at level start, turns every star off.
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
		numCoins.text = MyGameManager.Instance.NumCoins().ToString ();
	}

    // Pausa el juego
    public void PressButtonPause() {
        // Espera 0.5 sec
        this.Invoke("PauseLevel", 0.5f);
    }

    // Pausa el juego
    void PauseLevel() {
        // Runs half a second after the pause button is pressed, and LevelManager then sets
        // timeScale to 0 and the Paused state.
        this.levelManager.PauseLevel();
    }
}
