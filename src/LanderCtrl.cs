/*
 * Moves one lander through timed steps: SetActionData sets each step, and outside code calls
 * LanderUpdate every frame to advance it. A tilted lander moves along its local up axis, an
 * upright lander on the ground hands off to its SeparationCtrl, and an upright lander in the air
 * descends with an optional flame. SetGameOver stops the motion and swaps the body for an
 * explosion, and ReSetObj clears the motion state between runs.
 */
using UnityEngine;

public class LanderCtrl : MonoBehaviour
{
    /// <summary>
    /// Index 0 makes GetPosition report the first child's position instead of this object's.
    /// </summary>
    [SerializeField]
    private int LanderIdx = -1;

    private Vector3 ActionDirection;
    private float CalcuDistance;
    private float SequanceTime;
    private float CalcuSequanceTime;
    private bool GameOver;

    private SeparationCtrl Separation;
    private ParticleSystem FireEffect;
    private ParticleSystem ExplosionParticle;
    private GameObject LanderBody;

    // Use this for initialization
    void Start()
    {
        // Expects the body at child 0, the explosion at child 1 and an optional fire effect under
        // child 2; a child that is missing is skipped.
        if (gameObject.transform.childCount > 0)
        {
            LanderBody = gameObject.transform.GetChild(0).gameObject;
            Separation = gameObject.GetComponentInChildren<SeparationCtrl>();
            if (gameObject.transform.childCount > 1)
            {
                ExplosionParticle = gameObject.transform.GetChild(1).GetComponent<ParticleSystem>();
            }
            if (ExplosionParticle)
            {
                ExplosionParticle.Stop();
            }

            if (gameObject.transform.childCount > 2)
            {
                FireEffect = gameObject.transform.GetChild(2).GetChild(0).GetComponent<ParticleSystem>();
            }
        }
    }

    private void ResetParticle()
    {
        if (ExplosionParticle)
        {
            ExplosionParticle.Stop();            
        }

        if (LanderBody)
        {
            if (gameObject.GetComponent<MeshRenderer>() != null)
            {
                gameObject.GetComponent<MeshRenderer>().enabled = true;
            }

            LanderBody.SetActive(true);
        }
    }

    public void LanderUpdate()
    {
        // Does nothing after game over or once the step's time has run out, so motion stops at the
        // end of each step.
        if (GameOver || CalcuSequanceTime <= 0.0f || SequanceTime <= 0.0f)
        {
            return;
        }

        // Clamps to the ground plane, and a lander already at height zero only moves upward.
        if (transform.position.y < 0.0f)
        {
            transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
        }

        if (transform.position.y != 0.0f || ActionDirection.y > 0.0f)
        {
            // Moves at a constant speed that covers the distance in the step time: 50 units over 2
            // s is 25 units per second. Translate works in local space, so a tilted lander climbs
            // along its own up axis.
            float fMove = (CalcuDistance / SequanceTime) * Time.deltaTime;
            transform.Translate(ActionDirection * fMove);
        }

        CalcuSequanceTime -= Time.deltaTime;
    }

    public void ReSetObj()
    {
        if (FireEffect != null) { FireEffect.Stop(); }
        if (Separation != null)
        {
            Separation.gameObject.SetActive(true);
            Separation.ReSetObj();
        }
        // With the times at zero, LanderUpdate idles until the next SetActionData call.
        ActionDirection = Vector3.zero;
        CalcuDistance = 0.0f;
        SequanceTime = 0.0f;
        CalcuSequanceTime = 0.0f;
        GameOver = false;
    }

    public void SetActionData(bool bFirst, float fTime, Vector3 Pos, Quaternion Rot, float fDistance)
    {
        // Brings the body back and stops any explosion, undoing PlayExplosion.
        ResetParticle();
        SequanceTime = fTime;
        CalcuSequanceTime = fTime;
        transform.rotation = Rot;
        // A zero vector means the current position is kept.
        if (Pos.magnitude != 0) { transform.position = Pos; }

        // A first step only places the lander and sets its time. Direction and distance keep their
        // earlier values, which ReSetObj zeroes.
        if (bFirst)
        {
            return;
        }
        else
        {
            // Any tilt takes priority over height: a tilted lander goes up, an upright lander on
            // the ground separates without moving, and any other lander descends.
            if (transform.rotation.eulerAngles.magnitude != 0 || transform.position.y == 0.0f)
            {
                if (transform.rotation.eulerAngles.magnitude != 0)
                {
                    // Rotation animation
                    CalcuDistance = fDistance;
                    ActionDirection = Vector3.up;
                }
                else
                {
                    ActionDirection = Vector3.zero;
                    if (Separation != null)
                    {
                        Separation.StartFireEffect();
                        Separation.StartSeparation(SequanceTime);
                    }
                }
            }
            else
            {
                // Position animation
                CalcuDistance = fDistance;
                ActionDirection = -Vector3.up;

                if (FireEffect)
                {
                    // Zero distance stops the flame, a distance of 100 or less starts it if it is
                    // idle, and larger distances leave it as it was.
                    if (fDistance == 0.0f)
                    {
                        FireEffect.Stop();
                    }
                    else if (fDistance <= 100.0f && !FireEffect.isPlaying)
                    {
                        FireEffect.Play();
                    }
                }
            }
        }
    }

    public Vector3 GetPosition()
    {
        if (LanderIdx == 0)
        {
            return gameObject.transform.GetChild(0).position;
        }
        else { return gameObject.transform.position; }
    }

    private void PlayExplosion()
    {
        if (LanderBody)
        {
            if (gameObject.GetComponent<MeshRenderer>() != null)
            {
                gameObject.GetComponent<MeshRenderer>().enabled = false;
            }

            LanderBody.SetActive(false);
        }

        if (ExplosionParticle)
        {
            ExplosionParticle.Play();
        }
    }

    public void SetGameOver(bool bOver)
    {
        // True stops LanderUpdate and plays the explosion. False only allows motion again; the
        // body reappears on the next SetActionData call.
        GameOver = bOver;

        if (GameOver)
        {
            PlayExplosion();
        }
    }

}
