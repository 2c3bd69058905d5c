/*
 * Loads ship prefabs, two skybox materials, lander prefabs, per-ship camera and ship action
 * scripts (from two JSON text assets) and an 18-entry UI text table, then serves them through
 * index-based getters. LoadShip must run before the getters return data. ShipIdx picks which
 * ship's scripts are read. GetCamAction and GetShipAction each advance their own cursor one step
 * per call and return false once it reaches the end. GetMissionClear reports whether the ship
 * cursor has used up its script, which also changes what GetText returns, and ReSetSequence
 * rewinds all three indices to -1.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ResourcePool
{
    /// <summary>
    /// Shared object handed out by GetInstance; it stays null until GetInstance is first called on
    /// some object.
    /// </summary>
    static ResourcePool instance;
    /// <summary>
    /// One timed camera step read from the camera JSON.
    /// </summary>
    private struct CameraSequenceData
    {
        public int ActionType;
        public float Time;
        public Vector3 Pos;
        public Vector3 Rot;

        /// <summary>
        /// Supplies the defaults kept when a JSON field is empty: ActionType -1 and a rotation of
        /// -180 degrees about Y, with every other value zero.
        /// </summary>
        public void ReSet()
        {
            ActionType = -1;
            Time = 0;
            Pos.x = 0;
            Pos.y = 0;
            Pos.z = 0;
            Rot.x = 0;
            Rot.y = -180;
            Rot.z = 0;
        }
    };

    /// <summary>
    /// One timed ship step; the integer fields use -1 to mean the step does not set that event.
    /// </summary>
    private struct ShipSequenceData
    {
        public int CountDownType;
        public int SceneChange;
        public int TouchLevel;
        public int Separation;
        public int EngineFire;
        public int EngineStop;
        public int LanderIdx;
        public float Time;
        public Vector3 Rot;
        public Vector3 Pos;
        public float Distance;
        /// <summary>
        /// All integer event fields become -1 and all vectors, Time and Distance become zero, so a
        /// field missing from the JSON reads as not set.
        /// </summary>
        public void ReSet()
        {
            SceneChange = -1;
            TouchLevel = -1;
            Time = 0;
            Separation = -1;
            EngineFire = -1;
            EngineStop = -1;
            LanderIdx = -1;
            Pos.x = 0;
            Pos.y = 0;
            Pos.z = 0;
            Rot.x = 0;
            Rot.y = 0;
            Rot.z = 0;
            Distance = 0;
            CountDownType = -1;
        }
    };

    private struct CameraActions
    {
        public List<CameraSequenceData> CameraActionSequence;
    };

    /// <summary>
    /// Outer index matches ShipIdx, following the order of the top-level entries in the camera
    /// JSON.
    /// </summary>
    private List<CameraActions> CameraActionData = new List<CameraActions>();
    private struct SpaceShipActions
    {
        public List<ShipSequenceData> ShipActionSequence;
    };

    private List<SpaceShipActions> ShipActionData = new List<SpaceShipActions>();

    /// <summary>
    /// Number of numbered ship prefabs LoadShip tries to load, named SpaceShip_1 through
    /// SpaceShip_11.
    /// </summary>
    private int MaxSpaceShip = 11;
    private List<GameObject> ShipList = new List<GameObject>(); // 우주선 모델

    /// <summary>
    /// Chooses which ship script both cursors read, and must be set to a valid non-negative index
    /// before calling the action getters; -1 means no ship is selected.
    /// </summary>
    public int ShipIdx = -1;       // 우주선 카운트
    /// <summary>
    /// Index of the last ship step returned; -1 means the next call returns step 0.
    /// </summary>
    private int ShipSequence = -1; //  우주선 액션 시퀸스
    private int CamSequence = -1;  // 카메라 액션 시퀸스
    /// <summary>
    /// Index 0 is EarthSky and index 1 is SpaceSky when both load, since LoadShip adds them in that
    /// order.
    /// </summary>
    private List<UnityEngine.Material> SkyMtrls = new List<UnityEngine.Material>();

    /// <summary>
    /// Filled in the order Lander, Return_1, Return_2, so the LanderIdx values in the ship JSON
    /// refer to positions in this list.
    /// </summary>
    private List<GameObject> LanderObject = new List<GameObject>();
    private List<string> TextGroup = new List<string>();

    public ResourcePool()
    {
    }

    public ResourcePool GetInstance()
    {
        if (instance == null)
        {
            instance = this;
        }

        return instance;
    }

    /// <summary>
    /// Both language branches add 18 strings in the same order, so a given index means the same
    /// message in either language.
    /// </summary>
    private void TextInitialize()
    {
        // Compares the enum's name, so only a system language reported as Korean selects the first
        // table, and every other language gets English.
        if (Application.systemLanguage.ToString() == "Korean")
        {
            TextGroup.Add("로켓발사");
            TextGroup.Add("PUSH");
            TextGroup.Add("닫기");
            TextGroup.Add("우주선이 임무도중 폭발하여 우주비행사 전원이 사망하였습니다.");
            TextGroup.Add("임무를 성공적으로 완수하고 무사귀환 하였습니다.\n여러분의 좋은 평가는 큰 힘이 됩니다.");
            TextGroup.Add("게임준비");
            TextGroup.Add("종료");
            TextGroup.Add("위대한 인류의 발자국을 남길수 있습니다.\n정말 포기 하시겠습니까?");
            TextGroup.Add("최대 60초까지 걸릴 수 있습니다.");
            TextGroup.Add("광고 재생이 실패 하였습니다.\n게임을 재시작 하세요.");
            // Strings with {0:F0} expect a caller to format in a number, which F0 rounds to whole
            // seconds, for example 4.6 shows as 5.
            TextGroup.Add("{0:F0}초 후에 터치 게이지가 활성화 됩니다.");
            TextGroup.Add("게임 로드에 실패하였습니다.\n종료후 다시 시작해주세요.");
            TextGroup.Add("게이지가 범위안에 들어가면\n버튼을 누르세요.");
            TextGroup.Add("지구 귀환까지 {0:F0}초 남았습니다.");
            TextGroup.Add("게임을 진행하기 위해서 광고를 재생합니다.\n광고제거를 구매하시면 모든 광고없이 게임플레이가 가능합니다.");
            TextGroup.Add("광고재생");
            TextGroup.Add("구매하기");
            TextGroup.Add("구매가 실패 하였습니다.");
        }
        else
        {
            TextGroup.Add("Game\nStart");
            TextGroup.Add("PUSH");
            TextGroup.Add("Close");
            TextGroup.Add("The spacecraft exploded during the mission and all of the astronauts were killed.");
            TextGroup.Add("I have successfully completed\nmy mission and returned.\nYour good evaluation is a great strength.");
            TextGroup.Add("Ready");
            TextGroup.Add("Exit");
            TextGroup.Add("We can leave the footprints of\ngreat mankind.\nDo you really want to give up?");
            TextGroup.Add("It takes up to 60 seconds.");
            TextGroup.Add("AD Playback failed.\nPlease restart the game.");
            TextGroup.Add("The touch gauge is activated after {0:F0} seconds.");
            TextGroup.Add("Game load failed.\nPlease quit and restart.");
            TextGroup.Add("When the gauge is within range,\npress the button.");
            TextGroup.Add("Return to Earth in {0:F0} seconds.");
            TextGroup.Add("Play the ad to play the game.\nIf you purchase an ad removal, you can play the game without all ads.");
            TextGroup.Add("Play ads");
            TextGroup.Add("BUY");
            TextGroup.Add("Buy failed.");
        }
    }

    /// <summary>
    /// Returns null for an index past the end, including every index before LoadShip has filled the
    /// table.
    /// </summary>
    public string GetText(int idx)
    {
        if (TextGroup.Count <= idx)
            return null;

        // Entry 3 is the failure message; once the ship script is used up, the success message at
        // index 4 is returned in its place.
        if (idx == 3)
        {
            if(GetMissionClear())
                return TextGroup[4];
        }

        return TextGroup[idx];
    }

    // 시퀸스를 리셋할때는 우주선은 해당하지않음
    public void ReSetSequence(bool bSuccess = false)
    {
        // Setting all three to -1 makes the next getter call start again at step 0; loaded
        // prefabs, materials, scripts and text are kept.
        ShipIdx = -1;
        ShipSequence = -1;
        CamSequence = -1;    
    }

    /// <summary>
    /// Loads every asset and both scripts in one pass and fills the text table; the other getters
    /// depend on it having run.
    /// </summary>
    public void LoadShip()
    {
        // Makes repeat calls do nothing once at least one ship has loaded, which also keeps the
        // scripts and text from being added twice.
        if (ShipList.Count > 0)
            return;

        string path = "";
        for (int i=0; i< MaxSpaceShip; ++i)
        {
            // For i = 0 the path ends in SpaceShip_1, so the last of the eleven is SpaceShip_11.
            path = string.Format("prefabs/Ships/SpaceShip_{0}", i + 1);
            GameObject spaceship = Resources.Load(path) as GameObject;
            // A missing prefab is skipped, so the loaded ships shift down and ShipList indices
            // stop matching the numbers in the file names.
            if (spaceship)
                ShipList.Add(spaceship);
        }

         path = "prefabs/Materials/EarthSky";
         UnityEngine.Material Mtrl = Resources.Load(path) as UnityEngine.Material;
         if(Mtrl)
             SkyMtrls.Add(Mtrl);

         path = "prefabs/Materials/SpaceSky";
        Mtrl = Resources.Load(path) as UnityEngine.Material;
        if (Mtrl)
            SkyMtrls.Add(Mtrl);


        path = "prefabs/Ships/Lander";
        GameObject Landerspaceship = Resources.Load(path) as GameObject;
        if (Landerspaceship)
        {
            // Deactivates the loaded prefab asset itself, so copies made from it start inactive.
            Landerspaceship.SetActive(false);
            LanderObject.Add(Landerspaceship);
        }

        path = "prefabs/Ships/Return_1";
        Landerspaceship = Resources.Load(path) as GameObject;
        if (Landerspaceship)
        {
            Landerspaceship.SetActive(false);
            LanderObject.Add(Landerspaceship);
        }

        path = "prefabs/Ships/Return_2";
        Landerspaceship = Resources.Load(path) as GameObject;
        if (Landerspaceship)
        {
            Landerspaceship.SetActive(false);
            LanderObject.Add(Landerspaceship);
        }

        // Both parsers run after the assets; TextInitialize appends, so it relies on the guard
        // above to run only once.
        CameraJsonDataParser();
        ShipJsonDataParser();
        TextInitialize();
    }

    // 두개의 Json 을 나누어서 읽어들인다. (특수문자 없이..)
    private void CameraJsonDataParser()
    {
        // Expects a top-level array with one entry per ship, each holding an array of step
        // objects; the outer position becomes the ShipIdx that reads it.
        TextAsset json = Resources.Load("JsonFile/CamAction") as TextAsset;
        SimpleJSON.JSONNode jsonData = SimpleJSON.JSON.Parse(json.text);
        
        for (int i = 0; i < jsonData.Count; i++)
        {
            CameraActions Actions;
            Actions.CameraActionSequence = new List<CameraSequenceData>();
            SimpleJSON.JSONNode nodeData = jsonData[i];
            for(int j=0; j< nodeData.Count; j++)
            {
                SimpleJSON.JSONNode nodeDataX = nodeData[j];
                CameraSequenceData sequenceData = new CameraSequenceData();
                sequenceData.ReSet();

                // A field whose Value is empty keeps the ReSet default instead of being parsed.
                if(nodeDataX["ActionType"].Value.Length > 0)
                    sequenceData.ActionType= int.Parse(nodeDataX["ActionType"].Value);

                // Invariant culture makes "1.5" parse the same on devices whose locale writes
                // decimals with a comma.
                if(nodeDataX["Time"].Value.Length > 0)
                    sequenceData.Time = float.Parse(nodeDataX["Time"].Value, CultureInfo.InvariantCulture);

                if(nodeDataX["PosX"].Value.Length > 0)
                    sequenceData.Pos.x = float.Parse(nodeDataX["PosX"].Value, CultureInfo.InvariantCulture);

                if(nodeDataX["PosY"].Value.Length > 0)
                    sequenceData.Pos.y = float.Parse(nodeDataX["PosY"].Value, CultureInfo.InvariantCulture);

                if (nodeDataX["PosZ"].Value.Length > 0)
                    sequenceData.Pos.z = float.Parse(nodeDataX["PosZ"].Value, CultureInfo.InvariantCulture);

                if(nodeDataX["RotX"].Value.Length > 0)
                    sequenceData.Rot.x = float.Parse(nodeDataX["RotX"].Value, CultureInfo.InvariantCulture);

                if(nodeDataX["RotY"].Value.Length > 0)
                    sequenceData.Rot.y = float.Parse(nodeDataX["RotY"].Value, CultureInfo.InvariantCulture);

                if(nodeDataX["RotZ"].Value.Length > 0)
                    sequenceData.Rot.z = float.Parse(nodeDataX["RotZ"].Value, CultureInfo.InvariantCulture);

                Actions.CameraActionSequence.Add(sequenceData);
            }

            // CameraActions is a struct, but its list is a reference, so the stored copy shares
            // the steps added above.
            CameraActionData.Add(Actions);
        }
    }

    /// <summary>
    /// Hands out the next camera step for the current ship and returns false with zeroed outputs
    /// and ActionType -1 once no step is left.
    /// </summary>
    public bool GetCamAction(out float Time, out Vector3 Pos, out Vector3 Rot, out int ActionType)
    {
        // With three steps, calls return steps 0, 1 and 2; on the fourth call the cursor is 2 and
        // 3 >= 3, so it stops.
        if (ShipIdx >= CameraActionData.Count 
            || (CamSequence+1) >= CameraActionData[ShipIdx].CameraActionSequence.Count)
        {
            Pos = new Vector3();
            Rot = new Vector3();
            ActionType = -1;
            Time = 0;
            return false;
        }

        // Advances before reading because the cursor holds the last step returned, starting at -1.
        CamSequence++;
        Time = CameraActionData[ShipIdx].CameraActionSequence[CamSequence].Time;
        Pos.x = CameraActionData[ShipIdx].CameraActionSequence[CamSequence].Pos.x;
        Pos.y = CameraActionData[ShipIdx].CameraActionSequence[CamSequence].Pos.y;
        Pos.z = CameraActionData[ShipIdx].CameraActionSequence[CamSequence].Pos.z;
        Rot.x = CameraActionData[ShipIdx].CameraActionSequence[CamSequence].Rot.x;
        Rot.y = CameraActionData[ShipIdx].CameraActionSequence[CamSequence].Rot.y;
        Rot.z = CameraActionData[ShipIdx].CameraActionSequence[CamSequence].Rot.z;
        ActionType = CameraActionData[ShipIdx].CameraActionSequence[CamSequence].ActionType;

        return true;
    }

    /// <summary>
    /// Same layout and empty-field rule as the camera parser, with seven integer event fields plus
    /// Distance and CountDownType.
    /// </summary>
    private void ShipJsonDataParser()
    {
        TextAsset json = Resources.Load("JsonFile/ShipAction") as TextAsset;
        SimpleJSON.JSONNode jsonData = SimpleJSON.JSON.Parse(json.text);

        for (int i = 0; i < jsonData.Count; i++)
        {
            SpaceShipActions Actions;
            Actions.ShipActionSequence = new List<ShipSequenceData>();
            SimpleJSON.JSONNode nodeData = jsonData[i];
            for(int j=0; j< nodeData.Count; j++)
            {
                SimpleJSON.JSONNode nodeDataX = nodeData[j];
                ShipSequenceData sequenceData = new ShipSequenceData();
                sequenceData.ReSet();
                if(nodeDataX["SceneChange"].Value.Length > 0)
                    sequenceData.SceneChange = int.Parse(nodeDataX["SceneChange"].Value);

                if(nodeDataX["Time"].Value.Length > 0)
                    sequenceData.Time = float.Parse(nodeDataX["Time"].Value, CultureInfo.InvariantCulture);

                if(nodeDataX["TouchLevel"].Value.Length > 0)
                    sequenceData.TouchLevel = int.Parse(nodeDataX["TouchLevel"].Value);

                if(nodeDataX["Separation"].Value.Length > 0)
                    sequenceData.Separation = int.Parse(nodeDataX["Separation"].Value);

                if(nodeDataX["EngineFire"].Value.Length > 0)
                    sequenceData.EngineFire = int.Parse(nodeDataX["EngineFire"].Value);

                if(nodeDataX["EngineStop"].Value.Length > 0)
                    sequenceData.EngineStop = int.Parse(nodeDataX["EngineStop"].Value);

                if(nodeDataX["LanderIdx"].Value.Length > 0)
                    sequenceData.LanderIdx = int.Parse(nodeDataX["LanderIdx"].Value);

                if (nodeDataX["PosX"].Value.Length > 0)
                    sequenceData.Pos.x = float.Parse(nodeDataX["PosX"].Value, CultureInfo.InvariantCulture);

                if (nodeDataX["PosY"].Value.Length > 0)
                    sequenceData.Pos.y = float.Parse(nodeDataX["PosY"].Value, CultureInfo.InvariantCulture);

                if (nodeDataX["PosZ"].Value.Length > 0)
                    sequenceData.Pos.z = float.Parse(nodeDataX["PosZ"].Value, CultureInfo.InvariantCulture);

                if (nodeDataX["RotX"].Value.Length > 0)
                    sequenceData.Rot.x = float.Parse(nodeDataX["RotX"].Value, CultureInfo.InvariantCulture);

                if (nodeDataX["RotY"].Value.Length > 0)
                    sequenceData.Rot.y = float.Parse(nodeDataX["RotY"].Value, CultureInfo.InvariantCulture);

                if (nodeDataX["RotZ"].Value.Length > 0)
                    sequenceData.Rot.z = float.Parse(nodeDataX["RotZ"].Value, CultureInfo.InvariantCulture);

                if (nodeDataX["Distance"].Value.Length > 0)
                    sequenceData.Distance = float.Parse(nodeDataX["Distance"].Value, CultureInfo.InvariantCulture);

                if (nodeDataX["CountDownType"].Value.Length > 0)
                    sequenceData.CountDownType = int.Parse(nodeDataX["CountDownType"].Value);

                Actions.ShipActionSequence.Add(sequenceData);
            }
            
            ShipActionData.Add(Actions);
        }
    }

    /// <summary>
    /// Advances the ship cursor independently of the camera cursor, so the two scripts can have
    /// different lengths and are stepped separately by callers.
    /// </summary>
    public bool GetShipAction(out float Time, out Vector3 Pos, out Vector3 Rot, 
        out float Distance, out int SceneChange, out int TouchLevel, out int SeparationLevel,
        out int EngineFire, out int EngineStop, out int LanderIdx, out int CountDownType)
    {
        // When no steps are left, every integer output becomes -1 and the floats and vectors zero,
        // matching the ReSet defaults.
        if (ShipIdx >= ShipActionData.Count 
            || (ShipSequence+1) >= ShipActionData[ShipIdx].ShipActionSequence.Count)
        {
            Pos = new Vector3();
            Rot = new Vector3();
            Distance = 0;
            Time = 0;
            SceneChange = -1;
            TouchLevel = -1;
            SeparationLevel = -1;
            EngineFire = -1;
            EngineStop = -1;
            LanderIdx = -1;
            CountDownType = -1;
            return false;
        }
        
        // Pre-increment as in GetCamAction, so step 0 is returned first after a reset.
        ShipSequence++;
        Time = ShipActionData[ShipIdx].ShipActionSequence[ShipSequence].Time;
        Pos.x = ShipActionData[ShipIdx].ShipActionSequence[ShipSequence].Pos.x;
        Pos.y = ShipActionData[ShipIdx].ShipActionSequence[ShipSequence].Pos.y;
        Pos.z = ShipActionData[ShipIdx].ShipActionSequence[ShipSequence].Pos.z;
        Rot.x = ShipActionData[ShipIdx].ShipActionSequence[ShipSequence].Rot.x;
        Rot.y = ShipActionData[ShipIdx].ShipActionSequence[ShipSequence].Rot.y;
        Rot.z = ShipActionData[ShipIdx].ShipActionSequence[ShipSequence].Rot.z;
        SceneChange = ShipActionData[ShipIdx].ShipActionSequence[ShipSequence].SceneChange;
        TouchLevel = ShipActionData[ShipIdx].ShipActionSequence[ShipSequence].TouchLevel;
        SeparationLevel = ShipActionData[ShipIdx].ShipActionSequence[ShipSequence].Separation;
        EngineFire = ShipActionData[ShipIdx].ShipActionSequence[ShipSequence].EngineFire;
        EngineStop = ShipActionData[ShipIdx].ShipActionSequence[ShipSequence].EngineStop;
        LanderIdx = ShipActionData[ShipIdx].ShipActionSequence[ShipSequence].LanderIdx;
        Distance = ShipActionData[ShipIdx].ShipActionSequence[ShipSequence].Distance;
        CountDownType = ShipActionData[ShipIdx].ShipActionSequence[ShipSequence].CountDownType;

        return true;
    }

    /// <summary>
    /// True once the ship cursor has returned the last step: with five steps, a cursor at 4 gives 5
    /// &gt;= 5. A ship with an empty script counts as clear right away.
    /// </summary>
    public bool GetMissionClear()
    {
        // Reads the same end condition GetShipAction uses to stop, so this becomes true at the
        // point that method would next return false.
        if (ShipIdx < ShipActionData.Count
          && (ShipSequence + 1) >= ShipActionData[ShipIdx].ShipActionSequence.Count)
        {
            return true;
        }

        return false;
    }

    public int GetShipCount()
    {
        return ShipList.Count;
    }

    public int GetLanderCount()
    {
        return LanderObject.Count;
    }

    /// <summary>
    /// Returns the loaded prefab, not an instance, or null for an index past the end.
    /// </summary>
    public GameObject GetShipObj(int idx)
    {
        if(idx < ShipList.Count)
            return ShipList[idx];

        return null;
    }

    /// <summary>
    /// Swaps the scene skybox to the material at that position in SkyMtrls; 0 and 1 follow the load
    /// order.
    /// </summary>
    public void ChangeSky(int idx)
    {
        RenderSettings.skybox = SkyMtrls[idx];
    }

    public GameObject GetLanderObj(int idx)
    {
        // -1 is the default LanderIdx for a step with no lander, so it returns null instead of
        // indexing.
        if(idx == -1 || idx >= LanderObject.Count)
            return null;

        return LanderObject[idx];
    }

    /// <summary>
    /// Exposes both values so callers can see how far the ship script has run without advancing it.
    /// </summary>
    public void GetShipSequence(out int _ShipIdx, out int _ShipSequence)
    {
        _ShipSequence = ShipSequence;
        _ShipIdx = ShipIdx;
    }

}
