/*
 * Collects the game's enumerations as nested types, referred to as Enums.Name. Many members take
 * their value from their position, and code uses those values as numbers: PostTwitter compares
 * SNSShareList values, and PuWealthEvent indexes a flag array with WealthEvent values. Adding,
 * removing or reordering members therefore shifts the number of every later member in that enum
 * and changes what such code reads. Explicit assignments, as in StoryTableChrList, SpecialItemType
 * and the SKU enums, fix the values that follow them.
 */
using UnityEngine;

public class Enums : MonoBehaviour
{
    #region GameType
    public enum StoryState
    {
        closed, opened, read
    }
    public enum StyleType
    {
        /// <summary>
        /// MAX equals 4, the number of styles before it.
        /// </summary>
        cute, pure, sexy, smart, MAX
    }
    public enum RealtyType
    {
        building, shop
    }
    public enum StoryType
    {
        none, prolog, normal, dateN, dateS, ending
    }
    public enum StoryAniType
    {
        /// <summary>
        /// Values follow position, so none is 0, appearL is 1 and girlBeauty is 20.
        /// </summary>
        none,
        appearL, appearR, 
        appearC,
        question,
        illust0, illust1,
        inapp,
        shake,
        flashback,
        boosterFloating,
        insertcut,
        minicut,
        bracelet, rabbit,camera,
        girlBasic,sign,
        illust0end, illust1end
        ,girlBeauty
    }
    public enum StartType
    {
        렌탈샵방문, 스토리진행, 앨범
    }
    public enum ItemState
    {
        buyable, wearable, wearing
    }
    public enum SNSType
    {
        twitter,
        facebook
    }
    public enum RealtyUpgradeType
    {
        man, production, time, buyBuilding
    }
    public enum UpgradeMainType
    {
        booster, catPaw, accessory
    }
    public enum ErrorCode
    {
        E_NoBP, E_NoCash, E_Max, S_OK
    }
    public enum IngameTab
    {
        text216, text217, text218, text219, text220
    }
    public enum Tutorial
    {
        main,upgrade,apple,room,history
    }
    public enum SNSShareState
    {
        show,reward
    }
    public enum WealthEvent
    {         
        /// <summary>
        /// PuWealthEvent reads flags by these values: rec_twitter is 3, sub_facebook 5, sub_twitter
        /// 6, sub_youtube 8, sub_instagram 9 and sub_tumblr 10.
        /// </summary>
        rec_kkoTalk, rec_kkoStory, rec_facebook, rec_twitter,sub_kkoStory,sub_facebook,sub_twitter,kkoYellow,sub_youtube,sub_instagram,sub_tumblr,
    }
    public enum AudioCategory
    {
        music, sound, voice
    }


    //각 SNS POST
    public enum SNSShareList
    {
        /// <summary>
        /// Starting at -1 makes nDate_0_0 equal 0, so the numbers in the trailing comments are the
        /// real values; PostTwitter takes a screenshot for every member from pDress_0_0 (20)
        /// onward.
        /// </summary>
        twitter = -1,
        //키: 나데 후기 보상시
        nDate_0_0, //0
        nDate_0_1,
        nDate_1_0,
        nDate_1_1,
        nDate_2_0,
        nDate_2_1, //5
        nDate_3_0,
        nDate_3_1,

        //키: 썸타 갤러리 오픈시
        sDate_0,
        sDate_1,
        sDate_2,
        sDate_3,

        //키: 타이틀 보상(버튼)
        ending_0_0,//12
        ending_0_1,//13
        ending_1_0,//14
        ending_1_1,//15
        ending_2_0,//16
        ending_2_1,//17
        ending_3_0,//18
        ending_3_1,//19

        //키: 스페셜의상 리워드페이지 열렸을때
        pDress_0_0,//20
        pDress_0_1,//21
        pDress_0_2,//22
        pDress_0_3,//23

        pDress_1_0,//24
        pDress_1_1,//25
        pDress_1_2,//26
        pDress_1_3,//27

        pDress_2_0,//28
        pDress_2_1,//29
        pDress_2_2,//30
        pDress_2_3,//31

        pDress_3_0,//32
        pDress_3_1,//33
        pDress_3_2,//34
        pDress_3_3,//35

        //키: 남자옷
        bDress_0,//36
        bDress_1,//37
        bDress_2,//38
        bDress_3,//39

    //스테이터스 UI
    pDress_special,//옆춤~~~~ 스페셜

    //기타 의상
    potion0,//옆춤~~~~ 기타의상
    /// <summary>
    /// pDress_special is 40 and potion0 is 41, so this member is 42 and potion15 ends the list at
    /// 56.
    /// </summary>
    potion1,
    potion2,
    potion3,
    potion4,
    potion5,
    potion6,
    potion7,
    potion8,
    potion9,
    potion10,
    potion11,
    potion12,
    potion13,
    potion14,
    potion15
    }
    #endregion
    #region DataTable
    /// <summary>
    /// Values start at 4 rather than 0, so casting a number from 0 to 3 names no member.
    /// </summary>
    public enum StoryTableChrList
    {
        player = 4,
        cat = 5,
        g5_owner = 6,
        g6_KangBitna = 7,
        b5_JungTaehee = 8,
        b6_Kimjungu = 9,
        silhouet = 10
    }
    public enum EndingType
    {
        normal,sad,happy
    }
    public enum BoosterSubType
    {
        getBP,criProb,feverTime,feverProb,blessProb
    }
    public enum CatPawSubType
    {
        pawCnt,timeSecAuto,criProb,pawBP,maxBP
    }
    public enum AccessorySubType
    {
        getBP,pawBP,maxBP
    }
    public enum SpecialItemType
    {
        /// <summary>
        /// bp is set to 3, which leaves 2 without a name; cat is 0 and buff is 1.
        /// </summary>
        cat, buff, bp = 3
    }
    public enum SpecialItemIdx
    {
        /// <summary>
        /// buffCat is 5, and buffPearl follows as 6.
        /// </summary>
        buffCat = 5, buffPearl
    }

    /// <summary>
    /// Values follow position, from episode at 0 to acc at 9.
    /// </summary>
    public enum AdjustCodeTableType
    {
        episode,//d
        dressPlayer,//e
        dressBoy,//b
        dateItem,//c
        hint,
        specialItem,//a
        storyItem,//f
        inapp,//g
        ending,//h
        acc
    }
    /// <summary>
    /// Values come from position alone: rewardDaily is 0, fpDateNormalbuyItem 15, pricePkg0 16,
    /// fpSpecialDress 20 and rewardSnsImgShareIos 27. The first number in each trailing comment is
    /// a separate numbering, not the enum value.
    /// </summary>
    public enum ConstantsTableType
    {
        rewardDaily,//1,100000,연속클리어(일일 랜덤오픈)
        rewardEvent,//2,100000,햇살님 코멘트
        rewardReview,//3,30,게임 플레이시 매회
        rewardSnsImgShare,//4,50000,SNS 이미지 공유시(튜토리얼,나데,시데,타이틀(일러스트),타이틀(컷))
        rewardSnsImgShareIllust,//5,100,SNS 이미지 공유시(일러스트), 홈버튼으로 닫을때

        rewardAlbum,//6,10,재화팩 수급시(1,000원)
        priceDisposablePotion,//7,100,열정포션
        priceHint,//8,150,단서 포션
        priceStoryItem,//9,150,스토리 아이템
        fpBasic,//10,30,fp 기본 회복치
        fpBuff,//11,50,매력도 상승 버프 지속시
        timeFadeIO,//12,1,인아웃 화면 페이드 시간       
        priceDateStory,//13,30,나이트 스토리
        fpDateNormal,//14,1000,나이트 데이트
        fpDateSpecial,//15,30,스페셜 데이트        
        fpDateNormalbuyItem,

        pricePkg0,//18,24,호감팩
        priceSalePkg0,//19,24,호감팩(할인가)
        pricePkg1,//20,49,집팩
        priceSalePkg1,//21,49,집팩(할인가)

        fpSpecialDress,//16,30,스페셜 의상

        pricePkg2, //22, 49, (새 상품) 몸냉각 패키지
        priceSalePkg2, //23, 28, (새 상품) 몸냉각 패키지(할인가)
        pricePkg3, //24, 29, (수정된 상품) 본진팩
        priceSalePkg3, //25, 19, (수정된 상품) 본진팩(할인가)
        pricePkg4, //26, 49, (새 상품) 남자옷팩
        priceSalePkg4, //27, 35, (새 상품) 남자옷팩(할인가)        

        rewardSnsImgShareIos,
    }
    public enum ChrList
    {
        text212,text213,text214,text215
    }//1=소피아
    #endregion
    #region StringTable
    /// <summary>
    /// Named in the same textNNN form as the keys that GetFavorKor in Constants passes to
    /// Localization.Get.
    /// </summary>
    public enum StyleTypeKor
    {
        text205,text206,text207,text208
    }
    public enum GradeType
    {
        text199,text209,text210,text211
    }
    /// <summary>
    /// twMent is 29 and permissionCheck is 43, the entries BasePermissionChecker passes to GetMent;
    /// none is set to 99, above the positional values 0 to 43.
    /// </summary>
    public enum StringTableType
    {
        player0,
        player1,
        player2,
        player3,
        player4,
        specialItem0,
        specialItem1,
        specialItem2,
        specialItem3,
        boyChoice0,
        boyChoice1,
        boyChoice2,
        boyChoice3,
        lobby0,
        lobby1,
        storyTitle0,
        storyTitle1,
        storyTitle2,
        storyTitle3,
        hint0,
        hint1,
        hint2,
        hint3,
        prolog1,
        prolog2,
        prolog3,
        prolog4,
        prolog5,
        catMent,
        twMent,
        reviewMent,
        openDate,
        snsPotion,
        snsPDress,
        snsSDress,
        snsBDress,
        storyStopPu,
        chargePuWing,
        puIntendBuff,
        toastAphrodite,
        twSettingError,
        videoError,
        login,
        permissionCheck,

        none = 99
    }
    #endregion

    #region Google IAP product SKU
    /// <summary>
    /// The five gem products are 0 to 4, hero_glo_catfoot3 is 10, and the package entries are 80,
    /// 90, 91 and 92.
    /// </summary>
    public enum ANDROID_SKU
    {
        rental_glo_gem_5500,   // + 2100 gem
        rental_glo_gem_11000, // + 4400 gem
        rental_glo_gem_33000, // + 13200 gem
        rental_glo_gem_77000, // + 30800 gem
        rental_glo_gem_165000, // + 62000 gem
        hero_glo_catfoot3 = 10, // 슈팅 하기
        rental_glo_package_confession = 80,
        rental_glo_package_witch = 90, 
        rental_glo_package_bigcat , 
        rental_glo_package_minicat,
    };

    /// <summary>
    /// Member values match ANDROID_SKU one for one.
    /// </summary>
    public enum IPHONE_SKU
    {
        rental_glo_gem_5500,   // + 2100 gem
        rental_glo_gem_11000, // + 4400 gem
        rental_glo_gem_33000, // + 13200 gem
        rental_glo_gem_77000, // + 30800 gem
        rental_glo_gem_165000, // + 62000 gem
        hero_glo_catfoot3 = 10, // 슈팅 하기
        rental_glo_package_confession = 80,
        rental_gglo_package_witch = 90, 
        rental_glo_package_bigcat , 
        rental_glo_package_minicat,
    };
    #endregion

}
