using UnityEngine;

public class PlanetRotate : MonoBehaviour
{
    public float RotateSpeed = 0.2f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Unscaled time keeps the spin at RotateSpeed per real second, paused or not.
        transform.Rotate(Vector3.up * RotateSpeed * Time.unscaledDeltaTime);
    }
}
