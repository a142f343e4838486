/*
 * Abstract bases that give every asset record a code. The long, int and string variants map their
 * field to the JSON key "code", so all four bases read the same key whatever the code's type.
 */
using Newtonsoft.Json;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.itf;

namespace com.quaretra.superstar.client.model.asset
{
    public abstract class IAsset
    {
        public short code;
    }

    public abstract class IAsset64
    {
        [JsonProperty("code")]
        public long code64;
    }

    public abstract class IAsset32
    {
        [JsonProperty("code")]
        public int code32;
    }

    public abstract class IAssetStr
    {
        [JsonProperty("code")]
        public string codeStr;
    }
}
