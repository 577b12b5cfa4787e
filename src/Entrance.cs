/*
 * Marks a level entrance: one frame after start it moves the player here if this is the level's
 * registered entry. Enter either loads sceneName, first storing the current scene and player
 * position on MapAgent, or defers to MapAgent.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Entrance : MonoBehaviour {

    public static Entrance code;

    public string sceneName;
    public string hint;

    public void Start() {
        code = this;
        StartCoroutine(Initiate());
    }

    public IEnumerator Initiate() {
        yield return null;
        // The entry that Global.GetEnterPos gives for this level is where the player is placed.
        if (transform == Global.code.GetEnterPos(Application.loadedLevelName) && Player.code)
            Player.code.transform.position = transform.position;
    }

    public void Enter() {
        // A null or empty sceneName falls through to MapAgent.Enter.
        if (!string.IsNullOrEmpty(sceneName)) {
            print("bbb");
            MapAgent.code.lastSceneName = Application.loadedLevelName;
            MapAgent.code.lastPos = Player.code.transform.position;
            Application.LoadLevel(sceneName);
        }
        else
            MapAgent.code.Enter();
    }

    public void Main() {

    }

}
