/*
 * Starts a fresh game from the menu: hides the menu and game-over screens, activates the player,
 * guide and particle objects, plays the guide, and resets drunkenness, the timer and the points.
 */
using UnityEngine;

public class StartGame : MonoBehaviour {
    public GameObject player;
    public GameObject showPath;
    public GameObject UI;
    public GameObject particleSystem;
    public GameObject GameOverUI;
    public GameObject scoreCounter;

	
    public void StartNewGame () {

        UI.SetActive(false);
        GameOverUI.SetActive(false);
        player.SetActive(true);
        showPath.SetActive(true);
        particleSystem.SetActive(true);

        showPath.GetComponent<ShowPath>().StartPath(false);
        // ShowPath disables the player again every frame until the guide finishes.
        player.GetComponent<PlayerControl>().EnablePlayer(true);
        player.GetComponent<PlayerControl>().factor = 1;
        scoreCounter.GetComponent<ScoreCounter>().StartTimer();
        GameObject.Find("Scores").GetComponent<ScoreCounter>().points = 0;
    }


    public void Test() {
        Debug.Log("TESTT");
    }
}
