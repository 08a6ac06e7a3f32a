namespace DalviTra
{
    public static class StringHelper
    {
        /// <summary>
        /// 截取字符串: a text longer than length keeps its first length characters followed by "...".
        /// </summary>
        public static string GetSubString(string str, int length)
        {
            if (str == null || str.Length <= length)
            {
                return str;
            }
            return str.Substring(0, length) + "...";
        }
    }
}
