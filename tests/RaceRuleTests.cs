/*
 * These tests check the rules of a collision by staging it away from the race with Ram. Ram puts
 * two cars on a line, gives the hitter a velocity and steps one 1/30 s frame through Host.Frame.
 * The tests then read the PeopleNum counts and the struck car's Rigidbody. InitGame.fightBuff is
 * static and read during each ram, so the tests set it before ramming and some put it back to 1.
 * PeopleNum's clamp and popup are also called directly.
 */
using Game.CrazyBus.Scripts;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using Xunit;

/// <summary>The race's rules: rams between buses, the police's catches and the passenger counts.</summary>
public class RaceRuleTests
{
    /// <summary>
    /// A spot far from the race, so no other car or point touches the staged ram.
    /// </summary>
    static readonly Vector3 Away = new Vector3(30, 0, 30);

    static GameObject Player => GameObject.Find("MyCar");
    static GameObject Rival => GameObject.FindGameObjectsWithTag("Enemy")[0];
    static GameObject Cop => GameObject.FindWithTag("Cop");

    static float People(GameObject car) => car.GetComponent<PeopleNum>().num;

    /// <summary>
    /// Hitter and struck, far from the others, facing +z with their drives off; the struck car
    /// stands just ahead of the hitter's rays once the hitter has moved this frame. One frame runs.
    /// </summary>
    static void Ram(GameObject hitter, GameObject struck, float speed, float people = 50, bool protectedStruck = false)
    {
        // The drives are disabled so that only the velocity set below moves the hitter. The
        // protection flags are cleared so that only protectedStruck decides protection. Cars
        // without a PeopleNum, such as the police, keep no count.
        foreach (var car in new[] { hitter, struck })
        {
            var drive = car.GetComponent<CarController>();
            drive.enabled = false;
            drive.isProtect = false;
            drive.isCopProtect = false;
            car.transform.rotation = Quaternion.identity;
            car.GetComponent<Rigidbody>().velocity = Vector3.zero;
            if (car.GetComponent<PeopleNum>() != null) car.GetComponent<PeopleNum>().num = people;
        }
        struck.GetComponent<CarController>().isProtect = protectedStruck;
        hitter.transform.position = Away;
        // Body box back face 0.05 past the rays' start (0.38 ahead of the hitter's centre).
        struck.transform.position = Away + Vector3.forward * (0.38f + 0.05f + 0.35f + speed / 30f);
        hitter.GetComponent<Rigidbody>().velocity = Vector3.forward * speed;
        Host.Frame(1 / 30f);
    }

    [Fact]
    public void PlayerRamsAboveWalkingSpeedWhileRivalsNeedTwiceIt()
    {
        // The scene's only tagged camera is the "listen" one the rams look through.
        var game = World.PastTutorial();
        GameObject.FindWithTag("MainCamera").tag = "Untagged";
        RuleTests.Race(game);
        InitGame.fightBuff = 1;
        // 0.5 moves no passengers, while 0.7 moves 20 from rival to player; a rival needs more
        // than 1.0, and 1.5 is enough.
        Ram(Player, Rival, 0.5f);
        Assert.Equal((50f, 50f), (People(Player), People(Rival)));
        Assert.DoesNotContain("ERROR", World.Log(() => Ram(Player, Rival, 0.7f)));
        Assert.Equal((70f, 30f), (People(Player), People(Rival)));
        Ram(Rival, Player, 1.0f);
        Assert.Equal((50f, 50f), (People(Rival), People(Player)));
        Ram(Rival, Player, 1.5f);
        Assert.Equal((70f, 30f), (People(Rival), People(Player)));
    }

    [Fact]
    public void RamMovesPassengersByTheBuffUnlessTheStruckBusIsProtected()
    {
        RuleTests.Race();
        (int buff, bool playerHits, float hitter, float struck)[] cases =
        {
            (1, true, 70, 30),
            (4, true, 80, 20),
            (4, false, 70, 30),
            (5, false, 65, 35),
            (5, true, 70, 30),
        };
        foreach (var (buff, playerHits, hitter, struck) in cases)
        {
            InitGame.fightBuff = buff;
            GameObject a = playerHits ? Player : Rival, b = playerHits ? Rival : Player;
            Ram(a, b, 1.5f);
            Assert.Equal((hitter, struck), (People(a), People(b)));
        }
        InitGame.fightBuff = 1;
        // A protected struck bus loses no passengers and is not pushed at all.
        Ram(Player, Rival, 1.5f, protectedStruck: true);
        Assert.Equal((50f, 50f), (People(Player), People(Rival)));
        Assert.Equal(0f, Rival.GetComponent<Rigidbody>().velocity.magnitude);
    }

    [Fact]
    public void SmallBusPushesABiggerOneFifthAsHard()
    {
        RuleTests.Race();
        InitGame.fightBuff = 1;
        Ram(Player, Rival, 1.5f);
        // A ram at 1.5 leaves the rival moving at 3. When the rival's skinName is "Mid" it moves
        // at 0.6, a fifth of that, yet 20 passengers still change hands.
        Assert.Equal(3f, Rival.GetComponent<Rigidbody>().velocity.magnitude, 3);
        Rival.GetComponent<CarController>().skinName = "Mid";
        Ram(Player, Rival, 1.5f);
        Assert.Equal(0.6f, Rival.GetComponent<Rigidbody>().velocity.magnitude, 3);
        Assert.Equal((70f, 30f), (People(Player), People(Rival)));
    }

    [Fact]
    public void PoliceCatchingThePlayerTakesFiftyOrHalfUnderBuffFive()
    {
        RuleTests.Race();
        Cop.GetComponent<CarAI>().Target = Player;
        InitGame.fightBuff = 1;
        // The police's target drops from 80 to 30 at buff 1, and to 55 at buff 5, losing 25, which
        // is half of 50.
        Ram(Cop, Player, 1.5f, people: 80);
        Assert.Equal(30f, People(Player));
        InitGame.fightBuff = 5;
        Ram(Cop, Player, 1.5f, people: 80);
        Assert.Equal(55f, People(Player));
        // A car the police isn't chasing is only pushed.
        Ram(Cop, Rival, 1.5f, people: 80);
        Assert.Equal(80f, People(Rival));
    }

    [Fact]
    public void PoliceCatchingARivalSendsItBackAndLeavesAPickupPoint()
    {
        RuleTests.Race();
        InitGame.fightBuff = 1;
        var rival = Rival;
        Cop.GetComponent<CarAI>().Target = rival;
        int shops = Object.FindObjectsOfType<Shop>().Length;
        Ram(Cop, rival, 1.5f, people: 80);
        // The rival's position after Ram is 0.78 plus the frame's 0.05 ahead of Away; the new Shop
        // must appear there.
        Vector3 caughtAt = Away + Vector3.forward * (0.78f + 1.5f / 30f); // where Ram left it

        Assert.Equal(30f, People(rival));
        Assert.False(rival.GetComponent<Rigidbody>().isKinematic);
        // The caught rival is moved onto one of the Point objects, and the police car is moved
        // back to CopPoint.
        Assert.Contains(GameObject.FindGameObjectsWithTag("Point"), p => p.transform.position == rival.transform.position);
        Assert.Equal(GameObject.FindWithTag("CopPoint").transform.position, Cop.transform.position);
        var fresh = Object.FindObjectsOfType<Shop>();
        Assert.Equal(shops + 1, fresh.Length);
        Assert.Contains(fresh, s => (s.transform.position - caughtAt).magnitude < 1e-4f);
    }

    [Fact]
    public void CountsStopAtZeroAndOnlyGainsAboveOnePopUp()
    {
        RuleTests.Race();
        var people = Player.GetComponent<PeopleNum>();
        people.num = 10;
        // Both losses stop at 0: 10 and 30 passengers are not driven below it.
        people.HitPeople2(1);
        Assert.Equal(0f, people.num);
        people.num = 30;
        people.CopHitPeople(1);
        Assert.Equal(0f, people.num);

        var popup = people.objArrow.arrow.GetChild("add").asCom.GetChild("n15");
        popup.text = "none";
        // A gain of 1 changes the count but leaves the popup text alone, while a gain of 2 writes
        // "+2".
        people.AddPeople(1);
        Assert.Equal("none", popup.text);
        Assert.Equal(1f, people.num);
        people.AddPeople(2);
        Assert.Equal("+2", popup.text);
        Assert.Equal(3f, people.num);
    }
}
