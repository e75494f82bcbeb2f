using UnityEngine;

namespace DorlaTra {
    public class Player : MonoBehaviour {

        public static Player instance;
        public Camera mainCamera;
        // speed follows the mouse
        public float speed;

        private float scoreTimer;

        void Awake() {
            instance = this;
        }

        public void reset() {
            // Destroy is deferred to the end of the frame, so childCount stays constant during the
            // loop. The old Renderer still exists while setCharacter adds the new one.
            for (int i = 0; i < transform.childCount; i++) {
                Transform child = transform.GetChild(i);
                Destroy(child.gameObject);
            }
            // move him back to the center
            transform.position = Vector3.zero;
            // reset timer
            scoreTimer = 0;
        }

        public void setCharacter(Character character) {
            // The cast throws InvalidCastException if a configured character is not an
            // ExampleCharacter.
            GameObject gameObject = GameObject.Instantiate(((ExampleCharacter) character).characterPrefab);
            gameObject.transform.parent = transform;
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.name = "Renderer";
        }

        void Update() {
            // move the square with the finger!
            if (GameManager.instance.playing) {
                if (Input.GetMouseButton(0)) {
                    // The camera sets the z value, so it is forced to 0 to keep the player on the
                    // gameplay plane.
                    Vector3 touch = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                    transform.position = new Vector3(touch.x, touch.y, 0);
                }

                // add score every second!
                scoreTimer += Time.deltaTime;
                if (scoreTimer > 1) {
                    // Subtracting one second keeps the overshoot, so 1.02 becomes 0.02 and points
                    // do not fall behind the clock.
                    scoreTimer--;
                    // add 1 point
                    GameManager.instance.eventAddScore.Invoke(1);

                    // 20% chance to add a coin
                    if (Random.Range(0, 5) == 0) {
                        // The integer Range excludes its upper bound, so the values are 0 to 4 and
                        // 0 comes up one time in five.
                        GameManager.instance.eventAddCoins.Invoke(1);
                    }
                }
            }
        }

        /// <summary>
        /// Unity fires this only if one of the two objects has a Rigidbody and one collider is a
        /// trigger.
        /// </summary>
        void OnTriggerEnter(Collider other) {
            // colliding with the top or bottom area means death! 
            if (other.tag == "DeathTrigger") {
                GameManager.instance.die();
            }
        }
    }
}
