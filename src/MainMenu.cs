/*
 * Main-menu actions for UI buttons: loading a scene by build index, quitting, and playing a click
 * sound through the effects controller found by tag at Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class MainMenu : MonoBehaviour
{
    public AudioEffectsController audioEffectsController;
    public void Start()
    {
        audioEffectsController = GameObject.FindGameObjectWithTag(Tags.AUDIO_EFFECTS_CONTROLLER).GetComponent<AudioEffectsController>();
    }

    public void LoadScene(int index)
    {
        int totalScenesCount = SceneManager.sceneCountInBuildSettings;

        // Indices outside the build list are ignored; with 3 scenes, 0 to 2 load and 3 does
        // nothing.
        if (index >= 0 && totalScenesCount > index)
        {
            SceneManager.LoadScene(index);
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void PlayButtonSound()
    {
        audioEffectsController.Play("OptionClick");
    }


}
