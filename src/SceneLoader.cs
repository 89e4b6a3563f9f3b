/*
 * Starts an asynchronous load of the build scene with the given index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class SceneLoader : MonoBehaviour

{
    public void LoadScene(int scenenumber)
    {
        SceneManager.LoadSceneAsync(scenenumber);
    }
}
