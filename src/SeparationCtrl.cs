using UnityEngine;

/// <summary>
/// One stage of a ship or lander. It plays its engine effect and, when separated, moves away from
/// the craft over the given time and then hides.
/// </summary>
public class SeparationCtrl : MonoBehaviour
{
    [SerializeField] private float SeparationSpeed = 10f;

    private Vector3 OriginPos;
    private ParticleSystem FireEffect;
    private float SeparationTime = 0f;

    // Awake rather than Start, because the ship's first step may fire the engine in the frame the
    // ship is launched.
    void Awake()
    {
        OriginPos = transform.localPosition;
        // Expects the engine effect at child 0.
        FireEffect = transform.GetChild(0).GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (SeparationTime <= 0f)
            return;

        // Falls back along the craft's down axis.
        transform.Translate(-Vector3.up * (SeparationSpeed * Time.deltaTime));
        SeparationTime -= Time.deltaTime;

        if (SeparationTime <= 0f)
        {
            FireEffect.Stop();
            gameObject.SetActive(false);
        }
    }

    public void StartFireEffect()
    {
        FireEffect.Play();
    }

    public void StopFireEffect()
    {
        FireEffect.Stop();
    }

    public void StartSeparation(float time)
    {
        SeparationTime = time;
    }

    public void ReSetObj()
    {
        SeparationTime = 0f;
        transform.localPosition = OriginPos;
        gameObject.SetActive(true);
        FireEffect.Stop();
    }
}
