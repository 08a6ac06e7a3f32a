using Newtonsoft.Json.Linq;

namespace DalviTra
{
    /// <summary>
    /// 服务器返回: code 0 is success, msg tells why not, data is the payload.
    /// </summary>
    public class ResponseModel
    {
        public int code;
        public string msg;
        public object data;

        /// <summary>
        /// The payload as T, or the default of T when there is none.
        /// </summary>
        public T GetData<T>()
        {
            return data == null ? default(T) : JToken.FromObject(data).ToObject<T>();
        }
    }
}
