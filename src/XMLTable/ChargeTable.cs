using UnityEngine;

using System;
using FenbeNia;

namespace XMLTable
{
    /// <summary>
    /// One charge offer: what the player receives and what it costs, each as a currency type plus
    /// amount.
    /// </summary>
    public class ChargeTable
    {
        public ChargeTable()
        {
            Prisalin.InitTableStringProperty(this);
        }

        public virtual int idx { get; set; }            // 아이템 유니크 인자
        public virtual int chargeType { get; set; }     // 충전되는 Type (0 = BP, 1 = 캔디)
        public virtual string chargeValue { get; set; } // 충전되는 캔디 혹은 BP
        /// <summary>
        /// chargeValue and priceValue are parsed with int.Parse on every read and throw if not
        /// numeric; a zero amount makes WealthInfo load the saved balance instead.
        /// </summary>
        public virtual WealthInfo ChargeInfo { get { return new WealthInfo(chargeType, int.Parse(chargeValue)); } }
        public virtual string chargeDisplay { get; set; } // 충전되는 캔디 혹은 BP Display 값
        public virtual int priceType { get; set; }      // 충전할 Type (0 = BP, 1 = 캔디)
        public virtual string priceValue { get; set; }  // 충전할 때 사용되는 BP 혹은 캔디
        public virtual WealthInfo PriceInfo { get { return new WealthInfo(priceType, int.Parse(priceValue)); } }
        public virtual string priceDisplay { get; set; }  // 충전할 때 사용되는 BP 혹은 캔디 Display 값
        public virtual string SKU { get; set; }         // Product_ID(SKU)
        public virtual string desc0 { get; set; }       // 설명 0
        public virtual string desc1 { get; set; }       // 설명 1
        public virtual string[] Desc { get { return new string[] { desc0, desc1 }; } } // 이 두 가지는 배열 형태로 접근할 수 있습니다.
        public virtual string puMent { get; set; }      // popup할 때 사용되는 멘트
        public virtual string imgName { get; set; }     // 사용되는 이미지명
	}
}
