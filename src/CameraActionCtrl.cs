/*
 * Drives the camera through timed actions fetched from ResourcePool after a successful touch, and
 * returns it to its starting pose on reset. CamAction starts the sequence. CamUpdate, called each
 * frame by the game manager, counts down SequanceTime and pulls the next step when it runs out.
 * Depending on ActionType, it then either aims at the selected ship or follows it at an offset.
 * ResetObj restores the pose recorded in Start.
 */
using UnityEngine;

public class CameraActionCtrl : MonoBehaviour {
    private GameManagerCtrl Manager = null;
    private ResourcePool MyResource = null;

    private Vector3 OriginPos;
    private Quaternion OriginRot;

    private float SequanceTime = 0f;
    private Vector3 NowActionPos;
    private Vector3 NowActionRot;

    [SerializeField] private float LookAtHight = 10f;

    /// <summary>
    /// -1 means no tracking, 0 aims at the ship, and 1 moves the camera to the ship position plus
    /// NowActionPos.
    /// </summary>
    private int ActionType = -1;
    private bool TouchSuccess = false;

	// Use this for initialization
	void Start () {
        Manager = GameObject.Find("GameManager").GetComponent<GameManagerCtrl>();
        MyResource = new ResourcePool();

        // The starting pose is captured once here so that ResetObj can put the camera back.
        OriginPos = this.gameObject.transform.position;
        OriginRot = this.gameObject.transform.rotation;
	}

    public void CamAction(bool bSuccess)
    {
        TouchSuccess = bSuccess;
        if (TouchSuccess)
            ChangeCamData();
    }

    public void CamUpdate()
    {
        if (TouchSuccess)
        {
            SequanceTime -= Time.deltaTime;
            // For example, SequanceTime 0.5 minus a deltaTime of 0.6 gives -0.1, so the next
            // action is loaded this frame.
            if (SequanceTime <= 0)
                ChangeCamData();

            if (ActionType != -1 && Manager.SelectShipObj())
            {
                Vector3 NowPos;

                if(ActionType == 0)
                {
                    NowPos = Manager.SelectShipPos();
                    NowPos.y += LookAtHight;
                    this.gameObject.transform.LookAt(NowPos);
                }
                else if(ActionType == 1)
                {
                    NowPos = Manager.SelectShipPos();
                    // In follow mode NowActionPos acts as an offset from the ship, not a world
                    // position.
                    NowPos.x = NowPos.x + NowActionPos.x;
                    NowPos.y = NowPos.y + NowActionPos.y;
                    NowPos.z = NowPos.z + NowActionPos.z;
                    this.gameObject.transform.position = NowPos;
                }
            }
        }
    }

    private void ChangeCamData()
    {
        // Out parameters are always written, so the fields take the returned values even on a
        // false return; only the pose change is skipped.
        if (!MyResource.GetInstance().GetCamAction(out SequanceTime, out NowActionPos, out NowActionRot, out ActionType))
            return;
        // A zero vector keeps the current position, so only the rotation changes.
        if (NowActionPos.magnitude != 0f)
            this.gameObject.transform.position = NowActionPos;

        this.gameObject.transform.rotation = Quaternion.Euler(NowActionRot);
    }

    public void ResetObj()
    {
        SequanceTime = 0f;
        ActionType = -1;
        TouchSuccess = false;
        NowActionPos = Vector3.zero;
        NowActionRot = Vector3.zero;

        this.gameObject.transform.position = OriginPos;
        this.gameObject.transform.rotation = OriginRot;
    }
}
