// Stand-in for the fastJSON library (not served by the package registry here): only the member the
// project calls, handing the work on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace fastJSON
{
    public static class JSON
    {
        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
