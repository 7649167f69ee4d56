using FenbeNia;

namespace XMLTable
{
    /// <summary>
    /// One item of the special shop. Rows 1 to 3 are the cat items, 4 to 7 the buffs, 8 to 12 the
    /// candy packs and 13 on the BP packs; row 0 is the cat-paw package.
    /// </summary>
    public class SpecialItemTable
    {
        public SpecialItemTable()
        {
            Prisalin.InitTableStringProperty(this);
        }

        public virtual int idx { get; set; }
        public virtual int type { get; set; }           // Enums.SpecialItemType (2 = 현금 결제 상품)
        public virtual string name { get; set; }
        public virtual string desc { get; set; }
        public virtual string price { get; set; }       // "0" = 무료
        /// <summary>
        /// The candy price, parsed on every read; the price of a real-money item does not parse.
        /// </summary>
        public virtual int Price { get { return int.Parse(price); } }
        public virtual string salePrice { get; set; }
        public virtual string puMent { get; set; }
        public virtual string value0 { get; set; }      // 고양이 아이템 배수, 버프 초, 또는 BP
        public virtual int[] Value { get { return new int[] { int.Parse(value0) }; } }
    }
}
