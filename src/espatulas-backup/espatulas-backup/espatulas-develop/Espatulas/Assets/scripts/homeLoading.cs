using UnityEngine;
using UnityEngine.SceneManagement;

public class homeLoading : MonoBehaviour
{

    AsyncOperation loadingSceneAsync;
    // Start is called before the first frame update
    void Start()
    {
        
        // Activates the gameplay scene as soon as it finishes loading.
        loadingSceneAsync = SceneManager.LoadSceneAsync("gameplay");
        loadingSceneAsync.allowSceneActivation = true;
    }

}
