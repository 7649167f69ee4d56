/*
 * One row of girl face part names, all held as strings.
 */
using FenbeNia;

namespace XMLTable
{
    public class GirlFaceTable
    {
        public GirlFaceTable()
        {
            Prisalin.InitTableStringProperty(this);
        }

        public virtual string idx               { get; set; }
        public virtual string eyebrow           { get; set; }
        public virtual string eye               { get; set; }
        public virtual string nose0             { get; set; }
        public virtual string nose1             { get; set; }
        public virtual string nose2             { get; set; }
        public virtual string nose3             { get; set; }
        /// <summary>
        /// Returns a new array on every read, with nose0 to nose3 at positions 0 to 3. Writing into
        /// the array doesn't change the properties.
        /// </summary>
        public virtual string[] Nose            { get { return new string[4] { nose0, nose1, nose2, nose3 }; } }
        public virtual string mouth             { get; set; }
        public virtual string blusher           { get; set; }
        public virtual string tear              { get; set; }
    }
}
