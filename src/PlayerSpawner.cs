/*
 * While at least one joystick reports a non-empty name, shows each living player exactly when its
 * controller is connected; players marked dead stay as they are, and with no controller connected
 * nothing changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSpawner : MonoBehaviour {
    GameManager GameManager;
    List<GameObject> Players;

    void Start() {
        GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        Players = GameManager.Players;
    }

    void Update() {
        if (GetConnectedPlayerCount() < 1) return;
        foreach (var Player in Players) {
            PlayerController playerController = Player.GetComponent<PlayerController>();
            // Keeps a player that an enemy hit deactivated from reappearing.
            if (!playerController.IsDead) {
                Player.SetActive(playerController.IsConnected);
            }
        }
    }

    int GetConnectedPlayerCount() {
        var connectedControllers = Input.GetJoystickNames();
        int count = 0;
        foreach(var controller in connectedControllers) {
            if (controller != "") count++;
        }
        return count;
    }
}
