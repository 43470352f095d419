// Stand-in for Unity's Random (UnityEngine).
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random Generator = new System.Random();

        /// <summary>A number in [min, max): the maximum is excluded; min when both are equal.</summary>
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            return min < max ? Generator.Next(min, max) : min - Generator.Next(0, min - max);
        }
    }
}
