using UnityEngine;

namespace DRARITEC.Unity.Extensions
{
    public static class GameObjectExtensions
    {
        private const string CloneSuffix = "(Clone)";

        /// <summary>
        /// The direct child with that name, or null.
        /// </summary>
        public static GameObject FindChild(this GameObject gameObject, string name)
        {
            var transform = gameObject.transform;
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                if (child.name == name)
                {
                    return child.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// The first descendant with that name, searched depth-first, or null.
        /// </summary>
        public static GameObject FindChildRecoursively(this GameObject gameObject, string name)
        {
            var transform = gameObject.transform;
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i).gameObject;
                if (child.name == name)
                {
                    return child;
                }

                var found = child.FindChildRecoursively(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The object's name without the "(Clone)" that Instantiate appends.
        /// </summary>
        public static string GetPrefabName(this GameObject gameObject)
        {
            return gameObject.name.Replace(CloneSuffix, string.Empty);
        }
    }
}
