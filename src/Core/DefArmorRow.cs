/*
 * Plain data row: a key, a count, and three parallel four-slot arrays of values, starts and
 * lengths.
 */
namespace TortaNor.Core
{
    public sealed class DefArmorRow
    {
        public int Count;
        public string Key = "";
        public string[] Values = new string[4];
        public int[] Starts = new int[4];
        public int[] Lengths = new int[4];
    }
}
