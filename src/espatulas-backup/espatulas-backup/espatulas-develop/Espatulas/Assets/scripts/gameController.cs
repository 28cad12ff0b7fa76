/*
 * Runs a pancake-stacking round through one shared instance. It spawns one pancake at a time above
 * the last landing height and eases the camera toward a target height. When the round ends it
 * shows the score and high score. Pancakes call generatePancake when they land and GameOver when
 * they leave the bounds, while UI handlers call dropPancake and startAgain. The public flags
 * floatingPancake and GameOverActive decide whether another pancake may be spawned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class gameController : MonoBehaviour
{

     [SerializeField] Text pancakesOverPlate;
     
     [SerializeField] GameObject gameTitle;
     [SerializeField] Animator gameTitleAnimator;
     [SerializeField] GameObject tapToDrop;
     [SerializeField] Animator tapToDropAnimator;
     [SerializeField] Text pancakesOverPlateGO;
     [SerializeField] Text highScoreTitleGO;
     [SerializeField] Text highScoreGO;
     [SerializeField] GameObject gamePlayUI;
     [SerializeField] GameObject gameOverUI;
     
     AsyncOperation loadingSceneAsync;

    public static gameController instance;
    
    
    /// <summary>
    /// The pancake that is currently sliding. dropPancake forwards taps to it, and each spawn
    /// replaces it.
    /// </summary>
    [SerializeField] pancake actualPancakeControlled;
    public float lastPancakePositionY;
    /// <summary>
    /// A pancake sets this true in Awake and false when it drops, so generatePancake adds nothing
    /// while one is still hovering.
    /// </summary>
    public bool floatingPancake;
    public bool GameOverActive;
    public int pancakeOverThePlate = 0;
    public float pancakeVelocity = 0.5f;
    /// <summary>
    /// Target for the camera's local y, which Update approaches.
    /// </summary>
    public float cameraGoTo = 1.678f;
    public float cameraVelocity = 0.5f;

    [SerializeField] GameObject pancakesPrefab;
    [SerializeField] GameObject crownPrefab;

    [SerializeField] public Transform cameraTransform;

    private void Awake()
    {
        makeSingleton();
    }
    // Start is called before the first frame update
    void Start()
    {
        gamePlayUI.SetActive(true);
        gameOverUI.SetActive(false);
        generatePancake(0);
        pancakesOverPlate.text = string.Empty; 
    }

    void Update()
    {

        // Each frame the camera moves at most cameraVelocity * deltaTime toward cameraGoTo, going
        // up or down depending on which side of the target it is on.
        if (cameraTransform.localPosition.y < cameraGoTo)
        {
            cameraTransform.Translate(new Vector3(0, (cameraVelocity * Time.deltaTime), 0));
        }

        if(cameraTransform.localPosition.y > cameraGoTo)
        {
            cameraTransform.Translate(new Vector3(0, ((-cameraVelocity) * Time.deltaTime), 0));
        }
    }




    /// <summary>
    /// The first controller is kept and survives scene loads; any later one destroys its own
    /// GameObject.
    /// </summary>
    void makeSingleton()
    {
        if(instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    /// <summary>
    /// pancakeNextPosition is the local y of the pancake that just landed, or 0 for the first. The
    /// new pancake appears 1 unit above it at a random x in [-0.45, 0.45].
    /// </summary>
    public void generatePancake(float pancakeNextPosition)
    {
        if ((!floatingPancake) && (!GameOverActive))
        {
           
            lastPancakePositionY = pancakeNextPosition;
            
            GameObject tempPancake = Instantiate(pancakesPrefab, new Vector3(Random.Range(-0.45f, 0.45f),pancakeNextPosition + 1,0), Quaternion.Euler(0,0,0));
            actualPancakeControlled = tempPancake.GetComponent<pancake>();

            // Below 15 pancakes the camera rises at half the stack rate (a landing at y=2 targets
            // 2.678); from 15 on it tracks the stack directly (y=6 targets 6.4).
            if(pancakeOverThePlate < 15)
            {
                cameraGoTo = (pancakeNextPosition/2) + 1.678f;
            }
            else
            {
                cameraGoTo = pancakeNextPosition + 0.4f;
            }
           

            // The count is incremented before this call, so the title fades when the 11th pancake
            // lands.
            if(pancakeOverThePlate == 11)
            {
                gameTitleAnimator.SetTrigger("fadeOut");
            }

            // This writes "0" on the first spawn, but Start then clears it, so the counter stays
            // blank until the first landing.
            pancakesOverPlate.text = pancakeOverThePlate + string.Empty;

        }
    }

    public void GameOver()
    {
        
        // Pancakes check this flag: those still sliding destroy themselves, and further landings
        // and spawns are ignored.
        GameOverActive = true;
        gamePlayUI.SetActive(false);
        gameOverUI.SetActive(true);

        // PlayerPrefs returns 0 for a missing key. Only a strictly higher score is saved and
        // triggers newHS.
        if (PlayerPrefs.GetInt("highScore") < pancakeOverThePlate)
        {
            PlayerPrefs.SetInt("highScore", pancakeOverThePlate);
            newHS();
        }

        pancakesOverPlateGO.text = pancakeOverThePlate + string.Empty;
        highScoreGO.text = PlayerPrefs.GetInt("highScore") + string.Empty;

    }

    /// <summary>
    /// Places a crown 1.4 above the last spawn height and sends the camera faster to 1.3 above it.
    /// </summary>
    public void newHS()
    {
        cameraVelocity = 0.75f;
        Instantiate(crownPrefab, new Vector3(0, lastPancakePositionY + 1.4f, 0), Quaternion.Euler(0, 0, 0));
        cameraGoTo = lastPancakePositionY + 1.3f;

        highScoreTitleGO.color = Color.white;
        pancakesOverPlateGO.color = Color.white;
        highScoreGO.color = Color.white;
    }

    /// <summary>
    /// Loads "startLoading" and destroys this controller so it does not carry over into the
    /// reloaded scenes.
    /// </summary>
    public void startAgain()
    {
        SceneManager.LoadScene("startLoading");
        Destroy(this.gameObject);
    }

    public void dropPancake()
    {
        // The first tap also hides the drop hint.
        if (pancakeOverThePlate == 0)
        {
            tapToDropAnimator.SetTrigger("spatulaOut");
        }

        actualPancakeControlled.dropByClick();
    }
}
