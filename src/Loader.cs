/*
 * Starts loading the World scene asynchronously as soon as it starts, and shows the progress as a
 * whole percentage in txt every frame.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

[System.Serializable]
public class Loader : MonoBehaviour
{
    public AsyncOperation asyncLoad;
    public Text txt;

    public virtual void Start ()
    {
        LoadYourAsyncScene();
    }

    public virtual void LoadYourAsyncScene ()
    {
        asyncLoad = SceneManager.LoadSceneAsync("World");
    }

    public virtual void Update ()
    {
        // For example, progress 0.456 gives Floor(45.6) = 45, which is shown as "Launching: 45%".
        txt.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Launching: ", Mathf.Floor(asyncLoad.progress * 100).ToString()), "%");
    }

    public virtual void Main ()
    {
    }
}
