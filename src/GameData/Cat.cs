/*
 * Computes paw-upgrade stats from the shop upgrade table: each stat's rows of one subtype are
 * indexed by its level in _catPawLv, and the level strings are parsed into ints on every read.
 * GetBP and MaxBP are further scaled by accessory percentages from PData.accTable. Upgrades and
 * special-item purchases write state and then call PData.SaveCat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XMLTable;
using FenbeNia;

namespace GameData
{
    public class Cat
    {
        public string[] _catPawLv = new string[] { "0", "0", "0", "0", "0" };   // 보급량, 자동방목초, CRI, 획득효율, 최대치
        public bool[] specialItem = new bool[3];  // 0 호박, 1 오이, 2 사료
        public IEnumerable<ShopUpgradeTable> catPawTable = XMLTableManager.shopUpgradeTable.Where(t => t.mainType == (int)Enums.UpgradeMainType.catPaw);        

        public virtual float PawCnt
        {
            get { return float.Parse(catPawTable.Where(t => t.subType == (int)Enums.CatPawSubType.pawCnt).ElementAt(catPawLv[0]).value); }
        }

        public virtual float TimeSecAuto
        {
            get { return float.Parse(catPawTable.Where(t => t.subType == (int)Enums.CatPawSubType.timeSecAuto).ElementAt(catPawLv[1]).value); }
        }

        public virtual int CriProb
        {
            // The table value is multiplied by 10 and truncated, e.g. 2.5 becomes 25.
            get { return (int)(float.Parse(catPawTable.Where(t => t.subType == (int)Enums.CatPawSubType.criProb).ElementAt(catPawLv[2]).value) * 10f); }
        }

        public virtual int PawBP
        {
            get { return int.Parse(catPawTable.Where(t => t.subType == (int)Enums.CatPawSubType.pawBP).ElementAt(catPawLv[3]).value); }
        }

        public virtual int MaxBP
        {
            get 
            {
                int maxBP = int.Parse(catPawTable.Where(t => t.subType == (int)Enums.CatPawSubType.maxBP).ElementAt(catPawLv[4]).value);
                // Adds the accessory percentage at AccLv[2]; e.g. a base of 100 and an accessory
                // value of 20 give 100 + 20 = 120.
                return maxBP + (int)(maxBP * (int.Parse(PData.accTable.Where(t => t.subType == (int)Enums.AccessorySubType.maxBP).ElementAt(PData.AccLv[2]).value) / 100f));
            }
        }

        public virtual int GetBP
        {
            get
            {
                int specialItemValue = 0;
                for (int i = 0; i < specialItem.Length; i++)
                    if (specialItem[i]) specialItemValue += PawBP * int.Parse(XMLTableManager.specialItemTable[i + 1].value0);

                int gBP = (int)(PawBP * PawCnt) + specialItemValue;
                // e.g. PawBP 10, PawCnt 1.5 and no items give 15; an accessory value of 10 adds
                // (int)1.5, for a total of 16.
                return gBP + (int)(gBP * (int.Parse(PData.accTable.Where(t => t.subType == (int)Enums.AccessorySubType.pawBP).ElementAt(PData.AccLv[1]).value) / 100f));
            }
        }

        public virtual int[] catPawLv
        {
            get { return Array.ConvertAll(_catPawLv, int.Parse); }
        }

        public void UpgradeCatPaw(int idx)
        {
            // catPawLv returns a fresh array, so the increment only changes that copy; the new
            // level reaches state through the string assignment.
            _catPawLv[idx] = (++catPawLv[idx]).ToString();
            PData.SaveCat();
        }

        public bool DidBuySpecialItem()
        {
            return specialItem.Contains(true);
        }
        
        public void BuySpecialItem(int idx = -1) // -1 다구매
        {
            if (idx == -1)
            {
                for (int i = 0; i < specialItem.Length; i++)
                    specialItem[i] = true;
            }
            else
            {
                specialItem[idx] = true;
            }
            // Saves once, after all requested flags are set.
            PData.SaveCat();
        }
    }
}
