using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace FenbeNia
{
    /// <summary>
    /// The game's small helpers. The string ones are extensions, so both Prisalin.HexToColor("6a2038")
    /// and "6a2038".HexToColor() work.
    /// </summary>
    public static class Prisalin
    {
        /// <summary>
        /// Sets every writable string property of a table row to "", so a column the XML leaves out
        /// reads as empty text, not null. Row constructors call it before the columns are read in.
        /// </summary>
        public static void InitTableStringProperty(object row)
        {
            foreach (PropertyInfo p in row.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.PropertyType == typeof(string) && p.CanWrite)
                    p.SetValue(row, string.Empty, null);
            }
        }

        /// <summary>
        /// The chance is in tenths of a percent: 25 is true 2.5% of the time.
        /// </summary>
        public static bool IsRndTrue(int percentX10)
        {
            return Random.Range(0, 1000) < percentX10;
        }

        public static Color HexToColor(this string hex)
        {
            return HexToColor(hex, 255);
        }

        /// <summary>
        /// hex is "rrggbb" (a leading '#' is allowed); alpha runs from 0 (invisible) to 255.
        /// </summary>
        public static Color HexToColor(this string hex, int alpha)
        {
            hex = hex.TrimStart('#');
            int r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            int g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            int b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            return new Color(r / 255f, g / 255f, b / 255f, alpha / 255f);
        }

        /// <summary>
        /// The number that follows word in s: ("tab3", "tab") gives 3. Text after the number, or a
        /// missing word, throws.
        /// </summary>
        public static int StringRemove0UptoWord(this string s, string word)
        {
            return int.Parse(s.Remove(0, s.IndexOf(word) + word.Length));
        }

        /// <summary>
        /// One step up (next) or down from cur within min..max, wrapping round at either end.
        /// </summary>
        public static int GetCircularIdx(int cur, bool next, int min, int max)
        {
            cur += next ? 1 : -1;
            if (cur > max) return min;
            if (cur < min) return max;
            return cur;
        }

        /// <summary>
        /// Sends every tween on go back to its start and plays it forward again.
        /// </summary>
        public static void TweenResetStart(GameObject go)
        {
            foreach (UITweener tw in go.GetComponents<UITweener>())
            {
                tw.PlayForward();
                tw.ResetToBeginning();
            }
        }

        public static bool IsDebugBuild()
        {
            return Debug.isDebugBuild;
        }
    }
}
