namespace DalviTra
{
    /// <summary>
    /// 提示: hands the text to the popup tip that the main window hosts, as a message, so the caller
    /// touches no view.
    /// </summary>
    public static class TipManager
    {
        public const string TipsMsgId = "PopupTip.Tips";

        public static void Tips(string text)
        {
            MessengerHelper.Send(TipsMsgId, text);
        }
    }
}
