/*
 * Shows a randomly chosen loading message, waits three seconds, then loads the next scene
 * asynchronously. If the stored prologue state is "Y" it loads the gameplay scene. Otherwise it
 * first seeds the story type and index and then loads the story-mode scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class csLoadingController : MonoBehaviour
{
    bool loadScene;
    [SerializeField]
    int scene;
    [SerializeField]
    Text loadingText;
    void Start()
    {
        loadScene = true;
        // Integer Random.Range excludes its upper bound, so the number is 540 through 550 and the
        // key is built as, for example, "Text545".
        int random = UnityEngine.Random.Range(540, 551);
        loadingText.text = LO.UILabelString("Text" + random.ToString());
        StartCoroutine(LoadNewScene());
    }

    IEnumerator LoadNewScene()
    {
        yield return new WaitForSeconds(3);
        AsyncOperation async = null;

        string PrologueState = csPlayerSecure.GetInstance().GetString("PrologueState");
        Debug.Log("PrologueState == " + PrologueState);

        // Any value other than "Y", including an empty one, sends the player into story mode
        // starting at type Scene0, index 1.
        if(PrologueState == "Y")
        {
            async = SceneManager.LoadSceneAsync("ScenePlay");
        }
        else
        {
            csPlayerSecure.GetInstance().SetString("StoryType", "Scene0", csDataReadWriteManager.FlushState.FlushState_Default);
            csPlayerSecure.GetInstance().SetString("StoryIndex", "1", csDataReadWriteManager.FlushState.FlushState_Default);
            async = SceneManager.LoadSceneAsync("SceneStorymode");
        }
        while(!async.isDone)
        {
            yield return null;
        }
    }
}
