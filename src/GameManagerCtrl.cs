/*
 * Runs a round of play: it loads pooled ship and lander instances, switches the active map and
 * sky, and forwards per-frame updates to the selected ship, the active lander and the camera.
 * Callers pick a ship with OpenSelectShip, report each touch result through ShipFire, bring in
 * landers with StartLander, and reset everything with ClearGame. The no-ads purchase is kept in
 * PlayerPrefs under "NOADS" and decides at startup whether AdMob ads show or hide. Analytics
 * events are sent at game over, at exit and when a rewarded ad is requested.
 */
using GoogleMobileAds.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms.Impl;

public class GameManagerCtrl : MonoBehaviour
{
    private SpaceShipCtrl                   SelectShipCtrl = null;
    public LanderCtrl                       LanderObj = null;
    private GameUICtrl                      UICtrl = null;
    private CameraActionCtrl                CamCtrl = null;
    private ResourcePool                    MyResource = null;
    private ADManagerCtrl                   ADManager = null;
    private IAPManagerCtrl                  IAPManager = null;
    private ADMobManagerCtrl                AdMobManager = null;
    public bool                             bGameOver = false;
    private List<SpaceShipCtrl>             ShipList = new List<SpaceShipCtrl>();
    private List<LanderCtrl>                LanderList = new List<LanderCtrl>();
    private int                             ReadyShipIdx = -1;
    /// <summary>
    /// -1 means no lander is selected; StartLander compares against this to decide whether to swap
    /// landers.
    /// </summary>
    public int                              LanderIdx = -1;
    private List<GameObject>                MapObjList = new List<GameObject>();

    public int                              NoAdsItemNum = -1;

    private const int                       Key = 302116; 

    public int                              PlayCount = 0;
    private int                             AnalyticPlayAllCount = 0;
    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so until BuySuccess stores Key this is false
    /// and ads show.
    /// </summary>
    public bool IsKeySame()
    {
        return NoAdsItemNum == Key;
    }

    
    void Awake()
    {
        // This must run first, because it creates MyResource, which ChangeSceneObj uses a few
        // lines later.
        LoadData();
        UICtrl = GameObject.Find("GameUI").GetComponent<GameUICtrl>();
        CamCtrl = GameObject.Find("Main Camera").GetComponent<CameraActionCtrl>();

        // The order of MapList's children sets the map index that ChangeSceneObj uses.
        for (int i = 0; i < GameObject.Find("MapList").transform.childCount; i++)
        {
            MapObjList.Add(GameObject.Find("MapList").transform.GetChild(i).gameObject);
        }

         ChangeSceneObj();

        ADManager = new ADManagerCtrl();
        ADManager.GetInstance().Initialized();

        IAPManager = new IAPManagerCtrl();
        IAPManager.GetInstance();

        AdMobManager = new ADMobManagerCtrl();
        NoAdsItemNum = PlayerPrefs.GetInt("NOADS");

        if (IsKeySame() == false)
        {
            AdMobManager.GetInstance().ShowAD();
        }
        else
        {
            AdMobManager.GetInstance().HideAD();
        }

        AnalyticPlayAllCount = 0;
    }

    private void LoadData()
    {
        MyResource = new ResourcePool();
        MyResource.GetInstance().LoadShip();
        for (int i = 0; i < MyResource.GetInstance().GetShipCount(); i++)
        {
            var obj = MyResource.GetInstance().GetShipObj(i);
            if (obj == null)
                continue;

            // Each prefab is copied and deactivated so OpenSelectShip can activate it later.
            // Skipped nulls shift later ships, so ShipList indexes can differ from resource
            // indexes.
            var spaceShipCtrlObj = Instantiate(obj.GetComponent<SpaceShipCtrl>(), obj.transform.position, Quaternion.identity);

            if (spaceShipCtrlObj == null)
                continue;
            spaceShipCtrlObj.gameObject.SetActive(false);
            ShipList.Add(spaceShipCtrlObj);
        }

        for (int i = 0; i < MyResource.GetInstance().GetLanderCount(); i++)
        {
            var obj = MyResource.GetInstance().GetLanderObj(i);
            if (obj == null)
                continue;

            var LandObj = Instantiate(obj.GetComponent<LanderCtrl>(), obj.transform.position, Quaternion.identity);

            if (LandObj == null)
                continue;
            LandObj.gameObject.SetActive(false);
            LanderList.Add(LandObj);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing advances until a ship has been opened.
        if (SelectShipCtrl)
        {
            // On max mission clear, the ship's SceneChange picks the map and is then set to -1;
            // lander, ship and camera are not updated that frame.
            if (SelectShipCtrl.MaxMissionClear())
            {
                ChangeSceneObj(SelectShipCtrl.SceneChange);
                SelectShipCtrl.SceneChange = -1;
            }            
            else
            {
                if (LanderObj)
                    LanderObj.LanderUpdate();
                SelectShipCtrl.ShipUpdate();
                CamCtrl.CamUpdate();
            }
        }
    }

    /// <summary>
    /// Indexes 0 and 3 use sky 0 and all others use sky 1. For example, idx 2 hides every map,
    /// shows MapObjList[2] and sets sky 1. An idx at or past the count leaves all maps hidden.
    /// </summary>
    private void ChangeSceneObj(int idx = 0)
    {
        if (idx == 0 || idx == 3)
            MyResource.GetInstance().ChangeSky(0);
        else
            MyResource.GetInstance().ChangeSky(1);

        for (int i = 0; i < MapObjList.Count; i++)
        {
            MapObjList[i].SetActive(false);
        }

        if (idx < MapObjList.Count)
            MapObjList[idx].SetActive(true);
    }

    public void ClearGame()
    {
        // The play log is sent before the reset, so the ResourcePool sequence still reflects the
        // round that just ended.
        CustomAnalyticsPlayLog();

        bGameOver = false;
        // This assumes a ship is selected; calling ClearGame with none would dereference null.
        SelectShipCtrl.ResetObj();
        SelectShipCtrl.gameObject.SetActive(false);
        SelectShipCtrl = null;
        CamCtrl.ResetObj();
        UICtrl.ResetObj();
        ChangeSceneObj();
        MyResource.GetInstance().ChangeSky(0);
        MyResource.GetInstance().ReSetSequence(false);

        for (int i = 0; i < LanderList.Count; i++)
        {
            // Each lander is switched on briefly so ReSetObj runs on an active object, and then it
            // is hidden again.
            LanderList[i].gameObject.SetActive(true);
            LanderList[i].ReSetObj();
            LanderList[i].gameObject.SetActive(false);
        }
        LanderIdx = -1;
        LanderObj = null;
    }

    IEnumerator MissionFailedClear()
    {
        UICtrl.ActiveFailedBackground(true);
        // WaitForSeconds uses scaled time, so a zero time scale would hold the panel back.
        yield return new WaitForSeconds(2f);
        MissionPanelOpen(true);
    }

    public void MissionPanelOpen(bool bOpen)
    {
        UICtrl.SetMissionPanel(bOpen);
    }

    public void ResetTouch(int level)
    {
        UICtrl.ReSetGage(true, level);
    }

    public void OpenSelectShip(int idx)
    {
        // An out-of-range index leaves the current selection unchanged.
        if (idx < 0 || idx >= ShipList.Count)
            return;

        SelectShipCtrl = ShipList[idx];
        SelectShipCtrl.gameObject.SetActive(true);
        SelectShipCtrl.ResetParticle();
        ReadyShipIdx = SelectShipCtrl.ShipIndex;
        MyResource.GetInstance().ShipIdx = ReadyShipIdx;

        // Counts ships opened this session; the count is reported by CustomAnalyticsExitLog.
        AnalyticPlayAllCount++;
    }

    public void ShipFire(bool bSuccess)
    {
        if (SelectShipCtrl)
        {
            // After one failed touch, later touches are ignored until ClearGame clears bGameOver.
            if (bGameOver)
                return;

            bGameOver = !bSuccess;

            if (LanderObj)
                LanderObj.SetGameOver(bGameOver);

            SelectShipCtrl.ShipAction(bSuccess);            
            CamCtrl.CamAction(bSuccess);

            if (!bSuccess)
                StartCoroutine("MissionFailedClear");
        }
    }

    public GameObject SelectShipObj()
    {
        if (SelectShipCtrl)
            return SelectShipCtrl.gameObject;
        return null;
    }

    /// <summary>
    /// The lander position takes priority over the ship's, so the camera tracks the lander once one
    /// is active; it returns zero when neither exists.
    /// </summary>
    public Vector3 SelectShipPos()
    {
        if(LanderObj)
            return LanderObj.GetPosition();
        if (SelectShipCtrl)
            return SelectShipCtrl.transform.position;

        return Vector3.zero;
    }

    public void StartLander(int idx)
    {
        bool bInit = false;

        // All landers are hidden first, so at most one stays active after this call.
        for(int i = 0; i < LanderList.Count; i++)
        {
            if (LanderList[i].gameObject.activeSelf)
                LanderList[i].gameObject.SetActive(false);
        }

        if (idx == -1)
        {
            LanderObj = null;
            return;
        }

        // Changing index drops the current lander so a fresh one is taken from LanderList. bInit
        // is true only for index 0 with no current lander. For example, a first StartLander(0)
        // gives true, and a repeat StartLander(0) reuses the same lander with false.
        if (LanderIdx != idx)
            LanderObj = null;
        LanderIdx = idx;
        if (LanderIdx == 0)
            bInit = LanderObj == null;

        Vector3 Pos = Vector3.zero;
        float ActionTime = 0f;
        Quaternion Rot = Quaternion.identity;
        float ActionDistance = 0f;

        // A ship must be selected and idx must be inside LanderList, or these calls fail.
        SelectShipCtrl.GetLanderPos(bInit, out ActionTime, out Pos, out Rot, out ActionDistance);

        if (LanderObj == null)
            LanderObj = LanderList[LanderIdx];

        if(LanderObj)
        {
            LanderObj.gameObject.SetActive(true);
            LanderObj.SetActionData(bInit, ActionTime, Pos, Rot, ActionDistance);
        }
    }
    
    public void ShowBoostAd()
    {
        ADManager.GetInstance().ShowAD(UICtrl);
    }

    public void ChangeBoostAdMob()
    {
        AdMobManager.GetInstance().ShowRewardBasedAd(UICtrl);

        var AEvent = "AdMobChange";
        Dictionary<string, object> eventParam = new Dictionary<string, object>();
        eventParam.Add("UserID", AnalyticsSessionInfo.userId);
        Analytics.CustomEvent(AEvent, eventParam);
    }

    public void LanderCoundownStart(float time)
    {
        UICtrl.StartLanderCountdown(time);
    }

    public void TouchGageCountDown(float time)
    {
        UICtrl.StartGageCountDown(time);
    }

    public SpaceShipCtrl GetShipObj()
    {
        return SelectShipCtrl;
    }

    public void StartBuy()
    {
        IAPManager.GetInstance().BuyNoAds();
    }

    public void BuySuccess()
    {
        // Storing Key makes IsKeySame pass on later launches, and Save writes it to disk now.
        NoAdsItemNum = Key;
        PlayerPrefs.SetInt("NOADS", Key);
        PlayerPrefs.Save();

        if(AdMobManager != null)
        {
            AdMobManager.GetInstance().HideAD();
        }
    }

    private void CustomAnalyticsPlayLog()
    {
        int idx = 0;
        int action = 0;

        MyResource.GetInstance().GetShipSequence(out idx, out action);

        var AEvent = "PlayGameOver";
        Dictionary<string, object> eventParam = new Dictionary<string, object>();
        eventParam.Add("UserID", AnalyticsSessionInfo.userId);
        eventParam.Add("ShipIdx", idx);
        eventParam.Add("LastAction", action);
        Analytics.CustomEvent(AEvent, eventParam);
    }

    public void CustomAnalyticsExitLog()
    {
        var AEvent = "GameExit";
        Dictionary<string, object> eventParam = new Dictionary<string, object>();
        eventParam.Add("UserID", AnalyticsSessionInfo.userId);
        eventParam.Add("PlayAllCount", AnalyticPlayAllCount);
        // realtimeSinceStartup counts real seconds since launch, unaffected by time scale.
        eventParam.Add("AllPlayTimeSec", Time.realtimeSinceStartup);
        Analytics.CustomEvent(AEvent, eventParam);
    }
}
