using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// The race HUD: the markers of the cars and pickup points, the joystick that steers the
    /// player's car, and the countdown that ends the race with "GameOver".
    /// </summary>
    public class FightUI : BaseSprite
    {
        /// <summary>Head icons of the opponents; MatchUI shows five of them.</summary>
        public static List<string> headIcons = new List<string>
        {
            "ui://UI_CrazyBus/head1", "ui://UI_CrazyBus/head2", "ui://UI_CrazyBus/head3", "ui://UI_CrazyBus/head4",
            "ui://UI_CrazyBus/head5", "ui://UI_CrazyBus/head6", "ui://UI_CrazyBus/head7", "ui://UI_CrazyBus/head8"
        };

        public List<ObjArrow> shopList = new List<ObjArrow>();

        /// <summary>The player's car first, then the rivals in the order they were added.</summary>
        public List<ObjArrow> carList = new List<ObjArrow>();

        private CarController myCar;

        private Vector2 touchStart;

        private int time;

        public FightUI()
        {
            createUIAsync("UI_CrazyBus", "FightUI", uiComplete, false, true);
        }

        void uiComplete(object _data)
        {
            GameObject car = GameObject.Find("MyCar");
            myCar = car.GetComponent<CarController>();
            ObjArrow arrow = new ObjArrow(car, mainView, 0, UserManager.GetInstance().getName(), 0);
            car.GetComponent<PeopleNum>().objArrow = arrow;
            carList.Add(arrow);
            mainView.GetChild("n102").visible = false;
            GObject joystick = mainView.GetChild("joystick");
            joystick.onTouchBegin.Add(onTouchBegin);
            joystick.onTouchMove.Add(onTouchMove);
            joystick.onTouchEnd.Add(onTouchEnd);
        }

        /// <summary>
        /// A rival's marker, with a driver's name of the same kind as the player's random one.
        /// </summary>
        public void addEnemy(GameObject car, int icon)
        {
            ObjArrow arrow = new ObjArrow(car, mainView, icon, "乘客" + Random.Range(1, 657).ToString("000"), 0);
            car.GetComponent<PeopleNum>().objArrow = arrow;
            carList.Add(arrow);
        }

        void onTouchBegin(EventContext context)
        {
            touchStart = context.inputEvent.position;
            EventManager.GetInstance.DispatchEvent("JoystickBegin2");
        }

        void onTouchMove(EventContext context)
        {
            Vector2 offset = context.inputEvent.position - touchStart;
            // The thumb follows the finger up to 100 px from the centre.
            Vector2 thumb = offset.magnitude > 100 ? offset * (100 / offset.magnitude) : offset;
            mainView.GetChild("joystick").asCom.GetChild("thumb").SetXY(90 + thumb.x, 90 + thumb.y);
            myCar.input = offset;
        }

        void onTouchEnd(EventContext context)
        {
            mainView.GetChild("joystick").asCom.GetChild("thumb").SetXY(90, 90);
            myCar.input = Vector2.zero;
        }

        /// <summary>
        /// Shows the countdown at seconds without starting it.
        /// </summary>
        public void showGuideTime(int seconds = 10)
        {
            time = seconds;
            mainView.GetChild("n102").text = time.ToString();
            mainView.GetChild("n102").visible = true;
        }

        /// <summary>
        /// Starts the countdown; at zero "GameOver" is dispatched.
        /// </summary>
        public void countGuideTime()
        {
            doOnce(1, countDown);
        }

        void countDown(object param)
        {
            time--;
            mainView.GetChild("n102").text = time.ToString();
            if (time > 0)
            {
                doOnce(1, countDown);
            }
            else
            {
                EventManager.GetInstance.DispatchEvent("GameOver");
            }
        }

        /// <summary>
        /// Closes the HUD with its markers.
        /// </summary>
        public new void dispose()
        {
            foreach (ObjArrow arrow in carList.FindAll(a => !a.hasDispose))
            {
                arrow.hide();
            }
            foreach (ObjArrow arrow in shopList.FindAll(a => !a.hasDispose))
            {
                arrow.hide();
            }
            base.dispose();
        }
    }
}
