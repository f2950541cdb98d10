/*
 * Builds the end-of-race results screen. The constructor finds the player's car in the finishing
 * order, records game stats and starts an asynchronous load of the FairyGUI view. Its completion
 * callback, uiComplete, applies the exp and coin rewards, fills the ranking list and schedules the
 * record and back-button effects. Exp and coins come from the place-based tables in ResultExp and
 * ResultCoin, and exp also depends on the player's level band. A negative exp change leads to an
 * ad readiness check, and a rewarded video can then refund it through the handlers registered in
 * the constructor. Those four listeners are removed in onReplay and onBackHome before dispose.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using DG.Tweening;

namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// Holds state shared by the async UI callback, the list renderer and the timer-driven effects.
    /// myItem and myScore are only set once RenderListItem has rendered the player's row.
    /// </summary>
    public class ResultUI : BaseSprite
    {
        private String[] title = { "新手上路", "操作娴熟", "拘束精湛", "老司机", "究极路霸" };//称号
        /// <summary>
        /// Threshold for each level, indexed by level: exp / exps[level] gives the bar fill, e.g.
        /// 275 exp at level 2 fills 50 percent. title and exps both have five entries, so any level
        /// used as an index must be 0 to 4.
        /// </summary>
        private float[] exps = { 300, 400, 550, 800, 999999 };//经验值
        private List<GameObject> rankList;//排行榜
        private GameObject mycar;
        /// <summary>
        /// Zero-based finishing place of mycar in rankList; the place shown to the user is myIndex
        /// + 1.
        /// </summary>
        private int myIndex;
        private int expAward;
        /// <summary>
        /// Exp and level copied in uiComplete before the award is added; the particle effects then
        /// advance these copies so the bar replays the gain from the old value.
        /// </summary>
        private float currentExp;
        /// <summary>
        /// playNum counts particles launched; playNum2 counts particles that reached the level icon
        /// in hideEffect.
        /// </summary>
        private int playNum;
        private int playNum2;
        private int perNum = 10;
        private int currentLevel = 1;
        /// <summary>
        /// Stripe toggle for non-player rows in RenderListItem; it keeps its value across calls, so
        /// a second render starts from wherever the last one stopped.
        /// </summary>
        private bool altRow;
        /// <summary>
        /// Player's list row, captured in RenderListItem and read by the particle and score
        /// effects; null until that row has rendered.
        /// </summary>
        private GComponent myItem;
        private int myScore;
        /// <summary>
        /// Score count-up tween built in showEffect.
        /// </summary>
        private Sequence mScoreSequence;

        /// <summary>
        /// rankList index i is treated as place i + 1 throughout. Steps run in order: listeners,
        /// game counter, place lookup, loss flag, skin, then the async UI load.
        /// </summary>
        public ResultUI(List<GameObject> rankList,GameObject mycar)
        {
            // The ready events drive the deduction prompt n70 and the video events handle the
            // refund.
            EventManager.GetInstance.AddEventListener("level_fail_mfzs_ready_success", Success);
            EventManager.GetInstance.AddEventListener("level_fail_mfzs_ready_fail", Fail);

            EventManager.GetInstance.AddEventListener("level_fail_mfzs_video_success", Success2);
            EventManager.GetInstance.AddEventListener("level_fail_mfzs_video_fail", Fail2);


            UserManager.GetInstance().gameCount++;
            this.rankList = rankList;
            this.mycar = mycar;

            // If mycar is not in the list, myIndex stays 0 and the player is treated as first. If
            // it appears twice, the last match wins.
            for(int i=0;i<rankList.Count;i++)
            {
                if(rankList[i] == mycar)
                {
                    myIndex = i;
                }
            }

            // isLost is only updated after at least one game has been counted. myIndex > 1 means
            // third place or worse.
            if(UserManager.GetInstance().totalGame>=1)
            {
                if (myIndex > 1)
                {
                    UserManager.GetInstance().isLost = true;
                }
                else
                {
                    UserManager.GetInstance().isLost = false;
                }
            }


            // PlayerPrefs.GetInt returns 0 when the key is absent, so skin 0 is applied when no
            // skin was saved.
            UserManager.GetInstance().setCurrentSkin(PlayerPrefs.GetInt("currentSkin"));

            // mainView is only usable after uiComplete has been called, so every handler that
            // touches it depends on this load finishing.
            createUIAsync("UI_CrazyBus", "ResultUI", uiComplete, false,true);
            

        }

		/// <summary>
		/// Reply to the IsAdReady call in uiComplete: an available ad shows the n70 prompt offering
		/// to cancel the exp deduction.
		/// </summary>
		void Success(object obj)
		{
            ADManager.Instance.TJCustomEvent("end_video", "扣分提示-免扣分");
            mainView.GetChild("n70").visible = true;
		}	
		void Fail(object obj)
		{
            mainView.GetChild("n70").visible = false;
		}

		/// <summary>
		/// Rewarded video finished: adds back the negated award, undoing the deduction.
		/// currentLevel is the pre-award level stored in uiComplete, so the amount matches what was
		/// subtracted, e.g. level 2 and fifth place: -20 was added earlier and +20 is added now.
		/// </summary>
		void Success2(object obj)
		{
            Debug.Log("mianchenggong::"+ (-ResultExp(currentLevel, rankList.IndexOf(mycar)+ 1)));
            UserManager.GetInstance().addExp(-ResultExp(currentLevel, rankList.IndexOf(mycar)+ 1));
            mainView.GetChild("n70").visible = false;
		}	
		void Fail2(object obj)
		{
            mainView.GetChild("n70").visible = false;
		}

        /// <summary>
        /// Runs once the view exists. currentExp and currentLevel are read before addExp, so the
        /// award uses the old level and the animations can replay the gain from there.
        /// </summary>
        void uiComplete(System.Object _data)
        {
            UserManager.GetInstance().setTotalGame();
            // The car's PeopleNum count, cast to int, feeds the max, total and today's tallies.
            UserManager.GetInstance().setMaxPeople((int)mycar.GetComponent<PeopleNum>().num);
            UserManager.GetInstance().AddTotalPeople((int)mycar.GetComponent<PeopleNum>().num);
            UserManager.GetInstance().AddPeopleToday((int)mycar.GetComponent<PeopleNum>().num);

            currentExp = UserManager.GetInstance().getExp();
            currentLevel = UserManager.GetInstance().getLevel();

            Debug.Log("当前经验：：" + UserManager.GetInstance().getExp());
            Debug.Log("当前段位：：" + UserManager.GetInstance().getLevel());
			
            // Only a negative award triggers the ad readiness check; its answer arrives through
            // Success or Fail.
            if(ResultExp(currentLevel, rankList.IndexOf(mycar) + 1)<0)
            {
                ADManager.Instance.IsAdReady("level_fail_mfzs");
            }

            // IndexOf + 1 gives the 1-based place that both reward tables expect.
            UserManager.GetInstance().addExp(ResultExp(currentLevel, rankList.IndexOf(mycar) + 1));
            UserManager.GetInstance().AddCoin(ResultCoin( rankList.IndexOf(mycar)+1));

            Debug.Log("之后经验：：" + UserManager.GetInstance().getExp());
            Debug.Log("之后段位：：" + UserManager.GetInstance().getLevel());

            expAward = ResultExp(currentLevel, rankList.IndexOf(mycar) + 1);

            // Setting numItems makes the list call RenderListItem for each row, which sets myItem
            // and myScore and starts the row transitions.
            mainView.GetChild("rankList").asList.itemRenderer = RenderListItem;
            mainView.GetChild("rankList").asList.numItems = rankList.Count;

            // myIndex == 0 is first place, which counts toward total wins.
            if(myIndex == 0)
            {
                UserManager.GetInstance().setTotalFirst();
            }

            // Controller c1 has a page for each of the top three places and page 3 for every other
            // place.
            if(myIndex<3)
            {
                mainView.GetChild("count").asCom.GetController("c1").selectedIndex = myIndex;
            }
            else
            {
                mainView.GetChild("count").asCom.GetController("c1").selectedIndex = 3;
            }


            // Uses myIndex + 1, which names the same place as IndexOf + 1 when mycar appears once
            // in rankList.
            mainView.GetChild("n57").text = "当局收入:"+ResultCoin(myIndex+1).ToString();

            // Analytics for the first ten games: places 1 and 2 log a rank1 event and all others
            // log rank2, with the game number in the event name.
            if (UserManager.GetInstance().totalGame<11)
            {
                if(myIndex<2)
                {
                    ADManager.Instance.TJCustomEvent("level" + UserManager.GetInstance().totalGame + "_rank1", "第" + UserManager.GetInstance().totalGame + "关排名第一、二名");
                }
                else
                {
                    ADManager.Instance.TJCustomEvent("level"+UserManager.GetInstance().totalGame +"_rank2", "第" + UserManager.GetInstance().totalGame + "关排名其他名次");

                }

            }


            // Levels 0 to 3 show progress toward exps[level], e.g. 150 exp at level 1 gives 150 /
            // 400 * 100 = 37.5. The next-level icon shows level + 1.
            if(UserManager.GetInstance().getLevel()<4)
            {
                mainView.GetChild("bar").asProgress.value = (UserManager.GetInstance().getExp() / exps[UserManager.GetInstance().getLevel()])*100f;
                mainView.GetChild("exp").text = UserManager.GetInstance().getExp()+"/"+ exps[UserManager.GetInstance().getLevel()];

                mainView.GetChild("icon1").asCom.GetController("c1").selectedIndex = UserManager.GetInstance().getLevel();

                if (UserManager.GetInstance().getLevel() >= 4)
                {
                    mainView.GetChild("icon2").asCom.visible = false;
                }
                else
                {
                    mainView.GetChild("icon2").asCom.GetController("c1").selectedIndex = UserManager.GetInstance().getLevel()+1;
                }

            }
            else
            {
                // From level 4 up there is no next threshold, so the bar is emptied, a fixed
                // 0/9999 is shown, and the next-level icon and light are hidden.
                mainView.GetChild("bar").asProgress.value = 0;
                mainView.GetChild("exp").text = "0/" + 9999;
                mainView.GetChild("icon1").asCom.GetController("c1").selectedIndex = UserManager.GetInstance().getLevel();

                if (UserManager.GetInstance().getLevel() >= 4)
                {
                    mainView.GetChild("icon2").asCom.visible = false;
                    mainView.GetChild("light").asCom.visible = false;
                }
                else
                {
                    mainView.GetChild("icon2").asCom.GetController("c1").selectedIndex = UserManager.GetInstance().getLevel() + 1;
                }


            }


            // The history panel stays hidden until hideEffect2 has settled whether this run set a
            // new best.
            mainView.GetChild("history").visible = false;

            mainView.GetChild("count").asCom.GetChild("n30").text = (myIndex + 1) + "";
            // title is indexed by level, so the level must be 0 to 4.
            mainView.GetChild("level").text = "Lv." + UserManager.GetInstance().getLevel() + title[UserManager.GetInstance().getLevel()];
			mainView.GetChild("n60").text = string.Format("今天累积帮助[color=#00CC00]{0}[/color]人避免上班迟到！", UserManager.GetInstance().totalPeopleToday);
            
            mainView.GetChild("backHome").visible = true;

            // Both buttons remove the ad listeners and dispose the view; onBackHome dispatches its
            // event before disposing, onReplay after.
            mainView.GetChild("replayBtn").onClick.Add(onReplay);
            mainView.GetChild("backHome").onClick.Add(onBackHome);

            // n67 plays the rewarded video, whose result arrives through Success2 or Fail2.
            mainView.GetChild("n67").asButton.onClick.Add(()=> {
                ADManager.Instance.OpenAd("level_fail_mfzs");
            });

            mainView.GetChild("n69").asButton.onClick.Add(() => {
                ADManager.Instance.TJCustomEvent("end_skip", "扣分提示-跳过");
                mainView.GetChild("n70").visible = false;
            });

            // Called directly with no tweener: schedules fireworks after 0.6 s, updates the best
            // record and shows the back button after 1 s.
            hideEffect2(null);

            // Runs after hideEffect2, so any new best saved there is already included in getPoint.
            HttpNet.instance.SendMes(UserManager.GetInstance().getName(), AndroidManager.GetImei(), UserManager.GetInstance().getLevel(), UserManager.GetInstance().getPoint(),AndroidManager.GetPackageName() );

        }

        /// <summary>
        /// Exp change for finishing at 1-based place index, by level band. Below 2 every place
        /// gains (30, 15, 8, then 5 for any lower place). Levels 2 and 3 range from +25 down to
        /// -30, and level 4 and up from +15 down to -35. In the two upper bands, places beyond 6
        /// fall through to 0. Example: level 3, fourth place returns -15.
        /// </summary>
        int ResultExp(int levels,int index)
        {


            //初级司机
            if (levels<2)
            {
                switch (index)
                {
                    case 1:
                        return 30;
                    case 2:
                        return 15;
                    case 3:
                        return 8;
                    default:
                        return 5;
                }
            }
            //中级司机
            else if (levels<4)
            {
                switch (index)
                {
                    case 1:
                        return 25;
                    case 2:
                        return 10;
                    case 3:
                        return 0;
                    case 4:
                        return -15;
                    case 5:
                        return -20;
                    case 6:
                        return -30;
                }
            }
            //高级司机
            else
            {
                switch (index)
                {
                    case 1:
                        return 15;
                    case 2:
                        return 0;
                    case 3:
                        return -20;
                    case 4:
                        return -25;
                    case 5:
                        return -30;
                    case 6:
                        return -35;
                }
            }

                return 0;
        }

        /// <summary>
        /// Coins by 1-based place: 300, 150, 100, and 50 for any other value, including 0 or
        /// negatives.
        /// </summary>
        int ResultCoin(int index)
        {
            switch (index)
            {
                case 1:
                    return 300;
                case 2:
                    return 150;
                case 3:
                    return 100;
              
                default:
                    return 50;
            }

        }



        /// <summary>
        /// Listeners are removed before dispose, so later ad callbacks no longer reach handlers
        /// that use mainView.
        /// </summary>
        private void onReplay(EventContext context)
        {
            EventManager.GetInstance.RemoveEventListener("level_fail_mfzs_ready_success", Success);
            EventManager.GetInstance.RemoveEventListener("level_fail_mfzs_ready_fail", Fail);

            EventManager.GetInstance.RemoveEventListener("level_fail_mfzs_video_success", Success2);
            EventManager.GetInstance.RemoveEventListener("level_fail_mfzs_video_fail", Fail2);
            dispose();
            EventManager.GetInstance.DispatchEvent("onReplay", null);
        }

        private void onBackHome(EventContext context)
        {
            ADManager.Instance.TJCustomEvent("end_continue", "结算界面-继续");
            EventManager.GetInstance.DispatchEvent("onBackHome", null);
            EventManager.GetInstance.RemoveEventListener("level_fail_mfzs_ready_success", Success);
            EventManager.GetInstance.RemoveEventListener("level_fail_mfzs_ready_fail", Fail);

            EventManager.GetInstance.RemoveEventListener("level_fail_mfzs_video_success", Success2);
            EventManager.GetInstance.RemoveEventListener("level_fail_mfzs_video_fail", Fail2);
            dispose();
        }

        /// <summary>
        /// Scheduled by hideEffect once currentExp passes the threshold, and carries the surplus
        /// into the next level. Example: level 1 with 401 exp becomes level 2 with 1 exp, and the
        /// bar restarts at 0 and tweens to 1 / 550 * 100. Since title and exps have five entries,
        /// currentLevel must be below 4 on entry.
        /// </summary>
        private void levelUp(System.Object data)
        {

            GameObject effect = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/guangtiao"));
             
             mainView.GetChild("effect3").asGraph.SetNativeObject(new GoWrapper(effect)); 

            currentExp = currentExp - exps[currentLevel];

            Debug.Log("*****************************");
            currentLevel++;

                mainView.GetChild("bar").asProgress.value = 0;
                mainView.GetChild("bar").asProgress.TweenValue((currentExp / exps[currentLevel]) * 100f, 0.15f);
            mainView.GetChild("level").text = "Lv."+ currentLevel + title[currentLevel];
            mainView.GetChild("exp").text = currentExp + "/" + exps[currentLevel];

            mainView.GetChild("icon1").asCom.GetController("c1").selectedIndex = currentLevel;

            if(currentLevel>=4)
            {
                mainView.GetChild("icon2").asCom.visible = false;
            }
            else
            {
                mainView.GetChild("icon2").asCom.GetController("c1").selectedIndex = currentLevel+1;

            }

        }



        /// <summary>
        /// Launches one exp particle from the player's row (child n10) to the level icon, offset by
        /// (-10, -20) at both ends; hideEffect runs when it lands. It needs myItem, so the list
        /// must have rendered first. The hasDispose check stops timer ticks from acting after the
        /// view is gone.
        /// </summary>
        private void playExpEffect(System.Object data)
        {
            if (hasDispose)
            {
                return;
            }

            playNum++;



            GameObject trail = ResLoadManager.getRes("Prefab/tuowei");

            // Scale grows with both screen ratios against 1334 x 750: at that size it is 132, and
            // at 667 x 375 it is 132 * 0.5 * 0.5 = 33.
            float trailScale = 132f * ((GRoot.inst.height / 750f) * (GRoot.inst.width / 1334f));
            trail.transform.localScale = new Vector3(trailScale, trailScale, trailScale);
            GComponent particle = UIPackage.CreateObject("UI_CrazyBus", "ExpEffect") as GComponent;
            
            mainView.AddChild(particle);
            Vector2 globalPos = myItem.GetChild("n10").LocalToGlobal(Vector2.zero);
            Vector2 localPos = GRoot.inst.GlobalToLocal(globalPos);

            particle.x = localPos.x - 10;
            particle.y = localPos.y - 20;

            //SetNativeObject
            particle.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(trail));
            globalPos = mainView.GetChild("icon1").LocalToGlobal(Vector2.zero);
            localPos = GRoot.inst.GlobalToLocal(globalPos);
            localPos.x -= 10;
            localPos.y -= 20;
            particle.TweenMove(localPos, 0.5f).OnComplete(hideEffect);

            AudioManager.instance.playCarry();

        }

        /// <summary>
        /// Same path as playExpEffect but slower (0.75 s). It is used for the final particle and
        /// ends in hideEffect2 instead of hideEffect, so it adds no exp point.
        /// </summary>
        private void playExpEffect2(System.Object data)
        {
            if (hasDispose)
            {
                return;
            }

            playNum++;



            GameObject trail = ResLoadManager.getRes("Prefab/tuowei");

            float trailScale = 132f * ((GRoot.inst.height / 750f) * (GRoot.inst.width / 1334f));
            trail.transform.localScale = new Vector3(trailScale, trailScale, trailScale);
            GComponent particle = UIPackage.CreateObject("UI_CrazyBus", "ExpEffect") as GComponent;

            mainView.AddChild(particle);
            Vector2 globalPos = myItem.GetChild("n10").LocalToGlobal(Vector2.zero);
            Vector2 localPos = GRoot.inst.GlobalToLocal(globalPos);

            particle.x = localPos.x - 10;
            particle.y = localPos.y - 20;

            //SetNativeObject
            particle.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(trail));
            globalPos = mainView.GetChild("icon1").LocalToGlobal(Vector2.zero);
            localPos = GRoot.inst.GlobalToLocal(globalPos);
            localPos.x -= 10;
            localPos.y -= 20;
            particle.TweenMove(localPos, 0.75f).OnComplete(hideEffect2);

            AudioManager.instance.playCarry();


        }

        /// <summary>
        /// Top three places get the 2jisuanhua effect and all other places get 1jisuanhua, both
        /// scaled the same way as the trail.
        /// </summary>
        private void playFireworks(System.Object param)
        {

            if(myIndex<3)
            {
                GameObject fireworks = ResLoadManager.getRes("Prefab/2jisuanhua");

                float fireworksScale = 132f * ((GRoot.inst.height / 750f) * (GRoot.inst.width / 1334f));
                fireworks.transform.localScale = new Vector3(fireworksScale, fireworksScale, fireworksScale);
                mainView.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(fireworks));
            }
            else
            {
                GameObject fireworks = ResLoadManager.getRes("Prefab/1jisuanhua");

                float fireworksScale = 132f * ((GRoot.inst.height / 750f) * (GRoot.inst.width / 1334f));
                fireworks.transform.localScale = new Vector3(fireworksScale, fireworksScale, fireworksScale);
                mainView.GetChild("effect").asGraph.SetNativeObject(new GoWrapper(fireworks));
            }

         }

        /// <summary>
        /// Landing handler for each playExpEffect particle: adds one point to currentExp and
        /// refreshes the text. While the ratio stays at or below 1 the bar tweens; once past 1 the
        /// bar fills and levelUp runs 0.01 s later. Example: at level 1, 400 exp shows a full bar
        /// and 401 triggers levelUp. The particle's native object is cleared before the particle is
        /// disposed.
        /// </summary>
        private void hideEffect(GTweener tweener)
        {
            Debug.Log("HIDE1");
            currentExp++;


            mainView.GetChild("exp").text = currentExp + "/" + exps[currentLevel];
            if( (currentExp/ exps[currentLevel])<=1)
            {
                mainView.GetChild("bar").asProgress.TweenValue((currentExp / exps[currentLevel]) * 100f, 0.5f);

            }
            else
            {
                mainView.GetChild("bar").asProgress.TweenValue(100, 0.15f);

                doOnce(0.01f, levelUp);

            }



            (tweener.target as GComponent).GetChild("effect").asGraph.SetNativeObject(null);
            (tweener.target as GComponent).Dispose();
            // When the landed count equals the award for the current stored level and place, the
            // guangtiao effect and fireworks play; otherwise the guangtiao1 effect is shown.
            playNum2++;

            if(playNum2== ResultExp(UserManager.GetInstance().getLevel(),myIndex+1))
            {

                GameObject effect = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/guangtiao"));
                mainView.GetChild("effect3").asGraph.SetNativeObject(null);
                mainView.GetChild("effect3").asGraph.SetNativeObject(new GoWrapper(effect));


                doOnce(0.6f, playFireworks);

            }
            else
            {
                GameObject effect = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/guangtiao1"));

                mainView.GetChild("effect3").asGraph.SetNativeObject(new GoWrapper(effect));

            }


            

    }
        /// <summary>
        /// Compares this race's PeopleNum count with the stored best. A higher count is saved
        /// through setPoint and shows lishizuigao1; otherwise lishizuigao2 is shown. The history
        /// panel then shows the best, and the back button follows 1 s later.
        /// </summary>
        private void hideEffect2(GTweener tweener)
        {
            Debug.Log("HIDE2");


            doOnce(0.6f, playFireworks);



            if(mycar.GetComponent<PeopleNum>().num> UserManager.GetInstance().getPoint())
            {
                UserManager.GetInstance().setPoint((int)mycar.GetComponent<PeopleNum>().num);

                GameObject recordEffect = ResLoadManager.getRes("Prefab/lishizuigao1");
                mainView.GetChild("effect2").asGraph.SetNativeObject(new GoWrapper(recordEffect));

            }
            else
            {

                GameObject recordEffect = ResLoadManager.getRes("Prefab/lishizuigao2");
                mainView.GetChild("effect2").asGraph.SetNativeObject(new GoWrapper(recordEffect));
            }
            mainView.GetChild("history").visible = true;
            mainView.GetChild("num").text = UserManager.GetInstance().getPoint() + "";

            doOnce(1f, showBackBtn);


        }

        /// <summary>
        /// Shows the back button and requests the level_win ad.
        /// </summary>
        private void showBackBtn(System.Object param)
        {
            mainView.GetChild("backHome").visible = true;
			ADManager.Instance.OpenAd("level_win");
		}

        /// <summary>
        /// Item renderer for the ranking list, where index is the zero-based row and index + 1 the
        /// place. Each row's exp uses that car's own levels, not the player's, so a level 4 car in
        /// second place shows 0.
        /// </summary>
        public void RenderListItem(int index, GObject obj)
        {
            obj.asCom.GetChild("numTf").text = (index+1) + "";

           
            obj.asCom.GetChild("nameTf").text = rankList[index].GetComponent<PeopleNum>().nameStr;
            obj.asCom.GetChild("num").text = ""+((int)rankList[index].GetComponent<PeopleNum>().num);
            obj.asCom.GetChild("icon").asCom.GetController("c1").selectedIndex = rankList[index].GetComponent<PeopleNum>().levels;
            int rankExp = ResultExp(rankList[index].GetComponent<PeopleNum>().levels, index + 1);
            // Only positive values get a plus sign and white text; zero and penalties are shown in
            // red.
            if (rankExp>0)
            {
                obj.asCom.GetChild("n21").text = "+"+rankExp;
                obj.asCom.GetChild("n21").asTextField.color = Color.white;
            }
            else
            {
                obj.asCom.GetChild("n21").text = rankExp + "";
                obj.asCom.GetChild("n21").asTextField.color = Color.red;


            }
            // The player's row uses page 0 and other rows alternate pages 1 and 2. altRow only
            // flips on other rows, so the stripes skip the player's row without breaking the
            // pattern.
            if (index == myIndex)
            {
                myItem = obj.asCom;
                myScore = (int)rankList[index].GetComponent<PeopleNum>().num;
                obj.asCom.GetController("c1").selectedIndex = 0;

            }
            else
            {
                if(altRow)
                {
                    obj.asCom.GetController("c1").selectedIndex = 1;
                }
                else
                {
                    obj.asCom.GetController("c1").selectedIndex = 2; 
                }
                altRow = !altRow;
            }

            // Row transitions start 0.1 s apart, e.g. the fourth row waits 0.3 s; rows from the
            // seventh on get no transition.
            switch (index)
            {
                case 0:
                    doOnce(0.1f * index, playT1, obj);
                    break;
                case 1:
                    doOnce(0.1f * index, playT2, obj);
                    break;
                case 2:
                    doOnce(0.1f * index, playT3, obj);
                    break;
                case 3:
                    doOnce(0.1f * index, playT4, obj);
                    break;
                case 4:
                    doOnce(0.1f * index, playT5, obj);
                    break;
                case 5:
                    doOnce(0.1f * index, playT6, obj);
                    break;
                default:
                    break;
            }

        }

        void showNum()
        {
        }



        /// <summary>
        /// Plays the score count-up and exp particles when the award is positive. DOTween counts
        /// the row's number from 0 to myScore over award / 10 seconds using integer division, so 25
        /// gives 2 s and 8 gives 0 s.
        /// </summary>
        void showEffect(System.Object param)
        {

            if(ResultExp(UserManager.GetInstance().getLevel(), myIndex + 1)>0)
            {
                mScoreSequence = DOTween.Sequence()
                    .Append(DOTween.To(value => {
                        double num = Math.Floor(value);
                            myItem.asCom.GetChild("num").text = num + "";

                        },
                        0, myScore, ResultExp(UserManager.GetInstance().getLevel(), myIndex + 1) / 10));


                // Sends award - 1 particles every 0.1 s and one final particle at 0.1 * award s.
                // For award 15, fourteen launch from 0.1 to 1.4 s and the last at 1.5 s.
                if (ResultExp(UserManager.GetInstance().getLevel(), myIndex + 1) > 1)
                {
                    Timers.inst.Add(0.1f, ResultExp(UserManager.GetInstance().getLevel(), myIndex + 1) - 1, playExpEffect);
                }

                Timers.inst.Add(0.1f * ResultExp(UserManager.GetInstance().getLevel(), myIndex + 1), 1, playExpEffect2);

            }
            else
            {
                // With no gain, the final score is shown at once and the best-record check from
                // hideEffect2 runs here, followed by the ad and back button without delay.
                myItem.asCom.GetChild("num").text = myScore + "";

                mainView.GetChild("history").visible = false;
                if (mycar.GetComponent<PeopleNum>().num > UserManager.GetInstance().getPoint())
                {
                    UserManager.GetInstance().setPoint((int)mycar.GetComponent<PeopleNum>().num);

                    GameObject recordEffect = ResLoadManager.getRes("Prefab/lishizuigao1");
                    mainView.GetChild("effect2").asGraph.SetNativeObject(new GoWrapper(recordEffect));

                }
                else
                {

                    GameObject recordEffect = ResLoadManager.getRes("Prefab/lishizuigao2");
                    mainView.GetChild("effect2").asGraph.SetNativeObject(new GoWrapper(recordEffect));
                }
                mainView.GetChild("history").visible = true;
                mainView.GetChild("num").text = UserManager.GetInstance().getPoint() + "";

                ADManager.Instance.OpenAd("level_win");
                mainView.GetChild("backHome").visible = true;

            }

    }
    /// <summary>
    /// Both branches play t2, so the player's row and other rows get the same transition; playT2 to
    /// playT6 behave the same way.
    /// </summary>
    void playT1(System.Object param)
    {
            if(param == myItem)
            {
                (param as GComponent).GetTransition("t2").Play();
            }
            else
            {
                (param as GComponent).GetTransition("t2").Play();
            }
    }

    void playT2(System.Object param)
    {
        if (param == myItem)
        {
                (param as GComponent).GetTransition("t2").Play();
            }
        else
        {
            (param as GComponent).GetTransition("t2").Play();
        }
    }
    void playT3(System.Object param)
    {
        if (param == myItem)
        {
                (param as GComponent).GetTransition("t2").Play();
            }
        else
        {
            (param as GComponent).GetTransition("t2").Play();
        }
    }
    void playT4(System.Object param)
    {
        if (param == myItem)
        {
                (param as GComponent).GetTransition("t2").Play();
            }
        else
        {
            (param as GComponent).GetTransition("t2").Play();
        }
    }

    void playT5(System.Object param)
    {
        if (param == myItem)
        {
                (param as GComponent).GetTransition("t2").Play();
            }
        else
        {
            (param as GComponent).GetTransition("t2").Play();
        }
    }
    void playT6(System.Object param)
    {
        if (param == myItem)
        {
                (param as GComponent).GetTransition("t2").Play();
            }
        else
        {
            (param as GComponent).GetTransition("t2").Play();
        }
    }
    }
}
