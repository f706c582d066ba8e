/*
 * Loads a named scene after restoring the time scale to 1, so a paused game resumes there, or
 * quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts {
    class BSceneManager : MonoBehaviour {
        public void GotoScene(string strSceneName) {
            Time.timeScale = 1f;
            SceneManager.LoadScene(strSceneName);
        }

        public void Quit() {
            Application.Quit();
        }
    }

}
