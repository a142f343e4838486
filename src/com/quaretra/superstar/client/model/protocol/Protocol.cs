/*
 * JSON envelopes for a class/method call protocol. Request names a class, a method and a parameter
 * array. Response returns a code, a result and an array of Invoke entries, each naming a method
 * with its parameters.
 */
using Newtonsoft.Json;

namespace com.quaretra.superstar.client.model.protocol
{
    public class Invoke
    {
        [JsonProperty("method")]
        public string method;
        /// <summary>
        /// class and params are C# keywords, so the members are named clazz and paramz and the
        /// attributes restore the wire keys.
        /// </summary>
        [JsonProperty("params")]
        public object[] paramz;
    }



    public class Request
    {
        [JsonProperty("class")]
        public string clazz { get; set; }
        [JsonProperty("method")]
        public string method { get; set; }
        [JsonProperty("params")]
        public object[] paramz { get; set; }
    }

    public class Response
    {
        [JsonProperty("code")]
        public int code;
        [JsonProperty("result")]
        public object result;
        [JsonProperty("invoke")]
        public Invoke[] invoke;

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented).ToString();
        }
    }
}
