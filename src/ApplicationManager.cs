/*
 * Holds the game's shared state in one instance set in Awake. Awake parses the item, unit and
 * enemy CSV tables from Resources and reads saved progress from PlayerPrefs, and LoadStageData
 * later turns a per-stage CSV into a flat list of timed events. Screen fitting runs in two steps:
 * GetScreenSize, invoked 0.1 s after Awake, lowers the resolution and records the working width,
 * and SetGameWindowSize then sizes and places the main camera from those values. Scene changes
 * fade a "Fade" object to opaque and load the next scene when the tween ends, and FadeIn fades it
 * back. Banner and interstitial ads must be requested before they are shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using GoogleMobileAds.Api ;

/// <summary>
/// ロード初期化
/// 広告作りました
/// </summary>
public class ApplicationManager : MonoBehaviour
{
    //汎用背景カラーカメラ
    private Camera _backgroundCamera;

    /// <summary>
    /// Both start at -1 and are filled in only by GetScreenSize, so SetGameWindowSize gives sizes
    /// that match the screen only after that call.
    /// </summary>
    private float screenWidth = -1f;	// 画像の幅（px単位、解像度変更後）
    private float screenHeight = -1f;	// 画像の高さ（px単位、解像度変更後）
    /// <summary>
    /// Stays -1 unless GetScreenSize finds the screen wider than 10:16, and SetGameWindowSize takes
    /// any value above -1 as the signal to narrow the camera and add side strips.
    /// </summary>
    private float cameraWidth = -1f;  // 画像の幅に対するカメラ幅の割合

    // ゲーム画面の左右にできる黒い部分の色
    private Color32 backgroundColor = Color.black;

    /// <summary>
    /// Set by SceneChange and read by FadeOutComplete once the fade ends.
    /// </summary>
    string SceneName;                                      //切り替え先のシーン名

    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened ApplicationManager.
    /// </summary>
    public static ApplicationManager instance = null;
    public bool InterstitialFlg = false;                  //インタースティシャルフラグ

    private BannerView bannerView;
    private InterstitialAd interstitial;


    /// <summary>
    /// Filled once in Awake from the CSV tables, and row order gives each entry its index.
    /// </summary>
    public List<UnitData> ListUnitData = new List<UnitData>();
    public List<ItemData> ListItemData = new List<ItemData>();
    public List<EnemyData> ListEnemyData = new List<EnemyData>();
    public List<StageData> ListStageData = new List<StageData>();
    /// <summary>
    /// Eight slots each, created as -1 in Awake and then overwritten from PlayerPrefs.
    /// </summary>
    public List<int> ListUserDeck = new List<int>();
    public List<int> ListUserDeckItem = new List<int>();
    /// <summary>
    /// Holds one flag per item row followed by one per unit row, in table order, so a unit's flag
    /// sits at its unit index plus the item count.
    /// </summary>
    public List<bool> ListUnlock = new List<bool>();

    public int SoundOnFlg = 1;
    public int BoueiPoint = 0;
    public int LevelUnlock = 0;

    public int PlayStage = -1;

    public bool SceneChangeStartFlg = false;
    public GameObject NowProcessButton;


    void Awake()
    {
        // If no object named "Init" exists, the "Init" scene is loaded. Awake does not return here
        // and still runs everything below.
        if (GameObject.Find("Init") == null)
        {
            Application.LoadLevel("Init");
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        Debug.Log("=== Application Startup ===");

        //垂直同期 0:使わない　１：1/60　２：1/30
        QualitySettings.vSyncCount = 0;
        //FPS制御
        Application.targetFrameRate = 30;

        // Each item_data line is PrefabName,Name,PriceRate,Caption. Every line must have at least
        // four comma-separated fields, because a shorter line throws on indexing and blank lines
        // are not skipped.
        TextAsset ItemData = Resources.Load("item_data", typeof(TextAsset)) as TextAsset;
        // CRLF is turned into LF first, so files saved with Windows line endings split into the
        // same rows with no stray carriage return on the last field.
        string[] ItemDataExp = ItemData.text.Replace("\r\n", "\n").Split('\n');

        foreach (string StrData in ItemDataExp)
        {
            ItemData Data = new ItemData();
            string[] Exp = StrData.Split(',');
            Data.PrefabName = Exp[0];
            Data.Name = Exp[1];
            Data.PriceRate = float.Parse(Exp[2], CultureInfo.InvariantCulture);
            Data.Caption = Exp[3];
            ListItemData.Add(Data);
            // Item flags are added before any unit flags, which fixes the order of ListUnlock.
            ListUnlock.Add(false);
        }

        int i = 0;

        // unit_data lines are PrefabName,Name,Price,R,G,B,Caption, with colour channels on a 0–255
        // scale.
        TextAsset UnitData = Resources.Load("unit_data", typeof(TextAsset)) as TextAsset;
        string[] UnitDataExp = UnitData.text.Replace("\r\n", "\n").Split('\n');

        foreach (string StrData in UnitDataExp)
        {
            UnitData Data = new UnitData();
            string[] Exp = StrData.Split(',');
            Data.PrefabName = Exp[0];
            Data.Name = Exp[1];
            Data.Price = int.Parse(Exp[2]);

            // The first 20 unit rows get their colour brightened by 1.5. For example, 170 becomes
            // 170 / 255 * 1.5 = 1.0, while a later row with 170 stays at about 0.67, and channels
            // above 1 are not clamped here.
            if(i < 20)
            {
                Data.MenuColor = new Color(float.Parse(Exp[3], CultureInfo.InvariantCulture) / 255 * 1.5f, float.Parse(Exp[4], CultureInfo.InvariantCulture) / 255 * 1.5f , float.Parse(Exp[5], CultureInfo.InvariantCulture) / 255 * 1.5f);
            }
            else
            {
                Data.MenuColor = new Color(float.Parse(Exp[3], CultureInfo.InvariantCulture) / 255, float.Parse(Exp[4], CultureInfo.InvariantCulture) / 255, float.Parse(Exp[5], CultureInfo.InvariantCulture) / 255);
            }

            Data.Caption = Exp[6];
            ListUnitData.Add(Data);
            ListUnlock.Add(false);
            i++;
        }

        // enemy_data lines are PrefabName,Name,Caption. The prefab is loaded from
        // Resources/Prefab/Enemy by the first field, and a name with no matching prefab leaves
        // Data.Prefab null.
        TextAsset EnemyData = Resources.Load("enemy_data", typeof(TextAsset)) as TextAsset;
        string[] EnemyDataExp = EnemyData.text.Replace("\r\n", "\n").Split('\n');

        foreach (string StrData in EnemyDataExp)
        {
            EnemyData Data = new EnemyData();
            string[] Exp = StrData.Split(',');
            Data.PrefabName = Exp[0];
            Data.Name = Exp[1];
            Data.Caption = Exp[2];
            Data.Prefab = Resources.Load("Prefab/Enemy/" + Exp[0]) as GameObject;
            ListEnemyData.Add(Data);
        }

        // The eight deck slots must exist before DataLoad runs, because DataLoad assigns by index
        // rather than adding.
        for (int j = 0; j < 8; j++)
        {
            ListUserDeck.Add(-1);
            ListUserDeckItem.Add(-1);
        }

        // DataLoad walks ListUnlock.Count, so it has to come after all three tables have been
        // read.
        DataLoad();

        // Screen fitting runs 0.1 s later through Invoke, so screenWidth, screenHeight and
        // cameraWidth stay at -1 until then.
        Invoke("GetScreenSize", 0.1f);
    }


    //ステージデータのロード
    public void LoadStageData(int StageID)
    {
        // Builds events from Resources/stage_data_<StageID>. A row whose first field is an integer
        // adds a wait event (EventID -3) and, for values over 15, two boss events. Any other row
        // turns each non-empty cell after the first into one event.
        Debug.Log("LoadStageData" + StageID);

        // Clearing first means each call replaces the previous stage's events instead of appending
        // to them.
        ListStageData.Clear();

        // Maps CSV column i (counting from 1) to EventID ids[i-1], so column 4 gives 4 and column
        // 5 gives 3. Rows may have at most 17 fields, or ids is indexed past its 16 entries.
        int[] ids = new int[]{
            0,1,2,4,3,5,10,7,8,13,12,11,6,9,15,14
        };

        // Counts every line read, blank ones included, so Waitcnt == 1 means the first line of the
        // file.
        int Waitcnt = 0;

        TextAsset StageData = Resources.Load("stage_data_" + StageID, typeof(TextAsset)) as TextAsset;
        string[] StageDataExp = StageData.text.Replace("\r\n", "\n").Split('\n');

    
        // Set by a wait row so that the first event of the next spawn row uses the delay 5 instead
        // of 10.
        bool isJobWait = false;
        foreach (string StrData in StageDataExp)
        {
            string[] Exp = StrData.Split(',');

            Waitcnt++;

            int num;
            if (int.TryParse(Exp[0], out num) == true)
            {
                //待機リセット　所持金をつける
                StageData SData = new StageData();
                // The wait on the first line uses EventTime 3, and every later wait uses 10.
                if (Waitcnt == 1)
                {
                    SData.EventTime = 3;
                }
                else
                {
                    SData.EventTime = 10;
                }

                SData.EventID = -3;
                SData.EventSubID1 = int.Parse(Exp[0]);
                ListStageData.Add(SData);
                isJobWait = true;

                // For example, a wait row "16" that is not the first line yields three events:
                // (-3, sub 16, time 10), (16, sub 1, time 0) and (16, sub 0, time 10000). On the
                // first line the wait's time is 3 and the second event's time is 20.
                if (int.Parse(Exp[0]) > 15)
                {
                    //ボス予告
                    SData = new StageData();
                    SData.EventTime = 0;
                    if (Waitcnt == 1)
                    {
                        SData.EventTime = 20;
                    }
                    SData.EventID = int.Parse(Exp[0]);
                    SData.EventSubID1 = 1;
                    ListStageData.Add(SData);

                    //ボス本番
                    SData = new StageData();
                    SData.EventTime = 10000;
                    SData.EventID = int.Parse(Exp[0]);
                    SData.EventSubID1 = 0;
                    ListStageData.Add(SData);

                }
            }
            else
            {
                // For example, ",,3,,2" right after a wait row gives (EventID 1, sub 3, time 5)
                // and (EventID 4, sub 2, time 0). Empty cells are skipped, a non-numeric cell
                // throws in int.Parse, and a blank line has one field and adds nothing.
                bool isFirst = true;
                for (int i = 1; i < Exp.Length; i++)
                {
                    if (Exp[i].Length > 0)
                    {
                        StageData SData = new StageData();

                        if (isFirst)
                        {
                            isFirst = false;
                            if(isJobWait){
                                isJobWait = false;
                                //待機
                                SData.EventTime = 5;
                            }
                            else{
                                SData.EventTime = 10;
                            }
                        }
                        else
                        {
                            SData.EventTime = 0;
                        }
                        SData.EventID = ids[i - 1];
                        SData.EventSubID1 = int.Parse(Exp[i]);
                        ListStageData.Add(SData);
                    }
                }
            }
        }

    }

    //画面サイズ補正
    void GetScreenSize()
    {
        // Scales the resolution down so the height is at most 1024, keeping the aspect. For 1536 x
        // 2048 the ratio is 0.5, giving 768 x 1024, while a screen already 1024 high or less keeps
        // ratio 1.
        Debug.Log("画面サイズ：" + Screen.width + " x " + Screen.height);

        float ratio = 1024f / Screen.height;
        if (ratio > 1f) ratio = 1f;
        int width = (int)(Screen.width * ratio);
        int height = (int)(Screen.height * ratio);
        Screen.SetResolution(width, height, true, 15);

        // The values are read back from Screen after SetResolution, so they hold whatever Screen
        // reports at this point.
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        Debug.Log("解像度変更後：" + screenWidth + " x " + screenHeight);

        // 縦横比（1 : k）
        float k = 16f / screenHeight;
        // k scales the height to 16, so display_width is the width on a 16-high scale: 768 x 1024
        // gives 12 and 576 x 1024 gives 9.
        float display_height = screenHeight * k;
        float display_width = screenWidth * k;
        Debug.Log("縦横比：" + Mathf.Round(display_width) + " : " + display_height);

        //16:10を超えたら
        if (Mathf.Round(display_width) > 10f)
        {
            Debug.Log("10:16を超えていいるので要調整");

            // When the screen is wider than 10:16, the working width is cut to height / 1.6 and
            // cameraWidth keeps its share of the full width. For 768 x 1024, screenWidth becomes
            // 640 and cameraWidth 640 / 768 ≈ 0.833. Narrower screens leave cameraWidth at -1.
            float fullWidth = screenWidth;
            screenWidth = screenHeight / 1.6f;

            cameraWidth = screenWidth / fullWidth; 
        }
    }

    //シーン切り替え
    public void SceneChange(string setSceneName)
    {
       
        // Marks a change in progress and hides the banner, so RequestBanner must have run first or
        // bannerView is null.
        SceneChangeStartFlg = true;
        instance.SetVisibleBanner(false);
        SceneName = setSceneName;
    
        // Fades "Fade" from alpha 0 to 1 over 0.5 s and calls FadeOutComplete when the tween ends.
        // With no such object nothing loads and SceneChangeStartFlg stays true.
        GameObject obj = GameObject.Find("Fade");
        if (obj != null)
        {
            TweenAlpha Ta = TweenAlpha.Begin(obj, 0.5f, 1f);
            // from is set after Begin, so the fade always starts fully transparent whatever alpha
            // the object currently has.
            obj.GetComponent<TweenAlpha>().from = 0.0f;
            EventDelegate.Set(Ta.onFinished,FadeOutComplete);
        }
    }

    //フェードアウト完了
    public void FadeOutComplete()
    {
        Debug.Log("FadeOutComplete");
        // The time scale is restored before loading, so a scene left paused or slowed does not
        // carry that into the next one.
        Time.timeScale = 1f;
        Application.LoadLevel(SceneName);
        SceneChangeStartFlg = false;
	}

    //シーン開始時にカメラ幅の調整後
    public void SetGameWindowSize()
    {

        // Needs GetScreenSize to have run first. Before that, screenWidth and screenHeight are
        // both -1, so their ratio is 1 and does not describe the screen. It also needs an object
        // named "Main Camera".
        Debug.Log("=== 解像度対応開始 ===");

        Debug.Log("画面サイズ：" + screenWidth + " x " + screenHeight);

        GameObject obj = GameObject.Find("Main Camera");
        Camera mainCamera = obj.GetComponent<Camera>();

        //カメラの基準比率 9:16
        float camera_WorldH = 9f;
        float camera_WorldW = 16f;

        //基準となる高さ
        float base_orthogra = 3.48f;


        // カメラの表示比率
        float display_hr = camera_WorldH / camera_WorldW; // 9:16
        float display_h = screenWidth / screenHeight;

        // hr_ad compares the working shape with 9:16. At 576 x 1024 it is 0.5625 / 0.5625 = 1,
        // giving orthographicSize 3.48 and camera y 0. At the narrowed 640 x 1024 it is 0.625 /
        // 0.5625 ≈ 1.11, giving size ≈ 3.13 and y ≈ 0.35. The camera's y is 3.48 minus the size,
        // which keeps the top edge of the view at world y 3.48.
        float hr_ad = display_h / display_hr;

        // 画面の高さをフィットするようにカメラのサイズを変更
        mainCamera.orthographicSize = base_orthogra / hr_ad;

        if (cameraWidth > -1.0f)
        {
            // Centres a viewport of width cameraWidth, so for 0.833 the rect starts at x ≈ 0.083,
            // and the background camera fills the two side strips.
            mainCamera.rect = new Rect((1f - cameraWidth) / 2, 0, cameraWidth, 1f);

            CreateBackgroundCamera();
        }

        //カメラを幾つか表示でおさめているので、一番下に固定表示されるように配置を下げます。
        obj.transform.position = new Vector3(0,base_orthogra - ( base_orthogra / hr_ad), -10);
    }

  
    //開始フェードイン
    public void FadeIn()
    {
        // Reverse of the SceneChange fade: takes "Fade" from alpha 1 to 0 over 0.5 s, and does
        // nothing when that object is absent.
        GameObject obj = GameObject.Find("Fade");
        if (obj != null)
        {
            TweenAlpha.Begin(obj, 0.5f, 0f);
            obj.GetComponent<TweenAlpha>().from = 1.0f;
        }
    }
    //▼左右の余白を塗る背景カメラを作成する
    private void CreateBackgroundCamera()
    {
        // The camera is created at most once per ApplicationManager, and later calls return here.
        if (_backgroundCamera != null) return;

        GameObject go = new GameObject("Background Color Camera");

        _backgroundCamera = go.AddComponent<Camera>();
        // Depth -99 makes this camera render before the main camera, and cullingMask 0 means it
        // draws no objects. It only clears the screen to backgroundColor, which stays visible
        // where the main camera's narrowed rect does not reach.
        _backgroundCamera.depth = -99;
        _backgroundCamera.fieldOfView = 1.0f;
        _backgroundCamera.farClipPlane = 1.1f;
        _backgroundCamera.nearClipPlane = 1.0f;
        _backgroundCamera.cullingMask = 0;
        _backgroundCamera.depthTextureMode = DepthTextureMode.None;
        _backgroundCamera.backgroundColor = backgroundColor;
        _backgroundCamera.renderingPath = RenderingPath.VertexLit;
        _backgroundCamera.clearFlags = CameraClearFlags.SolidColor;
        _backgroundCamera.useOcclusionCulling = false;
    }

    //▼バナー広告リクエスト
    public void RequestBanner()
    {
        // Creates a smart banner anchored to the bottom and starts loading it. SetVisibleBanner
        // and SceneChange use the bannerView made here.
        string adUnitId = "ca-app-pub-0000000000000000/0000000000";

        // バナー広告作成
        bannerView = new BannerView(adUnitId,AdSize.SmartBanner,AdPosition.Bottom);

        // AdRequest にデバイス／ユーザ情報を追加
        AdRequest request = new AdRequest.Builder().Build();

        // リクエスト送信
        bannerView.LoadAd(request);
    }

    //▼バナー広告表示切り替え
    public void SetVisibleBanner(bool visible_flg)
    {
        // Requires bannerView from RequestBanner, since calling this earlier dereferences null.
        if (visible_flg == true)
        {
            bannerView.Show();
        }
        else
        {
            bannerView.Hide();
        }
    }

    //▼インタースティシャルリクエスト
    public void RequestInterstitial()
    {
        // Each call replaces the interstitial with a new one and starts loading it.
        string adUnitId = "ca-app-pub-0000000000000000/1111111111";

        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(adUnitId);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
    }

    //▼インタースティシャル表示
    public void SetVisibleInterstitial()
    {
       // Shows only an ad that has finished loading, and otherwise does nothing.
       // RequestInterstitial must have run first.
       if (this.interstitial.IsLoaded()) {
         this.interstitial.Show();
       }
    }

    public void DataLoad()
    {
        // Reads progress from PlayerPrefs and uses defaults when a key is missing. The default
        // deck values are 0, 3, 4, 5, 1, 2, 16, 17, and every item slot defaults to -1, the same
        // as DataReset sets.
        Debug.Log("データロード");

        // Missing keys give LevelUnlock 0, SoundOnFlg 1 and BoueiPoint 0.
        LevelUnlock = PlayerPrefs.GetInt("LevelUnlock", 0);
        SoundOnFlg = PlayerPrefs.GetInt("SoundOnFlg", 1);
        BoueiPoint = PlayerPrefs.GetInt("BoueiPoint", 0);

        ListUserDeck[0] = PlayerPrefs.GetInt("ListUserDeck0", 0);
        ListUserDeck[1] = PlayerPrefs.GetInt("ListUserDeck1", 3);
        ListUserDeck[2] = PlayerPrefs.GetInt("ListUserDeck2", 4);
        ListUserDeck[3] = PlayerPrefs.GetInt("ListUserDeck3", 5);
        ListUserDeck[4] = PlayerPrefs.GetInt("ListUserDeck4", 1);
        ListUserDeck[5] = PlayerPrefs.GetInt("ListUserDeck5", 2);
        ListUserDeck[6] = PlayerPrefs.GetInt("ListUserDeck6", 16);
        ListUserDeck[7] = PlayerPrefs.GetInt("ListUserDeck7", 17);

        for (int i = 0; i < 8; i++)
        {

            string deck_name = string.Format("ListUserDeckItem{0}", i);
            ListUserDeckItem[i] = PlayerPrefs.GetInt(deck_name, -1);
        }


        // Any stored value other than 0 counts as unlocked, and entries with no saved key stay
        // locked.
        for (int j = 0; j < ListUnlock.Count; j++)
        {
            string unlock_name = string.Format("ListUnlock{0}", j);
            if (PlayerPrefs.GetInt(unlock_name, 0) == 0)
            {
                ListUnlock[j] = false;
            }
            else
            {
                ListUnlock[j] = true;
            }
        }
            
        //オープン解放
        ListUnlock[26] = true;
        // Entries 26–31, 42 and 43 are forced on after every load, whatever was saved, so
        // ListUnlock must hold at least 44 entries.
        ListUnlock[27] = true;
        ListUnlock[28] = true;
        ListUnlock[29] = true;
        ListUnlock[30] = true;
        ListUnlock[31] = true;
        ListUnlock[42] = true;
        ListUnlock[43] = true;


    }

    public void DataSave()
    {
        // Writes under the same key names DataLoad reads. PlayStage and the loaded tables are not
        // stored.
        Debug.Log("データセーブ");
      
        PlayerPrefs.SetInt("LevelUnlock", LevelUnlock);
        PlayerPrefs.SetInt("SoundOnFlg", SoundOnFlg);
        PlayerPrefs.SetInt("BoueiPoint", BoueiPoint);

        // Deck keys are ListUserDeck0–7 and ListUserDeckItem0–7, and unlock keys are ListUnlock0
        // upward, one per entry.
        for (int i = 0; i < 8; i++)
        {
            string deck_name = string.Format("ListUserDeck{0}", i);
            PlayerPrefs.SetInt(deck_name, ListUserDeck[i]);
        }

        for (int i = 0; i < 8; i++)
        {
            
            string deck_name = string.Format("ListUserDeckItem{0}", i);
            PlayerPrefs.SetInt(deck_name, ListUserDeckItem[i]);
        }
      
        for (int j = 0; j < ListUnlock.Count; j++)
        {
            string unlock_name = string.Format("ListUnlock{0}",j);
            if (ListUnlock[j] == true)
            {
                PlayerPrefs.SetInt(unlock_name, 1);
            }
            else
            {
                PlayerPrefs.SetInt(unlock_name, 0);
            }
        }

        // Writes PlayerPrefs to disk now instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }

    public void DataReset()
    {
        // Restores the default deck, clears item slots and BoueiPoint, sets LevelUnlock to 6 and
        // sound on, and saves at once. The loop below leaves every ListUnlock entry true.
        Debug.Log("データリセット");
        LevelUnlock = 6;
        SoundOnFlg = 1;

        for (int i = 0; i < ListUnlock.Count; i++)
        {
            ListUnlock[i] = false;
            ListUnlock[i] = true;
        }

        //オープン解放
        ListUnlock[26] = true;
        ListUnlock[27] = true;
        ListUnlock[28] = true;
        ListUnlock[29] = true;
        ListUnlock[30] = true;
        ListUnlock[31] = true;
        ListUnlock[42] = true;
        ListUnlock[43] = true;

        ListUserDeck[0] = 0;
        ListUserDeck[1] = 3;
        ListUserDeck[2] = 4;
        ListUserDeck[3] = 5;
        ListUserDeck[4] = 1;
        ListUserDeck[5] = 2;
        ListUserDeck[6] = 16;
        ListUserDeck[7] = 17;

        for (int i = 0; i < 8; i++)
        {
            ListUserDeckItem[i] = -1;
        }

        BoueiPoint = 0;

        // Saving here means the reset survives a restart without another DataSave call.
        DataSave();
    }

    //禁則処理付きの改行処理
    public string m_ConvWrapText(UILabel label, string orgText)
    {
        // Keeps characters from KinsokuRaw from starting a line. When the label's automatic wrap
        // would put one at a line start, the last character of the previous line is moved down to
        // join it, and the text is returned with explicit line breaks.
        string convText = orgText;	//!< 変換後テキスト

        // まず、ラベルに改行のみで表示処理。
        string wrapText = string.Empty;
        // If Wrap reports that the text does not fit, the label's current text is used for the
        // comparison instead.
        bool isFit = label.Wrap(convText, out wrapText);
        if (!isFit)
        {
            wrapText = label.text;
        }

        // ラベルに表示されているのが、コード改行の場合は変換しない。
        if (wrapText.Equals(convText))
        {
            // Wrapping added no breaks, so the original text is returned unchanged, including any
            // CRLF.
            return convText;
        }

        // 生成された、改行コードを #0A に。
        convText = convText.Replace("\r\n", "\n");	// エディターの改行コード排除用

        // 禁則文字
        string KinsokuRaw = "、。）」』ぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮヵヶ";
        // Each pass re-wraps every explicit line, and the loop repeats until wrapping the rebuilt
        // text changes nothing, since moving a character down can push that line over the width
        // again.
        while (true)
        {
            // 改行そのままな場合は、コードで判別できると思ったので
            // 配列で分解後に再度表示判別をかける
            string[] splitText = convText.Split('\n');

            string showText = string.Empty;
            string workText = string.Empty;

            for (int i = 0; i < splitText.Length; i++)
            {
                if (i > 0)
                {
                    workText += "\n";
                }
                // ラベルに表示されているのが、コード改行の場合は変換しない。
                string splitTargetLine = splitText[i];
                isFit = label.Wrap(splitTargetLine, out showText);
                if (!isFit)
                {
                    showText = splitTargetLine;
                }
                // A line that wraps to itself needs no breaks and is kept as it is.
                if (showText.Equals(splitTargetLine))
                {
                    workText += splitTargetLine;
                    continue;
                }
                else
                {

                    // 行頭禁則の場合のテキスト合成
                    string[] showSplitText = showText.Split('\n');
                    string concatInfo = string.Empty;
                    for (int j = 0; j < showSplitText.Length; j++)
                    {


                        string tmpText1 = showSplitText[j];
                        string tmpText2 = tmpText1[0].ToString();

                        // For example, wrapped lines "あいうえ" and "。かき" become "あいう" and "え。かき".
                        // Only one character is carried per line, and the first line of a group is
                        // never changed because concatInfo is still empty.
                        if (concatInfo.Length > 0 && KinsokuRaw.IndexOf(tmpText2) >= 0)
                        {
                            // 残したい文字列を取得
                            string restText = concatInfo.Substring(concatInfo.Length - 1, 1);
                            // 生成した文字列から対象文字削除
                            concatInfo = concatInfo.Substring(0, concatInfo.Length - 1);
                            // 禁則文字が配置されている行に残し文字を連結
                            tmpText1 = restText + tmpText1;
                        }

                        if (concatInfo.Length > 0)
                        {
                            concatInfo += "\n";
                        }
                        concatInfo += tmpText1;
                    }
                    workText += concatInfo;
                }
            }

            convText = workText;
            isFit = label.Wrap(convText, out showText);
            if (!isFit)
            {
                showText = convText;
            }
            if (convText.Equals(showText))
            {
                break;
            }
        }
        return convText;
    }
}
