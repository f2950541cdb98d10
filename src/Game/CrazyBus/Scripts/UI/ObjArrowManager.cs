/*
 * Places off-screen markers, which ObjArrow hands over every frame through ResetPoint, and stacks
 * those near a screen corner into three fixed spots per corner. A marker whose suggested point
 * falls in a 100-unit corner zone joins that corner's list, and its list index modulo 3 picks the
 * spot. A marker that leaves the zone is dropped from the list, which shifts the indexes of the
 * markers after it. RemoveItem and RemoveAll keep these lists in step when markers go away.
 */
using UnityEngine;
using FairyGUI;

using System.Collections.Generic;

namespace Game.CrazyBus.Scripts.UI
{
    public class ObjArrowManager
    {
        /// <summary>
        /// This is the shared instance, created lazily by GetInstance.
        /// </summary>
        private static ObjArrowManager _instance;

        float width;
        float height;

        public List<Vector2> topLeftPoint;
        public List<Vector2> topRightPoint;
        public List<Vector2> bottomLeftPoint;
        public List<Vector2> bottomRightPoint;

        public List<GComponent> topLeftArr;
        public List<GComponent> topRightArr;
        public List<GComponent> bottomLeftArr;
        public List<GComponent> bottomRightArr;

        Vector2 pos = new Vector2(0,0);

        /// <summary>
        /// GetInstance replaces the bottom spot lists filled here, and it alone sets width and
        /// height. An instance built directly keeps width and height at 0.
        /// </summary>
        public ObjArrowManager()
        {

            topLeftPoint = new List<Vector2>();
            topLeftPoint.Add(new Vector2(-7, -1));
            topLeftPoint.Add(new Vector2(-7, 99));
            topLeftPoint.Add(new Vector2(93, 36));

            topRightPoint = new List<Vector2>();
            topRightPoint.Add(new Vector2(657, 1));
            topRightPoint.Add(new Vector2(657, 100));
            topRightPoint.Add(new Vector2(557, 38));

            bottomLeftPoint = new List<Vector2>();
            bottomLeftPoint.Add(new Vector2(-8, 1235));
            bottomLeftPoint.Add(new Vector2(-9, 1136));
            bottomLeftPoint.Add(new Vector2(90, 1203));

            bottomRightPoint = new List<Vector2>();
            bottomRightPoint.Add(new Vector2(655, 1237));
            bottomRightPoint.Add(new Vector2(654, 1138));
            bottomRightPoint.Add(new Vector2(554, 1205));

            topLeftArr = new List<GComponent>();
            topRightArr = new List<GComponent>();
            bottomLeftArr = new List<GComponent>();
            bottomRightArr = new List<GComponent>();
        }

        /// <summary>
        /// The screen size is read from GRoot once, on first use. The bottom spots are then rebuilt
        /// from the height: for a height of 1334, the bottom-left y values become 1234, 1134 and
        /// 1204.
        /// </summary>
        public static ObjArrowManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ObjArrowManager();
                _instance.width = GRoot.inst.width;
                _instance.height = GRoot.inst.height;
                
                _instance.bottomLeftPoint = new List<Vector2>();
                _instance.bottomLeftPoint.Add(new Vector2(-8, _instance.height - 100));
                _instance.bottomLeftPoint.Add(new Vector2(-9, _instance.height - 200));
                _instance.bottomLeftPoint.Add(new Vector2(90, _instance.height - 130));

                _instance.bottomRightPoint = new List<Vector2>();
                _instance.bottomRightPoint.Add(new Vector2(655, _instance.height - 100));
                _instance.bottomRightPoint.Add(new Vector2(654, _instance.height - 200));
                _instance.bottomRightPoint.Add(new Vector2(554, _instance.height - 130));
            }
            return _instance;
        }

        public void ResetPoint(GComponent com, float x, float y)
        {
            // A marker at the origin, as a newly added component is, jumps straight to the point
            // without a tween.
            if (com.x == 0 && com.y == 0)
            {
                com.SetXY(x, y);
            }
            else
            {
                // The corner zones are tested in this order: top-left, top-right, bottom-left,
                // bottom-right. Each later test runs only after the earlier zones failed.
                if (x < 100 && y < 100)
                {
                    if (topLeftArr.Contains(com) == false)
                    {
                        topLeftArr.Add(com);
                    }

                    // A fourth marker in a corner gets index 3 % 3 = 0 and shares the first spot.
                    // Every spot is offset by +50: for example, (-7, 99) becomes (43, 149).
                    int index = topLeftArr.IndexOf(com) % 3;

                    pos.x = topLeftPoint[index].x + 50;
                    pos.y = topLeftPoint[index].y + 50;

                    com.TweenMove(pos, 0.3f);
                }
                else
                {
                    // Removing a marker shifts later markers down one index, so on their next call
                    // they move to a different spot.
                    if (topLeftArr.Contains(com) == true)
                    {
                        topLeftArr.Remove(com);
                    }

                    // pos is a shared field, but Vector2 is a struct, so each TweenMove receives
                    // its own copy of the current values.
                    pos.x = x;
                    pos.y = y;

                    com.TweenMove(pos, 0.3f);

                    if (x > width - 100 && y < 100)
                    {
                        if (topRightArr.Contains(com) == false)
                        {
                            topRightArr.Add(com);
                        }

                        int index = topRightArr.IndexOf(com) % 3;

                        pos.x = topRightPoint[index].x + 50;
                        pos.y = topRightPoint[index].y + 50;

                        com.TweenMove(pos, 0.3f);
                    }
                    else
                    {
                        if (topRightArr.Contains(com) == true)
                        {
                            topRightArr.Remove(com);
                        }

                        pos.x = x;
                        pos.y = y;

                        com.TweenMove(pos, 0.3f);

                        if (x < 100 && y > height - 100)
                        {
                            if (bottomLeftArr.Contains(com) == false)
                            {
                                bottomLeftArr.Add(com);
                            }

                            int index = bottomLeftArr.IndexOf(com) % 3;

                            pos.x = bottomLeftPoint[index].x + 50;
                            pos.y = bottomLeftPoint[index].y + 50;

                            com.TweenMove(pos, 0.3f);
                        }
                        else
                        {
                            if (bottomLeftArr.Contains(com) == true)
                            {
                                bottomLeftArr.Remove(com);
                            }

                            pos.x = x;
                            pos.y = y;

                            com.TweenMove(pos, 0.3f);

                            if (x > width - 100 && y > height - 100)
                            {
                                if (bottomRightArr.Contains(com) == false)
                                {
                                    bottomRightArr.Add(com);
                                }

                                int index = bottomRightArr.IndexOf(com) % 3;

                                pos.x = bottomRightPoint[index].x + 50;
                                pos.y = bottomRightPoint[index].y + 50;

                                com.TweenMove(pos, 0.3f);
                            }
                            else
                            {
                                if (bottomRightArr.Contains(com) == true)
                                {
                                    bottomRightArr.Remove(com);
                                }

                                pos.x = x;
                                pos.y = y;

                                com.TweenMove(pos, 0.3f);
                            }
                        }

                    }

                }
            }

        }

        /// <summary>
        /// Each corner list is checked, so a marker is removed wherever it is; a marker that is in
        /// no list is ignored.
        /// </summary>
        public void RemoveItem(GComponent com)
        {
            if (topLeftArr.Contains(com) == true)
            {
                topLeftArr.Remove(com);
            }
            if (topRightArr.Contains(com) == true)
            {
                topRightArr.Remove(com);
            }
            if (bottomLeftArr.Contains(com) == true)
            {
                bottomLeftArr.Remove(com);
            }
            if (bottomRightArr.Contains(com) == true)
            {
                bottomRightArr.Remove(com);
            }
        }

        /// <summary>
        /// Only the corner lists are cleared; the marker components themselves are left as they
        /// are.
        /// </summary>
        public void RemoveAll()
        {
            topLeftArr.Clear();
            topRightArr.Clear();
            bottomLeftArr.Clear();
            bottomRightArr.Clear();
        }
    }
}
