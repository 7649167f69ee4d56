/*
 * One row of girl part names, all held as strings. Getters gather the numbered eye, blusher, hair
 * and accessory variants into arrays.
 */
using FenbeNia;

namespace XMLTable
{
    // GirlPartsTable
    public class GirlPartsTable
    {
        public GirlPartsTable()
        {
            Prisalin.InitTableStringProperty(this);
        }

        public virtual string idx           { get; set; }
        public virtual string eyebrow       { get; set; }
        public virtual string eye0          { get; set; }
        public virtual string eye1          { get; set; }
        public virtual string eye2          { get; set; }
        /// <summary>
        /// Each array getter builds a new array on every read, and position n holds the property
        /// ending in n.
        /// </summary>
        public virtual string[] Eye         { get { return new string[3] { eye0, eye1, eye2 }; } }
        public virtual string nose          { get; set; }
        public virtual string mouth         { get; set; }
        public virtual string blusher0      { get; set; }
        public virtual string blusher1      { get; set; }
        public virtual string blusher2      { get; set; }
        public virtual string[] Blusher     { get { return new string[3] { blusher0, blusher1, blusher2 }; } }
        public virtual string face          { get; set; }
        public virtual string hair0_0       { get; set; }
        public virtual string hair0_1       { get; set; }
        public virtual string hair0_2       { get; set; }
        public virtual string hair1_0       { get; set; }
        public virtual string hair1_1       { get; set; }
        public virtual string hair1_2       { get; set; }
        /// <summary>
        /// The first index is the digit after the underscore and the second is the digit after
        /// "hair". So Hair[1, 0] is hair0_1 and Hair[2, 1] is hair1_2.
        /// </summary>
        public virtual string[,] Hair       { get { return new string[3, 2] { { hair0_0, hair1_0 }, { hair0_1, hair1_1 }, { hair0_2, hair1_2 } }; } }
        public virtual string acc0          { get; set; }
        public virtual string acc1          { get; set; }
        public virtual string acc2          { get; set; }
        public virtual string[] Acc         { get { return new string[3] { acc0, acc1, acc2 }; } }
    }
}
