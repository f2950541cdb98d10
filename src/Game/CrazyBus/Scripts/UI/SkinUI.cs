using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// The garage: the 13 skins with their state. An unlocked one can be used, one whose task is
    /// done can be claimed, a locked one can be tried for one race; claiming and trying hand the
    /// skin to the home screen through "acquire" and close the garage.
    /// </summary>
    public class SkinUI : BaseSprite
    {
        /// <summary>The skins' material folders, in the order of LoginUI's names.</summary>
        public static string[] skins = new string[] { "bus_b", "bus_g", "bus_s", "bus_y", "bus_o", "bus_r", "car3_g", "car3_w", "car3_f", "car3_d", "car1_y", "car1_y2", "car2_r" };

        private GList list;

        public SkinUI()
        {
            createUIAsync("UI_CrazyBus", "SkinUI", uiComplete, false, true);
        }

        void uiComplete(object _data)
        {
            mainView.GetChild("closeBtn").onClick.Add(dispose);
            list = mainView.GetChild("list").asList;
            list.itemRenderer = renderItem;
            list.numItems = skins.Length;
        }

        /// <summary>
        /// Pages of c1: 0 locked, 1 task done, 2 unlocked, 3 in use. The list may hand the same
        /// item back on a new render, so each button's handler is set, not added.
        /// </summary>
        void renderItem(int index, GObject obj)
        {
            UserManager user = UserManager.GetInstance();
            GComponent item = obj.asCom;
            int state = 0;
            if (user.skins[index] == (index + 1) + ",999")
            {
                state = user.currentSkin == index ? 3 : 2;
            }
            else if (user.isNewSkins[index] != (index + 1) + ",0")
            {
                state = 1;
            }
            item.GetController("c1").selectedIndex = state;
            item.GetChild("nameTf").text = "No." + (index + 1);
            item.GetChild("stateTf").text = new string[] { "未解锁", "可领取", "已解锁", "使用中" }[state];
            item.GetChild("tryBtn").visible = state == 0;
            item.GetChild("getBtn").visible = state == 1;
            item.GetChild("useBtn").visible = state == 2;
            item.GetChild("tryBtn").onClick.Set(() => acquire(index, 1));
            item.GetChild("getBtn").onClick.Set(() =>
            {
                user.unlockSkin(index);
                acquire(index, 0);
            });
            item.GetChild("useBtn").onClick.Set(() =>
            {
                user.setCurrentSkin(index);
                list.numItems = skins.Length;
            });
        }

        /// <summary>
        /// try is 1 for a trial of a locked skin, which is kept in "currentTry".
        /// </summary>
        void acquire(int index, int isTry)
        {
            if (isTry == 1)
            {
                PlayerPrefs.SetInt("currentTry", index);
            }
            dispose();
            EventManager.GetInstance.DispatchEvent("acquire", new List<int> { index, isTry });
        }
    }
}
