/*
 * Holds shared game state: player list, game-over flag, winner text and a seconds counter. Each
 * frame it fits the orthographic camera to sceneWidth units across, marks players connected from
 * joystick names in order, and shows the game-over panel once GameOver is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

class GameManager : MonoBehaviour {
    public List<GameObject> Players;
    
    public bool GameOver;
    public string WinnerText = "";

    public GameObject GameOverPanel;

    public Camera MainCamera;
    public float sceneWidth = 10;

    public int TimePlayed = 0;

    public void Start() {
        StartCoroutine(UpdateTimer());
    }

    public void Update() {
        AdjustCamera();

        HandlePlayerConnections();

        if (GameOver) {
            GameOverPanel.SetActive(true);
        }
    }

    void HandlePlayerConnections() {
        var connectedControllers = Input.GetJoystickNames();
        int player = 0;
        foreach(var controller in connectedControllers) {
            if (player >= Players.Count) break;
            // Joystick slot i maps to Players[i]; an empty name means disconnected.
            Players[player].GetComponent<PlayerController>().IsConnected = controller != "";
            player++;
        }
    }

    IEnumerator UpdateTimer() {
        yield return new WaitForSeconds(1f);
        TimePlayed += 1;
        StartCoroutine(UpdateTimer());
    }

    public void ResetGame() {
        Time.timeScale = 1f;
        SceneManager.LoadScene("Main");
    }

    void AdjustCamera() {
        // Width 10 on a 1920×1080 screen gives half height 0.5 × 10/1920 × 1080 = 2.8125.
        float unitsPerPixel = sceneWidth / Screen.width;
        float desiredHalfHeight = 0.5f * unitsPerPixel * Screen.height;
        MainCamera.orthographicSize = desiredHalfHeight;
    }
}
