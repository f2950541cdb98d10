/*
 * Holds the passenger count num for a scene object and drives the popups on its ObjArrow marker,
 * which reads num every frame. The Add and Hit methods change num and play "+" or "-" popups on
 * objArrow.arrow, so objArrow must be set before they run. The say methods, with a 50% chance,
 * schedule one emote a second later. isSay blocks overlapping emotes until resetSay clears it five
 * seconds after the emote shows. setPeople spawns one figure for every five passengers, and
 * deletePeople removes one figure for every five decrements.
 */
using UnityEngine;
using Game.CrazyBus.Scripts.UI;
using DG.Tweening;

using System.Collections.Generic;

namespace Game.CrazyBus.Scripts.UI
{
    public class PeopleNum : MonoBehaviour
    {
        public int Hard = 0;

        /// <summary>
        /// num is a float, and ObjArrow truncates it with (int) for display.
        /// </summary>
        public float num = 0;
        bool isSay = false;
        int peopleNum = 1;

        public ObjArrow objArrow;

        public bool isShop = false;

        public int id = 0;

        public int levels = 1;

        public string nameStr = string.Empty;

        public string skin = "Small";

        public PeopleNum()
        {

        }

        /// <summary>
        /// The carry sound plays only for objects tagged "Car". The popup appears only for gains
        /// above 1 with isShow set, so single additions are silent.
        /// </summary>
        public void AddPeople(float value = 1, bool isShow = true)
        {
            if (this.gameObject.tag == "Car")
            {
                AudioManager.instance.playCarry();
            }
            num += value;
            if (value > 1 && isShow)
            {
                objArrow.arrow.GetChild("add").asCom.GetChild("n15").text = "+" + value;
                objArrow.arrow.GetChild("add").asCom.GetTransition("t1").Play();
            }
        }

        /// <summary>
        /// Nothing happens when num is 0. Otherwise 5 × value is subtracted and the result is
        /// floored at 0, while the popup shows the full amount: num 3 with value 1 becomes 0, and
        /// the popup reads "-5".
        /// </summary>
        public void HitPeople(float value = 1)
        {
            if (num != 0)
            {
                num -= 5 * value;
                if (num < 0)
                {
                    num = 0;
                }
                objArrow.arrow.GetChild("del").asCom.GetChild("n12").text = "-" + 5 * value;
                objArrow.arrow.GetChild("del").asCom.GetTransition("t1").Play();
            }
        }

        /// <summary>
        /// This works like HitPeople with 20 per unit but has no zero check, so the popup plays
        /// even when num is already 0.
        /// </summary>
        public void HitPeople2(float value = 1)
        {
            num -= 20 * value;
            if (num < 0)
            {
                num = 0;
            }
            objArrow.arrow.GetChild("del").asCom.GetChild("n12").text = "-" + 20 * value;
            objArrow.arrow.GetChild("del").asCom.GetTransition("t1").Play();
        }

        /// <summary>
        /// The same as HitPeople2 with 10 per unit.
        /// </summary>
        public void HitPeople3(float value = 1)
        {
            num -= 10 * value;
            if (num < 0)
            {
                num = 0;
            }
            objArrow.arrow.GetChild("del").asCom.GetChild("n12").text = "-" + 10 * value;
            objArrow.arrow.GetChild("del").asCom.GetTransition("t1").Play();
        }

        int deleteCount = 0;
        /// <summary>
        /// Every fifth call removes one random figure: it shrinks to scale 0 over 0.25 s with
        /// InBack easing and is then destroyed. num itself is not clamped here.
        /// </summary>
        public void deletePeople()
        {
            num--;
            deleteCount++;
            if (deleteCount == 5)
            {
                GameObject figure = DW.MathUtil.randomRemove<GameObject>(peopleList);
                figure.transform.DOScale(0, 0.25f).SetEase(Ease.InBack).OnComplete(delegate()
                               {
                                   DestroyFigure(figure);
                               });
                deleteCount = 0;
            }
        }
        void DestroyFigure(GameObject obj)
        {
            Destroy(obj);
        }
        /// <summary>
        /// The same pattern with 50 per unit and no zero check.
        /// </summary>
        public void CopHitPeople(float value = 1)
        {
            num -= 50 * value;
            if (num < 0)
            {
                num = 0;
            }
            objArrow.arrow.GetChild("del").asCom.GetChild("n12").text = "-" + 50 * value;
            objArrow.arrow.GetChild("del").asCom.GetTransition("t1").Play();
        }

        /// <summary>
        /// The parameter num hides the field num, so only peopleNum is set from it.
        /// </summary>
        public void say(int num)
        {
            peopleNum = num;
            float random = Random.Range(0f, 1f);
            if (random > 0.5f)
            {
                if (isSay == false)
                {
                    isSay = true;
                    // The timer fires once, after one second.
                    FairyGUI.Timers.inst.Add(1f, 1, sayPlay);
                }
            }
        }

        public void sayWudi()
        {
            float random = Random.Range(0f, 1f);
            if (random > 0.5f)
            {
                if (isSay == false)
                {
                    isSay = true;
                    FairyGUI.Timers.inst.Add(1f, 1, sayPlay2);
                }
            }
        }

        public void sayFollow()
        {
            // The speaker count here comes from the current passenger count, truncated.
            peopleNum = (int)num;
            float random = Random.Range(0f, 1f);
            if (random > 0.5f)
            {
                if (isSay == false)
                {
                    isSay = true;
                    FairyGUI.Timers.inst.Add(1f, 1, sayPlay3);
                }
            }
        }

        /// <summary>
        /// Follow emote: emoji page 4. sayWudi's emote uses page 3.
        /// </summary>
        void sayPlay3(object data)
        {
            objArrow.arrow.GetChild("emoji").asCom.GetController("c1").selectedIndex = 4;
            objArrow.arrow.GetTransition("t3").Play();

            FairyGUI.Timers.inst.Add(5f, 1, resetSay);
        }

        void sayPlay2(object data)
        {
            objArrow.arrow.GetChild("emoji").asCom.GetController("c1").selectedIndex = 3;
            objArrow.arrow.GetTransition("t3").Play();

            FairyGUI.Timers.inst.Add(5f, 1, resetSay);
        }

        void sayPlay(object data)
        {
            // No emote is shown while the new-player guide is active; isSay is cleared at once.
            if (UserManager.GetInstance().getNewGuide() == 1)
            {
                resetSay();
                return;
            }
            // A single passenger always gets emoji page 2. Larger counts pick page 0 or 1 at
            // random.
            if (peopleNum == 1)
            {
                objArrow.arrow.GetChild("emoji").asCom.GetController("c1").selectedIndex = 2;
            }
            else
            {
                float random = Random.Range(0f, 1f);
                if (random > 0.5f)
                {
                    objArrow.arrow.GetChild("emoji").asCom.GetController("c1").selectedIndex = 1;
                }
                else
                {
                    objArrow.arrow.GetChild("emoji").asCom.GetController("c1").selectedIndex = 0;
                }
            }
            objArrow.arrow.GetTransition("t3").Play();

            FairyGUI.Timers.inst.Add(5f, 1, resetSay);
        }

        void resetSay(object param = null)
        {
            isSay = false;
        }

        /// <summary>
        /// This always subtracts a flat 10, whatever the multiplier, and skips when num is already
        /// 0.
        /// </summary>
        public void UnderWater()
        {
            if (num != 0)
            {
                num -= 10;
                if (num < 0)
                {
                    num = 0;
                }
                objArrow.arrow.GetChild("del").asCom.GetChild("n12").text = "-" + 10;
                objArrow.arrow.GetChild("del").asCom.GetTransition("t1").Play();
            }
        }

        private List<GameObject> peopleList = new List<GameObject>();

        public void setPeople()
        {
            // There is one figure per five whole passengers, so num 30 gives 6 figures. The
            // scatter radius depends on the exact count: 30 gives 0.3, 50 or 80 gives 0.5, and 100
            // or 150 gives 0.8. Any other count leaves every figure at the same point.
            int figures = (int)num / 5;
            for (int i = 0; i < figures; i++)
            {
                // The integer maximum is excluded, so the prefabs human1 to human5 are used.
                int humanIndex = Random.Range(1, 6);
                Vector2 localPointInCircle = Vector2.zero;
                if (num == 30)
                {
                    localPointInCircle = Random.insideUnitCircle * 0.3f;
                }
                else if (num == 80 || num == 50)
                {
                    localPointInCircle = Random.insideUnitCircle * 0.5f;
                }
                else if (num == 100)
                {
                    localPointInCircle = Random.insideUnitCircle * 0.8f;
                }
                else if (num == 150)
                {
                    localPointInCircle = Random.insideUnitCircle * 0.8f;
                }
                // The circle's 2D y becomes world z, shifted by −0.25, and the figure is lifted
                // 0.03 in y.
                Vector3 outsidePointInCircle = new Vector3(localPointInCircle.x, 0.03f, localPointInCircle.y - 0.25f);

                GameObject figure = ResLoadManager.getRes("Prefab/human" + humanIndex);
                figure.transform.parent = objArrow.target.transform;
                // The offset is added to the target's world position rather than set as a local
                // position.
                figure.transform.position = objArrow.target.transform.position + outsidePointInCircle;
                figure.transform.Find("human").gameObject.AddComponent<RandomPlayAni>().playAni();

                peopleList.Add(figure);
            }
        }
    }
}
