/*
 * Holds a static Instance set in Awake, the kill count, and the game-over step that shows the menu
 * and stops time.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    public static GameController Instance;
    public int zombieKilled;
    public GameObject gameOverMenu;

    void Awake()
    {
        Instance = this;
    }

    public void GameOverNow()
    {
        gameOverMenu.SetActive(true);
        Time.timeScale = 0;
    }
}
