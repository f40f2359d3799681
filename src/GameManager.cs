/*
 * Runs the match through static flags that other scripts read. StartGame begins play, and Update
 * then mirrors isPaused onto the pause menu and ends the game on player death or once Time.time
 * passes EndStamp. After that, Update shows the end UI, turns the camera toward endCam and prints
 * the points. Restart clears the statics and reloads scene 0; static fields keep their values
 * across a scene load, so they must be reset by hand.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static bool isPaused;
    public static bool isStarted;
    public static bool gameOver;

    public static int points;

    public GameObject pauseMenu;

    public CameraFollow cam;
    public PlayerMovement player;

    public Health playerHp;

    public Text timerText;

    public float EndStamp;

    public Transform endCam;
    public Transform endUI;

    public Text pointText;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (isStarted && !gameOver)
        {
            if (!gameOver)
                pauseMenu.SetActive(isPaused);

            if(playerHp.isDead || Time.time > EndStamp)
            {
                EndGame();
            }
        }
        else if(gameOver)
        {
            pauseMenu.SetActive(false);
            endUI.gameObject.SetActive(true);
            cam.target = endCam;
            pointText.text = "Total points: " + points;
        }
    }

    public void UnPause()
    {
        isPaused = false;
    }

    public void EndGame()
    {
        gameOver = true;
        isPaused = true;
        timerText.gameObject.SetActive(false);
    }
    /// <summary>
    /// Static entry for callers with no reference to the manager; unlike EndGame, it leaves the
    /// timer text visible.
    /// </summary>
    public static void GameOver()
    {
        gameOver = true;
        isPaused = true;
    }

    public void StartGame()
    {
        isPaused = false;
        isStarted = true;
        // 6e10 seconds ahead, so in practice only death or a call to EndGame or GameOver ends the
        // match.
        EndStamp = Time.time + 6e10f;
        timerText.gameObject.SetActive(true);
    }
    public void Quit()
    {
        Application.Quit();
    }

    public void Restart()
    {
        isPaused = true;
        isStarted = false;
        gameOver = false;
        points = 0;
        SceneManager.LoadScene(0);
    }
}
