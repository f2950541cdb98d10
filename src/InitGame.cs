/*
 * Opens the home screen and answers the screens' events; a race lives between MatchBegin and
 * GameOver. MatchBegin fills cars and shops, creates the police and adds the race's own listeners
 * and the boarding timer. GameOver removes those listeners and the timer and hands cars to the
 * results screen. OnReplay and OnBackHome destroy the race objects through RemoveRace, so the next
 * MatchBegin starts from empty lists.
 */
using System.Collections.Generic;
using Game.CrazyBus.Scripts;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using FairyGUI;

/// <summary>
/// The start, on the scene's root object: opens the home screen, then answers the screens'
/// events. "BeginGame" starts the tutorial the first time and matchmaking afterwards;
/// "MatchBegin" puts a race together the way the tutorial does; "onReplay" and "onBackHome"
/// remove it.
/// </summary>
public class InitGame : MonoBehaviour
{
    /// <summary>The match's buff, 1 to 5.</summary>
    public static int fightBuff = 1;

    public static int per1;

    public static int per2;

    public static int per3;

    public GameObject map;

    public GameObject map2;

    public GameObject shadow;

    public GameObject shouye;

    public GameObject cameraParent;

    private GameObject myCar;

    private GameObject cop;

    private ObjArrow copArrow;

    /// <summary>
    /// Every car made by NewCar, the player's first and then the five rivals; the police car is not
    /// in it, so ResetCop only ever chases these.
    /// </summary>
    private List<GameObject> cars = new List<GameObject>();

    /// <summary>
    /// The pickup points currently on the map; GetPeople replaces each one as it empties.
    /// </summary>
    private List<GameObject> shops = new List<GameObject>();

    void Start()
    {
        // AddComponent runs AudioManager's Awake at once, so its instance is set before
        // UserManager is used on the next line.
        gameObject.AddComponent<AudioManager>();
        UserManager.GetInstance().setTotalLogin();
        EventManager.GetInstance.AddEventListener("BeginGame", BeginGame);
        EventManager.GetInstance.AddEventListener("MatchBegin", MatchBegin);
        EventManager.GetInstance.AddEventListener("onReplay", OnReplay);
        // Added before the tutorial's own listener, so the home screen exists when it runs.
        EventManager.GetInstance.AddEventListener("onBackHome", OnBackHome);
        UIManager.GetInstance().showLogin();
    }

    void BeginGame(object data)
    {
        if (UserManager.GetInstance().getNewGuide() == 1)
        {
            new GuideLevel(map, map2, shadow, shouye, cameraParent);
        }
        else
        {
            StartMatch();
        }
    }

    void StartMatch()
    {
        // The int overload of Random.Range excludes its upper bound, giving 1 to 5.
        fightBuff = Random.Range(1, 6);
        new MatchUI();
    }

    void OnReplay(object data)
    {
        RemoveRace();
        StartMatch();
    }

    void OnBackHome(object data)
    {
        RemoveRace();
        map.SetActive(false);
        map2.SetActive(false);
        shouye.SetActive(true);
        UIManager.GetInstance().showLogin();
    }

    /// <summary>
    /// The race: the player's car in its skin (the tried one for a trial race), five rivals
    /// touring the "Point"s and the pickup points, the police, and the countdown.
    /// </summary>
    void MatchBegin(object data)
    {
        map.SetActive(true);
        map2.SetActive(true);
        shouye.SetActive(false);
        shadow.GetComponent<ShadowProjector>().setCamera2();

        int skin = UserManager.GetInstance().currentSkin;
        // A trial race uses the skin stored in "currentTry" and resets the flag, so only this one
        // race uses the tried skin.
        if (PlayerPrefs.GetInt("isTry") == 1)
        {
            skin = PlayerPrefs.GetInt("currentTry");
            PlayerPrefs.SetInt("isTry", 0);
        }
        myCar = NewCar("Car", new Vector3(-4.5f, 0, 1.07f), SkinUI.skins[skin]);
        // FightUI finds the player's car by this name when its view is ready.
        myCar.name = "MyCar";
        myCar.GetComponent<CarController>().isMyCar = true;
        myCar.transform.Find("HeadCollider").GetComponent<HitScript>().mass = 1;
        myCar.GetComponent<PeopleNum>().levels = UserManager.GetInstance().getLevel();
        myCar.GetComponent<PeopleNum>().nameStr = UserManager.GetInstance().getName();
        myCar.GetComponent<PeopleNum>().id = 1;
        // Camera offset from the car's start: the car at (-4.5,0,1.07) puts the camera parent at
        // (-5.025,3.74,4.365).
        cameraParent.transform.position = myCar.transform.position + new Vector3(-0.525f, 3.74f, 3.295f);
        UIManager.GetInstance().showFight();

        GameObject[] points = GameObject.FindGameObjectsWithTag("Point");
        // The pickup points are made before the rivals, so shops is not empty when each rival
        // picks its first target below. No rival exists yet for AddShop to inform, so the shops
        // are added to each rival's list here.
        for (int i = 0; i < 3; i++)
        {
            AddShop(RandomPlace());
        }
        for (int i = 0; i < 5; i++)
        {
            GameObject car = NewCar("Enemy", points[i % points.Length].transform.position, SkinUI.skins[Random.Range(0, SkinUI.skins.Length)]);
            car.GetComponent<PeopleNum>().id = i + 2;
            car.GetComponent<CarController>().static1 = 0;
            car.GetComponent<CarAI>().pointList = new List<GameObject>(points);
            car.GetComponent<CarAI>().pointList.AddRange(shops);
            car.GetComponent<CarAI>().ChangeTarget(shops[Random.Range(0, shops.Count)]);
            // Marker icons 2 to 6 go to the rivals; the player has 0, the police 1, and the pickup
            // points 7.
            UIManager.GetInstance().getFight().addEnemy(car, i + 2);
        }

        cop = Object.Instantiate(Resources.Load("Prefab/CopCar")) as GameObject;
        cop.AddComponent<SkinController>();
        cop.GetComponent<CarAI>().isCop = true;
        // The police has no target yet, so this first reset may pick any car, the player's
        // included.
        ResetCop(null);
        copArrow = new ObjArrow(cop, UIManager.GetInstance().getFight().mainView, 1, "警车", -1);
        copArrow.isCop = true;
        UIManager.GetInstance().showFightWarning();

        // A repeat count of -1 runs GetPeople until GameOver removes it.
        Timers.inst.Add(0.05f, -1, GetPeople);
        UIManager.GetInstance().getFight().showGuideTime(60);
        UIManager.GetInstance().getFight().countGuideTime();
        // These listeners are added for each race and removed in GameOver, so a replay registers
        // them only once.
        EventManager.GetInstance.AddEventListener("GameOver", GameOver);
        EventManager.GetInstance.AddEventListener("ResetCop", ResetCop);
        EventManager.GetInstance.AddEventListener("RefreshPeople", RefreshPeople);
        EventManager.GetInstance.AddEventListener("RebornCar", RebornCar);
    }

    GameObject NewCar(string tag, Vector3 position, string skin)
    {
        GameObject car = Object.Instantiate(Resources.Load("Prefab/Car5")) as GameObject;
        car.tag = tag;
        car.transform.position = position;
        car.AddComponent<PeopleNum>();
        car.AddComponent<SkinController>();
        car.GetComponent<SkinChange>().changeSkin(skin);
        car.transform.Find("Small/chebao").gameObject.SetActive(false);
        car.transform.Find("Small/chebao").gameObject.SetActive(true);
        // Cars on this list board passengers, can be chased by the police, are ranked in the
        // results and are destroyed by RemoveRace.
        cars.Add(car);
        return car;
    }

    Vector3 RandomPlace()
    {
        // Same square as the start points, from -4 to 4 on x and z.
        return new Vector3(Random.Range(-4f, 4f), 0, Random.Range(-4f, 4f));
    }

    /// <summary>
    /// A pickup point at position, which the rivals may choose from then on.
    /// </summary>
    void AddShop(Vector3 position)
    {
        GameObject shop = Object.Instantiate(Resources.Load("Prefab/Shop")) as GameObject;
        shop.transform.position = position;
        shop.AddComponent<Shop>();
        UIManager.GetInstance().addShopValue(shop, new int[] { 30, 50, 80 }[Random.Range(0, 3)]);
        shops.Add(shop);
        // Rivals already on the map learn about the new point and may choose it as a target.
        foreach (GameObject car in cars)
        {
            if (car.tag == "Enemy")
            {
                car.GetComponent<CarAI>().pointList.Add(shop);
            }
        }
    }

    /// <summary>
    /// Boarding, by the tutorial's rule: every 0.05 s each nearly stopped bus inside a point takes
    /// one passenger from it; an emptied point goes and a new one appears.
    /// </summary>
    void GetPeople(object param)
    {
        // While the game is paused, nobody boards.
        if (Time.timeScale == 0)
        {
            return;
        }
        // The loop goes over a copy because emptying a point changes shops; a point added during
        // this pass is first visited on the next tick.
        foreach (GameObject shop in shops.ToArray())
        {
            List<GameObject> colliders = shop.GetComponent<Shop>().colliders;
            // One passenger per qualifying collider entry per tick: two slow buses inside a point
            // of 30 empty it in 15 ticks, 0.75 s.
            for (int i = 0; i < colliders.Count; i++)
            {
                // Maps the collider that entered the point back to the car it belongs to.
                GameObject car = colliders[i].GetComponent<HitAssist>().rootGameObject;
                if (car.GetComponent<PeopleNum>() != null && car.GetComponent<Rigidbody>().velocity.magnitude < 0.6f)
                {
                    car.GetComponent<PeopleNum>().AddPeople(1);
                    if (car == myCar)
                    {
                        myCar.GetComponent<PeopleNum>().say(colliders.Count);
                    }
                    shop.GetComponent<PeopleNum>().deletePeople();
                    if (shop.GetComponent<PeopleNum>().num == 0)
                    {
                        shop.GetComponent<PeopleNum>().objArrow.hide();
                        shops.Remove(shop);
                        Object.Destroy(shop);
                        AddShop(RandomPlace());
                        // The loop stops because this point's collider list belongs to a destroyed
                        // point; the other buses board at the new point.
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The police back at "CopPoint", chasing another car.
    /// </summary>
    void ResetCop(object data)
    {
        cop.transform.position = GameObject.FindWithTag("CopPoint").transform.position;
        // The current target is left out, so the police chases a different car after each reset.
        List<GameObject> targets = cars.FindAll(car => car != cop.GetComponent<CarAI>().Target);
        cop.GetComponent<CarAI>().Target = targets[Random.Range(0, targets.Count)];
    }

    void RefreshPeople(object position)
    {
        // The event's data must be a boxed Vector3.
        AddShop((Vector3)position);
    }

    /// <summary>
    /// A caught rival back at a start point, moving again.
    /// </summary>
    void RebornCar(object car)
    {
        GameObject rival = car as GameObject;
        GameObject[] points = GameObject.FindGameObjectsWithTag("Point");
        rival.transform.position = points[Random.Range(0, points.Length)].transform.position;
        rival.GetComponent<Rigidbody>().velocity = Vector3.zero;
        // Physics moves the car again, and ChangeTarget3 gives it a fresh point to head for.
        rival.GetComponent<Rigidbody>().isKinematic = false;
        rival.GetComponent<CarAI>().ChangeTarget3();
    }

    void GameOver(object data)
    {
        Timers.inst.Remove(GetPeople);
        cop.GetComponent<CarController>().enabled = false;
        cop.GetComponent<Rigidbody>().velocity = Vector3.zero;
        copArrow.hide();
        // Removing these listeners leaves the next MatchBegin to register them again, exactly
        // once.
        EventManager.GetInstance.RemoveEventListener("GameOver", GameOver);
        EventManager.GetInstance.RemoveEventListener("ResetCop", ResetCop);
        EventManager.GetInstance.RemoveEventListener("RefreshPeople", RefreshPeople);
        EventManager.GetInstance.RemoveEventListener("RebornCar", RebornCar);
        UIManager.GetInstance().showGuideResult(cars, myCar);
    }

    void RemoveRace()
    {
        foreach (GameObject obj in cars)
        {
            // Unity destroys objects at the end of the frame, but the lists are cleared right
            // away, so a following StartMatch already sees them empty.
            Object.Destroy(obj);
        }
        foreach (GameObject obj in shops)
        {
            Object.Destroy(obj);
        }
        Object.Destroy(cop);
        cars.Clear();
        shops.Clear();
    }
}
