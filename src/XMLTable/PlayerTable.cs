/*
 * One row of integer game settings, read with no string parsing. Unlike the other table classes,
 * its constructor doesn't call Prisalin.InitTableStringProperty.
 */
namespace XMLTable
{
    public class PlayerTable
    {
        public PlayerTable()
        {
         
        }

        public virtual int  blessBP             { get; set; }
        public virtual int  dressBuffBP         { get; set; }
        public virtual int  storyChoiceSP       { get; set; }
        public virtual int  hintPrice           { get; set; }
        public virtual int  storyItemPuPrice    { get; set; }
        public virtual int  minicutShareReward  { get; set; }
        public virtual int dateSP0              { get; set; }
        public virtual int dateSP1              { get; set; }
        public virtual int dateSP2              { get; set; }
        /// <summary>
        /// DateSP is a separately stored array, and nothing in this class fills it from dateSP0 to
        /// dateSP2. AlbumReward likewise stands apart from albumReward0 to albumReward3.
        /// </summary>
        public virtual int[] DateSP             { get; set; }
        public virtual int albumReward0         { get; set; }
        public virtual int albumReward1         { get; set; }
        public virtual int albumReward2         { get; set; }
        public virtual int albumReward3         { get; set; }
        public virtual int[] AlbumReward        { get; set; }
    }
}
