namespace DRARITEC.Bears
{
    /// <summary>
    /// One row of a level loader's list. Name is the prefab's name, the last segment of its path.
    /// </summary>
    public class MinigameItem
    {
        public string SpriteName { get; set; }
        public string PathToResourcePrefab { get; set; }
        public string ShadowSpriteName { get; set; }
        public float LastPlayedTime { get; set; }

        public string Name
        {
            get { return PathToResourcePrefab.Substring(PathToResourcePrefab.LastIndexOf('/') + 1); }
        }
    }
}
