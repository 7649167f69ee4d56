/*
 * Defines one tutorial table row with integer idx, type and posY and two string columns; the
 * constructor passes the new row to Prisalin.InitTableStringProperty.
 */
using UnityEngine;

using FenbeNia;


namespace XMLTable
{
	public class TutorialTable {
        public TutorialTable()
        {
            Prisalin.InitTableStringProperty(this);
        }

        public virtual int idx { get; set; }
        public virtual int type { get; set; }
        public virtual string chr_btnName { get; set; }
        public virtual string ment_delay { get; set; }
        public virtual int posY { get; set; }
    }
}
