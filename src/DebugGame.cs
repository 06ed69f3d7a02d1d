/*
 * Pressing F9 calls Restart, which passes straight to Game.Instance.Restart.
 */
using UnityEngine;

public class DebugGame : MonoBehaviour {

    public bool overrideLevelId;
    public int levelId;
    public int seed;
    public bool overrideDifficulty;
    public float difficulty = 1;

    private void Awake() {

    }
    private void Update() {
        if (Input.GetKeyDown(KeyCode.F9)) {
            Restart();
        }
    }
    public void Restart() {
        Game.Instance.Restart();
    }
}
