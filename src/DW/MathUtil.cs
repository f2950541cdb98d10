using System.Collections.Generic;

namespace DW
{
    public class MathUtil
    {
        /// <summary>
        /// Removes a random element from list and returns it.
        /// </summary>
        public static T randomRemove<T>(List<T> list)
        {
            int index = UnityEngine.Random.Range(0, list.Count);
            T item = list[index];
            list.RemoveAt(index);
            return item;
        }
    }
}
