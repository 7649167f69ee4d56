/*
 * One row of boy face part names, all held as strings, idx included.
 */
using FenbeNia;

namespace XMLTable
{
    public class BoyFaceTable
    {
        /// <summary>
        /// Passes the new row to Prisalin.InitTableStringProperty before any property is read.
        /// </summary>
        public BoyFaceTable()
        {
            Prisalin.InitTableStringProperty(this);
        }

        public virtual string idx               { get; set; }
        public virtual string eyebrow           { get; set; }
        public virtual string face              { get; set; }
        public virtual string ear               { get; set; }
    }
}
