/*
 * One potion row. Style and grade are stored as ints with enum views, and the three price slots
 * keep their type and value as strings that getters parse on every read. UI_ShopPotionItem picks a
 * slot by level - 1, and UI_Top builds sprite names from Style and grade.
 */
using FenbeNia;

namespace XMLTable
{
    public class PotionTable
    {
        public PotionTable()
        {
            Prisalin.InitTableStringProperty(this);
        }

        public virtual int  idx                 { get; set; }
        public virtual int  style               { get; set; }
        /// <summary>
        /// Style and Grade are plain casts, so an int outside the enum still converts and prints as
        /// its number.
        /// </summary>
        public virtual Enums.StyleType Style    { get { return (Enums.StyleType)style; } }
        public virtual int  grade               { get; set; }
        public virtual Enums.GradeType Grade    { get { return (Enums.GradeType)grade; } }
        public virtual string name              { get; set; }
        
        public virtual string priceType0        { get; set; }
        public virtual string priceValue0       { get; set; }
        public virtual string priceType1        { get; set; }
        public virtual string priceValue1       { get; set; }
        public virtual string priceType2        { get; set; }
        public virtual string priceValue2       { get; set; }
        public virtual string priceDisposable   { get; set; }
        /// <summary>
        /// Parses priceDisposable on every read and throws if it isn't numeric.
        /// </summary>
        public virtual int PriceDisposable      { get { return int.Parse(priceDisposable); } }
        /// <summary>
        /// Both arrays parse all three strings again on every read. int.Parse throws if any slot
        /// isn't numeric.
        /// </summary>
        public virtual int[] PriceType          { get { return new int[3] { int.Parse(priceType0), int.Parse(priceType1), int.Parse(priceType2) }; } }
        public virtual int[] PriceValue         { get { return new int[3] { int.Parse(priceValue0), int.Parse(priceValue1), int.Parse(priceValue2) }; } }
        /// <summary>
        /// Pairs slot n's type with slot n's value. One read calls PriceType and PriceValue three
        /// times each, so it parses eighteen strings.
        /// </summary>
        public virtual WealthInfo[] PriceInfo   { get { return new WealthInfo[3] { new WealthInfo(PriceType[0], PriceValue[0]), new WealthInfo(PriceType[1], PriceValue[1]), new WealthInfo(PriceType[2], PriceValue[2]) }; } }
        public virtual string desc              { get; set; }
        public virtual string nameImg           { get; set; }
    }
}
