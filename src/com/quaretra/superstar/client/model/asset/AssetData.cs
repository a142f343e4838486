/*
 * Plain data records that Newtonsoft.Json fills from asset tables, each identified by a code
 * inherited from one of the IAsset bases. With default settings, a member without an attribute
 * reads the key of its own name. JsonProperty attributes map other table keys onto C# names, so
 * renaming such a member needs no data change. Types implementing ITiming or ISorted map their own
 * keys (displayStartAt, sellStartAt, startAt, orderIndex) onto timeStartAt, timeEndAt and index,
 * so one piece of code can treat their windows and order alike. Store entries stack through
 * IStoreAsset and IOrderedStoreAsset onto a game-money or a real-money price base.
 */
using System;
using Newtonsoft.Json;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.itf;
using System.Collections.Generic;

namespace com.quaretra.superstar.client.model.asset
{
    // File Config
    public class ScriptData : IAsset
    {
        public string script;
    }

    /// <summary>
    /// Built on the int-coded base, so the "code" key fills code32, not the short code of IAsset.
    /// </summary>
    public class LocaleData : IAsset32
    {
        public string[] value;
    }

    public class LanguageData : IAsset
    {
        public string value; // 2 Char
    }

    public class InputCharRangeData : IAsset
    {
        public string min; // sigle char
        public string max; // sigle char
    }

    /// <summary>
    /// Two keys are renamed here: "groupData" fills group and "orderIndex" fills stage. Every other
    /// property reads the key of its own name.
    /// </summary>
    public class MusicData : IAsset
    {
        // Common + Music List(Ingame & PUSH Detail)
        [JsonProperty("groupData")]
        public short group { get; set; }
        public int localeName { get; set; }
        public int localeDisplayGroupName { get; set; } // Music List -> Special Table
        public string composer { get; set; } // Push Detail

        // Ingame
        public string sound { get; set; }
        public string previewSound { get; set; }
        public string image { get; set; }
        public string seqEasy { get; set; }
        public string seqNormal { get; set; }
        public string seqHard { get; set; }
        public string album { get; set; }
        public string albumBgColor { get; set; }
        public string albumFontColor { get; set; }


        // Music List
        [JsonProperty("orderIndex")]
        public short stage { get; set; }
        public MusicType type { get; set; }
        public short normalPatternCount { get; set; }
        public short hardPatternCount { get; set; }
        public short easyPatternCount { get; set; }
        public bool isHidden { get; set; }
        public bool isLocked { get; set; }
        public bool isChallengable { get; set; }
        public short link { get; set; }

        // Condition 
        public float oneStarMaxMiss { get; set; }
        public float twoStarMaxMiss { get; set; }
        public float threeStarMaxMiss { get; set; }

        // Condition - EASY
        public StarAchieveType easyStarAchieveType1 { get; set; }
        public int easyStarAchieveValue1 { get; set; }
        public StarAchieveType easyStarAchieveType2 { get; set; }
        public int easyStarAchieveValue2 { get; set; }
        public StarAchieveType easyStarAchieveType3 { get; set; }
        public int easyStarAchieveValue3 { get; set; }

        // Condition - NORMAL
        public StarAchieveType normalStarAchieveType1 { get; set; }
        public int normalStarAchieveValue1 { get; set; }
        public StarAchieveType normalStarAchieveType2 { get; set; }
        public int normalStarAchieveValue2 { get; set; }
        public StarAchieveType normalStarAchieveType3 { get; set; }
        public int normalStarAchieveValue3 { get; set; }

        // Condition - HARD
        public StarAchieveType hardStarAchieveType1 { get; set; }
        public int hardStarAchieveValue1 { get; set; }
        public StarAchieveType hardStarAchieveType2 { get; set; }
        public int hardStarAchieveValue2 { get; set; }
        public StarAchieveType hardStarAchieveType3 { get; set; }
        public int hardStarAchieveValue3 { get; set; }
    }

    /// <summary>
    /// Reads equipableSlot into memberCount and cheerImageL into emblemImageLarge. The display
    /// window fills the ITiming pair and orderIndex fills index.
    /// </summary>
    public class GroupData : IAsset, ISorted, ITiming
    {
        [JsonProperty("equipableSlot")]
        public short memberCount { get; set; }
        public int localeName { get; set; }
        public string emblemImage { get; set; }
        public short? emblemIndex { get; set; }
        public string emblemBuiltInResId { get; set; }
        [JsonProperty("cheerImageL")]
        public string emblemImageLarge { get; set; }
        [JsonProperty("displayStartAt")]
        public long? timeStartAt { get; set; }
        [JsonProperty("displayEndAt")]
        public long? timeEndAt { get; set; }
        [JsonProperty("orderIndex")]
        public short index { get; set; }
    }

    /// <summary>
    /// Every store item inherits a sale window read from sellStartAt and sellEndAt, plus the
    /// quantity and bonusQuantity fields.
    /// </summary>
    public abstract class IStoreAsset : IAsset, ITiming
    {
        [JsonProperty("sellStartAt")]
        public long? timeStartAt { get; set; }
        [JsonProperty("sellEndAt")]
        public long? timeEndAt { get; set; }

        public int quantity;
        public int bonusQuantity;
    }

    /// <summary>
    /// The "artistID" key fills artist.
    /// </summary>
    public class NpcData : IAsset
    {
        public int nickname { get; set; }
        [JsonProperty("artistID")]
        public short artist { get; set; }
    }
    #region Store    
    /// <summary>
    /// Has no attributes on its ITiming properties, so unlike the other timed assets it reads keys
    /// literally named timeStartAt and timeEndAt.
    /// </summary>
    public class GemNoteData : IAsset, ITiming
    {
        public GemType gem { get; set; }
        public long? timeStartAt { get; set; }
        public long? timeEndAt { get; set; }
    }

    /// <summary>
    /// Uses the long-coded base. The promotionType key fills eventType, and startAt/endAt fill the
    /// ITiming window.
    /// </summary>
    public class EventData : IAsset64, ISorted, ITiming
    {
        public int? localeTitle;
        public int? localeTarget;
        public short targetLanguage;
        public int targetDevice;

        [JsonProperty("promotionType")]
        public EventCategory eventType;

        /// <summary>
        /// Seven nullable slots; a step whose key is missing stays null instead of 0.
        /// </summary>
        public short? step1;
        public short? step2;
        public short? step3;
        public short? step4;
        public short? step5;
        public short? step6;
        public short? step7;

        /// <summary>
        /// Kept separate from the ITiming window, so it plays no part in code that reads only
        /// timeStartAt and timeEndAt.
        /// </summary>
        public long? expiredAt;

        [JsonProperty("orderIndex")]
        public short index { get; set; }
        [JsonProperty("startAt")]
        public long? timeStartAt { get; set; }
        [JsonProperty("endAt")]
        public long? timeEndAt { get; set; }
    }

    /// <summary>
    /// iconType, icon and quantity form five parallel slots numbered 1 to 5, each nullable, so slot
    /// n is read across all three groups.
    /// </summary>
    public class EventStepData : IAsset
    {
        public short? headerIconType;

        public short? iconType1;
        public short? iconType2;
        public short? iconType3;
        public short? iconType4;
        public short? iconType5;

        public short? icon1;
        public short? icon2;
        public short? icon3;
        public short? icon4;
        public short? icon5;

        public int? localeStepDesc;
        /// <summary>
        /// Not nullable, so an absent key leaves it at 0.
        /// </summary>
        public int value;

        public int? quantity1;
        public int? quantity2;
        public int? quantity3;
        public int? quantity4;
        public int? quantity5;
    }

    /// <summary>
    /// Adds orderIndex as the ISorted index on top of the sale window inherited from IStoreAsset.
    /// </summary>
    public abstract class IOrderedStoreAsset : IStoreAsset, ISorted
    {
        [JsonProperty("orderIndex")]
        public short index { get; set; }
    }

    public class PurchasePopupData : IAsset
    {
        public string popupimgurl { get; set; }
        public Language language { get; set; }
        public short usescene { get; set; }
        public short refer { get; set; }
        public short orderIndex { get; set; }
        public short type { get; set; }
    }

    /// <summary>
    /// Game-money items price in int. The real-money base below uses a double under the same JSON
    /// key "price".
    /// </summary>
    public abstract class IOrderedStoreGameMoneyAsset : IOrderedStoreAsset
    {
        public int price;
    }

    /// <summary>
    /// Adds a sku and a target device to the ordered store fields for items bought with real money.
    /// </summary>
    public abstract class IOrderedStoreRealMoneyAsset : IOrderedStoreAsset
    {
        public string sku;
        public int targetDevice;
        public double price; // 사용자가 결제를 수행할 때 실제로 결제하는 화폐 단위의 금액
    }

    public class RhythmPointStoreData : IOrderedStoreGameMoneyAsset
    {
        public string productImage { get; set; }
    }

    public class HeadphoneStoreData : IOrderedStoreGameMoneyAsset
    {
        public string productImage { get; set; }
    }

    /// <summary>
    /// Declares fields rather than properties, and Newtonsoft.Json fills both kinds the same way.
    /// </summary>
    public class RecommendStoreData : IOrderedStoreGameMoneyAsset
    {
        public string description;
        public string productImage;
        public string productSmallImage;
        public int paymentType;
        public short buyCount;
    }

    /// <summary>
    /// Carries nothing beyond the short code from IAsset.
    /// </summary>
    public class ThemeStoreData : IAsset
    {
    }

    #endregion
    /// <summary>
    /// The "rpBonus" key fills goldBonus, so this property does not follow its key's name.
    /// </summary>
    public class LevelData : IAsset
    {
        public int exp { get; set; }
        public int accrueExp { get; set; }
        public float scoreBonus { get; set; }
        [JsonProperty("rpBonus")]
        public float goldBonus { get; set; }
    }

    public class ThemeData : IAsset
    {
        public int localeName { get; set; }
        public string nameImageSmall { get; set; }
        public string nameImageLarge { get; set; }
    }

    #region FIVE

    public class NewsData : IAsset, ISorted, ITiming
    {
        [JsonProperty("orderIndex")]
        public short index { get; set; }
        public short targetLanguage { get; set; }
        public string image { get; set; }
        public string uri { get; set; }
        [JsonProperty("startAt")]
        public long? timeStartAt { get; set; }
        [JsonProperty("endAt")]
        public long? timeEndAt { get; set; }
    }

    /// <summary>
    /// Holds four separately typed value slots, all nullable (the string by reference), so a
    /// missing key leaves that slot null. A reader must pick or check the slot that matches the
    /// entry.
    /// </summary>
    public class GameConfigData : IAsset
    {
        public bool? booleanValue;
        public int? integerValue;
        public float? floatValue;
        public string stringValue;
    }

    /// <summary>
    /// The "paymentCategory" key fills itemCategory.
    /// </summary>
    public class LeagueWeeklyRewardData : IAsset
    {
        [JsonProperty("paymentCategory")]
        public ItemCategory itemCategory { get; set; }
        public LeagueWeeklyClass leagueClass { get; set; }
        public int grade { get; set; }
        public int quantity { get; set; }
    }

    public class LeagueWeeklyInfoData : IAsset
    {
        public short degrade;
        public short promote;
        public int className;
        public string classColor;
        public string tipImage;
    }

    public class ExtraResourceData : IAsset
    {
        public string url;
    }

    /// <summary>
    /// forceDifficult is nullable, so an absent key gives null rather than EASY, the enum's
    /// default. The display window fills ITiming.
    /// </summary>
    public class HiddenGameData : IAsset, ITiming
    {
        public short musicCode;
        public string loadingImage;
        public Difficult? forceDifficult;
        public float rate;
        public string conditionScript;

        [JsonProperty("displayStartAt")]
        public long? timeStartAt { get; set; }
        [JsonProperty("displayEndAt")]
        public long? timeEndAt { get; set; }
        /// <summary>
        /// Writes indented JSON through the same attributes, so the window shows up as
        /// displayStartAt and displayEndAt, and null members are written as null under default
        /// settings.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
    #endregion

    /// <summary>
    /// startAt and endAt fill the ITiming window. rate is a short, unlike the float rate of
    /// HiddenGameData.
    /// </summary>
    public class IntensifyTimeData : IAsset, ITiming
    {
        public short rate;

        [JsonProperty("startAt")]
        public long? timeStartAt { get; set; }
        [JsonProperty("endAt")]
        public long? timeEndAt { get; set; }
    }

    public class HelpData : IAsset
    {
        public string ImageName { get; set; }
    }
}
