using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class PlayerController : MonoBehaviour {
    GameManager GameManager;

    public int Player = -1;

    public bool IsPlaying;
    public bool IsConnected;
    public Transform PlayerModel;

    public float MovementSpeed = 25f;
    public float MaxVelocity = 10f;
    public float ProjectileSpeed = 10f;

    Vector3 LocalVelocity;

    Rigidbody Rigidbody;
    Color OriginalBodyColor;
    Color OriginalEyeColor;
    Color OriginalCircleColor;
    SphereCollider SphereCollider;

    bool CanAttack = true;

    public AudioClip Hit;

    public bool IsResettingPosition = false;

    public GameObject Projectile;

    public bool IsDead = false;

    // Start is called before the first frame update
    void Start() {
        GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        Rigidbody = GetComponent<Rigidbody>();

        SphereCollider = GetComponent<SphereCollider>();
    }

    void Update() {
        // Pins the player to the ground plane each frame.
        transform.position = new Vector3(transform.position.x, 0f, transform.position.z);
    }

    void FixedUpdate() {
        if (GameManager.GameOver || IsResettingPosition) return;

        HandleMovement();

        HandleRotationMovement();

        HandleAttack();

        // This compares squared speed with MaxVelocity, so the default of 10 caps speed near 3.16
        // by damping 10% per step.
        if (Rigidbody.velocity.sqrMagnitude > MaxVelocity) {
            Rigidbody.velocity *= 0.9f;
        }

        // Adds extra downward push whenever the player rises above 1 unit.
        if (transform.position.y > 1f) {
            Rigidbody.AddForce(Vector3.down * 10f);
        }
    }

    // Deactivating the player stops FireProjectile, so the cooldown that it would end is ended here.
    private void OnDisable() {
        CanAttack = true;
    }

    private void OnCollisionEnter(Collision collision) {
        if (collision.transform.tag == "Player") {
            float force = collision.transform.GetComponent<Rigidbody>().velocity.sqrMagnitude * 50f;
            Rigidbody.AddExplosionForce(force, collision.contacts[0].point, 1f);
        }
    }

    void HandleMovement() {
        // Axis names depend on Player, so matching axes must exist in the Input settings for each
        // index.
        float movementX = Input.GetAxis($"HorizontalPlayer{Player}");
        float movementZ = Input.GetAxis($"VerticalPlayer{Player}");

        Vector3 movement = new Vector3(movementX, 0.0f, movementZ);

        // Normalize the movement vector so it doesn't have greater magnitude when moving diagonally
        if (movement.sqrMagnitude > 1f) {
            movement = movement.normalized;
        }

        // Apply force to the player's Rigidbody

        if (movement != Vector3.zero) {
            Rigidbody.AddForce(movement * MovementSpeed);

            // The model faces the direction of movement while the body itself does not rotate.
            PlayerModel.rotation = Quaternion.LookRotation(movement);
        }
    }

    void HandleRotationMovement() {
        float movementX = Input.GetAxis($"RotateHorizontalPlayer{Player}");
        float movementZ = Input.GetAxis($"RotateVerticalPlayer{Player}");
        Vector3 movement = new Vector3(movementX, 0.0f, movementZ);

        // Normalize the movement vector so it doesn't have greater magnitude when moving diagonally
        if (movement.sqrMagnitude > 1f) {
            movement = movement.normalized;
        }

        if (movement != Vector3.zero)
            PlayerModel.rotation = Quaternion.LookRotation(movement);
    }

    void HandleAttack() {
        // Holding the button fires repeatedly, limited by the FireProjectile cooldown.
        if (!(CanAttack && Input.GetKey($"joystick {Player} button 0"))) return;
        StartCoroutine(FireProjectile());
    }

    IEnumerator FireProjectile() {
        // Total cooldown is 0.25 s: 0.125 s before spawning and 0.125 s after.
        CanAttack = false;
        yield return new WaitForSeconds(0.125f);
        // Spawns 1.25 units ahead of the body, the way the model faces, and 0.75 up so it starts clear
        // of the player's collider.
        Vector3 position = transform.position + PlayerModel.forward * 1.25f;
        position.y+= 0.75f;
        var projectile = Instantiate(Projectile, position, PlayerModel.rotation);
        projectile.GetComponent<Rigidbody>().velocity = projectile.transform.forward * ProjectileSpeed;
        // The projectile is removed after 2 s if it has not hit a virus.
        Destroy(projectile, 2f);
        yield return new WaitForSeconds(0.125f);
        CanAttack = true;
    }
}
