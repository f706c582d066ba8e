/*
 * Drives one enemy: a random size and steady spin set at Start, and each frame a move toward the
 * nearest active player, but only while a tracked player controller reports connected. Touching a
 * player pushes this enemy away, marks that player dead and hides it; touching a projectile
 * destroys both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class EnemyController : MonoBehaviour {
    /// <summary>
    /// Filled once in Start from GameManager.Players; Update only asks whether any of these
    /// controllers is connected.
    /// </summary>
    List<PlayerController> PlayerControllers = new List<PlayerController>();

    GameManager GameManager;

    public float MovementSpeed = 25f;

    Rigidbody Rigidbody;
    SphereCollider SphereCollider;

    float RandomRotationX;
    float RandomRotationY;
    float RandomRotationZ;

    List<GameObject> Players;

    Transform TargetPlayer;

    void Start() {
        GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        Rigidbody = GetComponent<Rigidbody>();
        SphereCollider = GetComponent<SphereCollider>();

        RandomRotationX = UnityEngine.Random.Range(-1f, 1f);
        RandomRotationY = UnityEngine.Random.Range(-1f, 1f);
        RandomRotationZ = UnityEngine.Random.Range(-1f, 1f);

        transform.localScale = Vector3.one * UnityEngine.Random.Range(.5f, 1f);

        Players = GameManager.Players;
        foreach (var player in Players) {
            PlayerControllers.Add(player.GetComponent<PlayerController>());
        }
    }

    void FixedUpdate() {
        transform.Rotate(Vector3.left * RandomRotationX);
        transform.Rotate(Vector3.up * RandomRotationY);
        transform.Rotate(Vector3.forward * RandomRotationZ);
    }

    void Update() {
        Players = GameManager.Players;
        if (PlayerControllers.Any(playerController => playerController.IsConnected)) {
            // A target that has gone down is dropped, so that the nearest active player is chosen.
            if (TargetPlayer != null && !TargetPlayer.gameObject.activeSelf) TargetPlayer = null;
            // Each active player is weighed against the current target, so the loop ends on the
            // closest one; players at 3 and 5 units leave the 3-unit one as the target.
            foreach (var Player in Players) {
                if (Player.activeSelf) {
                    TargetPlayer = CheckDistance(Player.transform);
                }
            }
            if (TargetPlayer != null) {
                transform.position = Vector3.MoveTowards(transform.position, TargetPlayer.position, MovementSpeed * Time.deltaTime);
            }
        }
    }

    private void OnCollisionEnter(Collision collision) {
        if (collision.transform.tag == "Player") {
            // Force grows with the square of the player's speed: at speed 2 it is 4 × 50 = 200,
            // applied to this enemy from the first contact point with radius 1.
            float force = collision.transform.GetComponent<Rigidbody>().velocity.sqrMagnitude * 50f;
            Rigidbody.AddExplosionForce(force, collision.contacts[0].point, 1f);
            // IsDead stops PlayerSpawner from reactivating this player while its controller stays
            // connected.
            collision.gameObject.GetComponent<PlayerController>().IsDead = true;
            collision.gameObject.SetActive(false);
        } else if (collision.transform.tag == "Projectile") {
            Destroy(gameObject);
            Destroy(collision.gameObject);
        }
    }

    /// <summary>
    /// Returns whichever of the candidate and the current target is nearer, a tie keeping the
    /// current target; with no target the candidate wins.
    /// </summary>
    Transform CheckDistance(Transform Player) {
        if (TargetPlayer == null) return Player;

        float distanceToTarget = Vector3.Distance(TargetPlayer.position, transform.position);
        float distanceToPlayer = Vector3.Distance(Player.position, transform.position);

        if (distanceToPlayer < distanceToTarget) {
            return Player;
        }
        return TargetPlayer;
    }
}
