/*
 * A LevelLoader that adds GoToMap, which loads the scene named Map by name.
 */
using UnityEngine;

namespace DRARITEC.Bears
{
    public class ConstructorLevelLoader : LevelLoader
    {
        public override void Start()
        {
            base.Start();
        }

        public void GoToMap()
        {
            Application.LoadLevel("Map");
        }
    }
}
