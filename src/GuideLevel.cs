/*
 * Runs a scripted tutorial as a chain of stages. Each stage waits for one of these before calling
 * the next: a tap on the FairyGUI guide view, an EventManager event, a timer, or the end of a
 * DOTween camera move. The integer step records the current stage, and the per-frame Update and
 * the 0.05-second GetPeople poll read it to decide what to track and which stage an emptied
 * pick-up point leads to. Camera pans set Time.timeScale to 0 and use SetUpdate(true) so the tween
 * still runs, then move back to oriCameraPos. A separate onBackHome path, from BackBut to
 * ClickContinue2, points out elements of the login view before the guide view is disposed.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using Game.CrazyBus.Scripts.UI;
using Game.CrazyBus.Scripts;
using DG.Tweening;

/// <summary>
/// 新手引导
/// </summary>
public class GuideLevel : BaseSprite
{
    public GameObject map;

    public GameObject map2;

    public GameObject shadow;

    public GameObject shouye;

    /// <summary>
    /// Every camera pan moves this object; its position before a pan is saved in oriCameraPos.
    /// </summary>
    public GameObject cameraParent;

    /// <summary>
    /// Player car built in initMy; it is the first entry of allCar and the car whose passenger
    /// count is announced in GetPeople.
    /// </summary>
    public GameObject myCar;
    /// <summary>
    /// Current pick-up point. initShop and onNextGuide4 replace it, and GetPeople points it at
    /// shop2 once change is set.
    /// </summary>
    private GameObject shop;

    private GameObject shop2;

    /// <summary>
    /// Rival car spawned in onNextGuide5; the ram hint and the police stage both target it.
    /// </summary>
    private GameObject car;

    private GameObject cop;

    /// <summary>
    /// Camera position just after initMy places it behind the player car.
    /// </summary>
    public Vector3 ori;

    /// <summary>
    /// Player car's start position, recorded in initMy.
    /// </summary>
    public Vector3 offset;

    public Vector3 result;

    /// <summary>
    /// Set true when a pan or a paused hint starts and false again when play resumes.
    /// </summary>
    public bool showOther = false;

    private Game.CrazyBus.Scripts.UI.LoginUI login;

    /// <summary>
    /// Saved at the start of each pan away and tweened back to; a new pan overwrites it, so each
    /// pan must return before the next begins.
    /// </summary>
    private Vector3 oriCameraPos;

    /// <summary>
    /// Stage number from 1 to 13. Update, GetPeople and removeShop branch on the values 2, 3, 4 and
    /// 9.
    /// </summary>
    private int step = 1;

    private Camera UICamera;

    /// <summary>
    /// Holds the player car and the rival, and is handed to the result screen in gameOver.
    /// </summary>
    private List<GameObject> allCar = new List<GameObject>();

    /// <summary>
    /// Number of "hit" events the player must cause before the police stage begins. Update checks
    /// it every frame once ReduceHitsLeft is listening.
    /// </summary>
    private int hitsLeft = 2;

    /// <summary>
    /// The first point emptied in stage 9 spawns shop2 and clears this flag; the second emptied
    /// point ends boarding instead.
    /// </summary>
    private bool extraShopPending = true;

    /// <summary>
    /// Created in onNextGuide12 for the police car, with the fight HUD's view as its parent.
    /// </summary>
    private ObjArrow copArrow;

    /// <summary>
    /// Guards the move to stage 10 so it runs once, even though hitsLeft stays at or below zero
    /// afterwards.
    /// </summary>
    private bool policeStagePending = true;

    /// <summary>
    /// Once removeShop sets it, GetPeople reads shop2's collider list and redirects shop to shop2.
    /// </summary>
    private bool change;

    /// <summary>
    /// True after the near-shop tip t4 has played, until t5 reverses it; this keeps each transition
    /// from replaying every frame.
    /// </summary>
    private bool isPlayTip;

    /// <summary>
    /// Stores the scene objects and hooks the respawn, replay, home and game-over events. It then
    /// requests the NewGuide view, and every later stage starts from uiComplete.
    /// </summary>
    public GuideLevel(GameObject map, GameObject map2, GameObject shadow, GameObject shouye, GameObject cameraParent)
    {
        this.map = map;
        this.map2 = map2;
        this.shadow = shadow;
        this.shouye = shouye;
        this.cameraParent = cameraParent;

        EventManager.GetInstance.AddEventListener("respawn", this.ResetCar);
        EventManager.GetInstance.AddEventListener("RebornCar", this.ResetCar);
        EventManager.GetInstance.AddEventListener("onReplay", this.disposeAll);
        EventManager.GetInstance.AddEventListener("onBackHome", this.disposeAll);
        EventManager.GetInstance.AddEventListener("GameOver", this.gameOver);

        this.createUIAsync("UI_CrazyBus", "NewGuide", this.uiComplete);
    }


    private void gameOver(object _data = null)
    {
        // The police marker is not one of the HUD's lists, so it goes here with the HUD.
        copArrow.hide();
        UIManager.GetInstance().showGuideResult(this.allCar, this.myCar);
    }

    /// <summary>
    /// Destroys the three cars, drops the constructor's subscriptions and both timers, and sets
    /// UserManager's new-guide value to 0.
    /// </summary>
    private void disposeAll(object _data = null)
    {
        Object.Destroy(this.myCar);
        Object.Destroy(this.car);
        Object.Destroy(this.cop);
        EventManager.GetInstance.RemoveEventListener("respawn", this.ResetCar);
        EventManager.GetInstance.RemoveEventListener("RebornCar", this.ResetCar);
        EventManager.GetInstance.RemoveEventListener("onReplay", this.disposeAll);
        EventManager.GetInstance.RemoveEventListener("onBackHome", this.disposeAll);
        EventManager.GetInstance.RemoveEventListener("GameOver", this.gameOver);
        Timers.inst.Remove(this.Update);
        Timers.inst.Remove(this.GetPeople);
        UserManager.GetInstance().setNewGuide(0);
    }

    /// <summary>
    /// Home-screen walk-through started by onBackHome. ope2 is centred on the login view's n37 (its
    /// x plus half its width), the text is placed 200 units below it, and the code then waits for
    /// clickName.
    /// </summary>
    private void BackBut(object obj)
    {
        this.mainView.GetController("c1").selectedIndex = 5;
        GObject link = this.mainView.GetChild("ope2");
        link.width = 336;
        link.height = 100;
        this.login = UIManager.GetInstance().GetLogin();
        UnityEngine.Debug.Log(login);
        UnityEngine.Debug.Log(login.mainView);
        UnityEngine.Debug.Log(login.mainView.GetChild("n37"));
        link.x = login.mainView.GetChild("n37").x + login.mainView.GetChild("n37").width / 2;
        link.y = login.mainView.GetChild("n37").y + login.mainView.GetChild("n37").height / 2;
        // This highlight is untouchable, unlike the skinUI and n81 highlights that follow.
        link.asGraph.touchable = false;
        this.mainView.GetChild("n30").visible = false;
        this.mainView.GetChild("tag1").visible = false;
        this.mainView.GetChild("n34").x = link.x;
        this.mainView.GetChild("n34").y = link.y + 200;
        this.mainView.GetChild("n34").text = "恭喜完成新手引导，下面起个霸气的[color=#FF6600]昵称[/color]吧";
        EventManager.GetInstance.AddEventListener("clickName", this.ClickName);
    }

    /// <summary>
    /// Unsubscribes before switching pages, so a repeated clickName does not run the next step
    /// twice.
    /// </summary>
    private void ClickName(object obj)
    {
        EventManager.GetInstance.RemoveEventListener("clickName", this.ClickName);
        this.mainView.GetController("c1").selectedIndex = 0;
        // Calls the next step directly; the argument is ignored.
        this.ClickNameOut(1);
    }

    /// <summary>
    /// Moves the 180×180 highlight to the centre of skinUI and puts the text to its right.
    /// </summary>
    private void ClickNameOut(object obj)
    {
        EventManager.GetInstance.RemoveEventListener("ClickNameOut", ClickNameOut);
        this.mainView.GetController("c1").selectedIndex = 5;
        GObject link = this.mainView.GetChild("ope2");
        link.width = 180;
        link.height = 180;
        link.x = login.mainView.GetChild("skinUI").x + login.mainView.GetChild("skinUI").width / 2;
        link.y = login.mainView.GetChild("skinUI").y + login.mainView.GetChild("skinUI").height / 2;
        link.asGraph.touchable = true;
        this.mainView.GetChild("n34").text = "点击车库可以给车辆切换皮肤喔，\n达成条件即可解锁皮肤";
        // Text centre is skinUI's right edge plus 30 plus half the text width. For example, skinUI
        // at x 40 with width 120 and text width 300 gives 40 + 150 + 120 + 30 = 340.
        this.mainView.GetChild("n34").x = login.mainView.GetChild("skinUI").x + this.mainView.GetChild("n34").width / 2 + login.mainView.GetChild("skinUI").width + 30;
        this.mainView.GetChild("n34").y = login.mainView.GetChild("skinUI").y + login.mainView.GetChild("skinUI").height / 2;
        this.mainView.GetChild("n30").visible = true;
        // The continue tap is accepted only after transition t2 finishes, through onClickCo.
        mainView.GetTransition("t2").Play(onClickCo);
    }

    private void onClickCo()
    {
        this.mainView.onClick.Add(this.ClickContinue);
    }

    /// <summary>
    /// Removes itself first so one tap advances once, then highlights n81. The text sits 30 units
    /// left of n81, offset by half its own width.
    /// </summary>
    private void ClickContinue()
    {
        this.mainView.onClick.Remove(this.ClickContinue);
        GObject link = this.mainView.GetChild("ope2");
        link.width = 180;
        link.height = 180;
        link.x = login.mainView.GetChild("n81").x + login.mainView.GetChild("n81").width / 2;
        link.y = login.mainView.GetChild("n81").y + login.mainView.GetChild("n81").height / 2;
        link.asGraph.touchable = true;
        this.mainView.GetChild("n34").text = "另外，全国排行榜能给查看其它玩家\n的数据，还有自己的排名";
        this.mainView.GetChild("n34").x = login.mainView.GetChild("n81").x - this.mainView.GetChild("n34").width / 2 - 30;
        this.mainView.GetChild("n34").y = login.mainView.GetChild("n81").y + login.mainView.GetChild("n81").height / 2;
        this.mainView.GetChild("n30").visible = true;
        mainView.GetTransition("t2").Play(onClickCo2);
    }

    private void onClickCo2()
    {
        this.mainView.onClick.Add(this.ClickContinue2);
    }

    /// <summary>
    /// Removes BackBut from onBackHome so a later return home does not restart the walk-through,
    /// then disposes the guide view.
    /// </summary>
    private void ClickContinue2()
    {
        this.mainView.onClick.Remove(this.ClickContinue);
        EventManager.GetInstance.RemoveEventListener("onBackHome", this.BackBut);
        this.dispose();
    }

    /// <summary>
    /// Runs once the view has loaded. It puts the view on the Guide layer, shows the scene, builds
    /// the player car and starts Update every frame.
    /// </summary>
    private void uiComplete(object _data)
    {
        UnityEngine.Debug.Log("新手引导");
        EventManager.GetInstance.AddEventListener("onBackHome", this.BackBut);
        this.mainView.onClick.Add(this.GuideFirst);
        LayerManager.getInst().getLayer("Guide").AddChild(this.mainView);
        this.mainView.GetController("c1").selectedIndex = 6;
        showFightGameObject();
        initMy();
        // The car stays undrivable until GuideFirst re-enables it on the first tap.
        this.myCar.GetComponent<CarController>().enabled = false;
        UIManager.GetInstance().showFight();
        UIManager.GetInstance().hideCopUI();
        Timers.inst.AddUpdate(Update);
    }

    /// <summary>
    /// The first tap enables driving and waits for the first joystick use.
    /// </summary>
    private void GuideFirst(object data)
    {
        this.myCar.GetComponent<CarController>().enabled = true;
        this.mainView.onClick.Remove(this.GuideFirst);
        this.mainView.GetController("c1").selectedIndex = 1;
        EventManager.GetInstance.AddEventListener("JoystickBegin2", this.onNextGuide);
    }

    /// <summary>
    /// Used only once; the listener is removed before the shop is spawned.
    /// </summary>
    private void onNextGuide(object data)
    {
        EventManager.GetInstance.RemoveEventListener("JoystickBegin2", this.onNextGuide);
        this.mainView.GetTransition("t1").Play();
        initShop();
    }

    /// <summary>
    /// Spawns the first pick-up point at a fixed spot with a value of 50 and starts the 0.05-second
    /// boarding poll.
    /// </summary>
    private void initShop()
    {

        UIManager.GetInstance().showPeopleAni();
        shop = GameObject.Instantiate(Resources.Load("Prefab/Shop")) as GameObject;
        shop.transform.position = new Vector3(-0.66f, 0, -3.92f);
        shop.AddComponent<Game.CrazyBus.Scripts.Shop>();
        UIManager.GetInstance().addShopValue(shop, 50);
        // Removing GetPeople first keeps it from being registered twice. The repeat count of -1
        // keeps it running until it is removed.
        Timers.inst.Remove(this.GetPeople);
        Timers.inst.Add(0.05f, -1, this.GetPeople);
        // showGuide2 follows through doOnce with a 2-second delay.
        doOnce(2f, showGuide2);
    }

    /// <summary>
    /// Pauses the game and switches to page 2. Setting step to 2 makes Update keep the 160×160 ope
    /// frame over shopList[0]'s arrow every frame.
    /// </summary>
    private void showGuide2(object data)
    {
        step = 2;
        Time.timeScale = 0;
        this.mainView.GetController("c1").selectedIndex = 2;
        this.mainView.GetTransition("t3").Play();
        UnityEngine.Debug.Log("播放");
        this.mainView.GetChild("ope").width = 160;
        this.mainView.GetChild("ope").height = 160;
        this.mainView.GetChild("msgTxt").position = new Vector3(375, 667, 0);
        this.mainView.GetChild("msgTxt").text = "图标会显示载客点的位置与乘客数";
        mainView.GetTransition("t2").Play(setClick2);
    }

    private void setClick2()
    {
        this.mainView.onClick.Add(this.onNextGuide2);
    }

    /// <summary>
    /// Pans the camera from the saved position to a point offset from the shop. The same offset is
    /// used for the rival and the police car.
    /// </summary>
    private void onNextGuide2()
    {
        this.mainView.onClick.Remove(this.onNextGuide2);
        showOther = true;
        this.mainView.GetController("c1").selectedIndex = 0;
        this.oriCameraPos = cameraParent.transform.position;
        // With the shop at (-0.66, 0, -3.92), the target is (-1.2, current y, -0.8375).
        Vector3 target = new Vector3(shop.transform.position.x - 0.54f, this.cameraParent.transform.position.y, shop.transform.position.z + 3.0825f);
        cameraParent.transform.DOMove(target, 1, false).SetUpdate(true);
        // A one-shot 1-second timer, matching the 1-second pan.
        Timers.inst.Add(1, 1, this.showParkHint);
    }

    /// <summary>
    /// Shows a large 700×550 highlight centred at (375, 700) with the parking hint below it at y
    /// 1000.
    /// </summary>
    private void showParkHint(object obj)
    {
        UnityEngine.Debug.Log("101010101010");
        this.mainView.GetController("c1").selectedIndex = 5;
        GObject link = this.mainView.GetChild("ope2");
        link.width = 700;
        link.height = 550;
        link.position = new Vector3(375, 700, 0);
        this.mainView.GetChild("n34").text = "乘客已经等不及啦，快进入圈[color=#FF6600]停车[/color]载客";
        this.mainView.GetChild("n34").position = new Vector3(375, 1000, 0);
        mainView.GetTransition("t2").Play(delegate ()
        {
            mainView.onClick.Add(onParkHintClick);
        });
    }

    /// <summary>
    /// Removes itself, then pans back; page 7 stays on while the camera returns.
    /// </summary>
    private void onParkHintClick()
    {
        this.mainView.onClick.Remove(this.onParkHintClick);
        UnityEngine.Debug.Log("************");
        onBackCamera();
        this.mainView.GetController("c1").selectedIndex = 7;
    }

    /// <summary>
    /// In stage 2 the frame follows the shop arrow; the x offset of -80 centres the 160-wide frame.
    /// In stages 3 and 4, the tip plays once when the player comes within 3 units of the shop and
    /// reverses once when the player leaves.
    /// </summary>
    private void Update(object o)
    {
        if (this.step == 2)
        {
            this.mainView.GetChild("ope").x = UIManager.GetInstance().getFight().shopList[0].arrow.x - 80;
            this.mainView.GetChild("ope").y = UIManager.GetInstance().getFight().shopList[0].arrow.y - 70;
        }
        else if (this.step == 3 || this.step == 4)
        {
            // For example, a distance of 2.9 plays t4 and sets the emoji to 5. Moving back out to
            // 3.1 plays t5, and the flag stops either transition from repeating.
            if (Vector3.Distance(myCar.transform.position, shop.transform.position) <= 3)
            {
                if (!this.isPlayTip)
                {
                    this.isPlayTip = true;
                    shop.GetComponent<PeopleNum>().objArrow.arrow.GetTransition("t4").Play();
                    shop.GetComponent<PeopleNum>().objArrow.arrow.GetChild("emoji").asCom.GetController("c1").selectedIndex = 5;
                }
            }
            else if (this.isPlayTip)
            {
                this.isPlayTip = false;
                shop.GetComponent<PeopleNum>().objArrow.arrow.GetTransition("t5").Play();
            }
        }
        // Each "hit" lowers hitsLeft from 2. At 0 or below, the police stage starts once and the
        // hit listener is dropped.
        if (this.policeStagePending && this.hitsLeft <= 0)
        {
            onNextGuide10();
            EventManager.GetInstance.RemoveEventListener("hit", ReduceHitsLeft);
            this.policeStagePending = false;
        }
    }

    private void onBackCamera()
    {
        doOnce(0.1f, BackCamera);
    }

    /// <summary>
    /// Half-second pan back; onNextGuide3 runs when it completes.
    /// </summary>
    private void BackCamera(object param)
    {
        var animation = cameraParent.transform.DOMove(oriCameraPos, 0.5f, false).SetUpdate(true);
        animation.onComplete = onNextGuide3;
    }

    /// <summary>
    /// Resumes the game and sets stage 3, so the proximity tip runs and the next emptied point
    /// leads to onNextGuide4.
    /// </summary>
    private void onNextGuide3()
    {
        Time.timeScale = 1;
        this.showOther = false;
        this.step = 3;
    }

    private void onPlaySay()
    {

    }

    /// <summary>
    /// Second pick-up point at (1.66, 0, 3.79). Replacing shop moves Update's distance check and
    /// GetPeople's polling onto it. isPlayTip is reset so the tip can play for the new point.
    /// </summary>
    private void onNextGuide4()
    {
        UnityEngine.Debug.Log("刷新载客点");
        this.mainView.GetTransition("t3").PlayReverse(delegate ()
        {
            this.mainView.GetTransition("t5").Play();
        });
        this.step = 4;
        this.isPlayTip = false;
        shop = GameObject.Instantiate(Resources.Load("Prefab/Shop")) as GameObject;
        shop.transform.position = new Vector3(1.66f, 0, 3.79f);
        shop.AddComponent<Game.CrazyBus.Scripts.Shop>();
        UIManager.GetInstance().addShopValue(shop, 50);
    }

    

    /// <summary>
    /// Called by GetPeople at the first boarding in stage 4. Setting step to 5 makes that check
    /// fail afterwards, so only one rival is spawned.
    /// </summary>
    private void onNextGuide5()
    {
        // Every object tagged Point becomes the rival AI's route list.
        List<GameObject> points = new List<GameObject>();
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("Point");
        for (int i = 0; i < gameObjects.Length; i++)
        {
            points.Add(gameObjects[i]);
        }
        this.step = 5;

        this.car = GameObject.Instantiate(Resources.Load("Prefab/Car5")) as GameObject;
        this.car.tag = "Enemy";
        this.car.transform.position = new Vector3(-1.19f, 0, 3.9f);
        this.car.GetComponent<CarAI>().pointList = points;
        // The rival heads for the current pick-up point.
        this.car.GetComponent<CarAI>().ChangeTarget(shop);
        this.car.transform.Find("HeadCollider").GetComponent<HitScript>().skin = "Small";
        this.car.AddComponent<PeopleNum>();
        this.car.GetComponent<PeopleNum>().id = 2;
        this.car.GetComponent<SkinChange>().changeSkin(string.Empty);
        this.car.AddComponent<SkinController>();
        this.car.GetComponent<CarController>().static1 = 0;
        // Registered with the HUD under 2, matching its PeopleNum id; onNextGuide6 reads its arrow
        // from carList[1].
        UIManager.GetInstance().getFight().addEnemy(car, 2);
        allCar.Add(car);
        this.doOnce(0.1f, this.moveCamera);
    }

    /// <summary>
    /// Pauses the game and pans to the rival. onNextGuide6 runs when the pan ends.
    /// </summary>
    private void moveCamera(object param)
    {
        showOther = true;
        Time.timeScale = 0;
        this.oriCameraPos = cameraParent.transform.position;
        Vector3 target = new Vector3(car.transform.position.x - 0.54f, this.cameraParent.transform.position.y, car.transform.position.z + 3.0825f);
        var animation = cameraParent.transform.DOMove(target, 1, false).SetUpdate(true);
        animation.onComplete = onNextGuide6;
    }

    /// <summary>
    /// Centres the 350×350 frame on the rival's arrow with the -175 offsets and puts the text 400
    /// units lower. For example, an arrow at (500, 300) gives the frame (325, 125) and the text
    /// (500, 525).
    /// </summary>
    private void onNextGuide6()
    {
        this.step = 6;
        this.mainView.GetController("c1").selectedIndex = 2;
        this.mainView.GetChild("ope").width = 350;
        this.mainView.GetChild("ope").height = 350;
        this.mainView.GetChild("msgTxt").text = "出现同行了,小心他抢走我们的乘客！";
        this.mainView.GetTransition("t5").PlayReverse(delegate ()
        {
            this.mainView.GetTransition("t4").Play();
        });
        this.mainView.GetChild("n30").visible = true;
        this.mainView.GetChild("ope").x = UIManager.GetInstance().getFight().carList[1].arrow.x - 175;
        this.mainView.GetChild("ope").y = UIManager.GetInstance().getFight().carList[1].arrow.y - 175;
        this.mainView.GetChild("msgTxt").x = this.mainView.GetChild("ope").x + 175;
        this.mainView.GetChild("msgTxt").y = this.mainView.GetChild("ope").y + 400;
        mainView.GetTransition("t2").Play(setClick7);
    }

    private void setClick7()
    {
        this.mainView.onClick.Add(this.onNextGuide7);
    }

    /// <summary>
    /// Shows page 3 and waits for another tap once t2 ends.
    /// </summary>
    private void onNextGuide7(object data)
    {
        this.step = 7;
        this.mainView.onClick.Remove(this.onNextGuide7);
        this.mainView.GetController("c1").selectedIndex = 3;
        mainView.GetTransition("t2").Play(setClick8);
        UnityEngine.Debug.Log(";;;;;;;;;;;;;;;;;");
    }

    private void setClick8()
    {
        this.mainView.onClick.Add(this.onNextGuide8);
    }

    /// <summary>
    /// Pans back over 1.5 seconds; onNextGuide9 then resumes play at stage 9.
    /// </summary>
    private void onNextGuide8(object data)
    {
        this.mainView.onClick.Remove(this.onNextGuide8);
        this.step = 8;
        this.mainView.GetController("c1").selectedIndex = 7;
        var animation = cameraParent.transform.DOMove(oriCameraPos, 1.5f, false).SetUpdate(true);
        animation.onComplete = onNextGuide9;
    }

    /// <summary>
    /// Stage 9 is what makes removeShop spawn shop2, or end boarding, when a point empties.
    /// </summary>
    private void onNextGuide9()
    {
        UnityEngine.Debug.Log("sssss99999");
        this.step = 9;
        this.showOther = false;
        Time.timeScale = 1;
    }

    /// <summary>
    /// Reached once both stage-9 points are empty. It pauses and pans to the rival again, then
    /// calls OnNext.
    /// </summary>
    private void onNextGuide20()
    {
        UnityEngine.Debug.Log("ccc::" + car.transform.position);
        showOther = true;
        Time.timeScale = 0;
        this.oriCameraPos = cameraParent.transform.position;
        Vector3 target = new Vector3(car.transform.position.x - 0.54f, this.cameraParent.transform.position.y, car.transform.position.z + 3.0825f);
        var animation = cameraParent.transform.DOMove(target, 1, false).SetUpdate(true);
        animation.onComplete = OnNext;
    }

    private void OnNext()
    {
        this.mainView.GetController("c1").selectedIndex = 5;
        GObject link = this.mainView.GetChild("ope2");
        link.width = 300;
        link.height = 200;
        UnityEngine.Time.timeScale = 0;
        Debug.Log(link.position + "-----------");
        // WorldToScreenPoint counts y up from the bottom, while FairyGUI counts down from the top.
        // On a 1920-high screen, y 500 becomes 1420 before GlobalToLocal converts it into the
        // view's space.
        Vector3 screenPos = GameObject.FindWithTag("listen").GetComponent<Camera>().WorldToScreenPoint(car.transform.position);
        screenPos.y = Screen.height - screenPos.y;
        Vector3 pos = GRoot.inst.GlobalToLocal(screenPos);
        link.position = pos;
        this.mainView.GetChild("n34").text = "没有载客点了！试着去[color=#FF6600]撞同行[/color]！";
        this.mainView.GetChild("n34").x = link.x;
        this.mainView.GetChild("n34").y = link.y + 200;
        this.mainView.GetTransition("t4").PlayReverse(delegate () {
            this.mainView.GetTransition("t6").Play();
        });
        mainView.GetTransition("t2").Play(delegate ()
        {
            mainView.onClick.Add(onRamHintClick);
        });
    }

    /// <summary>
    /// Listening for hits starts only here, so collisions before the ram hint do not count.
    /// </summary>
    private void onRamHintClick()
    {
        this.mainView.onClick.Remove(this.onRamHintClick);
        BackMove();
        this.mainView.GetController("c1").selectedIndex = 7;
        // Only hits after this tap count toward hitsLeft.
        EventManager.GetInstance.AddEventListener("hit", ReduceHitsLeft);
    }

    private void BackMove()
    {
        doOnce(0.1f, BackMoveCamera);
    }

    /// <summary>
    /// Play resumes only when the 1.5-second pan back completes.
    /// </summary>
    private void BackMoveCamera(object param)
    {
        var animation = cameraParent.transform.DOMove(oriCameraPos, 1.5f, false).SetUpdate(true);
        animation.onComplete = delegate() {
            Time.timeScale = 1;
            showOther = false;
        };
    }

    /// <summary>
    /// Each hit event lowers the count by one. Two hits take it from 2 to 0, and Update then starts
    /// the police stage on the next frame.
    /// </summary>
    private void ReduceHitsLeft(object obj)
    {
        UnityEngine.Debug.Log("撞击减少");
        this.hitsLeft--;
    }

    /// <summary>
    /// Maps a world point to UI units centred on the screen. A viewport point behind the camera
    /// (negative z) yields zero.
    /// </summary>
    public Vector3 WorldToUI(Vector3 world, Vector3 pos)
    {
        this.UICamera = GameObject.Find("UICamera").GetComponent<Camera>();
        var screenPos = GameObject.FindGameObjectWithTag("listen").GetComponent<Camera>().WorldToViewportPoint(world);
        //如果物体在摄像机后方，则转换出去的坐标会相反  
        if (screenPos.z < 0)
        {
            pos = Vector3.zero;
            return Vector3.zero;
        }

        // Shifting by 0.5 makes the screen centre the origin. For example, viewport x 0.75 becomes
        // 0.25; on a 1080-pixel UI camera that is 270 pixels.
        screenPos.x -= 0.5f;
        screenPos.y -= 0.5f;
        Vector3 targetPos = new Vector3(UICamera.pixelWidth * screenPos.x, UICamera.pixelHeight * screenPos.y, 0);
        pos = targetPos;
        UIContentScaler scaler = GameObject.Find("Stage").GetComponent<UIContentScaler>();
        // The pixels are then scaled to the design resolution. With a 1080-wide screen and a 750
        // design width the divisor is 1.44, so 270 becomes 187.5.
        pos.x = pos.x / ((float)Screen.width / scaler.designResolutionX);
        pos.y = pos.y / ((float)Screen.height / scaler.designResolutionY);
        return pos;
    }

    /// <summary>
    /// Called once from Update. It gives the rival AI its ChangeTarget3 order and then moves
    /// straight on to stage 11.
    /// </summary>
    private void onNextGuide10()
    {
        UnityEngine.Debug.Log("sssss101010");
        this.mainView.GetController("c1").selectedIndex = 0;
        this.car.GetComponent<CarAI>().ChangeTarget3();
        this.step = 10;
        this.onNextGuide11();
    }

    /// <summary>
    /// Shows the HUD warning and calls onNextGuide12 through doOnce with a 2.5-second delay.
    /// </summary>
    private void onNextGuide11()
    {
        this.step = 11;
        UIManager.GetInstance().showFightWarning();
        this.doOnce(2.5f, onNextGuide12);
    }

    /// <summary>
    /// Pauses the game and spawns the kinematic police car at the CopPoint object. It then builds
    /// the police arrow on the fight HUD and pans to the car, calling showCop at the end.
    /// </summary>
    private void onNextGuide12(object data)
    {
        this.showOther = true;
        Time.timeScale = 0;
        this.step = 12;
        this.cop = GameObject.Instantiate(Resources.Load("Prefab/CopCar")) as GameObject;
        this.cop.transform.position = GameObject.FindWithTag("CopPoint").transform.position;
        this.cop.GetComponent<Rigidbody>().isKinematic = true;
        this.cop.GetComponent<CarAI>().isCop = true;
        copArrow = new ObjArrow(this.cop, UIManager.GetInstance().getFight().mainView, 1, "警车", -1);
        this.oriCameraPos = cameraParent.transform.position;
        Vector3 target = new Vector3(cop.transform.position.x - 0.54f, this.cameraParent.transform.position.y, cop.transform.position.z + 3.0825f);
        var animation = cameraParent.transform.DOMove(target, 1, false).SetUpdate(true);
        animation.onComplete = this.showCop;
    }

    /// <summary>
    /// Centres the 350×350 frame on the police arrow, using the same -175 and +400 layout as
    /// onNextGuide6.
    /// </summary>
    private void showCop()
    {
        this.mainView.GetController("c1").selectedIndex = 2;
        this.mainView.GetChild("ope").width = 350;
        this.mainView.GetChild("ope").height = 350;
        this.mainView.GetChild("msgTxt").text = "当心啦！警车出动啦,被他们抓到会有惩罚的！";
        this.mainView.GetChild("tag1").visible = false;
        this.mainView.GetChild("ope").x = copArrow.arrow.x  - 175;
        this.mainView.GetChild("ope").y = copArrow.arrow.y  -  175;
        mainView.GetTransition("t2").Play(setClickPage);
        this.mainView.GetChild("msgTxt").x = this.mainView.GetChild("ope").x + 175;
        this.mainView.GetChild("msgTxt").y = this.mainView.GetChild("ope").y + 400;
    }

    private void setClickPage()
    {
        UnityEngine.Debug.Log("uuuuuuuu22222222");
        this.mainView.onClick.Add(this.showCopPage);
    }

    /// <summary>
    /// Shows page 4 and waits for one more tap after t2.
    /// </summary>
    private void showCopPage()
    {
       UnityEngine.Debug.Log("uuuuuuuuuuuuuuuu");
        this.mainView.onClick.Remove(this.showCopPage);
        this.mainView.GetController("c1").selectedIndex = 4;
        mainView.GetTransition("t2").Play(setClickCamera);
        
    }

    private void setClickCamera()
    {
        this.mainView.onClick.Add(this.onBackCamera3);
    }

    private void onBackCamera3()
    {
        this.mainView.GetController("c1").selectedIndex = 0;
        this.mainView.onClick.Remove(this.onBackCamera3);
        BackCamera3();
    }

    /// <summary>
    /// Sets stage 13 and pans back over 1.5 seconds to the position saved in onNextGuide12, then
    /// calls showOver.
    /// </summary>
    private void BackCamera3()
    {
        this.mainView.onClick.Remove(this.onNextGuide8);
        this.step = 13;
        this.mainView.GetController("c1").selectedIndex = 0;
        var animation = cameraParent.transform.DOMove(this.oriCameraPos, 1.5f, false).SetUpdate(true);
        animation.onComplete = this.showOver;
    }


    /// <summary>
    /// Shows the HUD's guide timer and pauses the game. The frame is placed at the HUD element
    /// n102, offset by -25 and -140, and the finger animation is switched on.
    /// </summary>
    private void showOver()
    {
        UIManager.GetInstance().getFight().showGuideTime();
        this.mainView.GetController("c1").selectedIndex = 2;
        this.mainView.GetChild("ope").width = 350;
        this.mainView.GetChild("ope").height = 350;
        Time.timeScale = 0;
        this.mainView.GetTransition("t6").PlayReverse(delegate () {
            this.mainView.GetTransition("t7").Play();
        });
        this.mainView.GetChild("msgTxt").text = "倒计时结束之前,载客越多名次就越高！";
        this.mainView.GetChild("ope").x = UIManager.GetInstance().getFight().mainView.GetChild("n102").x - 25;
        this.mainView.GetChild("ope").y = UIManager.GetInstance().getFight().mainView.GetChild("n102").y - 140;
        mainView.GetTransition("t2").Play(setClickOver);
        this.mainView.GetChild("ope").asCom.GetChild("finger").asCom.GetController("c1").selectedIndex = 1;
        this.mainView.GetChild("ope").asCom.GetChild("finger").asCom.GetTransition("t1").Play();
    }

    /// <summary>
    /// Play resumes as soon as t2 ends, before the final tap.
    /// </summary>
    private void setClickOver()
    {
        UnityEngine.Time.timeScale = 1;
        this.mainView.onClick.Add(this.OverGuide);
    }

    /// <summary>
    /// Final tap: starts the guide countdown on the HUD and switches to page 7. A one-shot
    /// 11-second timer then hides n72.
    /// </summary>
    private void OverGuide()
    {
        UnityEngine.Debug.Log("oooooo");
        UIManager.GetInstance().getFight().countGuideTime();
        UnityEngine.Time.timeScale = 1;
        showOther = false;
        this.mainView.onClick.Remove(this.OverGuide);
        this.mainView.GetController("c1").selectedIndex = 7;
        Timers.inst.Add(11, 1, ResetUI);
    }

    private void ResetUI(object param)
    {
        mainView.GetChild("n72").visible = false;
    }

    /// <summary>
    /// Boarding poll. Every 0.05 seconds, each car in the current point's zone that has PeopleNum
    /// and is nearly stopped takes one passenger, and the point loses one.
    /// </summary>
    private void GetPeople(object param)
    {
        // Nothing boards while the game is paused for pans and hints.
        if (Time.timeScale == 0)
        {
            return;
        }
        List<GameObject> colliders;
        if (!change)
        {
             colliders = shop.GetComponent<Game.CrazyBus.Scripts.Shop>().colliders;
        }
        else
        {
            colliders = shop2.GetComponent<Game.CrazyBus.Scripts.Shop>().colliders;
        }
        if (colliders.Count > 0)
        {
            for (int i = 0; i < colliders.Count; i++)
            {
                if (colliders[i].gameObject.GetComponent<HitAssist>().rootGameObject.GetComponent<PeopleNum>() != null)
                {
                    // A car must move slower than 0.6 to board. At 0.5 it takes a passenger on
                    // every tick; at 0.7 it takes none.
                    if (colliders[i].gameObject.GetComponent<HitAssist>().rootGameObject.GetComponent<Rigidbody>().velocity.magnitude < 0.6f)
                    {
                        colliders[i].gameObject.GetComponent<HitAssist>().rootGameObject.GetComponent<PeopleNum>().AddPeople(1);
                        // Only the player car announces the zone's current collider count.
                        if (colliders[i].gameObject.GetComponent<HitAssist>().rootGameObject == this.myCar)
                        {
                            this.myCar.GetComponent<PeopleNum>().say(colliders.Count);
                        }
                        if (step == 4)
                        {
                            onNextGuide5();
                        }
                        // After change, shop is redirected so that the passenger removal and empty
                        // check below act on shop2.
                        if (change)
                        {
                            shop = shop2;
                        }
                        shop.GetComponent<PeopleNum>().deletePeople();
 
                        // An emptied point is removed on a one-shot timer with the point as
                        // parameter. The return ends this tick, so no further collider of that
                        // point is handled. Example: two stopped cars at a point holding 3 leave
                        // it at 1 after one tick.
                        if (shop.GetComponent<PeopleNum>().num == 0)
                        {
                            Timers.inst.Add(0.001f, 1, removeShop, shop);
                            return;
                        }

               
                    }
                }
            } 
        }
    }


    /// <summary>
    /// Removes the point's arrow and destroys it, then advances by stage. At stage 3 it spawns the
    /// second point. At stage 9 the first call spawns shop2 and the second starts the ram hint. At
    /// other stages it only removes the point.
    /// </summary>
    private void removeShop(object param)
    {
        ((GameObject)param).GetComponent<PeopleNum>().objArrow.RemoveSelf();
        Object.Destroy((GameObject)param);
        if (step == 3)
        {
            this.onNextGuide4();
        }
        else if (step == 9)
        {
            change = true;
            if (extraShopPending)
            {
            
                this.shop2 = GameObject.Instantiate(Resources.Load("Prefab/Shop")) as GameObject;
                // shop2 appears where the rival was spawned.
                this.shop2.transform.position = new Vector3(-1.19f, 0, 3.9f);
                this.shop2.AddComponent<Game.CrazyBus.Scripts.Shop>();
                UIManager.GetInstance().addShopValue(shop2, 50);
                extraShopPending = false;
                UnityEngine.Debug.Log("7878788787");
            }
            else
            {
                // The last point is gone, so boarding stops polling.
                Timers.inst.Remove(this.GetPeople);
                this.onNextGuide20();
            }
        }
    }

    /// <summary>
    /// The event payload is the car itself. It is moved near the player's start spot, turned to
    /// face 180 degrees, and its skin's chebao child is switched off and on again.
    /// </summary>
    private void ResetCar(object car)
    {
        UnityEngine.Debug.Log("chongzhi");
        GameObject temCar = car as GameObject;
        temCar.transform.position = Vector3.zero;
        temCar.transform.position = new Vector3(-4.5f, 0, 1.423f);
        temCar.transform.eulerAngles = new Vector3(0, 180, 0);
        string skin = temCar.GetComponent<SkinController>().skin;

        temCar.transform.Find(skin + "/chebao").gameObject.SetActive(false);
        temCar.transform.Find(skin + "/chebao").gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds the player car with id 1 and the user's level and name. It then places the camera at
    /// a fixed offset from the car and records both positions.
    /// </summary>
    private void initMy()
    {
        this.myCar = GameObject.Instantiate(Resources.Load("Prefab/Car5")) as GameObject;
        this.myCar.name = "MyCar";
        this.myCar.transform.position = Vector3.zero;
        this.myCar.transform.position = new Vector3(-4.5f, 0, 1.07f);
        this.cameraParent.transform.position = myCar.transform.position + new Vector3(-0.525f, 3.74f, 3.295f);
        this.ori = this.cameraParent.transform.position;
        this.offset = myCar.transform.position;
        this.myCar.transform.Find("HeadCollider").GetComponent<HitScript>().mass = 1;
        this.myCar.AddComponent<PeopleNum>();
        this.myCar.GetComponent<PeopleNum>().levels = UserManager.GetInstance().getLevel();
        this.myCar.GetComponent<PeopleNum>().nameStr = UserManager.GetInstance().getName();
        this.myCar.GetComponent<PeopleNum>().id = 1;
        this.myCar.AddComponent<SkinController>();
        this.myCar.GetComponent<CarController>().isMyCar = true;
        // Switching chebao off and on mirrors what ResetCar does, using the Small skin path.
        this.myCar.transform.Find("Small/chebao").gameObject.SetActive(false);
        this.myCar.transform.Find("Small/chebao").gameObject.SetActive(true);
        allCar.Add(this.myCar);
    }

    /// <summary>
    /// Shows both maps, hides the home scene object and points the shadow projector at its second
    /// camera setup.
    /// </summary>
    private void showFightGameObject()
    {
        this.map.SetActive(true);
        this.map2.SetActive(true);
        this.shouye.SetActive(false);
        this.shadow.GetComponent<ShadowProjector>().setCamera2();
    }
}
