using UnityEngine;

/// <summary>
/// Spins the crown about the vertical axis at 40 degrees per second, regardless of frame rate.
/// </summary>
public class crown : MonoBehaviour
{

    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        this.transform.Rotate(Vector3.down * 40 * Time.deltaTime);
    }
}
