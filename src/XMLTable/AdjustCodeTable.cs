using UnityEngine;
using System.Linq;

using System;
using System.Collections.Generic;
using FenbeNia;

namespace XMLTable
{
    public class AdjustCodeTable
    {
        public AdjustCodeTable()
        {
            Prisalin.InitTableStringProperty(this);
        }

        public virtual int idx { get; set; }
        public virtual int type { get; set; }
        public virtual string value { get; set; }
        public virtual string note { get; set; }

        public static IEnumerable<AdjustCodeTable> Where(Enums.AdjustCodeTableType type)
        { return XMLTableManager.adjustCodeTable.Where(t => t.type == (int)type); }

        /// <summary>
        /// Returns the idx-th row of the given type by position, not by the idx column; on failure
        /// the exception stack trace is logged and an empty value is returned.
        /// </summary>
        public static string GetValue(Enums.AdjustCodeTableType type, int idx)
        {
            try
            {
                return XMLTableManager.adjustCodeTable.Where(t => t.type == (int)type).ElementAt(idx).value;
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace);
                return string.Empty;
            }
        }
	}
}
