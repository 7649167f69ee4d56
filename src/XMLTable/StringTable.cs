/*
 * Row type of XMLTableManager.stringTable, with integer idx and type and a ment string.
 */
using FenbeNia;
using XMLTable;

using System.Linq;

namespace XMLTable
{
	public class StringTable {
        public StringTable()
        {
            Prisalin.InitTableStringProperty(this);
        }

        public virtual int idx { get; set; }
        public virtual int type { get; set; }
        public virtual string ment { get; set; }

        /// <summary>
        /// idx counts rows of the type by order, not the idx column, and ElementAt throws when
        /// fewer rows exist.
        /// </summary>
        public static string GetMent(Enums.StringTableType type, int idx = 0)
        { return XMLTableManager.stringTable.Where(t => t.type == (int)type).ElementAt(idx).ment; }
    }
}
