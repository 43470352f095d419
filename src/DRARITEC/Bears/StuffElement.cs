/*
 * Keeps in Vertexes the other StuffElements whose 2D colliders currently overlap this trigger. It
 * adds them on enter and removes them on exit.
 */
namespace DRARITEC.Bears
{
    using System.Collections.Generic;
    using UnityEngine;

    public class StuffElement : MonoBehaviour 
    {
        public int Index;
        public List<StuffElement> Vertexes = new List<StuffElement>();
        public StuffElement Neigbour;
        public float Distance;

        public void OnTriggerEnter2D(Collider2D other)
        {
            var otherElement = other.GetComponent<StuffElement>();
            if (otherElement == null)
            {
                return;
            }

            // The Contains check keeps each neighbor in the list at most once.
            if (Vertexes.Contains(otherElement) == false)
            {
                Vertexes.Add(otherElement);
            }
        }

        public void OnTriggerExit2D(Collider2D other)
        {
            var otherElement = other.GetComponent<StuffElement>();
            if (otherElement == null)
            {
                return;
            }

            // Colliders without a StuffElement are skipped before this point.
            if (Vertexes.Contains(otherElement))
            {
                Vertexes.Remove(otherElement);
            }
        }
    }
}
