/*
 * Holds one character's saved progress: favor as a numeric string, the story episode pointer, the
 * ending flag, dress state, hint and two date-item flags. Most mutators write a field and then
 * call PData.SaveBoy, and the nextEpisode and isClearEnding setters save on every assignment. The
 * read-only properties combine this state with XML tables and PData/PDataBase arrays, all indexed
 * by idx.
 */
using UnityEngine;
using System.Linq;
using XMLTable;
using FenbeNia;

namespace GameData
{
    public class Boy
    {
        public string favor = "0";
        public int _nextEpisode = -1;
        public bool _isClearEnding = false;

        public Boy()
        {

        }

        /// <summary>
        /// Allocates the two date-item flags; the parameterless constructor leaves getDateItemFp
        /// unset.
        /// </summary>
        public Boy(int i)
        {
            this.idx = i;
            this.getDateItemFp = new bool[2];
        }

        public virtual int idx { get; set; }
        public virtual int dressState { get; set; }
        /// <summary>
        /// Stored favor plus PData.SP for this character, capped at endingPoint[2]; e.g. favor "50"
        /// and SP 30 with a cap of 70 give 70.
        /// </summary>
        public virtual int Favor {
            get {
                return Mathf.Min(int.Parse(Constants.endingPoint[2]), int.Parse(favor) + PData.SP[idx]);
            }
        }
        public virtual int nextEpisode {
            get
            {
                return _nextEpisode;
            }
            set
            {
                _nextEpisode = value;
                PData.SaveBoy();
            }
        }
        public virtual bool hint { get; set; }
        public virtual bool[] getDateItemFp { get; set; }

        public virtual bool isClearEnding
        {
            get
            {
                return _isClearEnding;
            }
            set
            {
                _isClearEnding = value;
                PData.SaveBoy();
            }
        }

        public virtual string choiceMent
        {
            get
            {
                // Picks, among string rows of type boyChoice0 + idx, the row at nextEpisode, or
                // one further if story slot 14 is read; Max(0, …) turns the default -1 into row 0.
                return XMLTableManager.stringTable.Where(t => t.type == (int)Enums.StringTableType.boyChoice0 + idx).ElementAt(Mathf.Max(0, nextEpisode + (PDataBase.storyState[idx, 14] == (int)Enums.StoryState.read ? 1 : 0))).ment;
            }
        }

        public virtual BoyTable tbl
        {
            get { return XMLTableManager.boyTable[idx]; }
        }

        public void Ending()
        {
            // favor is written through the field, so it is persisted by the saves in the setters
            // that follow; since nextEpisode and isClearEnding both save, SaveBoy runs twice.
            getDateItemFp[0] = false;
            getDateItemFp[1] = false;
            favor = "0";
            nextEpisode = 0;
            isClearEnding = true;
        }

        public void BuyDress()
        {
            dressState = (int)Enums.ItemState.wearing;
            PData.SaveBoy();
            PDataBase.UpdateStoryState((Enums.ChrList)idx, 7, Enums.StoryState.opened);
            BecomeOfferwallAds.Instance.SendRetention(XMLTableManager.boyTable[idx].dressName + "(" + ((Enums.ChrList)idx).ToString() + ")");
        }

        public void SetDress(bool dress)
        {
            // true puts the dress on (wearing); false takes it off (wearable).
            dressState = dress ? (int)Enums.ItemState.wearing : (int)Enums.ItemState.wearable;
            PData.SaveBoy();
        }

        public void AddFavor(int value)
        {
            favor = (int.Parse(favor) + value).ToString();
            PData.SaveBoy();
        }

        public void BuyHint()
        {
            hint = true;
            PData.SaveBoy();
            string boyName = Localization.Get((Enums.ChrList)idx + "", true);
            BecomeOfferwallAds.Instance.SendRetention(boyName + " " + Localization.Get("text232", true));
        }

        /// <summary>
        /// Here idx selects date-item slot 0 or 1 and hides the character index; AddFavor already
        /// saves, so the second save records the flag.
        /// </summary>
        public void SetDateItemFp(int idx, int fp)
        {
            AddFavor(fp);
            getDateItemFp[idx] = true;
            PData.SaveBoy();
        }
    }
}
