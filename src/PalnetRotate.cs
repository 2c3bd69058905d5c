using UnityEngine;

public class PalnetRotate : MonoBehaviour {

    [SerializeField] private float Rotate;

    // Update is called once per frame
    void Update () {
        // Rotate is the spin about the up axis in degrees per second.
        gameObject.transform.rotation *= Quaternion.Euler(Vector3.up * (Rotate * Time.deltaTime));//계산
    }
}
