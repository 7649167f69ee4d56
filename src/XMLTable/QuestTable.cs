using FenbeNia;

namespace XMLTable
{
    /// <summary>
    /// One quest: raise potion value1 to level value1_detail for reward candy.
    /// </summary>
    public class QuestTable
    {
        public QuestTable()
        {
            Prisalin.InitTableStringProperty(this);
        }

        public virtual int value1 { get; set; }         // 포션 인덱스 (PData.potion)
        public virtual int value1_detail { get; set; }  // 목표 레벨
        public virtual string desc0 { get; set; }       // 퀘스트 안내
        public virtual string desc1 { get; set; }       // 퀘스트 완료
        public virtual string[] Desc { get { return new string[] { desc0, desc1 }; } }
        public virtual string reward { get; set; }
        /// <summary>
        /// Parsed on every read; a non-numeric reward throws.
        /// </summary>
        public virtual int Reward { get { return int.Parse(reward); } }
        public virtual string ment { get; set; }        // 고양이 멘트
    }
}
