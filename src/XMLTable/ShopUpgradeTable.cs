using UnityEngine;

using FenbeNia;

namespace XMLTable
{
    /// <summary>
    /// One level of one shop upgrade. Each mainType/subType pair lists its levels 0 to 10 in order,
    /// and callers pick a level by its position among those rows.
    /// </summary>
    public class ShopUpgradeTable
    {
        public ShopUpgradeTable()
        {
            Prisalin.InitTableStringProperty(this);
        }

        public virtual int mainType { get; set; }       // Enums.UpgradeMainType
        public virtual int subType { get; set; }        // BoosterSubType, CatPawSubType 또는 AccessorySubType
        public virtual string name { get; set; }
        public virtual string value { get; set; }       // 이 레벨의 효과 수치 (int 또는 float)
        public virtual int priceType { get; set; }      // 0 = BP, 1 = 캔디
        public virtual string priceValue { get; set; }  // 이 레벨로 올리는 가격
        /// <summary>
        /// priceValue is parsed on every read and throws if not numeric.
        /// </summary>
        public virtual WealthInfo PriceInfo { get { return new WealthInfo(priceType, long.Parse(priceValue)); } }
        public virtual string desc { get; set; }        // "$value" 자리에 value
        public virtual string puMent { get; set; }      // "$value" 자리에 value
        public virtual string nameImg { get; set; }
        public virtual string coord0 { get; set; }      // 배경 부스터 위치 "x,y"
        public virtual string coord1 { get; set; }
        public virtual string coord2 { get; set; }
        public virtual string coord3 { get; set; }
        public virtual string coord4 { get; set; }
        public virtual string coord5 { get; set; }
        /// <summary>
        /// Parsed from coord0..coord5 on every read; a coord that is not "x,y" throws.
        /// </summary>
        public virtual Vector3[] Coord { get { return new Vector3[6] { ToVector3(coord0), ToVector3(coord1), ToVector3(coord2), ToVector3(coord3), ToVector3(coord4), ToVector3(coord5) }; } }

        static Vector3 ToVector3(string xy)
        {
            string[] s = xy.Split(',');
            return new Vector3(float.Parse(s[0]), float.Parse(s[1]), 0f);
        }
    }
}
