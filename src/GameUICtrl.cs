/*
 * Drives the launch screen. Start looks up the panels by scene name and hides them, and Update
 * advances three timers (the launch gauge and two countdown labels) while a ship exists and the
 * game isn't over. Picking a ship spends one of the manager's plays unless IsKeySame holds, or
 * opens the buy panel once no plays are left; a finished reward ad sets plays back to two.
 * Starting shows the gauge, and StartShip fires the ship, passing whether the fill lay inside a
 * randomly placed target window.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SimpleJSON;

public class GameUICtrl : MonoBehaviour
{
    private GameManagerCtrl Manager;

    private GameObject PercentGage;
    private float PlayingTime;

    private Image TouchAreaImg;
    /// <summary>
    /// Centre of the target window as a fill fraction, with TouchRange as its half-width;
    /// SetTouchLevel sets both.
    /// </summary>
    private float TouchfillAmount;
    private float MinTouchfillAmount;
    private float MaxTouchfillAmount;
    private float TouchRange;
    private float LanderCount;
    private float GageCount;

    private float CountTime = 2.0f;
    private int TouchLevel = 5;
    /// <summary>
    /// Stays -1 until SelectShipNum stores a choice; StartGame forwards it as is.
    /// </summary>
    private int SelectShipIndex = -1;

    private string StrCountFormat;
    private bool bKoreaSystem;
    private string GoogleUrl = "https://play.google.com/store/apps/details?id=com.CalbeNix.SpaceLaunch";

    private GameObject MissionPanel;
    private GameObject GameStartBtn;
    private GameObject GameADBtn;
    private GameObject GameExitObj;
    private GameObject ADFailedObj;
    private GameObject LanderCountdownObj;
    private GameObject GageCountdownObj;
    private GameObject FailedBackground;
    private GameObject ExitBtn;
    private GameObject ExplanationObj;
    private GameObject ExplanationBtn;
    private GameObject SelectShipObj;
    private GameObject BuySelectObj;
    private GameObject BuyFailedObj;

    private ResourcePool MyResource;

    // Use this for initialization
    void Start()
    {
        MyResource = new ResourcePool();
        // Each lookup needs the object to be active and named exactly this way at startup, since
        // GameObject.Find returns null otherwise and the SetActive calls below would then throw.
        Manager = GameObject.Find("GameManager").GetComponent<GameManagerCtrl>();
        PercentGage = GameObject.Find("GageBackground");
        TouchAreaImg = GameObject.Find("TouchArea").GetComponent<Image>();
        MissionPanel = GameObject.Find("MissionPanel");
        GameStartBtn = GameObject.Find("GameStartObj");
        GameADBtn = GameObject.Find("GameADObj");
        GameExitObj = GameObject.Find("ExitPanel");
        ADFailedObj = GameObject.Find("ADFaildPanel");
        LanderCountdownObj = GameObject.Find("CountdownText");
        FailedBackground = GameObject.Find("FailedBackground");
        GageCountdownObj = GameObject.Find("GageCountText");
        ExitBtn = GameObject.Find("ExitBtn");
        ExplanationObj = GameObject.Find("ExplanationPanel");
        ExplanationBtn = GameObject.Find("ExplanationBtn");
        SelectShipObj = GameObject.Find("SelectShipPanel");
        BuySelectObj = GameObject.Find("BuySelectPanel");
        BuyFailedObj = GameObject.Find("BuyFaildPanel");

        MissionPanel.SetActive(false);
        GameStartBtn.SetActive(false);
        GameExitObj.SetActive(false);
        ADFailedObj.SetActive(false);
        LanderCountdownObj.SetActive(false);
        FailedBackground.SetActive(false);
        GageCountdownObj.SetActive(false);
        ExplanationObj.SetActive(false);
        SelectShipObj.SetActive(false);
        BuySelectObj.SetActive(false);
        BuyFailedObj.SetActive(false);

        ReSetGage(false);

        bKoreaSystem = Application.systemLanguage.ToString() == "Korean";
    }

    // Update is called once per frame
    void Update()
    {
        // Runs on every frame the key is held, so the panel simply stays open.
        if ((Application.platform == RuntimePlatform.Android) && Input.GetKey(KeyCode.Escape))
        {
            ExitObjOpen();
        }

        // Returning here also pauses the gauge and both countdowns, so nothing fires after game
        // over.
        if (Manager.bGameOver || Manager.GetShipObj() == null)
        {
            return;
        }

        CalcuPercentGage();
        CalcuLanderCount();
        CalcuGageCount();
    }

    private void CalcuPercentGage()
    {
        if (PercentGage.activeSelf)
        {
            PlayingTime += Time.deltaTime;

            // Fill is elapsed time over duration: with CountTime 0.9, 0.45 s in gives 0.5.
            // Reaching the full time fires the ship automatically, at a fill above every target
            // window, so it counts as a miss.
            PercentGage.transform.GetChild(0).GetComponent<Image>().fillAmount = PlayingTime / CountTime;

            if (PlayingTime >= CountTime)
            {
                StartShip();
            }
        }
    }

    private void CalcuLanderCount()
    {
        if (LanderCountdownObj.activeSelf)
        {
            LanderCount -= Time.deltaTime;

            if (LanderCount > 0)
            {
                // Truncates and adds one so the label counts 3, 2, 1: 2.3 s left shows 3 and 0.4 s
                // shows 1.
                int ShowNum = (int)LanderCount;
                StrCountFormat = MyResource.GetInstance().GetText(13);
                LanderCountdownObj.GetComponent<Text>().text = string.Format(StrCountFormat, (ShowNum + 1));
            }
            else
            {
                LanderCountdownObj.GetComponent<Text>().text = string.Empty;
                LanderCountdownObj.SetActive(false);
            }
        }
    }

    private void CalcuGageCount()
    {
        if (GageCountdownObj.activeSelf)
        {
            GageCount -= Time.deltaTime;

            // The label stays blank until less than three seconds remain, then counts down like
            // the lander label; for example, 2.7 shows 3.
            if (GageCount < 3)
            {
                if (GageCount > 0)
                {
                    int ShowNum = (int)GageCount;
                    StrCountFormat = MyResource.GetInstance().GetText(10);
                    GageCountdownObj.GetComponent<Text>().text = string.Format(StrCountFormat, (ShowNum + 1));
                }
                else
                {
                    GageCountdownObj.GetComponent<Text>().text = string.Empty;
                    GageCountdownObj.SetActive(false);
                }
            }
            else
            {
                GageCountdownObj.GetComponent<Text>().text = string.Empty;
            }

            
        }
    }

    private bool GetPercentGage()
    {
        if (PercentGage.activeSelf)
        {
            float fFill = PercentGage.transform.GetChild(0).GetComponent<Image>().fillAmount;

            // Both bounds are strict: at Normal, with centre 0.7 and range 0.1, only a fill
            // strictly between 0.6 and 0.8 is a hit. An inactive gauge always misses.
            if (fFill < TouchfillAmount + TouchRange && fFill > TouchfillAmount - TouchRange)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the screen to its pre-game state. SetGameReady(false) runs after the start button is
    /// shown, so it ends up hidden again and the ad button is shown instead.
    /// </summary>
    public void ResetObj()
    {
        GameStartBtn.SetActive(true);
        ReSetGage(false);
        SetGameReady(false);
        GameExitObj.SetActive(false);
        ActiveFailedBackground(false);
        ExitBtn.SetActive(true);
        GageCountdownObj.SetActive(false);
        GageCount = 0.0f;

        ExplanationBtn.SetActive(true);
        ExplanationObj.SetActive(false);
        
        SelectShipObj.SetActive(false);
        BuySelectObj.SetActive(false);
        BuyFailedObj.SetActive(false);
        ADFailedObj.SetActive(false);
    }

    public void SetMissionPanel(bool bOpen = true)
    {
        MissionPanel.SetActive(bOpen);

        TextGroupCtrl MissionTextCtrl = MissionPanel.transform.GetChild(0).GetComponent<TextGroupCtrl>();

        if (!bOpen)
        {
            // Check Mission Clear.
            // If success, go to the google play store.
            
            if (MyResource.GetInstance().GetMissionClear())
            {                
                Application.OpenURL(GoogleUrl);
            }

            // The game is cleared whether or not the store page was opened.
            Manager.ClearGame();

        }
        else
        {
            // The text index comes from the panel's first child; a null lookup leaves the old text
            // in place.
            string StrMission = MyResource.GetInstance().GetText(MissionTextCtrl.GetIndex());

            if (StrMission != null)
            {
                MissionTextCtrl.GetComponent<Text>().text = StrMission;
            }
        }
    }

    public void ReSetGage(bool bActive, int Level = 0)
    {
        PlayingTime = 0.0f;
        PercentGage.SetActive(bActive);

        if (bActive)
        {
            // Only an active gauge picks a level; SelectShip passes none, so it always gets the
            // default of 0.
            SetTouchLevel(Level);
        }
    }

    public void SelectShip(int idx)
    {
        Manager.OpenSelectShip(idx);
        ReSetGage(true);
        GameStartBtn.SetActive(false);

        ExitBtn.SetActive(false);
        ExplanationBtn.SetActive(false);
    }

    public void StartGame()
    {
        SelectShip(SelectShipIndex);
    }

    public void StartAD()
    {
        Manager.ShowBoostAd();
        BuySelectObj.SetActive(false);
    }

    public void ChangeStartAdMob()
    {
        Manager.ChangeBoostAdMob();
    }

    public void SetGameReady(bool bReady)
    {
        GameStartBtn.SetActive(bReady);
        GameADBtn.SetActive(!bReady);
    }

    public void GameAdFaild(bool bOpen)
    {
        // Acts only while the start button is hidden; closing the panel resets the whole screen.
        if (!GameStartBtn.activeSelf)
        {
            ADFailedObj.SetActive(bOpen);

            if (!bOpen)
            {
                ResetObj();
            }
        }
    }

    public void StartShip()
    {
        // The hit test must run before ReSetGage hides the gauge, because GetPercentGage reports a
        // miss once the gauge is inactive.
        Manager.ShipFire(GetPercentGage());
        ReSetGage(false);
    }

    public void ExitObjOpen()
    {
        GameExitObj.SetActive(true);
    }

    public void ExitGame(bool bExit)
    {
        if (!bExit)
        {
            GameExitObj.SetActive(bExit);
        }
        else
        {
            Manager.CustomAnalyticsExitLog();
            // The exit is logged first because killing the process ends the app immediately.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }

    public void ExplanationOpen(bool bOpen)
    {
        ExplanationObj.SetActive(bOpen);

        // Korean-language systems see child 1; all others see child 0.
        if (bKoreaSystem)
        {
            ExplanationObj.transform.GetChild(0).gameObject.SetActive(false);
            ExplanationObj.transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            ExplanationObj.transform.GetChild(0).gameObject.SetActive(true);
            ExplanationObj.transform.GetChild(1).gameObject.SetActive(false);
        }
      
    }

    public void StartGageCountDown(float time)
    {
        GageCount = time;
        GageCountdownObj.SetActive(true);
    }

    public void StartLanderCountdown(float time)
    {
        LanderCount = time;
        LanderCountdownObj.SetActive(true);
    }

    public void ActiveFailedBackground(bool bActive)
    {
        FailedBackground.SetActive(bActive);
    }

    private void SetTouchLevel(int Level)
    {
        TouchLevel = Level;

        // Fallback for levels outside 0 to 3, which also keep the previous target window and
        // touch-area offsets.
        CountTime = 1.0f;

        switch (TouchLevel)
        {
            case 0: // Easy
                CountTime = 1.5f;
                // Random.Range with int arguments excludes the upper bound, so this gives 0.6 or
                // 0.7.
                TouchfillAmount = UnityEngine.Random.Range(6, 8) / 10.0f;
                CalcuOffset(1.4f);
                break;
            case 1: // Normal
                CountTime = 0.9f;
                TouchfillAmount = UnityEngine.Random.Range(6, 8) / 10.0f;
                CalcuOffset(1.0f);
                break;
            case 2: // Hard
                CountTime = 0.8f;
                TouchfillAmount = UnityEngine.Random.Range(5, 7) / 10.0f;
                CalcuOffset(0.7f);
                break;
            case 3: // Hardest
                CountTime = 0.8f;
                // This gives 0.3, 0.4 or 0.5.
                TouchfillAmount = UnityEngine.Random.Range(3, 6) / 10.0f;
                CalcuOffset(0.6f);
                break;
        }
    }

    private void CalcuOffset(float Range)
    {
        // Range is given in tenths of the fill: a Range of 1.0 gives a half-width of 0.1.
        TouchRange = Range / 10.0f;
        // Places the touch area on a 500-unit scale. At centre 0.7 and Range 1.0, the bottom
        // offset is 350 - 50 = 300 and the top offset is 350 + 50 - 500 = -100, so the area spans
        // 300 to 400 in a 500-tall parent, matching the 0.6 to 0.8 hit window.
        MaxTouchfillAmount = 500.0f * TouchfillAmount + Range * 50.0f - 500.0f;
        MinTouchfillAmount = 500.0f * TouchfillAmount - Range * 50.0f;
        TouchAreaImg.GetComponent<RectTransform>().offsetMax = new Vector2(TouchAreaImg.GetComponent<RectTransform>().offsetMax.x, MaxTouchfillAmount);
        TouchAreaImg.GetComponent<RectTransform>().offsetMin = new Vector2(TouchAreaImg.GetComponent<RectTransform>().offsetMin.x, MinTouchfillAmount);
    }

    public void SelectShipNum(int _Num)
    {
        SelectShipIndex = _Num;
        SelectShipObj.SetActive(false);

        // Play is free when IsKeySame holds. Otherwise one stored play is spent, and with none
        // left the buy panel opens instead.
        if (Manager.IsKeySame())
        {
            SetGameReady(true);
        }
        else
        {
            if (Manager.PlayCount > 0)
            {
                Manager.PlayCount--;
                SetGameReady(true);
            }
            else
            {
                BuySelectObj.SetActive(true);
            }
        }
    }

    public void StartSelectShip()
    {
        SelectShipObj.SetActive(true);
        GameADBtn.SetActive(false);
    }

    public void StartBuy()
    {
        BuySelectObj.SetActive(false);
        Manager.StartBuy();
    }

    public void NoAdsItemBuySuccess()
    {
        Manager.BuySuccess();
    }

    public void BuyFailed()
    {
        BuyFailedObj.SetActive(true);
    }

    public void SetPlayCount()
    {
        // Runs after a completed reward ad and replaces the count rather than adding to it.
        Manager.PlayCount = 2;
    }

}
