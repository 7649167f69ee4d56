using UnityEngine;

using FenbeNia;

namespace XMLTable
{
    /// <summary>
    /// Row of the item table; value is passed to the item factory selected by type.
    /// </summary>
    public class ItemTable
    {
        // XMLLazyLoader.Read() 선언부에 의거하여 [공백 default 생성자] or [Element 멤버 포함 생성자]를 해주었습니다.
        public ItemTable()
        {
            Prisalin.InitTableStringProperty(this);
        }

        public virtual int idx { get; set; } // 아이템 유니크 인자
        public virtual int type { get; set; } // 아이템 생성자() 종류
        public virtual int id { get; set; } // myGame.Instance.itemTable 들로 Parsing한 생선자들에게 넘기는 동적 인자
        public virtual string name { get; set; } // 아이템 이름
        public virtual string value { get; set; } // 아이템 팩토리 매개변수
        public virtual string img { get; set; } // 이미지 이름
        public virtual string note { get; set; } // 아이템 설명
    }
}
