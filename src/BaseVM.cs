/*
 * Base for view models that receive messages: Register subscribes ProcessEvent for each given id
 * through MessengerHelper, and Send broadcasts an id with optional data to every registration of
 * it.
 */
using System.Collections.Generic;
using System.Diagnostics;
using GalaSoft.MvvmLight;

namespace DalviTra
{
    /// <summary>
    /// 视图模型基类: the registered message ids reach ProcessEvent.
    /// </summary>
    public abstract class BaseVM : ViewModelBase
    {
        protected void Register(List<object> msgIds)
        {
            foreach (object msgId in msgIds)
            {
                MessengerHelper.Register(this, msgId, ProcessEvent);
            }
        }

        /// <summary>
        /// Subclasses override this to react to their ids; the base only writes the received id to
        /// the debug output.
        /// </summary>
        public virtual void ProcessEvent(MsgBase msg)
        {
            Debug.WriteLine(GetType().Name + " 收到消息:" + msg.msgId);
        }

        protected void Send(object msgId, object data = null)
        {
            MessengerHelper.Send(msgId, data);
        }
    }
}
