/*
 * Holds one story table row as string columns, with read-only properties that parse the animation
 * and position columns into ints and group the line and line-detail columns into arrays.
 */
using UnityEngine;

using FenbeNia;

namespace XMLTable
{
    public class StoryTable
    {
        /// <summary>
        /// Passes the new row to Prisalin.InitTableStringProperty, as the other table row classes
        /// do.
        /// </summary>
        public StoryTable()
        {
            Prisalin.InitTableStringProperty(this);
        }

        public virtual int idx { get; set; }
        public virtual string ani0 { get; set; }
        public virtual string ani1 { get; set; }
        /// <summary>
        /// Unparsable ani0 or ani1 becomes 0 instead of throwing.
        /// </summary>
        public virtual int[] ani // 무조건 int 형으로 return하려고 했으나, 불가 => 어쩔 수 없이 들어올 때 확인하는 방법을 선택함...
        {
            get
            {
                // Each read parses again and returns a new two-element array; for example, ani0
                // "3" and ani1 "x" give {3, 0}.
                int[] tempInt = new int[2];
                int.TryParse(ani0, out tempInt[0]);
                int.TryParse(ani1, out tempInt[1]);
                return new int[] { tempInt[0], tempInt[1] };
            }
        }
        public virtual string scene { get; set; }
        public virtual string chr { get; set; }
        public virtual string face { get; set; }
        public virtual string pos { get; set; }
        /// <summary>
        /// An unparsable pos gives 0.
        /// </summary>
        public virtual int Pos
        {
            get { int.TryParse(pos, out int parsedPos); return parsedPos; }
        }
        public virtual string name { get; set; }
        public virtual string line0 { get; set; }
        public virtual string line1 { get; set; }
        public virtual string line2 { get; set; }
        /// <summary>
        /// Builds a new array on every read, so writing to its elements does not change line0 to
        /// line2.
        /// </summary>
        public virtual string[] Line { get { return new string[] { line0, line1, line2 }; } }
        public virtual string lineDetail0 { get; set; }
        public virtual string lineDetail1 { get; set; }
        public virtual string lineDetail2 { get; set; }
        /// <summary>
        /// Like Line, this builds a new three-element array in column order on every read.
        /// </summary>
        public virtual string[] LineDetail { get { return new string[] { lineDetail0, lineDetail1, lineDetail2 }; } }
        public virtual string bgm { get; set; }
        public virtual string sfx { get; set; }
        public virtual string img { get; set; }
    }
}
