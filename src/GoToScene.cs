/*
 * Loads the Unity scene with the given name, replacing the loaded scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoToScene : MonoBehaviour
{
    public void GoTo(string name){
        SceneManager.LoadScene(name);
    }
}
