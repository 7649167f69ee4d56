using UnityEngine;

/// <summary>
/// Image 로컬라이제이션 컴포넌트
/// 사용법 : 
///     1. 해당 컴포넌트를 이미지 UI 오브젝트에 추가
///     2. eImageType 타입 설정
///     3. 이미지 경로 파일명 적기
///     3-1.Sprite2D :  LocalizationImage/하위폴더/xxx.png
///     3-2.AtlasSprite :  xxx_TW.png / xxx_EN.png / xxx_JP.png
/// </summary>
public class ImageLocalization : MonoBehaviour
{
    /// <summary>
    /// 이미지 타입
    /// </summary>
    public enum eImageType
    {
        Sprite2D,
        AtlasSprite,
        MAXCOUNT,
        Undefine,
    }

    [SerializeField]
    UI2DSprite spriteImage;
    [SerializeField]
    UISprite atlasSprite;

    [SerializeField]
    string imageFileName = string.Empty;
    [SerializeField]
    eImageType imageType = eImageType.Undefine;

    #region < Unity_Callback_Method > ------------------------------------------------------------------------------


    // 활성화 되면
    void OnEnable()
    {
        // Resolves the image on every enable, so a change of system language is picked up the next
        // time the object is shown.
        SetImage();
    }




    #endregion // < !END! Unity_Callback_Method > ---------------------------------------------------------------------------

    #region < Private_Method > --------------------------------------------------------------------------------------
    // 로컬라이제이션된 이미지에 맞게 셋팅해준다.
    void SetImage()
    {
        // Undefine and MAXCOUNT match no case, so nothing is changed for them.
        switch (imageType)
        {
            case eImageType.Sprite2D:
                SetSprite2D();
                break;
            case eImageType.AtlasSprite:
                SetAtlastSprite();
                break;

        }
    }

    /// <summary>
    /// Sprite2D type setting
    /// </summary>
    void SetSprite2D()
    {
        // 시스템 언어 받기
        string m_LanguageDir = string.Empty;
        // Japanese maps to JP, Traditional Chinese to TW, and every other language falls back to
        // EN.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Japanese:
                m_LanguageDir = "JP";
                break;
            case SystemLanguage.ChineseTraditional:
                m_LanguageDir = "TW";
                break;
            default:
                m_LanguageDir = "EN";
                break;
        }

        // 2. 경로 셋팅!
        /// 경로입력 형식 규칙 : 
        /// - 시스템언어(ex.EN, JP, TW) + "/"  + "파일명 확장자 제외"
        /// 파일의 기본경로는 : "LocalizationImage/ 이다."
        string m_ImagePath = string.Format("LocalizationImage/{0}/{1}", m_LanguageDir, imageFileName);
        // For example, "title" on a Japanese device loads LocalizationImage/JP/title from
        // Resources.
        spriteImage.sprite2D = Resources.Load<Sprite>(m_ImagePath);

    }

    /// <summary>
    /// Sprite Type setting
    /// </summary>
    void SetAtlastSprite()
    {
        // 1. 시스템 언어 받기
        string m_LanguageDir = string.Empty;
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Japanese:
                m_LanguageDir = "JP";
                break;
            case SystemLanguage.ChineseTraditional:
                m_LanguageDir = "TW";
                break;
            default:
                m_LanguageDir = "EN";
                break;
        }

        // 2. 경로 셋팅!
        /// 경로입력 형식 규칙 : 
        /// - 처음에 파일명만 적 되었을떼는 아래와같은 구조로 셋팅한다.
        /// 파일명 + _ + "시스템언어(ex.EN, JP, TW)"
        /// 예 ) icon_attack_EN , icon_attack_JP , icon_attack_TW
        string m_SpriteName = string.Format("{0}_{1}", imageFileName, m_LanguageDir);
        // For example, icon_attack on a Japanese device becomes icon_attack_JP. The atlas must
        // contain every suffix.
        atlasSprite.spriteName = m_SpriteName;
    }
    #endregion // < !END! Private_Method > ---------------------------------------------------------------------------

}
