/*
 * Starts the Animator "Start" trigger, waits transitionTime seconds of scaled time in a coroutine,
 * then loads a scene by build index. The parameterless overload loads the build index after the
 * active scene's.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public static SceneLoader current;

    public Animator transition;
    public float transitionTime;

    private void Awake()
    {
        current = this;
    }

    public void LoadScene()
    {
        StartCoroutine(WaitToLoad(SceneManager.GetActiveScene().buildIndex + 1));
    }

    public void LoadScene(int sceneToLoad)
    {
        StartCoroutine(WaitToLoad(sceneToLoad));
    }

    IEnumerator WaitToLoad(int sceneToLoad)
    {
        transition.SetTrigger("Start");
        // WaitForSeconds uses scaled time, so the load waits for as long as Time.timeScale is 0.
        yield return new WaitForSeconds(transitionTime);
        SceneManager.LoadScene(sceneToLoad);
    }
}
