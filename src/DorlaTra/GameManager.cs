using UnityEngine;
using UnityEngine.Events;

namespace DorlaTra {
    // example game manager
    public class GameManager : VeltenixFlowImplementation {
        // singleton instance
        public static GameManager instance;

        [HideInInspector]
        public bool playing = false;

        /// <summary>
        /// The singleton is assigned before base.Awake; Player.Update reads GameManager.instance
        /// every frame.
        /// </summary>
        public override void Awake() {
            instance = this;
            base.Awake();
        }

        public override void play() { playing = true; }

        /// <summary>
        /// eventResetReady goes to VeltenixFlow, which zeroes the score and the new-highscore flag.
        /// </summary>
        public override void reset(Character character) {
            playing = false;

            Player.instance.reset();
            Player.instance.setCharacter(character);

            eventResetReady.Invoke();
        }

        public override void revive() {
            playing = true;

            // move player back to the middle
            Player.instance.transform.position = Vector3.zero;
        }

        public override void switchSound(bool state) {
        }

        // player method that kills him and finishes the game with a game over
        public void die() {
            // Only raises eventFinish; VeltenixFlow then chooses between the revive popup and the
            // lost screen.
            playing = false;
            eventFinish.Invoke();
        }
    }
}
