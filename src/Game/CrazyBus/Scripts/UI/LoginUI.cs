/*
 * Builds and runs the game's home screen: it loads a FairyGUI view asynchronously and then, in
 * uiComplete, wires every button, 3D effect, setting toggle, sign-in mark and the rank request.
 * Daily sign-in state lives in PlayerPrefs ("SignData", "isSign", "SignNum"). The constructor
 * clears "isSign" when the stored date is not today, and OnClickGet advances the count, calls
 * GetAward to grant coins or a skin, and shows the reward through AcquireSignCoin or
 * AcquireSignSkin. Ad events set isDouble and can lead to DoubleAward, which pays the coin reward
 * a second time. beginGame is the exit path: it copies the per fields into InitGame, dispatches
 * "BeginGame", removes this screen's listeners and disposes the view.
 */
using UnityEngine;
using FairyGUI;
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using System.Text.RegularExpressions;
namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// mainView, createUIAsync and dispose are inherited and used as they stand. Success2 and Fail2
    /// are registered in the constructor yet touch mainView, so they rely on the view having loaded
    /// before those events arrive.
    /// </summary>
    public class LoginUI : BaseSprite
    {

        /// <summary>
        /// Set by the ad-ready events and read once in AcquireSignCoin, which clears it. The
        /// double-reward button therefore appears only once per readiness report.
        /// </summary>
        bool isDouble;
        GList list;
        public string[] badWords;
        /// <summary>
        /// Filled in uiComplete before the first FreshList call. FreshList shows the first SignNum
        /// entries and hides the rest.
        /// </summary>
        GObject[] signMarks = new GObject[7];

        int[] indexArr = new int[] { 1, 2, 3, 4, 5, 6, 7 };

        /// <summary>
        /// Stays false until a "RankSuccess" event arrives, so OnClickRank takes its fallback page
        /// until then; "RankFaild" sets it back to false.
        /// </summary>
        bool isGetRank;
        JsonData rankData;
        /// <summary>
        /// The "rank" array from rankData, one JsonData per row, read by RenderRankItem by list
        /// index.
        /// </summary>
        List<JsonData> rankRows;
        /// <summary>
        /// Only set when the double-reward button is clicked, so DoubleAward destroys the preview
        /// from the most recent such click.
        /// </summary>
        GameObject rewardPreview;
        /// <summary>
        /// Amount most recently granted on a coin day by GetAward. Skin days leave it unchanged.
        /// </summary>
        int coinNum;
        /// <summary>
        /// Indexed by index[0] in Acquire. Its 13 entries cover indices 0 to 12.
        /// </summary>
        string[] names = new string[] {"公交车","一道绿光","小巴士","小黄车","金橙风暴","红白绝配","装甲车","装甲车-暴雪","装甲车-森林","装甲车-沙漠","巨无霸","巨无霸-改","擎天柱"};

        float[] exps = new float[] {300,400,550,800,999999};

        /// <summary>
        /// Ad listeners are added before the view loads so readiness events are not missed. The
        /// same-day check runs before the load, so FreshList in uiComplete already sees the reset
        /// flag.
        /// </summary>
        public LoginUI() {
            EventManager.GetInstance.AddEventListener("double_mfzs_ready_success", Success);
            EventManager.GetInstance.AddEventListener("double_mfzs_ready_fail", Fail);
            EventManager.GetInstance.AddEventListener("double_mfzs_video_success", Success2);
            EventManager.GetInstance.AddEventListener("double_mfzs_video_fail", Fail2);
            // OnClickGet stores DateTime.Now.ToString(). With no saved value, the default
            // DateTime.MinValue (year 1) never matches today, so a first launch also resets
            // "isSign" to 0.
            if (!IsSameDay(DateTime.Now,DateTime.Parse(PlayerPrefs.GetString("SignData", DateTime.MinValue.ToString())))) {
                PlayerPrefs.SetInt("isSign", 0);
            }
            Debug.Log("加载UI！！！！！！");
            // uiComplete runs when the package component is ready; all view wiring waits for it.
            createUIAsync("UI_CrazyBus", "LoginUI", uiComplete,false, true);

        }
        /// <summary>
        /// Compares calendar date parts only and ignores the time. For example, 23:59 and 00:01 on
        /// the next day count as different days.
        /// </summary>
        public bool IsSameDay(DateTime t1,DateTime t2) {
            if (t1.Year == t2.Year && t1.Month == t2.Month && t1.Day == t2.Day)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Passes an empty EventContext because beginGame never reads its argument. The game
        /// therefore starts and this screen is disposed.
        /// </summary>
        private void FirstPlay()
        {
            beginGame(new EventContext());
        }
        /// <summary>
        /// These two handlers answer the "double_mfzs" key that OnClickSign passes to IsAdReady.
        /// </summary>
        void Success(object obj) { 
            Debug.Log("shuangbei==ready");
            isDouble = true;
        }
        void Fail(object obj) {
            Debug.Log("shuangbei==fail");
            isDouble = false;
         }
        /// <summary>
        /// A finished video pays the coin reward again through DoubleAward and returns the c3
        /// controller to page 0.
        /// </summary>
        void Success2(object obj)
        {
            DoubleAward();
            mainView.GetController("c3").selectedIndex = 0;
        }
        /// <summary>
        /// A failed video only closes the reward page; no extra coins are granted.
        /// </summary>
        void Fail2(object obj)
        {
            mainView.GetController("c3").selectedIndex = 0;
        }


        void AutoFirstPlay(object obj) { FirstPlay(); }

        /// <summary>
        /// Order matters here. badWords is loaded before changeName can run, and signMarks is
        /// filled before FreshList indexes it.
        /// </summary>
        void uiComplete(object _data)
        {
            badWords = Resources.Load<TextAsset>("1").text.Split(',');
            // On the very first launch the key is written and AutoFirstPlay is scheduled once
            // after 0.1 s. The rest of this method still runs first, and beginGame later disposes
            // the view.
            if (!PlayerPrefs.HasKey("FirstLogin")) {
                PlayerPrefs.SetInt("FirstLogin", 1);
                Timers.inst.Add(0.1f, 1, AutoFirstPlay);
            }

            // Listeners are attached before GetRank is sent so that its reply is caught.
            EventManager.GetInstance.AddEventListener("RankFaild", RankFaild);
            EventManager.GetInstance.AddEventListener("RankSuccess", RankSuccess);
            HttpNet.instance.GetRank(UserManager.GetInstance().getName(), AndroidManager.GetImei(), UserManager.GetInstance().getLevel(), "solrinex");
            
            #region  签到显示
            // The sign-in page opens by itself after one second only if the player has not signed
            // today, has fewer than 7 sign-ins, and "isNewGuide" is 0. A missing key defaults to
            // 1, which skips the popup.
            if (PlayerPrefs.GetInt("isSign") == 0 && PlayerPrefs.GetInt("SignNum") < 7 && PlayerPrefs.GetInt("isNewGuide", 1) == 0)
            {
                Timers.inst.Add(1, 1, AutoOpenSign);

            }
            for (int i = 0; i < signMarks.Length; i++)
            {
                // The seven sign-in marks are the children named "1" to "7". signMarks[i]
                // corresponds to day i+1.
                signMarks[i] =  mainView.GetChild(string.Format("{0}", indexArr[i]));
            }
            

            FreshList();
            #endregion



            EventManager.GetInstance.AddEventListener("acquire", Acquire);
            // The red dot mirrors hasNewSkin; openSkin clears both the dot and the flag.
            if (UserManager.GetInstance().hasNewSkin())
                mainView.GetChild("red2").visible = true;
            else mainView.GetChild("red2").visible = false;
            #region 特效挂载
            // GoWrapper lets a Unity GameObject render inside a FairyGUI graph placeholder. Each
            // effect below is instantiated fresh and wrapped this way.
            GameObject effectBtn = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/kaishiheidi"));
            mainView.GetChild("playBtn").asCom.GetChild("effectBtn").asGraph.SetNativeObject(new GoWrapper(effectBtn));


            GameObject titleEffect = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Title"));
            // The scale is 132 times the product of the height and width ratios to 750×1334. At
            // 1334×750 that gives 132; at 667×375 it gives 132 × 0.5 × 0.5 = 33.
            float titleScale = 132f * (GRoot.inst.height / 750.0f * GRoot.inst.width / 1334.0f);
            titleEffect.transform.localScale = new Vector3(titleScale,titleScale,titleScale);

            mainView.GetChild("n47").asCom.GetChild("title").asGraph.SetNativeObject(new GoWrapper(titleEffect));
            #endregion

            // The red dot shows while the stored "name" is absent or empty.
            if (PlayerPrefs.GetString("name", string.Empty) == string.Empty)
            {
                mainView.GetChild("red").visible = true;
            }
            else { mainView.GetChild("red").visible = false; }
            mainView.GetChild("nameTf").text = UserManager.GetInstance().getName();
            // changeName runs on every text change, so filtering and the default name apply while
            // the player types.
            mainView.GetChild("nameTf").asTextInput.onChanged.Add(changeName);
            mainView.GetChild("nameTf").asTextInput.onFocusOut.Add(openAd);


            // Guide hooks are added only while "isNewGuide" is 1 or missing. Each hook removes
            // itself, so it fires once.
            if (PlayerPrefs.GetInt("isNewGuide", 1) == 1)
            {
                mainView.GetChild("nameTf").asTextInput.onFocusIn.Add(Guide);
                mainView.GetChild("nameTf").asTextInput.onFocusOut.Add(Guide2);
            }

            mainView.GetChild("setBtn").onClick.Add(showHideSet);
            mainView.GetChild("playBtn").onClick.Add(beginGame);

            // The player level is used directly as the controller page index for all three
            // components.
            mainView.GetChild("icon").asCom.GetController("c1").selectedIndex = UserManager.GetInstance().getLevel();
            mainView.GetChild("icon2").asCom.GetController("c1").selectedIndex = UserManager.GetInstance().getLevel();
            mainView.GetChild("title").asCom.GetController("c1").selectedIndex = UserManager.GetInstance().getLevel();

            // The exps table is indexed by level, one entry for each level 0 to 4; the top level's
            // is large, as in ResultUI, so its bar never fills. At level 0 the text reads "exp/300".
            mainView.GetChild("expTxt").text = UserManager.GetInstance().getExp() + "/" + exps[UserManager.GetInstance().getLevel()];
            // exps is float, so the division is floating point. For example, exp 150 at level 0
            // gives 150 / 300 × 100 = 50.
            mainView.GetChild("expBar").asProgress.value = UserManager.GetInstance().getExp() / exps[UserManager.GetInstance().getLevel()] * 100.0f;
            mainView.GetChild("skinUI").onClick.Add(openSkin);
            GameObject effect = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UIfangkuai"));
            mainView.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(effect));
            GameObject effect2 = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UIfangkuai"));
            // A negative x scale mirrors the second effect horizontally.
            effect2.transform.localScale = new Vector3(-115.0f, 115.0f, 1);
            effect2.transform.localPosition = new Vector3(-1, -141.0f, 0);
            effect2.transform.localEulerAngles = new Vector3(0, 0, -22.291f);
            mainView.GetChild("effect2").asGraph.SetNativeObject(new GoWrapper(effect2));


            // This first value comes from UserManager.coin; later refreshes in UpdateCoinUI read
            // the "coin" PlayerPrefs key instead.
            mainView.GetChild("n166").text = UserManager.GetInstance().coin.ToString();

            #region 签到
            mainView.GetChild("n170").onClick.Add(OnClickSign);
            mainView.GetChild("n162").onClick.Add(OnClickGet);
            mainView.GetChild("n174").onClick.Add(ExitSign);
            mainView.GetChild("n81").onClick.Add(OnClickRank);

           
            #endregion


            // Returns c4 to page 0, the same as ExitSign.
            mainView.GetChild("n203").onClick.Add(() => {
                mainView.GetController("c4").selectedIndex = 0;
            });

            // Hidden at start. Acquire may show it, and beginGame sets "isTry" when it is visible.
            mainView.GetChild("n93").visible = false;


            // A selected sound button means muted. changeSound reads the same mapping, so isSound
            // 1 maps to unselected and sound on.
            if (UserManager.GetInstance().isSound == 1)
            {
                mainView.GetChild("setView").asCom.GetChild("soundBtn").asButton.selected = false;
                AudioManager.instance.setSound(true);
            }
            else
            {
                mainView.GetChild("setView").asCom.GetChild("soundBtn").asButton.selected = true;
                AudioManager.instance.setSound(false);
            }

            if (UserManager.GetInstance().isShake == 1)
            {
                mainView.GetChild("setView").asCom.GetChild("ShakeBtn").asButton.selected = false;
            }
            else
            {
                mainView.GetChild("setView").asCom.GetChild("ShakeBtn").asButton.selected = true;
            }

            mainView.GetChild("setView").asCom.GetChild("soundBtn").onClick.Add(changeSound);
            mainView.GetChild("setView").asCom.GetChild("ShakeBtn").onClick.Add(changeShake);
            // isSet is set by beginGame, so the per values are shown again only after a game has
            // been started once.
            if (UserManager.GetInstance().isSet == 1)
            {
               mainView.GetChild("per1").text = InitGame.per1 + "";
               mainView.GetChild("per2").text = InitGame.per2 + "";
               mainView.GetChild("per3").text = InitGame.per3 + "";
            }
        }
        void AutoOpenSign(object obj) {
            OnClickSign();
        }

        /// <summary>
        /// Binds the rank list the same way RankSuccess does. rankRows must already be filled.
        /// </summary>
        void InitList(object obj)
        {
            list = mainView.GetChild("n190").asList;
            list.itemRenderer = RenderRankItem;
            list.numItems = rankRows.Count;
        }

        /// <summary>
        /// With rank data, c4 goes to page 2. Otherwise it goes to page 3 and transition "t0"
        /// plays.
        /// </summary>
        void OnClickRank()
        {
            ADManager.Instance.TJCustomEvent("home_rank", "主页-排行榜");
            if (isGetRank) { 
                mainView.GetController("c4").selectedIndex = 2;
            } else { mainView.GetController("c4").selectedIndex = 3;
                mainView.GetTransition("t0").Play();}
            
        }

        void RankFaild(object obj) { isGetRank = false; }

        /// <summary>
        /// Expects a JsonData with "self" (the player's rank) and "rank" (an array of rows). The
        /// array is re-serialized with ToJson and parsed into a List so rows can be indexed.
        /// </summary>
        void RankSuccess(object obj)
        {
            isGetRank = true;
            rankData = obj as JsonData;
            rankRows = JsonMapper.ToObject<List<JsonData>>(rankData["rank"].ToJson());
            #region 刷新排名界面
            GComponent selfRow = mainView.GetChild("n201").asCom;
            int index = System.Convert.ToInt32(rankData["self"].ToString());
            // Only ranks 1 to 20 are shown as a number. For example, self 35 or 0 shows "--".
            if (index <= 20 && index > 0)
            {
                Debug.Log("DIYI");
                selfRow.GetChild("numTf").text = rankData["self"].ToString();
            }
            else { Debug.Log("DIER"); selfRow.GetChild("numTf").text = "--"; }

            selfRow.GetChild("nameTf").text = UserManager.GetInstance().getName();
            selfRow.GetChild("num").text = UserManager.GetInstance().getPoint().ToString();
            selfRow.GetChild("icon").asCom.GetController("c1").selectedIndex = UserManager.GetInstance().getLevel();

            // Setting numItems makes the list call RenderRankItem for its items.
            list = mainView.GetChild("n190").asList;
            list.itemRenderer = RenderRankItem;
            list.numItems = rankRows.Count;

            #endregion


        }

        void RenderRankItem(int index,GObject obj)
        {
            GComponent row = obj.asCom;
            // Rank values are compared as strings. The row whose rank equals "self" gets page 0 of
            // c1, and every other row gets page 1.
            if (rankData["self"].ToString() == rankRows[index]["rank"].ToString())
            {
                row.GetController("c1").selectedIndex = 0;
            }
            else { row.GetController("c1").selectedIndex = 1; }
            row.GetChild("numTf").text = rankRows[index]["rank"].ToString();
            row.GetChild("nameTf").text = rankRows[index]["name"].ToString();
            row.GetChild("num").text = rankRows[index]["num"].ToString();
            row.GetChild("icon").asCom.GetController("c1").selectedIndex =System.Convert.ToInt32(rankRows[index]["level"].ToString());
        }

        void openAd(EventContext context) {
        }

        /// <summary>
        /// The red dot and the new-skin flag are cleared before SkinUI opens.
        /// </summary>
        void openSkin() {
            ADManager.Instance.TJCustomEvent("home_skin", "主页-皮肤");
            mainView.GetChild("red2").visible = false;
            UserManager.GetInstance().resetNewSkin();
            new SkinUI();
        }

        /// <summary>
        /// A selected button means vibration off. Turning it on also calls ShockPhoneTime(300)
        /// right away.
        /// </summary>
        void changeShake()
        {

            if (mainView.GetChild("setView").asCom.GetChild("ShakeBtn").asButton.selected)
            {
                Debug.Log("aaaaaaaaaaaaaaaaaaaaaaaaaaa");
                AudioManager.instance.isShake = false;
                UserManager.GetInstance().setShake(0);
            }
            else
            {
                Debug.Log("bbbbbbbbbbbbbbbbbbbbbbbbbb");
                AudioManager.instance.isShake = true;
                UserManager.GetInstance().setShake(1);
                ADManager.Instance.ShockPhoneTime(300);
            }

        }

        /// <summary>
        /// Same selected-means-off mapping as the initial setup in uiComplete.
        /// </summary>
        void changeSound()
        {

            if (mainView.GetChild("setView").asCom.GetChild("soundBtn").asButton.selected)
            {
                AudioManager.instance.setSound(false);
                UserManager.GetInstance().setSound(0);
                
            }
            else { AudioManager.instance.setSound(true);UserManager.GetInstance().setSound(1);
                   
             }

        }

        /// <summary>
        /// Any non-empty per text that is not an integer makes int.Parse throw, which stops this
        /// method before "BeginGame" is dispatched.
        /// </summary>
        void beginGame(EventContext context)
        {
            if (mainView.GetChild("n93").visible)
            {
                Debug.Log("shijiaa");
                Debug.Log("CURRENT::" + PlayerPrefs.GetInt("currentTry"));
                PlayerPrefs.SetInt("isTry", 1);
            }
            ADManager.Instance.TJCustomEvent("home_start", "主页-开始游戏");
            if (mainView.GetChild("per1").text != string.Empty)
            {
                InitGame.per1 = int.Parse(mainView.GetChild("per1").text);
            }
            if (mainView.GetChild("per2").text != string.Empty)
            {
                InitGame.per2 = int.Parse(mainView.GetChild("per2").text);
            }
            if (mainView.GetChild("per3").text != string.Empty)
            {
                InitGame.per3 = int.Parse(mainView.GetChild("per3").text);
            }
            // Marks that per values exist, so the next uiComplete writes them back into the
            // fields.
            UserManager.GetInstance().isSet = 1;

            // The game starts first. Then every listener this class added is removed before
            // dispose, so no later event reaches a disposed view.
            EventManager.GetInstance.DispatchEvent("BeginGame", null);
            EventManager.GetInstance.RemoveEventListener("acquire", Acquire);
            EventManager.GetInstance.RemoveEventListener("RankFaild", RankFaild);
            EventManager.GetInstance.RemoveEventListener("RankSuccess", RankSuccess);

            EventManager.GetInstance.RemoveEventListener("double_mfzs_ready_success", Success);
            EventManager.GetInstance.RemoveEventListener("double_mfzs_ready_fail", Fail);
            EventManager.GetInstance.RemoveEventListener("double_mfzs_video_success", Success2);
            EventManager.GetInstance.RemoveEventListener("double_mfzs_video_fail", Fail2);
            dispose();
        }

        /// <summary>
        /// Toggles c1 between pages 0 and 1; any page other than 0 goes to 0.
        /// </summary>
        void showHideSet()
        {
            if (mainView.GetChild("setView").asCom.GetController("c1").selectedIndex == 0) { 
                mainView.GetChild("setView").asCom.GetController("c1").selectedIndex = 1;
            } else { mainView.GetChild("setView").asCom.GetController("c1").selectedIndex = 0; }
        }

        /// <summary>
        /// Every character outside U+4E00 to U+9FA5 is stripped, and the rest must exactly equal a
        /// badWords entry to be masked. For example, "ab12" filters to empty and is saved as typed.
        /// An empty box becomes the default name.
        /// </summary>
        void changeName() {
            if (mainView.GetChild("nameTf").text != string.Empty)
            {
                string str = Regex.Replace(mainView.GetChild("nameTf").text, @"[^\u4e00-\u9fa5]", "");
                Debug.Log(badWords.Contains(str));

                if (!badWords.Contains(str) || str == string.Empty)
                {
                    mainView.GetChild("red").visible = false;
                    UserManager.GetInstance().setName(mainView.GetChild("nameTf").text);
                }
                else
                {
                    mainView.GetChild("nameTf").text = "******";
                    UserManager.GetInstance().setName(mainView.GetChild("nameTf").text);
                    
                }
            }else
            {
                mainView.GetChild("nameTf").text = "勤劳的司机";
                UserManager.GetInstance().setName(mainView.GetChild("nameTf").text);
            }
        }

        /// <summary>
        /// Removes itself before dispatching, so "clickName" is sent only on the first focus.
        /// </summary>
        void Guide(object obj) {
            mainView.GetChild("nameTf").asTextInput.onFocusIn.Remove(Guide);
            EventManager.GetInstance.DispatchEvent("clickName", null);
        }
        void Guide2(object obj)
        {
            mainView.GetChild("nameTf").asTextInput.onFocusOut.Remove(Guide2);
            EventManager.GetInstance.DispatchEvent("ClickNameOut", null);
        }

        /// <summary>
        /// obj must be a List&lt;int&gt; with at least two items: index[0] is a 0-based skin index
        /// and index[1] controls n93. Prefab choice: 0 to 5 use Car5Skin, 6 to 9 use _g, 10 and 11
        /// use _y1, and higher values use _r. For example, index[0] = 10 loads Car5Skin_y1 and
        /// shows names[10].
        /// </summary>
        void Acquire(object obj)
        {
            List<int> index = (List<int>)obj;
            mainView.GetController("c3").selectedIndex = 1;
            Debug.Log("gongongognogno" + index[0]);
            GameObject preview;
            if (index[0] + 1 < 7)
            {
                preview = ResLoadManager.getRes("Prefab/Car5Skin");
            }
            else if(index[0] + 1 == 7)
            {
                preview = ResLoadManager.getRes("Prefab/Car5Skin_g");
            }
            else if (index[0] + 1 == 8)
            {
                preview = ResLoadManager.getRes("Prefab/Car5Skin_g");
            }
            else if (index[0] + 1 == 9)
            {
                preview = ResLoadManager.getRes("Prefab/Car5Skin_g");
            }
            else if (index[0] + 1 == 10)
            {
                preview = ResLoadManager.getRes("Prefab/Car5Skin_g");
            }
            else if (index[0] + 1 == 11)
            {
                preview = ResLoadManager.getRes("Prefab/Car5Skin_y1");
            }
            else if (index[0] + 1 == 12)
            {
                preview = ResLoadManager.getRes("Prefab/Car5Skin_y1");
            }
            else
            {
                preview = ResLoadManager.getRes("Prefab/Car5Skin_r");
            }
            Debug.Log(preview.name);
            // The prefab must have "bcar", "scar" and "jiesuo" children; the large model is shown
            // and the small one hidden.
            preview.transform.Find("bcar").gameObject.SetActive(true);
            preview.transform.Find("scar").gameObject.SetActive(false);

            preview.transform.localScale = new Vector3(35, 35, 35);

            preview.transform.localPosition = new Vector3(178.0f, -297, 1000);
            preview.transform.localEulerAngles = new Vector3(17.492f, -509.982f, 9.852f);
            preview.transform.Find("bcar").gameObject.GetComponent<RotateListen>().enabled = true;
            preview.transform.Find("jiesuo").gameObject.SetActive(true);
            mainView.GetChild("n189").text = names[index[0]];
            mainView.GetChild("n177").visible = false;
            mainView.GetChild("n180").visible = false;
            mainView.GetChild("ljjs").visible = true;
            
            Material colorMat;
            // The first six skins use a "Bcar01_" prefix on the material name. The others use the
            // skin name twice, as folder and file.
            if (index[0] + 1 < 7)
            {
                colorMat = Resources.Load<Material>("Material/" + SkinUI.skins[index[0]] + "/Bcar01_" + SkinUI.skins[index[0]]);
            }
            else
            {
                colorMat = Resources.Load<Material>("Material/" + SkinUI.skins[index[0]] + "/" + SkinUI.skins[index[0]]);
            }
            
            // The same grey is set on every colour channel of "_Color".
            colorMat.SetColor("_Color",new Color(0.65882352941f, 0.65882352941f, 0.65882352941f));
            preview.transform.Find("bcar/bcar").GetComponent<MeshRenderer>().material = colorMat;
            // A non-zero index[1] shows n93, which beginGame later checks to set "isTry".
            if (index[1] == 0) mainView.GetChild("n93").visible = false;
            else mainView.GetChild("n93").visible = true;
            mainView.GetChild("n91").asGraph.SetNativeObject(new GoWrapper(preview));
            // In this reward view, clicking ljjs starts the game.
            mainView.GetChild("ljjs").asCom.onClick.Add(beginGame);
        }

        /// <summary>
        /// GetAward calls this only with 3 or 7. Day 3 shows the y1 prefab with the car1_y
        /// material; day 7 shows the r prefab with car2_r. Any other day falls back to y1 with
        /// car2_r and skips the rotation and "jiesuo" setup.
        /// </summary>
        void AcquireSignSkin(int day)
        {
            mainView.GetController("c3").selectedIndex = 1;
            GameObject preview;
            Material colorMat;
            if (day == 3) {
                preview = ResLoadManager.getRes("Prefab/Car5Skin_y1");
                colorMat = Resources.Load<Material>("Material/car1_y/car1_y");
                preview.transform.Find("bcar").gameObject.GetComponent<RotateListen>().enabled = true;
                preview.transform.Find("jiesuo").gameObject.SetActive(true);
                mainView.GetChild("n189").text = "巨无霸";
            } else if (day == 7) {
                preview = ResLoadManager.getRes("Prefab/Car5Skin_r");
                colorMat = Resources.Load<Material>("Material/car2_r/car2_r");
                preview.transform.Find("bcar").gameObject.GetComponent<RotateListen>().enabled = true;
                preview.transform.Find("jiesuo").gameObject.SetActive(true);
                mainView.GetChild("n189").text = "擎天柱";
            } else { preview = ResLoadManager.getRes("Prefab/Car5Skin_y1"); colorMat = Resources.Load<Material>("Material/car2_r/car2_r"); }
            
            Debug.Log(preview.name);
            preview.transform.Find("bcar").gameObject.SetActive(true);
            preview.transform.Find("scar").gameObject.SetActive(false);
            preview.transform.localScale = new Vector3(35, 35, 35);
            preview.transform.localPosition = new Vector3(178.0f, -297, 1000);
            preview.transform.localEulerAngles = new Vector3(17.492f, -509.982f, 9.852f);
            colorMat.SetColor("_Color", new Color(0.65882352941f, 0.65882352941f, 0.65882352941f));
            preview.transform.Find("bcar/bcar").GetComponent<MeshRenderer>().material = colorMat;
            mainView.GetChild("n93").visible = false;
            mainView.GetChild("n91").asGraph.SetNativeObject(new GoWrapper(preview));
            mainView.GetChild("ljjs").asCom.onClick.Add(beginGame);
            
        }

        /// <summary>
        /// Days 1, 2 and 4 show jingbi3 labelled x100; days 5 and 6 show jingbi4 labelled x500. Day
        /// 3 or 7 would fall back to a car prefab.
        /// </summary>
        void AcquireSignCoin(int day,int coin) {
            mainView.GetController("c3").selectedIndex = 1;
            GameObject preview;
            if (day == 1)
            {
                preview = ResLoadManager.getRes("Prefab/jingbi3");
                mainView.GetChild("n189").text = "x100";
            }
            else if (day == 2)
            {
                preview = ResLoadManager.getRes("Prefab/jingbi3");
                mainView.GetChild("n189").text = "x100";
            }
            else if (day == 4)
            {
                preview = ResLoadManager.getRes("Prefab/jingbi3");
                mainView.GetChild("n189").text = "x100";
            }
            else if (day == 5)
            {
                preview = ResLoadManager.getRes("Prefab/jingbi4");
                mainView.GetChild("n189").text = "x500";
            }
            else if (day == 6)
            {
                preview = ResLoadManager.getRes("Prefab/jingbi4");
                mainView.GetChild("n189").text = "x500";
            }
            else { preview = ResLoadManager.getRes("Prefab/Car5Skin_y1"); }
            

            Debug.Log(preview.name);
            // The chosen prefab must contain a "quan" child.
            preview.transform.Find("quan").gameObject.SetActive(true);
            preview.transform.localScale = new Vector3(200, 200, 200);
            preview.transform.localPosition = new Vector3(178.0f, -297, 1000);
            preview.transform.localEulerAngles = new Vector3(17.492f, -509.982f, 9.852f);

            mainView.GetChild("n93").visible = false;
            mainView.GetChild("n91").asGraph.SetNativeObject(new GoWrapper(preview));
            // Coin rewards are closed with n177 or n180, so the start button is hidden.
            mainView.GetChild("ljjs").visible = false;
            // isDouble is cleared here, so the next coin reward needs a fresh ready report before
            // the double button shows again.
            if (isDouble)
            {
                Debug.Log("xianshishuangbei");
                mainView.GetChild("n177").visible = true;
                isDouble = false;
            }
            else { Debug.Log("yincangshuangbei"); mainView.GetChild("n177").visible = false; }
            mainView.GetChild("n180").visible = true;
            // Opening the ad leads, through the "double_mfzs_video_success" event, to Success2 and
            // DoubleAward.
            mainView.GetChild("n177").onClick.Add(() => {
                ADManager.Instance.OpenAd("double_mfzs");

                // The preview object is kept in rewardPreview so that DoubleAward can destroy it
                // once the video succeeds.
                rewardPreview = preview;
            });
            // Skipping closes the page and destroys this preview without extra coins.
            mainView.GetChild("n180").onClick.Add(() => {
                Skip(preview);
                ADManager.Instance.TJCustomEvent("rewards_skip", "金币-点击继续");

            });
            UpdateCoinUI();
        }


        /// <summary>
        /// coinNum was already added once in GetAward, so adding it again here doubles the reward.
        /// On day 5, for example, 500 is granted at claim time and 500 more after the video, for
        /// 1000 in total. This relies on GetAward setting coinNum before AcquireSignCoin runs.
        /// </summary>
        void DoubleAward() {
            UserManager.GetInstance().AddCoin(coinNum);
            mainView.GetController("c3").selectedIndex = 0;
            GameObject.Destroy(rewardPreview);
            ADManager.Instance.TJCustomEvent("rewards_double", "金币 - 双倍领取");
            UpdateCoinUI();
        }

        /// <summary>
        /// Takes object so the lambda can pass the preview; the cast turns any non-GameObject into
        /// null.
        /// </summary>
        void Skip(object obj) {
            mainView.GetController("c3").selectedIndex = 0;
            GameObject.Destroy(obj as GameObject);
        }

        /// <summary>
        /// Readiness is requested when the page opens, so isDouble can be set by the time
        /// AcquireSignCoin checks it.
        /// </summary>
        void OnClickSign()
        {
            ADManager.Instance.IsAdReady("double_mfzs");
            mainView.GetController("c4").selectedIndex = 1;
            ADManager.Instance.TJCustomEvent("home_sign", "主页-签到");
        }

        /// <summary>
        /// Reads the saved "coin" key, defaulting to 0, after AddCoin has changed it.
        /// </summary>
        void UpdateCoinUI()
        {
            mainView.GetChild("n166").text = PlayerPrefs.GetInt("coin", 0).ToString();
        }

        /// <summary>
        /// The count is incremented before the switch. For example, SignNum 2 becomes 3, logs the
        /// day-3 event, and GetAward(3) unlocks skin 10. Any count of 7 or more logs as day 7.
        /// </summary>
        void OnClickGet()
        {
            PlayerPrefs.SetString("SignData",DateTime.Now.ToString());
            PlayerPrefs.SetInt("SignNum",PlayerPrefs.GetInt("SignNum",0) + 1);
            mainView.GetChild("n162").visible = false;
            mainView.GetChild("n163").visible = true;
            switch (PlayerPrefs.GetInt("SignNum") -1 )
            {
                case 0:
                    Debug.Log("第1天签到");
                    ADManager.Instance.TJCustomEvent("sign_day1", "第1天签到");
                    break;
                case 1:
                    Debug.Log("第2天签到");
                    ADManager.Instance.TJCustomEvent("sign_day2", "第2天签到");
                    break;
                case 2:
                    Debug.Log("第3天签到");
                    ADManager.Instance.TJCustomEvent("sign_day3", "第3天签到");
                    break;
                case 3:
                    Debug.Log("第4天签到");
                    ADManager.Instance.TJCustomEvent("sign_day4", "第4天签到");
                    break;
                case 4:
                    Debug.Log("第5天签到");
                    ADManager.Instance.TJCustomEvent("sign_day5", "第5天签到");
                    break;
                case 5:
                    Debug.Log("第6天签到");
                    ADManager.Instance.TJCustomEvent("sign_day6", "第6天签到");
                    break;
                default:
                    Debug.Log("第7天签到");
                    ADManager.Instance.TJCustomEvent("sign_day7", "第7天签到");
                    break;            
            }
            // isSign is set before FreshList, so the claim button n162 stays hidden for the rest
            // of the day.
            PlayerPrefs.SetInt("isSign", 1);
            GetAward(PlayerPrefs.GetInt("SignNum", 0));
            FreshList();
            mainView.GetController("c4").selectedIndex = 0;
        }

        void ExitSign()
        {
            mainView.GetController("c4").selectedIndex = 0;
        }


        /// <summary>
        /// Shows marks 0 to SignNum−1 and hides the rest. For example, SignNum 3 shows marks 0 to
        /// 2. The claim button appears only when not yet signed today and SignNum is below 7.
        /// </summary>
        void FreshList()
        {
            int index = PlayerPrefs.GetInt("SignNum",0);
            for (int i = 0; i < index; i++)
            {
                signMarks[i].visible = true;
            }
            for (int i = index; i < 7; i++)
            {
                signMarks[i].visible = false;
            }
            if (PlayerPrefs.GetInt("isSign", 0) == 0 && PlayerPrefs.GetInt("SignNum", 0) < 7)
            {
                mainView.GetChild("n162").visible = true;
                mainView.GetChild("n163").visible = false;
            }
            else
            {
                mainView.GetChild("n162").visible = false;
                mainView.GetChild("n163").visible = true;
            }
        }

        /// <summary>
        /// Coin days grant the coins immediately and then record coinNum for a possible
        /// DoubleAward. Days 3 and 7 unlock and equip skin 10 or 12. Any other index does nothing.
        /// </summary>
        void GetAward(int index) {
            switch (index) {
                case 1: UserManager.GetInstance().AddCoin(100);
                    coinNum = 100;
                    AcquireSignCoin(index, coinNum);
                    mainView.GetController("c4").selectedIndex = 0;
                    break;
                case 2: UserManager.GetInstance().AddCoin(100);
                    coinNum = 100;
                    AcquireSignCoin(index, coinNum);
                    mainView.GetController("c4").selectedIndex = 0;
                    break;
                case 3: UserManager.GetInstance().unlockSkin(10);
                    UserManager.GetInstance().setCurrentSkin(10);
                    AcquireSignSkin(3);
                    break;
                case 4: UserManager.GetInstance().AddCoin(100);
                    coinNum = 100;
                    AcquireSignCoin(index, coinNum);
                    mainView.GetController("c4").selectedIndex = 0;
                    break;
                case 5: UserManager.GetInstance().AddCoin(500);
                    coinNum = 500;
                    AcquireSignCoin(index, coinNum);
                    mainView.GetController("c4").selectedIndex = 0;
                    break;
                case 6: UserManager.GetInstance().AddCoin(500);
                    coinNum = 500;
                    AcquireSignCoin(index, coinNum);
                    mainView.GetController("c4").selectedIndex = 0;
                    break;
                case 7: UserManager.GetInstance().unlockSkin(12);
                    UserManager.GetInstance().setCurrentSkin(12);
                    AcquireSignSkin(7);
                    break;
            }
        }

    }
}
