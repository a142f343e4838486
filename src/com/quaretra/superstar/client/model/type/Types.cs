/*
 * Integer-backed enums for attendance, auth, card, country, device and difficulty values. By
 * default Newtonsoft.Json writes enums as their numbers, so changing an explicit value changes
 * what gets read and written.
 */
namespace com.quaretra.superstar.client.model.type
{
    public enum AttendanceEventType
    {
        NONE = 0,
        DOUBLE = 1,
        DOUBLE_FOR_SUBSCRIBE = 2,
        SURPRISE = 3,
    }

    public enum AuthProvider
    {
        TEMP = 0,
        LOCAL = 1,
    }

    /// <summary>
    /// C to R take the values 0 to 4, so MAX_COUNT (5) is the number of grades and works as an
    /// exclusive loop bound. Max is an alias sharing R's value 4.
    /// </summary>
    public enum CardGrade
    {
        C = 0,
        B = 1,
        A = 2,
        S = 3,
        R = 4,
        MAX_COUNT = 5,
        Max = R,
    }

    /// <summary>
    /// Succeed shares the value 0 with SUCCESS. With two names on one value, Enum.ToString may
    /// return either name, so compare values, not names.
    /// </summary>
    public enum CardIntensifyResult
    {
        SUCCESS = 0,
        FAILED = 1,
        ABORT = 2,
        Succeed = SUCCESS,
    }

    /// <summary>
    /// Holds 111 codes numbered 0 to 110 in one unbroken run, in alphabetical order.
    /// </summary>
    public enum CountryFlag
    {
        AE = 0,
        AL = 1,
        AM = 2,
        AR = 3,
        AT = 4,
        AU = 5,
        AZ = 6,
        BE = 7,
        BG = 8,
        BH = 9,
        BN = 10,
        BO = 11,
        BR = 12,
        BY = 13,
        BZ = 14,
        CA = 15,
        CB = 16,
        CH = 17,
        CL = 18,
        CN = 19,
        CO = 20,
        CR = 21,
        CZ = 22,
        DE = 23,
        DK = 24,
        DO = 25,
        DZ = 26,
        EC = 27,
        EE = 28,
        EG = 29,
        ES = 30,
        FI = 31,
        FO = 32,
        FR = 33,
        GB = 34,
        GE = 35,
        GR = 36,
        GT = 37,
        HK = 38,
        HN = 39,
        HR = 40,
        HU = 41,
        ID = 42,
        IE = 43,
        IL = 44,
        IN = 45,
        IQ = 46,
        IR = 47,
        IS = 48,
        IT = 49,
        JM = 50,
        JO = 51,
        JP = 52,
        KE = 53,
        KG = 54,
        KR = 55,
        KW = 56,
        KZ = 57,
        LB = 58,
        LI = 59,
        LT = 60,
        LU = 61,
        LV = 62,
        LY = 63,
        MA = 64,
        MC = 65,
        MK = 66,
        MN = 67,
        MO = 68,
        MV = 69,
        MX = 70,
        MY = 71,
        NI = 72,
        NL = 73,
        NO = 74,
        NZ = 75,
        OM = 76,
        PA = 77,
        PE = 78,
        PH = 79,
        PK = 80,
        PL = 81,
        PR = 82,
        PT = 83,
        PY = 84,
        QA = 85,
        RO = 86,
        RU = 87,
        SA = 88,
        SE = 89,
        SG = 90,
        SI = 91,
        SK = 92,
        SP = 93,
        SV = 94,
        SY = 95,
        TA = 96,
        TH = 97,
        TN = 98,
        TR = 99,
        TT = 100,
        TW = 101,
        UA = 102,
        US = 103,
        UY = 104,
        UZ = 105,
        VE = 106,
        VN = 107,
        YE = 108,
        ZA = 109,
        ZW = 110,
    }

    public enum Device
    {
        UNITY3D = 0,
        IOS = 1,
        ANDROID = 2,
    }

    /// <summary>
    /// UNCHOSEN is -1, outside the 0 to 2 range. Because default(Difficult) is EASY, not UNCHOSEN,
    /// an unset field reads as EASY.
    /// </summary>
    public enum Difficult
    {
        EASY = 0,
        NORMAL = 1,
        HARD = 2,
        UNCHOSEN = -1,
    }
}
