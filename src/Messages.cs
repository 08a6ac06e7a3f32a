using System;
using GalaSoft.MvvmLight.Messaging;

namespace DalviTra
{
    /// <summary>
    /// 消息: its id and what it carries
    /// </summary>
    public class MsgBase
    {
        public object msgId;
        public object data;
    }

    /// <summary>
    /// 消息收发: a message reaches every registration of its id.
    /// </summary>
    public static class MessengerHelper
    {
        public static void Register(object recipient, object msgId, Action<MsgBase> action)
        {
            Messenger.Default.Register(recipient, msgId, action);
        }

        public static void Send(object msgId, object data = null)
        {
            Messenger.Default.Send(new MsgBase { msgId = msgId, data = data }, msgId);
        }
    }

    public enum QualityCoursewareEvents
    {
        ListScrollTOP,
        LoadSelectPickerSuccess,
    }

    public enum CommonEvents
    {
        OnViewContainerCollapsed,
    }

    public enum WindowMessageType
    {
        LoadQualityCoursewareInfo,
    }

    public enum HomeEvents
    {
        DownLoadSubmitSuccess,
    }
}
