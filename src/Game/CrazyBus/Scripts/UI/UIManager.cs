using System.Collections.Generic;
using System.Linq;
using FairyGUI;
using UnityEngine;

namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// Opens the home screen and the race HUD and keeps the current ones, and runs the HUD's
    /// notices.
    /// </summary>
    public class UIManager
    {
        private static UIManager _inst;

        private LoginUI login;

        private FightUI fight;

        public static UIManager GetInstance()
        {
            if (_inst == null)
            {
                _inst = new UIManager();
            }
            return _inst;
        }

        public void showLogin()
        {
            login = new LoginUI();
        }

        public LoginUI GetLogin()
        {
            return login;
        }

        public void showFight()
        {
            fight = new FightUI();
        }

        public FightUI getFight()
        {
            return fight;
        }

        /// <summary>
        /// Puts n passengers on a pickup point, with its marker on the HUD and its figures.
        /// </summary>
        public void addShopValue(GameObject shop, int n)
        {
            PeopleNum people = shop.AddComponent<PeopleNum>();
            people.isShop = true;
            people.num = n;
            ObjArrow arrow = new ObjArrow(shop, fight.mainView, 7, "载客点", n);
            fight.shopList.Add(arrow);
            people.objArrow = arrow;
            people.setPeople();
        }

        /// <summary>
        /// Ends the race: the cars stop, the HUD closes, and the results list the cars by
        /// passengers, most first.
        /// </summary>
        public void showGuideResult(List<GameObject> cars, GameObject myCar)
        {
            foreach (GameObject car in cars)
            {
                car.GetComponent<CarController>().enabled = false;
                car.GetComponent<Rigidbody>().velocity = Vector3.zero;
            }
            fight.dispose();
            new ResultUI(cars.OrderByDescending(car => car.GetComponent<PeopleNum>().num).ToList(), myCar);
        }

        /// <summary>
        /// The HUD tells that the player's car was caught by the police.
        /// </summary>
        public void showCatch(GameObject car)
        {
            showTip("catchTip", "t2");
        }

        public void hideCopUI()
        {
            fight.mainView.GetChild("copUI").visible = false;
        }

        public void showFightWarning()
        {
            showTip("warning", "t0");
        }

        public void showPeopleAni()
        {
            showTip("peopleTip", "t1");
        }

        private void showTip(string child, string transition)
        {
            GObject tip = fight.mainView.GetChild(child);
            tip.visible = true;
            fight.mainView.GetTransition(transition).Play(delegate ()
            {
                tip.visible = false;
            });
        }
    }
}
