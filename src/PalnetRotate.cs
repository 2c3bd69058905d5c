using UnityEngine;

public class PalnetRotate : MonoBehaviour {

    [SerializeField] private float Rotate;

    // Update is called once per frame
    void Update () {
        Quaternion _quat = gameObject.transform.rotation;
        // Rotate is the spin about the up axis in degrees per second.
        _quat *= Quaternion.Euler(Vector3.up * (Rotate * Time.deltaTime));//계산
        gameObject.transform.rotation = _quat;
    }
}
