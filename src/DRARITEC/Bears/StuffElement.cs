namespace DRARITEC.Bears
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A clay element that keeps the set of other elements its trigger currently overlaps.
    /// </summary>
    public class StuffElement : MonoBehaviour 
    {
        public int Index;
        public List<StuffElement> Vertexes = new List<StuffElement>();
        public StuffElement Neigbour;
        public float Distance;

        /// <summary>
        /// Triggers from objects without StuffElement are ignored.
        /// </summary>
        public void OnTriggerEnter2D(Collider2D other)
        {
            var now = other.GetComponent<StuffElement>();
            if (now == null)
            {
                return;
            }

            // Prevents duplicates, so one exit removes the neighbour completely.
            if (Vertexes.Contains(now) == false)
            {
                Vertexes.Add(now);
            }
        }

        public void OnTriggerExit2D(Collider2D other)
        {
            var now = other.GetComponent<StuffElement>();
            if (now == null)
            {
                return;
            }

            if (Vertexes.Contains(now))
            {
                Vertexes.Remove(now);
            }
        }
    }
}
