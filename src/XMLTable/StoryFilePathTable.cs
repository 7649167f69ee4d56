using System.Linq;
using FenbeNia;
using XMLTable;

namespace XMLTable
{
	public class StoryFilePathTable {
        public int idx;
        public int chr;                 // 캐릭터 넘버 링크 - Enums.ChrList
        public int type;                // 스토리 타입...
        public string title = string.Empty;   // 타이틀
        public string ment = string.Empty;   // 본문 멘트
        public string filePath= "폴더명/파일명";          // 전체 파일 패스
        public string SNSimg= "파일명(SNS)";           // SNS 이미지
        public string SNSment= "SNS 공유 멘트";          // SNS 공유 멘트
        public string adjustToken= "Adjust Token";      // Adjust Token
        public string note= "누구 무슨 스토리(기획자참고용)";          // 누구 무슨 스토리입니다..(기획자들 참고용)

        /// <summary>
        /// storyIdx is the position among this character's rows, not the idx column; out of range
        /// throws.
        /// </summary>
        public static StoryFilePathTable GetTable(Enums.ChrList chrIdx, int storyIdx)
        {
            return XMLTableManager.storyFilePathTable.Where(t => t.chr == (int)chrIdx).ElementAt(storyIdx);
        }
    }
}
