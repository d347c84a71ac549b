/*
 * Loading scene that picks MainGame when "levelChoice" is 900 and Menu otherwise, clearing the key
 * after use. It loads the chosen scene asynchronously with activation held back, then allows
 * activation after five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    private string levelName;

    AsyncOperation async;

    // Use this for initialization
    void Start()
    {
	    GameObject.Find("Globals").GetComponent<AudioSource>().volume =1f;
        int lvl = PlayerPrefs.GetInt("levelChoice");
        if (lvl == 900)
        {
            levelName = "MainGame";
            PlayerPrefs.SetInt("levelChoice", 0);
            PlayerPrefs.Save();
        }
        else {
            levelName = "Menu";
        }
        StartCoroutine("load");
        StartCoroutine("ActivateScene");
    }

    IEnumerator load()
    {
        Debug.Log("ASYNC LOAD STARTED - DO NOT EXIT PLAY MODE UNTIL SCENE LOADS... UNITY WILL CRASH");
        async = Application.LoadLevelAsync(levelName);
        async.allowSceneActivation = false;
        yield return async;
    }

    IEnumerator ActivateScene()
    {
        yield return new WaitForSeconds(5.0f);
        if (async != null)
        {
            async.allowSceneActivation = true;
        }
        else
        {
            // If load has not yet set async, it restarts itself and waits another five seconds
            // before checking again.
            StartCoroutine("ActivateScene");
        }
    }
}
