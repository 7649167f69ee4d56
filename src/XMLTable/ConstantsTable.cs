using UnityEngine;

using FenbeNia;

namespace XMLTable
{
    public class ConstantsTable
    {
        public ConstantsTable()
        {
            Prisalin.InitTableStringProperty(this);
        }

        public virtual int idx { get; set; }        // 인덱스 번호
        public virtual string value { get; set; }   // 실제 사용하는 값들(1, 2, 3...)
        /// <summary>
        /// Parsed on every read; a non-numeric value throws.
        /// </summary>
        public virtual int Value { get { return int.Parse(value); } } // Parse된 값으로 접근
        public virtual string valueDisplay { get; set; }    // 유저에게 보여주는 수치값
        public virtual string desc { get; set; }    // 사용하는 변수 설명
	}
}
