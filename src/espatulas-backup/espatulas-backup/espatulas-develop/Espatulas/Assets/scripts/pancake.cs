/*
 * A pancake that slides left and right above the stack until the up key or dropByClick releases it
 * to physics. Its first landing on the plate or on another pancake reports to gameController,
 * which spawns the next one, and three seconds later it freezes in place. Touching a trigger
 * tagged "offLlimit" ends the game. It relies on gameController.instance already existing in
 * Awake.
 */
using UnityEngine;

public class pancake : MonoBehaviour
{
    /// <summary>
    /// True once released; from then on Update stops sliding it and stops reading input.
    /// </summary>
    bool fallPancake = false;
    bool goRight = true;
    float posLimit = 0.45f;
    bool isPressing;

    /// <summary>
    /// Set on the first landing, so the landing is counted only once; it also arms the freeze
    /// timer.
    /// </summary>
    bool nextPancakeReady;

    float timeToFreeze;

    Rigidbody pancakeRB;

    [SerializeField] GameObject starFxPrefab;

    private void Awake()
    {
        pancakeRB = this.gameObject.GetComponent<Rigidbody>();
        // Blocks other spawns until this pancake drops.
        gameController.instance.floatingPancake = true;
        
    }
    // Update is called once per frame
    void Update()
    {

        if(nextPancakeReady && (Time.fixedUnscaledTime > timeToFreeze))
        {
            // Position and X/Y rotation are locked, while Z rotation stays free.
            pancakeRB.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        }

        if (fallPancake)
        {
            return;
        }

        if (gameController.instance.GameOverActive)
        {
            Destroy(this.gameObject);
        }
        

        // isPressing makes a held key release only once; key-up clears it.
        if (Input.GetKey("up") && !isPressing)
        {
            isPressing = true;

            pancakeRB.isKinematic = false;
            fallPancake = true;
            gameController.instance.floatingPancake = false;
        }

        if (goRight)
        {
            // pancakeVelocity grows by 0.03 per landing, so after 10 landings it slides at 0.8
            // units/s.
            this.transform.Translate(Vector3.right * gameController.instance.pancakeVelocity * Time.deltaTime);
        }
        else
        {
            this.transform.Translate(Vector3.left * gameController.instance.pancakeVelocity * Time.deltaTime);
        }


        if (Input.GetKeyUp("up"))
        {
            isPressing = false;
        }


        // Direction flips only after x passes ±0.45, so the pancake can overshoot by one frame's
        // step.
        if (this.transform.localPosition.x > posLimit && goRight)
        {
            goRight = false;
        }

        if(this.transform.localPosition.x < (posLimit * -1) && !goRight)
        {
            goRight = true;
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if ((other.gameObject.tag == "plate" || other.gameObject.tag == "pancake") && (!nextPancakeReady) && (!gameController.instance.GameOverActive))
        {
            gameController.instance.pancakeOverThePlate++;
            gameController.instance.pancakeVelocity += 0.03f;

            // Unscaled fixed time, so three seconds from now.
            timeToFreeze = Time.fixedUnscaledTime + 3;

            nextPancakeReady = true;

            // The next pancake spawns relative to this pancake's local y.
            gameController.instance.generatePancake(this.transform.localPosition.y);

            if (gameController.instance.pancakeOverThePlate < 15)
            {
                // The star effect tilts more steeply from 15 pancakes on, matching the closer
                // camera.
                Instantiate(starFxPrefab, this.transform.position, Quaternion.Euler(-25, 0, 0));
            }
            else
            {
                Instantiate(starFxPrefab, this.transform.position, Quaternion.Euler(-36, 0, 0));
            }

            

        }
    }

    private void OnTriggerEnter(Collider other)
    {


        if (other.gameObject.tag == "offLlimit" && !gameController.instance.GameOverActive)
        {
            gameController.instance.GameOver();
        }
    }

    /// <summary>
    /// Same release as the up key: the pancake hands itself to physics and allows the next spawn.
    /// </summary>
    public void dropByClick()
    {
        pancakeRB.isKinematic = false;
        fallPancake = true;
        gameController.instance.floatingPancake = false;
    }

}
