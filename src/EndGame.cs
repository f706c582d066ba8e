using UnityEngine;

public class EndGame : MonoBehaviour
{
    GameManager GameManager;

    // Start is called before the first frame update
    void Start() {
        GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    // Update is called once per frame
    void Update() {
        // The one-second grace stops the game ending before the spawner has had a chance to
        // activate any connected players.
        if (GameManager.GameOver || GameManager.TimePlayed < 1) return;

        if (GameManager.Players.TrueForAll(player => !player.activeSelf)) {
            GameManager.GameOver = true;
            // Pluralises unless exactly one second, e.g. 1 gives "second" and 5 gives "seconds".
            GameManager.WinnerText = $"You survived\n{GameManager.TimePlayed} second{(GameManager.TimePlayed != 1 ? "s": "")}";
            // Freezing time stops physics, spawning and the survival timer; scene changes reset it
            // to 1.
            Time.timeScale = 0f;
        }
    }
}
