/*
 * Tracks a potion's level (0 to 3, stored as a string) and its share flag. Upgrade raises the
 * level, saves, and may open the matching story slot for the potion's character. When it does,
 * that boy's nextEpisode advances, and Scene_ingame.nonReadPrevStory reports whether the slot
 * stayed shut.
 */
using UnityEngine;
using XMLTable;
using FenbeNia;

namespace GameData
{
    public class Potion
    {
        private string lv = "0";

        public Potion()
        {

        }

        public Potion(int i)
        {
            idx = i;
        }

        public virtual int idx { get; set; }
        public virtual int Lv {
            get {
                return int.Parse(lv);
            }
            set {
                lv = "" + value;
            }
        }
        public virtual bool share { get; set; }

        public PotionTable tbl
        {
            get { return XMLTableManager.potionTable[idx]; }
        }

        public void Init()
        {

        }

        public void Upgrade()
        {
            if (Lv >= 3) return;

            Lv++;
            PData.SavePotion();

            // storyIdx is this potion's story slot for the new level, within its character's row.
            int storyIdx = PData.StoryParse(tbl.grade, Lv);
            if (PDataBase.storyState[tbl.style, storyIdx] == (int)Enums.StoryState.closed)
            {
                // Slots 3, 7 and 11 are skipped as predecessors; e.g. storyIdx 4 checks slot 2,
                // and storyIdx 5 checks slot 4.
                int prevStoryIdx = (storyIdx - 1 == 3 || storyIdx - 1 == 7 || storyIdx - 1 == 11) ? storyIdx - 2 : storyIdx - 1;
                // Slot 0 opens unconditionally; any other slot opens only once its predecessor is
                // read.
                if (storyIdx == 0 || (storyIdx != 0 && PDataBase.storyState[tbl.style, prevStoryIdx] == (int)Enums.StoryState.read))
                {
                    PDataBase.UpdateStoryState((Enums.ChrList)tbl.Style, storyIdx, Enums.StoryState.opened);
                    PData.boy[tbl.style].nextEpisode = PData.boy[tbl.style].nextEpisode + 1;
                    Scene_ingame.nonReadPrevStory = false;
                }
                else
                {
                    Scene_ingame.nonReadPrevStory = true;
                }
            }
            else
            {
                // Also set when the slot is not closed at all.
                Scene_ingame.nonReadPrevStory = true;
            }
        }

        public void Share()
        {
            // Grants the cash amount from constants row rewardSnsImgShare.
            PDataBase.AddWealth((ulong)XMLTableManager.constantsTable[(int)Enums.ConstantsTableType.rewardSnsImgShare].Value, WealthInfo.Type.cash);
            share = true;
            PData.SavePotion();
        }
    }
}
