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
        // Dividing by timeScale keeps the spin at RotateSpeed per real second.
        transform.Rotate(Vector3.up * RotateSpeed * Time.deltaTime / Time.timeScale);
    }
}
