/*
 * Detects head-on collisions for a car by casting three short forward rays each frame from the
 * Mid, Left and Right markers under the parent's skin child, once the parent's rigidbody moves
 * fast enough. A ray hit on layer 10 is resolved through the collider's HitAssist to the other
 * car's root object. A Cop parent pushes the car it meets and, when that car is its CarAI target,
 * runs the catch logic through UIManager, EventManager and PeopleNum. Other hits move people from
 * the struck car to the hitter, push it by a size-based amount, and play effects and sounds. Start
 * caches the parent's components that Update reads every frame.
 */
using Game.CrazyBus.Scripts;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;

public class HitScript : MonoBehaviour
{
    /// <summary>
    /// The parent's Rigidbody; its speed decides whether rays are cast at all.
    /// </summary>
    private Rigidbody rb;
    /// <summary>
    /// Ray origins, looked up in Start under the child named by skin, for example "Small/Mid".
    /// </summary>
    private Transform mid;
    private Transform left;
    private Transform right;
    private Transform myTran;
    private CarController carcontroller;
    private PeopleNum peopleNum;
    private PeopleNum hitPeopleNum;
    private CarController hitCarcontroller;
    public bool isHit;
    /// <summary>
    /// Found by the "listen" tag and stays null when no such object exists; Update uses it to check
    /// whether the struck car is on screen.
    /// </summary>
    Camera camera;

    /// <summary>
    /// Prefab spawned at each hit point as a child of this transform, with an Effect component
    /// added to the copy.
    /// </summary>
    public GameObject effect;
    public string skin = "Small";

    /// <summary>
    /// Overwritten in Update from carcontroller.skinName while moving; a skin name other than
    /// Small, Mid or Big keeps the previous length.
    /// </summary>
    public float checkLen = 0.15f;
    public float mass = 0.5f;
    Vector3 PosCenter;
    Vector3 DirCenter;
    Vector3 PosCenterLeft;
    Vector3 PosCenterRight;

    void Start()
    {
        // Update uses rb, carcontroller and peopleNum without further lookups, so the parent must
        // carry Rigidbody, CarController and PeopleNum.
        rb = this.transform.parent.GetComponent<Rigidbody>();
        if (GameObject.FindWithTag("listen") != null)
        {
            camera = GameObject.FindWithTag("listen").GetComponent<Camera>();
        }

        mid = this.gameObject.transform.parent.Find(skin + "/Mid");
        left = this.gameObject.transform.parent.Find(skin + "/Left");
        right = this.gameObject.transform.parent.Find(skin + "/Right");
        myTran = this.gameObject.transform;
        carcontroller = this.gameObject.transform.parent.gameObject.GetComponent<CarController>();
        peopleNum = this.gameObject.transform.parent.gameObject.GetComponent<PeopleNum>();

    }

    public void changeSkin()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Read each frame so the rays follow the car as it moves and turns.
        PosCenter = mid.position;
        PosCenterLeft = left.position;
        PosCenterRight = right.position;
        DirCenter = myTran.forward;
        // Debug lines always use 0.15 and do not follow checkLen.
        Debug.DrawLine(PosCenter, PosCenter + DirCenter * 0.15f, Color.red);
        Debug.DrawLine(PosCenterLeft, PosCenterLeft + DirCenter * 0.15f, Color.green);
        Debug.DrawLine(PosCenterRight, PosCenterRight + DirCenter * 0.15f, Color.green);

        RaycastHit hitInfo;
        // A Car-tagged parent checks above 0.6 units per second, others above 1.2; at 0.8, only a
        // Car parent casts rays.
        float moveMin = 1.2f;
        if (this.gameObject.transform.parent.gameObject.tag == "Car")
        {
            moveMin = 0.6f;
        }

        if (rb.velocity.magnitude > moveMin)
        {
            // Bigger cars reach further: Small 0.15, Mid 0.2, Big 0.25.
            if (carcontroller.skinName == "Small")
            {
                checkLen = 0.15f;
            }
            else if (carcontroller.skinName == "Mid")
            {
                checkLen = 0.2f;
            }
            else if (carcontroller.skinName == "Big")
            {
                checkLen = 0.25f;
            }

            // The mask limits hits to layer 10; the || stops at the first ray that hits, so
            // hitInfo holds that ray's result.
            if (Physics.Raycast(PosCenter, DirCenter, out hitInfo, checkLen, 1 << 10) || Physics.Raycast(PosCenterLeft, DirCenter, out hitInfo, checkLen, 1 << 10) || Physics.Raycast(PosCenterRight, DirCenter, out hitInfo, checkLen, 1 << 10))
            {
                // The struck collider must have a HitAssist, whose rootGameObject gives the car
                // that owns the collider.
                GameObject go = hitInfo.collider.gameObject.GetComponent<HitAssist>().rootGameObject;
                hitPeopleNum = go.GetComponent<PeopleNum>();
                hitCarcontroller = go.GetComponent<CarController>();
                // The cop branch runs only while the struck car has isCopProtect false and sets it
                // at once, so a contact lasting several frames is handled once; a cop meeting an
                // already protected car falls through to the ordinary branch below.
                if (this.gameObject.transform.parent.gameObject.tag == "Cop" && !hitCarcontroller.isCopProtect)
                {
                    hitCarcontroller.isCopProtect = true;
                    if (go == this.gameObject.transform.parent.gameObject.GetComponent<CarAI>().Target)
                    {
                        if (go.tag == "Car")
                        {
                            UIManager.GetInstance().showCatch(go);
                            AudioManager.instance.shakeLong();
                            // With fightBuff 5 the caught car's penalty argument is halved to 0.5.
                            if (InitGame.fightBuff == 5)
                            {
                                hitPeopleNum.CopHitPeople(0.5f);
                            }
                            else
                            {
                                hitPeopleNum.CopHitPeople(1);
                            }
                        }
                        else if (go.tag == "Enemy")
                        {
                            // A caught Enemy is frozen and events reset the cop, refresh people at
                            // its position and rebuild the car.
                            go.GetComponent<Rigidbody>().isKinematic = true;
                            EventManager.GetInstance.DispatchEvent("ResetCop");
                            EventManager.GetInstance.DispatchEvent("RefreshPeople", go.transform.position);
                            EventManager.GetInstance.DispatchEvent("RebornCar", go);
                            hitPeopleNum.CopHitPeople(1);
                        }
                        hitCarcontroller.AddHitForce(this.transform.parent.forward, true);
                        GameObject hitEffect = Instantiate(effect, hitInfo.point, Quaternion.identity, this.transform);
                        hitEffect.AddComponent<Effect>();
                    }
                    else
                    {
                        // A cop meeting a car it is not chasing only pushes it, and never pushes
                        // another cop.
                        if (hitCarcontroller.gameObject.tag != "Cop")
                        {
                            hitCarcontroller.AddHitForce(this.transform.parent.forward, true);
                            GameObject hitEffect = Instantiate(effect, hitInfo.point, Quaternion.identity, this.transform);
                            hitEffect.AddComponent<Effect>();
                        }
                    }
                }
                else
                {
                    // Ordinary collisions need a non-cop victim and neither side protected.
                    if (go.tag != "Cop" && !carcontroller.isProtect && !hitCarcontroller.isProtect)
                    {
                        // A struck car with setCop set ends this frame's Update with no exchange.
                        if (hitCarcontroller.setCop)
                        {
                            return;
                        }
                        // Scales the push when a smaller car hits a larger one: Small into Big
                        // gives 0.1, Small into Mid or Mid into Big 0.2, other pairs 1.
                        float dampValue = 1;
                        if (carcontroller.skinName == "Small" && hitCarcontroller.skinName == "Mid")
                        {
                            dampValue = 0.2f;
                        }
                        else if (carcontroller.skinName == "Small" && hitCarcontroller.skinName == "Big")
                        {
                            dampValue = 0.1f;
                        }
                        else if (carcontroller.skinName == "Mid" && hitCarcontroller.skinName == "Big")
                        {
                            dampValue = 0.2f;
                        }
                        // With fightBuff 4 and a Car-tagged hitter, the hitter gains 30 and the
                        // victim gets HitPeople2(1.5); with fightBuff 5 and a Car-tagged victim,
                        // the hitter gains 15 and the victim gets HitPeople3(1.5); otherwise 20
                        // and HitPeople2(1).
                        if (!carcontroller.setCop)
                        {
                            EventManager.GetInstance.DispatchEvent("hit");
                            if (peopleNum.gameObject.tag == "Car" && InitGame.fightBuff == 4)
                            {
                                peopleNum.AddPeople(30, true);
                                hitPeopleNum.HitPeople2(1.5f);
                            }
                            else if (hitPeopleNum.gameObject.tag == "Car" && InitGame.fightBuff == 5)
                            {
                                peopleNum.AddPeople(30 / 2, true);
                                hitPeopleNum.HitPeople3(1.5f);
                            }
                            else
                            {
                                peopleNum.AddPeople(20, true);
                                hitPeopleNum.HitPeople2(1);
                            }

                            hitCarcontroller.AddHitForce(this.transform.parent.forward * dampValue, true);
                        }
                        else
                        {
                            // When the hitter has setCop, every case gives 20 people and
                            // HitPeople2(1), so the buffs do not change the exchange, and no "hit"
                            // event is sent.
                            if (peopleNum.gameObject.tag == "Car" && InitGame.fightBuff == 4)
                            {
                                peopleNum.AddPeople(20, true);
                                hitPeopleNum.HitPeople2(1);
                            }
                            else if (hitPeopleNum.gameObject.tag == "Car" && InitGame.fightBuff == 5)
                            {
                                peopleNum.AddPeople(20, true);
                                hitPeopleNum.HitPeople2(1);
                            }
                            else
                            {
                                peopleNum.AddPeople(20, true);
                                hitPeopleNum.HitPeople2(1);
                            }

                            hitCarcontroller.AddHitForce(this.transform.parent.forward * dampValue, true);
                        }
                        // The hitter gets a speed boost after every ordinary exchange.
                        carcontroller.AddSpeed();
                        // One shake for each side tagged Car, so two when both are.
                        if (go.tag == "Car")
                        {
                            AudioManager.instance.shakeLong();
                        }

                        if (this.gameObject.transform.parent.gameObject.tag == "Car")
                        {
                            AudioManager.instance.shakeLong();
                        }

                        // An AI-driven hitter picks a new target after a successful hit.
                        if (this.gameObject.transform.parent.gameObject.GetComponent<CarAI>().enabled)
                        {
                            this.gameObject.transform.parent.gameObject.GetComponent<CarAI>().ChangeTarget3();
                        }

                        GameObject hitEffect = Instantiate(effect, hitInfo.point, Quaternion.identity, this.transform);
                        hitEffect.AddComponent<Effect>();
                        // The hit sound plays only when the struck car's position falls strictly
                        // inside the viewport, both coordinates between 0 and 1.
                        Vector3 viewPos = camera.WorldToViewportPoint(go.gameObject.transform.position);

                        if (viewPos.x > 0 && viewPos.x < 1 && viewPos.y > 0 && viewPos.y < 1)
                        {
                            AudioManager.instance.playHit();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Ignores its argument and clears isHit.
    /// </summary>
    private void resetHitFlag(object param)
    {
        isHit = false;
    }

    private void OnTriggerEnter(Collider other)
    {
    }

    /// <summary>
    /// Points the parent's CarAI, if present, at the object named "Point".
    /// </summary>
    private void changeTarget()
    {
        if (this.transform.parent.GetComponent<CarAI>() != null)
        {
            this.transform.parent.GetComponent<CarAI>().ChangeTarget(GameObject.Find("Point"));
        }
    }
}
