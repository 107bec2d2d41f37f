/*
 * Loads the "MainMenu" scene in the background with activation held back, sets the Animator
 * trigger "LevelLoaded" once loading is nearly done, and lets ShowMainMenu release activation.
 * ShowMainMenu needs LoadGame started first so async is set.
 */
using UnityEngine;
using System.Collections;

public class GameLoader : MonoBehaviour
{
    private AsyncOperation async;
    private Animator anim;

    private float time;


	void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void LoadMainMenu()
    {
        StartCoroutine(LoadGame());
    }

    void ShowMainMenu()
    {
        async.allowSceneActivation = true;  
    }

    IEnumerator LoadGame()
    {
        async = Application.LoadLevelAsync("MainMenu");
        async.allowSceneActivation = false;
        // While activation is held, Unity stops reported progress at 0.9, so this loop waits for
        // that value rather than 1.
        while (async.progress < 0.9f)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        anim.SetTrigger("LevelLoaded");
        yield return async;
    }
}
