/*
 * One boy's row: a numeric idx, age and style, text fields, and dress and hair image names.
 * Getters turn the string price and the image pairs into ready-made values.
 */
using FenbeNia;

namespace XMLTable
{
    public class BoyTable
    {
        public BoyTable()
        {
            Prisalin.InitTableStringProperty(this);
        }

        public virtual int   idx                    { get; set; }
        public virtual string name                  { get; set; }
        public virtual int   age                    { get; set; }
        public virtual int   style                  { get; set; }
        public virtual string desc                  { get; set; }

        public virtual string dressName             { get; set; }
        public virtual string dressPrice            { get; set; }
        /// <summary>
        /// Parses dressPrice on every read and pairs it with wealth type 1. int.Parse throws on a
        /// non-numeric price.
        /// </summary>
        public virtual WealthInfo DressPriceInfo    { get { return new WealthInfo(1, int.Parse(dressPrice)); } }
        public virtual string dressNameImg0         { get; set; }
        public virtual string dressNameImg1         { get; set; }
        /// <summary>
        /// Builds a new two-element array on every read, with dressNameImg0 in slot 0 and
        /// dressNameImg1 in slot 1. HairNameImg works the same way.
        /// </summary>
        public virtual string[] DressNameImg        { get { return new string[2] { dressNameImg0, dressNameImg1 }; } }
        public virtual string hairNameImg0          { get; set; }
        public virtual string hairNameImg1          { get; set; }
        public virtual string[] HairNameImg         { get { return new string[2] { hairNameImg0, hairNameImg1 }; } }
    }
}
