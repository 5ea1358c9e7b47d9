/*
 * Wraps local MSMQ queues in five classes that differ in their default private queue path and in
 * their nested MsmqData type. Each constructor opens the queue at its path, creating it if absent,
 * and keeps it in _msmq for the other methods. Send queues an object with an XML formatter and
 * logs any failure instead of throwing. ReceiveMessage waits for one message and decodes it as
 * MsmqData. ReceiveAllMessage removes every message it finds. Because each class declares its own
 * MsmqData, the formatters of different classes name different types.
 */
using System;
using System.Messaging;
using COSystemLib.Ado;


namespace WyglClass.ParingCloud
{
    /// <summary>
    /// Default queue is myQueue. Each new instance repeats the exists-or-create check and opens its
    /// own MessageQueue handle.
    /// </summary>
    public class MQueue
    {
        /// <summary>
        /// Set once by the constructor and used by Send, ReceiveMessage and ReceiveAllMessage. It
        /// is public, so callers can also reach the queue directly.
        /// </summary>
        public MessageQueue _msmq;
        /// <summary>
        /// Only Send writes here, recording the exception message and stack trace of a failed send.
        /// </summary>
        SystemOperationLog sysOplog = new SystemOperationLog();
        /// <summary>
        /// Used when the constructor gets null or an empty string. The dot means the local machine,
        /// and private$ marks a private queue.
        /// </summary>
        public string _path = @".\private$\myQueue";
        /// <summary>
        /// 初始化MSMQ对象
        /// </summary>
        /// <param name="path">配置的MSMQ队列路径</param>
        public MQueue(string path = null)
        {
            // new MQueue() and new MQueue("") both keep the default path; any other string
            // replaces it.
            if (!string.IsNullOrEmpty(path))
            {
                _path = path;
            }
            // Opens an existing queue or else creates it with default settings, so the first run
            // on a machine sets the queue up and later runs reuse it.
            if (MessageQueue.Exists(_path))
            {
                _msmq = new MessageQueue(_path);
            }
            else
            {
                _msmq = MessageQueue.Create(_path);
            }
        }

        /// <summary>
        /// 发送数据进入队列
        /// </summary>
        /// <param name="body"></param>
        public void Send(object body)
        {
            try
            {
                // The formatter lists MsmqData as its target type, the same type ReceiveMessage
                // decodes, so bodies sent as MsmqData can be read back.
                _msmq.Send(new Message(body, new XmlMessageFormatter(new Type[] { typeof(MsmqData) })));
            }
            catch (Exception ex)
            {
                // Failures are swallowed after logging. The caller gets no exception and no return
                // value that tells a sent message from a lost one.
                sysOplog.add("发送数据给队列失败，失败原因：" + ex.Message + "," + ex.StackTrace);
            }
        }

        /// <summary>
        /// 从队列获取数据
        /// </summary>
        /// <returns></returns>
        public object ReceiveMessage()
        {
            // Receive with no timeout waits until a message exists, and it takes the message off
            // the queue before the body is read.
            Message msg = _msmq.Receive();
            if (msg != null)
            {
                // Body is decoded with the message's Formatter, so the Formatter must be set
                // first. A body that isn't MsmqData XML throws here or at the cast, after the
                // message has already been removed.
                msg.Formatter = new XmlMessageFormatter(new Type[] { typeof(MsmqData) });
                MsmqData msmqData = (MsmqData)msg.Body;
                // Returned as object, so callers cast it to MQueue.MsmqData themselves.
                return msg.Body;
            }
            return null;
        }
        public void ReceiveAllMessage()
        {
            // GetMessageEnumerator2 gives a dynamic enumerator that also sees messages arriving
            // during the loop. The loop stops once MoveNext finds no further message.
            MessageEnumerator me = _msmq.GetMessageEnumerator2();
            while (me.MoveNext())
            {
                Message msg = me.Current;
                // Each message is decoded as MsmqData before it is removed. One that can't be
                // decoded throws, which leaves it and any later messages in the queue.
                msg.Formatter = new XmlMessageFormatter(new Type[] { typeof(MsmqData) });
                MsmqData msmqData = (MsmqData)msg.Body;
                // Removes that exact message by its Id. The decoded data is not kept, so the loop
                // only drains the queue.
                _msmq.ReceiveById(msg.Id);
            }
        }

        /// <summary>
        /// Payload type. XmlSerializer writes its public Id and Msg properties as XML elements, and
        /// either may be null.
        /// </summary>
        [Serializable]
        public class MsmqData
        {
            private string _id;
            private string _msg;

            public string Id
            {
                get { return _id; }
                set { _id = value; }
            }
            public string Msg
            {
                get { return _msg; }
                set { _msg = value; }
            }
        }
    }


    /// <summary>
    /// Behaves like MQueue but defaults to myQueueDB1. Its nested MsmqData is a distinct type,
    /// MQueueDB1.MsmqData.
    /// </summary>
    public class MQueueDB1
    {
        public MessageQueue _msmq;
        SystemOperationLog sysOplog = new SystemOperationLog();
        /// <summary>
        /// Used unless the constructor receives a non-empty path.
        /// </summary>
        public string _path = @".\private$\myQueueDB1";
        /// <summary>
        /// 初始化MSMQ对象
        /// </summary>
        /// <param name="path">配置的MSMQ队列路径</param>
        public MQueueDB1(string path = null)
        {
            if (!string.IsNullOrEmpty(path))
            {
                _path = path;
            }
            // Same exists-or-create step as MQueue, applied to this class's path.
            if (MessageQueue.Exists(_path))
            {
                _msmq = new MessageQueue(_path);
            }
            else
            {
                _msmq = MessageQueue.Create(_path);
            }
        }

        /// <summary>
        /// 发送数据进入队列
        /// </summary>
        /// <param name="body"></param>
        public void Send(object body)
        {
            try
            {
                // The formatter names MQueueDB1.MsmqData, matching this class's own receive
                // methods.
                _msmq.Send(new Message(body, new XmlMessageFormatter(new Type[] { typeof(MsmqData) })));
            }
            catch (Exception ex)
            {
                // Logged and swallowed; the caller is not told the send failed.
                sysOplog.add("发送数据给队列失败，失败原因：" + ex.Message + "," + ex.StackTrace);
            }
        }

        /// <summary>
        /// 从队列获取数据
        /// </summary>
        /// <returns></returns>
        public object ReceiveMessage()
        {
            // Waits until a message arrives and removes it from the queue.
            Message msg = _msmq.Receive();
            if (msg != null)
            {
                // A body that doesn't decode as MQueueDB1.MsmqData throws after the message is
                // already gone from the queue.
                msg.Formatter = new XmlMessageFormatter(new Type[] { typeof(MsmqData) });
                MsmqData msmqData = (MsmqData)msg.Body;
                return msg.Body;
            }
            return null;
        }
        public void ReceiveAllMessage()
        {
            // Drains this queue one message at a time, stopping when MoveNext finds none.
            MessageEnumerator me = _msmq.GetMessageEnumerator2();
            while (me.MoveNext())
            {
                Message msg = me.Current;
                msg.Formatter = new XmlMessageFormatter(new Type[] { typeof(MsmqData) });
                MsmqData msmqData = (MsmqData)msg.Body;
                _msmq.ReceiveById(msg.Id);
            }
        }

        /// <summary>
        /// A separate payload type with the same Id and Msg shape as MQueue.MsmqData.
        /// </summary>
        [Serializable]
        public class MsmqData
        {
            private string _id;
            private string _msg;

            public string Id
            {
                get { return _id; }
                set { _id = value; }
            }
            public string Msg
            {
                get { return _msg; }
                set { _msg = value; }
            }
        }
    }
    /// <summary>
    /// Same behaviour as MQueue, bound by default to myQueueDB2 and using MQueueDB2.MsmqData.
    /// </summary>
    public class MQueueDB2
    {
        public MessageQueue _msmq;
        SystemOperationLog sysOplog = new SystemOperationLog();
        /// <summary>
        /// Default used when no non-empty path is given.
        /// </summary>
        public string _path = @".\private$\myQueueDB2";
        /// <summary>
        /// 初始化MSMQ对象
        /// </summary>
        /// <param name="path">配置的MSMQ队列路径</param>
        public MQueueDB2(string path = null)
        {
            if (!string.IsNullOrEmpty(path))
            {
                _path = path;
            }
            // Opens the queue if present, otherwise creates it.
            if (MessageQueue.Exists(_path))
            {
                _msmq = new MessageQueue(_path);
            }
            else
            {
                _msmq = MessageQueue.Create(_path);
            }
        }

        /// <summary>
        /// 发送数据进入队列
        /// </summary>
        /// <param name="body"></param>
        public void Send(object body)
        {
            try
            {
                // Serialized with a formatter whose target type is this class's MsmqData.
                _msmq.Send(new Message(body, new XmlMessageFormatter(new Type[] { typeof(MsmqData) })));
            }
            catch (Exception ex)
            {
                // Logs the exception text and stack trace; nothing is rethrown.
                sysOplog.add("发送数据给队列失败，失败原因：" + ex.Message + "," + ex.StackTrace);
            }
        }

        /// <summary>
        /// 从队列获取数据
        /// </summary>
        /// <returns></returns>
        public object ReceiveMessage()
        {
            // Blocks with no timeout; the message leaves the queue here.
            Message msg = _msmq.Receive();
            if (msg != null)
            {
                // The formatter must be assigned before Body is read, because Body is decoded
                // through it.
                msg.Formatter = new XmlMessageFormatter(new Type[] { typeof(MsmqData) });
                MsmqData msmqData = (MsmqData)msg.Body;
                return msg.Body;
            }
            return null;
        }
        public void ReceiveAllMessage()
        {
            // The dynamic enumerator also picks up messages sent while the loop runs.
            MessageEnumerator me = _msmq.GetMessageEnumerator2();
            while (me.MoveNext())
            {
                Message msg = me.Current;
                msg.Formatter = new XmlMessageFormatter(new Type[] { typeof(MsmqData) });
                MsmqData msmqData = (MsmqData)msg.Body;
                // Each decoded message is removed by Id and its data discarded.
                _msmq.ReceiveById(msg.Id);
            }
        }

        [Serializable]
        public class MsmqData
        {
            private string _id;
            private string _msg;

            public string Id
            {
                get { return _id; }
                set { _id = value; }
            }
            public string Msg
            {
                get { return _msg; }
                set { _msg = value; }
            }
        }
    }
    /// <summary>
    /// Same behaviour as MQueue, bound by default to myQueueDB3 and using MQueueDB3.MsmqData.
    /// </summary>
    public class MQueueDB3
    {
        public MessageQueue _msmq;
        SystemOperationLog sysOplog = new SystemOperationLog();
        /// <summary>
        /// Default used when no non-empty path is given.
        /// </summary>
        public string _path = @".\private$\myQueueDB3";
        /// <summary>
        /// 初始化MSMQ对象
        /// </summary>
        /// <param name="path">配置的MSMQ队列路径</param>
        public MQueueDB3(string path = null)
        {
            if (!string.IsNullOrEmpty(path))
            {
                _path = path;
            }
            // Opens the queue if present, otherwise creates it.
            if (MessageQueue.Exists(_path))
            {
                _msmq = new MessageQueue(_path);
            }
            else
            {
                _msmq = MessageQueue.Create(_path);
            }
        }

        /// <summary>
        /// 发送数据进入队列
        /// </summary>
        /// <param name="body"></param>
        public void Send(object body)
        {
            try
            {
                // Serialized with a formatter whose target type is this class's MsmqData.
                _msmq.Send(new Message(body, new XmlMessageFormatter(new Type[] { typeof(MsmqData) })));
            }
            catch (Exception ex)
            {
                // Logs the exception text and stack trace; nothing is rethrown.
                sysOplog.add("发送数据给队列失败，失败原因：" + ex.Message + "," + ex.StackTrace);
            }
        }

        /// <summary>
        /// 从队列获取数据
        /// </summary>
        /// <returns></returns>
        public object ReceiveMessage()
        {
            // Blocks with no timeout; the message leaves the queue here.
            Message msg = _msmq.Receive();
            if (msg != null)
            {
                // The formatter must be assigned before Body is read, because Body is decoded
                // through it.
                msg.Formatter = new XmlMessageFormatter(new Type[] { typeof(MsmqData) });
                MsmqData msmqData = (MsmqData)msg.Body;
                return msg.Body;
            }
            return null;
        }
        public void ReceiveAllMessage()
        {
            MessageEnumerator me = _msmq.GetMessageEnumerator2();
            while (me.MoveNext())
            {
                Message msg = me.Current;
                msg.Formatter = new XmlMessageFormatter(new Type[] { typeof(MsmqData) });
                MsmqData msmqData = (MsmqData)msg.Body;
                // Each decoded message is removed by Id and its data discarded.
                _msmq.ReceiveById(msg.Id);
            }
        }

        [Serializable]
        public class MsmqData
        {
            private string _id;
            private string _msg;

            public string Id
            {
                get { return _id; }
                set { _id = value; }
            }
            public string Msg
            {
                get { return _msg; }
                set { _msg = value; }
            }
        }
    }
    /// <summary>
    /// Same behaviour as MQueue, bound by default to myQueueDB4 and using MQueueDB4.MsmqData.
    /// </summary>
    public class MQueueDB4
    {
        public MessageQueue _msmq;
        SystemOperationLog sysOplog = new SystemOperationLog();
        /// <summary>
        /// Default used when no non-empty path is given.
        /// </summary>
        public string _path = @".\private$\myQueueDB4";
        /// <summary>
        /// 初始化MSMQ对象
        /// </summary>
        /// <param name="path">配置的MSMQ队列路径</param>
        public MQueueDB4(string path = null)
        {
            if (!string.IsNullOrEmpty(path))
            {
                _path = path;
            }
            // Opens the queue if present, otherwise creates it.
            if (MessageQueue.Exists(_path))
            {
                _msmq = new MessageQueue(_path);
            }
            else
            {
                _msmq = MessageQueue.Create(_path);
            }
        }

        /// <summary>
        /// 发送数据进入队列
        /// </summary>
        /// <param name="body"></param>
        public void Send(object body)
        {
            try
            {
                // Serialized with a formatter whose target type is this class's MsmqData.
                _msmq.Send(new Message(body, new XmlMessageFormatter(new Type[] { typeof(MsmqData) })));
            }
            catch (Exception ex)
            {
                // Logs the exception text and stack trace; nothing is rethrown.
                sysOplog.add("发送数据给队列失败，失败原因：" + ex.Message + "," + ex.StackTrace);
            }
        }

        /// <summary>
        /// 从队列获取数据
        /// </summary>
        /// <returns></returns>
        public object ReceiveMessage()
        {
            // Blocks with no timeout; the message leaves the queue here.
            Message msg = _msmq.Receive();
            if (msg != null)
            {
                // The formatter must be assigned before Body is read, because Body is decoded
                // through it.
                msg.Formatter = new XmlMessageFormatter(new Type[] { typeof(MsmqData) });
                MsmqData msmqData = (MsmqData)msg.Body;
                return msg.Body;
            }
            return null;
        }
        public void ReceiveAllMessage()
        {
            MessageEnumerator me = _msmq.GetMessageEnumerator2();
            while (me.MoveNext())
            {
                Message msg = me.Current;
                msg.Formatter = new XmlMessageFormatter(new Type[] { typeof(MsmqData) });
                MsmqData msmqData = (MsmqData)msg.Body;
                // Each decoded message is removed by Id and its data discarded.
                _msmq.ReceiveById(msg.Id);
            }
        }

        [Serializable]
        public class MsmqData
        {
            private string _id;
            private string _msg;

            public string Id
            {
                get { return _id; }
                set { _id = value; }
            }
            public string Msg
            {
                get { return _msg; }
                set { _msg = value; }
            }
        }
    }
}
