using UnityEngine;
using UnityEngine.UI;

public class gameOver : MonoBehaviour
{
    [SerializeField] GameObject aboutPopup;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void restartGame()
    {
        // Goes through the persistent controller, which reloads via the loading scene.
        gameController.instance.startAgain();
    }

    /// <summary>
    /// Shows and hides the about popup.
    /// </summary>
    public void aboutTheGame()
    {
        aboutPopup.SetActive(true);
    }
    public void aboutTheGameClose()
    {
        aboutPopup.SetActive(false);
    }


}
