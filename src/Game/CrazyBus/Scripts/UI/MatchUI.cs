/*
 * Shows a matchmaking animation, then hands off to the match. The constructor builds the screen
 * asynchronously, and uiComplete sets the buff icon and plays transition t0. When t0 ends,
 * showMatch starts a chain of setHead calls, each one scheduled by doOnce after a random 0.1–0.4 s
 * delay. Five calls fill five loaders, and one second after the last, removeSelf runs.
 */
using UnityEngine;
using System.Collections;
using FairyGUI;

using System.Collections.Generic;

namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// Matchmaking screen: fills five opponent slots one at a time with random head icons, then
    /// disposes itself and dispatches "MatchBegin".
    /// </summary>
    public class MatchUI : BaseSprite
    {
        public MatchUI()
        {
            createUIAsync("UI_CrazyBus", "MatchUI", uiComplete, false, true);
        }

        void uiComplete(object _data)
        {
            // The buff controller pages are zero-based, so fightBuff 1 selects page 0.
            mainView.GetChild("icon").asCom.GetController("c1").selectedIndex = InitGame.fightBuff - 1;
			mainView.GetTransition("t0").Play(showMatch);
        }

		void showMatch()
		{
			// The heads are copied so that randomRemove takes icons from this list and leaves
			// FightUI.headIcons untouched.
			heads = new List<string> (FightUI.headIcons.ToArray ());
            mainView.GetController("c1").selectedIndex = 1;
			// The shuffled slot order decides which loader fills first.
			slots = new int[]{ 1, 2, 3, 4, 5 };
            Shuffle(slots);
            float wait = Random.Range(0.1f, 0.4f);
            doOnce(wait, setHead);
		}

		private List<string> heads;
		private int count = 0;
        int[] slots;

        void setHead(object param)
		{
			mainView.GetChild ("icon" + slots[count]).asLoader.url = DW.MathUtil.randomRemove<string>(heads);
			count ++;
			// count has already been incremented, so the label reads "2/6" after the first head
			// and "6/6" after the fifth.
			mainView.GetChild ("num").text = (count + 1) + "/6已就位";
            if (count < 5)
            {
                float wait = Random.Range(0.1f, 0.4f);
                doOnce(wait, setHead);
            }
            else
            {
                doOnce(1, removeSelf);
            }
		}

        void removeSelf(object param)
        {
            dispose();
            EventManager.GetInstance.DispatchEvent("MatchBegin");
        }

        private static System.Random random = new System.Random();
        /// <summary>
        /// This is a Fisher–Yates shuffle done in place: n falls in [0, i], and a list of zero or
        /// one items is left unchanged.
        /// </summary>
        public static void Shuffle<T>(IList<T> deck)
        {
            for (int i = deck.Count - 1; i > 0; i--)
            {
                int n = random.Next(i + 1);
                var temp = deck[i];
                deck[i] = deck[n];
                deck[n] = temp;
            }
        }
    }
}
