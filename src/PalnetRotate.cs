using UnityEngine;

public class PalnetRotate : MonoBehaviour {

    [SerializeField] private float Rotate;

    // Update is called once per frame
    void Update () {
        Quaternion _quat = gameObject.transform.rotation;
        // Rotate 100 adds 1 per second to the raw quaternion y.
        _quat.y += (Rotate* Time.deltaTime)*0.01f;//계산
        gameObject.transform.rotation = _quat;
    }
}
