/*
 * One dress row. SP and the three prices are stored as strings and parsed on every read by the
 * getters beside them.
 */
using FenbeNia;

namespace XMLTable
{
    public class DressTable
    {
        public DressTable()
        {
            Prisalin.InitTableStringProperty(this);
        }

        public virtual int  idx             { get; set; }
        public virtual int  style           { get; set; }
        public virtual int  lv              { get; set; }
        public virtual string name          { get; set; }
        public virtual string sp            { get; set; }
        public virtual int SP               { get { return int.Parse(sp); } }
        public virtual string price         { get; set; }
        /// <summary>
        /// Each WealthInfo getter pairs its parsed price with wealth type 1, so the regular, bundle
        /// and sale prices all share one type. A non-numeric string throws FormatException.
        /// </summary>
        public virtual WealthInfo PriceInfo { get { return new WealthInfo(1, int.Parse(price)); } }
        public virtual string bundlePrice   { get; set; }
        public virtual WealthInfo BundlePriceInfo { get { return new WealthInfo(1, int.Parse(bundlePrice)); } }
        public virtual string salePrice     { get; set; }
        public virtual WealthInfo SalePriceInfo { get { return new WealthInfo(1, int.Parse(salePrice)); } }
        public virtual string desc          { get; set; }
        public virtual string puMent        { get; set; }
    }
}
