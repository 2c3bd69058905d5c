using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flies the selected ship through its steps from ResourcePool. GameManagerCtrl drives it by
/// calling ShipUpdate each frame and ShipAction on each touch.
/// </summary>
public class SpaceShipCtrl : MonoBehaviour
{
    // Which ship's step list in ShipAction.json this ship flies.
    public int ShipIndex = 0;
    // -1, or the scene GameManagerCtrl changes to before setting it back to -1.
    public int SceneChange = -1;

    private GameManagerCtrl Manager = null;
    private ResourcePool MyResource = null;

    private Vector3 OriginPos;
    private Quaternion OriginRot;

    private GameObject ShipBody;
    private ParticleSystem ExplosionParticle;
    private List<SeparationCtrl> Stages = new List<SeparationCtrl>();

    private float SequanceTime;
    private float CalcuSequanceTime;
    private float Distance;
    private Vector3 ActionPos;
    private Vector3 ActionRot;

    private bool bFlying = false;
    private bool bHold = false;
    private bool bLanderAction = false;
    private bool bExplosion = false;

    // Awake rather than Start, because GameManagerCtrl calls ResetParticle as soon as the ship is
    // shown.
    void Awake()
    {
        Manager = GameObject.Find("GameManager").GetComponent<GameManagerCtrl>();
        MyResource = new ResourcePool();

        OriginPos = transform.position;
        OriginRot = transform.rotation;

        // Expects the body at child 0, holding the stages in stage order, and the explosion at
        // child 1.
        ShipBody = transform.GetChild(0).gameObject;
        ExplosionParticle = transform.GetChild(1).GetComponent<ParticleSystem>();
        for (int i = 0; i < ShipBody.transform.childCount; i++)
        {
            Stages.Add(ShipBody.transform.GetChild(i).GetComponent<SeparationCtrl>());
        }
    }

    public bool MaxMissionClear()
    {
        return SceneChange != -1;
    }

    public void ShipUpdate()
    {
        // Nothing moves before the launch, after the last step, while holding at a gauge or once
        // blown up.
        if (!bFlying || bHold || bExplosion)
        {
            return;
        }

        // The ship covers Distance along its own up axis in the step's time. While a lander flies
        // the step, the ship keeps still.
        if (!bLanderAction && SequanceTime > 0.0f)
        {
            transform.Translate(Vector3.up * ((Distance / SequanceTime) * Time.deltaTime));
        }

        CalcuSequanceTime -= Time.deltaTime;
        if (CalcuSequanceTime <= 0.0f)
        {
            NextAction();
        }
    }

    public void ShipAction(bool bSuccess)
    {
        if (!bSuccess)
        {
            PlayExplosion();
            return;
        }

        // The first touch starts the flight, a later one lets the ship go on from its gauge.
        bFlying = true;
        bHold = false;
        NextAction();
    }

    private void NextAction()
    {
        int NextScene, TouchLevel, SeparationLevel, EngineFire, EngineStop, LanderIdx, CountDownType;

        if (!MyResource.GetInstance().GetShipAction(out SequanceTime, out ActionPos, out ActionRot, out Distance,
            out NextScene, out TouchLevel, out SeparationLevel, out EngineFire, out EngineStop, out LanderIdx, out CountDownType))
        {
            // The last step is done: the mission panel opens once.
            bFlying = false;
            Manager.MissionPanelOpen(true);
            return;
        }

        CalcuSequanceTime = SequanceTime;
        bLanderAction = LanderIdx != -1;

        // On a lander's step the position and rotation are the lander's. A zero vector keeps the
        // current one.
        if (!bLanderAction)
        {
            if (ActionPos.magnitude != 0f)
                transform.position = ActionPos;
            if (ActionRot.magnitude != 0f)
                transform.rotation = Quaternion.Euler(ActionRot);
        }

        if (NextScene != -1)
            SceneChange = NextScene;

        if (SeparationLevel != -1)
            Stages[SeparationLevel].StartSeparation(SequanceTime);

        if (EngineFire != -1)
            Stages[EngineFire].StartFireEffect();

        if (EngineStop != -1)
            Stages[EngineStop].StopFireEffect();

        Manager.StartLander(LanderIdx);

        if (TouchLevel != -1)
        {
            // Holds until the next touch calls ShipAction.
            bHold = true;
            Manager.ResetTouch(TouchLevel);
        }

        if (CountDownType == 0)
            Manager.TouchGageCountDown(SequanceTime);
        else if (CountDownType == 1)
            Manager.LanderCoundownStart(SequanceTime);
    }

    /// <summary>
    /// The current step's values in the order LanderCtrl.SetActionData takes them.
    /// </summary>
    public void GetLanderPos(bool bInit, out float fTime, out Vector3 Pos, out Quaternion Rot, out float fDistance)
    {
        fTime = SequanceTime;
        Pos = ActionPos;
        Rot = Quaternion.Euler(ActionRot);
        fDistance = Distance;
    }

    public void ResetObj()
    {
        bFlying = false;
        bHold = false;
        bLanderAction = false;
        bExplosion = false;
        SceneChange = -1;
        SequanceTime = 0.0f;
        CalcuSequanceTime = 0.0f;
        Distance = 0.0f;

        transform.position = OriginPos;
        transform.rotation = OriginRot;

        for (int i = 0; i < Stages.Count; i++)
        {
            Stages[i].ReSetObj();
        }

        ResetParticle();
    }

    public void ResetParticle()
    {
        ExplosionParticle.Stop();
        ShipBody.SetActive(true);
    }

    private void PlayExplosion()
    {
        bExplosion = true;
        ShipBody.SetActive(false);
        ExplosionParticle.Play();
    }
}
