using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using XMLTable;

/// <summary>
/// The game's tables, one XML file per table under Resources, named after its row class
/// (Resources/PotionTable.xml holds an ArrayOfPotionTable). Every table but the tutorial and the
/// adjust codes loads on first use of this class; Scene_ingame loads the tutorial table itself while
/// the tutorial runs. No code reads the adjust codes, so they have no file.
/// </summary>
public static class XMLTableManager
{
    public static ShopUpgradeTable[] shopUpgradeTable;
    public static SpecialItemTable[] specialItemTable;
    public static QuestTable[] questTable;
    public static PotionTable[] potionTable;
    public static ChargeTable[] chargeTable;
    public static DressTable[] dressTable;
    public static StringTable[] stringTable;
    public static ConstantsTable[] constantsTable;
    public static TutorialTable[] tutorialTable;
    public static BoyTable[] boyTable;
    public static BoyFaceTable[] boyFaceTable;
    public static GirlPartsTable[] girlPartsTable;
    public static GirlFaceTable[] girlFaceTable;
    public static StoryFilePathTable[] storyFilePathTable;
    public static AdjustCodeTable[] adjustCodeTable;

    static XMLTableManager()
    {
        shopUpgradeTable = Load<ShopUpgradeTable>();
        specialItemTable = Load<SpecialItemTable>();
        questTable = Load<QuestTable>();
        potionTable = Load<PotionTable>();
        chargeTable = Load<ChargeTable>();
        dressTable = Load<DressTable>();
        stringTable = Load<StringTable>();
        constantsTable = Load<ConstantsTable>();
        boyTable = Load<BoyTable>();
        boyFaceTable = Load<BoyFaceTable>();
        girlPartsTable = Load<GirlPartsTable>();
        girlFaceTable = Load<GirlFaceTable>();
        storyFilePathTable = Load<StoryFilePathTable>();
    }

    public static T[] Load<T>()
    {
        return Load<T>(typeof(T).Name);
    }

    /// <summary>
    /// path is a Resources path without extension, e.g. a story file named by StoryFilePathTable.
    /// </summary>
    public static T[] Load<T>(string path)
    {
        return Parse<T>(Resources.Load<TextAsset>(path).text);
    }

    public static T[] Parse<T>(string xml)
    {
        using (StringReader reader = new StringReader(xml))
        {
            return (T[])new XmlSerializer(typeof(T[])).Deserialize(reader);
        }
    }
}
