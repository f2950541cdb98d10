/*
 * Keeps an on-screen marker for a target GameObject: it creates a DirectionGuide component under
 * mainView's "arrow" child and calls update every frame through doFrame. Each frame copies the
 * target's PeopleNum count into the number fields, then projects the target into GRoot
 * coordinates. If the target lies inside a 50-unit margin, the marker sits over it with large
 * text. Otherwise the marker shows rotated direction icons with small text, and
 * ObjArrowManager.ResetPoint places it. The constructor also writes the name and a random level
 * into the target's PeopleNum.
 */
using UnityEngine;
using FairyGUI;


namespace Game.CrazyBus.Scripts.UI
{
    public class ObjArrow : BaseSprite
    {
        public GameObject target;

        public GComponent arrow;

        Camera camera;

		float width;
		float height;
        int count = 0;

        public bool isCop = false;
        public bool isScreen = false;
        public bool isOnScreen = false;
        public Vector3 UiRotational = Vector3.zero;
        public Vector3 UiStational = Vector3.zero;

        public Vector3 onScreenPositionOffset = new Vector3(0f, 0.2f, 0f);
        public float offScreenPositionOffset = 0.7f;
        int basePage;

        float lastUpdateTime = 0;

		public ObjArrow(GameObject obj,GComponent mainView,int iconIndex,string name,int num=0)
		{
			
			target = obj;
            camera = GameObject.FindWithTag("listen").GetComponent<Camera>();

            arrow = UIPackage.CreateObject("UI_CrazyBus", "DirectionGuide") as GComponent;

            mainView.GetChild("arrow").asCom.AddChild(arrow);

			arrow.GetChild("icon").asCom.GetController("c1").selectedIndex = iconIndex;

			arrow.GetChild ("nameTf").text = name;

            arrow.GetChild("numTf").text = num + "";
            arrow.GetChild("numTf2").text = num + "";
            // The c1 page follows num: 100 gives page 4, any other positive value gives 1, 0 gives
            // 0 and -1 gives 2. Other negative values keep the page the component was created
            // with.
            if (num > 0)
            {
                if (num == 100)
                {
                    arrow.GetController("c1").selectedIndex = 4;
                }
                else
                {
                    arrow.GetController("c1").selectedIndex = 1;
                }
			}
            else if(num == 0)
			{
				arrow.GetController("c1").selectedIndex = 0;
			}
            else if(num == -1)
			{
				arrow.GetController("c1").selectedIndex = 2;
			}

			// basePage is kept so that update can return to it after showing the cop page 3.
			basePage = arrow.GetController("c1").selectedIndex;

            count = 0;

            width = GRoot.inst.width;
            height = GRoot.inst.height;

            doFrame(update);

            if (target.GetComponent<PeopleNum>() != null)
            {
                target.GetComponent<PeopleNum>().nameStr = name;
                if(target.tag == "Enemy")
                {
                    // Unity's integer Random.Range excludes its maximum. At level 3 the range is
                    // [3, 6), so levels 3–5; at level 6, high is 6 and the result is 6.
                    int high = UserManager.GetInstance().getLevel() > 4 ? UserManager.GetInstance().getLevel() : UserManager.GetInstance().getLevel() + 3;
                    target.GetComponent<PeopleNum>().levels = Random.Range(UserManager.GetInstance().getLevel(), high);
                }
            }
		}

        public void RemoveSelf()
        {
            arrow.RemoveFromParent();
            arrow.Dispose();
        }

        /// <summary>
        /// Unlike RemoveSelf, this also takes the marker out of the manager's corner lists and
        /// calls dispose.
        /// </summary>
        public void hide()
        {
            arrow.Dispose();
            ObjArrowManager.GetInstance().RemoveItem(arrow);
            dispose();
        }

		void update(object param)
		{

            if (target.GetComponent<PeopleNum>() != null)
			{
                arrow.GetChild("numTf").text = (int)target.GetComponent<PeopleNum>().num + "";
                arrow.GetChild("numTf2").text = (int)target.GetComponent<PeopleNum>().num + "";
                // count holds the previous frame's value, so t0 plays only when the count rises.
                // It starts at 0, so the first positive count triggers it.
                if (count < target.GetComponent<PeopleNum>().num)
                {
                    arrow.GetTransition("t0").Play();
                }
                count = (int)target.GetComponent<PeopleNum>().num;
				// A page-1 marker whose count has dropped to zero or below is removed and
				// disposed, and positioning is skipped.
				if (arrow.GetController ("c1").selectedIndex == 1 && count <= 0) 
				{
	                arrow.RemoveFromParent ();
	                ObjArrowManager.GetInstance ().RemoveItem(arrow);
	                dispose ();
					return;
				}

			}

            Vector3 desiredScreenPoint = camera.WorldToScreenPoint(target.transform.position + onScreenPositionOffset);
            // Unity reports points behind the camera with negative z. The whole vector is negated
            // before it is used.
            if (desiredScreenPoint.z < 0)
            {
                desiredScreenPoint *= -1;
            }
            // Unity screen y runs upward from the bottom, while GRoot y runs downward from the
            // top.
            desiredScreenPoint.y = Screen.height - desiredScreenPoint.y;
            desiredScreenPoint = GRoot.inst.GlobalToLocal(desiredScreenPoint);

			// The angle is taken before clamping, so it uses the true position. A point straight
			// below the center gives Atan2(0, +) = 0°, and a point level with the center on its
			// right gives Atan2(−, 0) = −90°.
			var angle = Mathf.Atan2(-desiredScreenPoint.x + (width * 0.5f), desiredScreenPoint.y  - (height * 0.5f));

			desiredScreenPoint.x = Mathf.Clamp(desiredScreenPoint.x, 50, width - 50);
			desiredScreenPoint.y = Mathf.Clamp(desiredScreenPoint.y, 50, height - 50);
			// Clamping moves any outside coordinate onto 50 or width/height − 50, where the strict
			// test fails. The test therefore passes only for points strictly inside the margin.
			if (50 < desiredScreenPoint.x && desiredScreenPoint.x < width - 50 && 50 < desiredScreenPoint.y && desiredScreenPoint.y < height - 50) {
                //InScreen
                arrow.GetChild("icon").visible = false;

                arrow.GetChild("policeIcon").visible = false;
                arrow.GetChild("peopleIcon").visible = false;

                arrow.GetChild("icon").rotation = 0;

                // The size check makes the format change once per switch rather than every frame.
                // The on-screen sizes are 40/50 and the off-screen sizes are 20/25.
                if (arrow.GetChild("numTf").asTextField.textFormat.size != 40)
                {
                    arrow.GetChild("numTf").asTextField.textFormat.size = 40;
                    arrow.GetChild("numTf2").asTextField.textFormat.size = 50;
                    // A changed format shows only once it is assigned back.
                    arrow.GetChild("numTf").asTextField.textFormat = arrow.GetChild("numTf").asTextField.textFormat;
                    arrow.GetChild("numTf2").asTextField.textFormat = arrow.GetChild("numTf2").asTextField.textFormat;
                    arrow.GetChild("numTf").visible = true;
                }
                
				// This stops any move tween started by ResetPoint so that it cannot override the
				// direct SetXY.
				GTween.Kill (arrow);
				arrow.SetXY (desiredScreenPoint.x, desiredScreenPoint.y);

                // The cop page 3 appears only while on screen; off screen, basePage is always
                // restored.
                if (isCop)
                {
                    arrow.GetController("c1").selectedIndex = 3;
                }
                else
                {
                    arrow.GetController("c1").selectedIndex = basePage;
                }

                isScreen = true;
			} else {
                //OffScreen
                arrow.GetController("c1").selectedIndex = basePage;
                isScreen = false;
                arrow.GetChild("icon").visible = true;

                arrow.GetChild("policeIcon").visible = true;
                arrow.GetChild("peopleIcon").visible = true;

                arrow.GetChild("icon").rotation = angle * Mathf.Rad2Deg;

                if (arrow.GetChild("numTf").asTextField.textFormat.size != 20)
                {
                    arrow.GetChild("numTf").asTextField.textFormat.size = 20;
                    arrow.GetChild("numTf2").asTextField.textFormat.size = 25;
                    arrow.GetChild("numTf").asTextField.textFormat = arrow.GetChild("numTf").asTextField.textFormat;
                    arrow.GetChild("numTf2").asTextField.textFormat = arrow.GetChild("numTf2").asTextField.textFormat;
                    arrow.GetChild("numTf").visible = false;
                }

                // The position is only suggested here; the manager decides the final spot and may
                // move the marker into a corner slot.
                ObjArrowManager.GetInstance().ResetPoint(arrow, desiredScreenPoint.x, desiredScreenPoint.y);

			}
		}
	}
}
