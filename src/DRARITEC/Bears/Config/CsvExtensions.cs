using System.Linq;

namespace DRARITEC.Bears.Config
{
    public static class CsvExtensions
    {
        /// <summary>
        /// Splits a CSV row on ';' and trims every field.
        /// </summary>
        public static string[] SplitAndTrimLine(this string line)
        {
            return line.Split(';').Select(field => field.Trim()).ToArray();
        }
    }
}
