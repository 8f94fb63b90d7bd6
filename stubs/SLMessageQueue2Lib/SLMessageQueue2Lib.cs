// Stand-in for SLMessageQueue2Lib, the vendor's COM message queue to the OnAir server
// (a playout device). A plain replacement over in-process named queues with only the
// members RemoteOnAir calls. It does not implement the program's ISLRemoteSecurity, so the
// server registration check in OnAirCommunicator.run() refuses.
using System;
using System.Collections.Generic;

namespace SLMessageQueue2Lib
{
    public enum SLMSErrorCode
    {
        mcSuccess = 0,
        mcMachineError,
        mcQueueError,
        mcNoQueue,
    }

    public enum SLMSMessageType
    {
        mtMessage = 0,
    }

    public interface ISLMSConnection
    {
        void CreateQueue(out SLMSErrorCode errorCode, out int resultCode, string name, int p1, int p2, int p3, int p4, out object queue);
        void SendMessage(out SLMSErrorCode errorCode, out int resultCode, int messageId, int timeOutFactor, string hostName, string queueName, string subject, string body);
    }

    public interface ISLMSQueue
    {
        void SendMessage(out SLMSErrorCode errorCode, out int resultCode, int messageId, int timeOutFactor, int flags, string hostName, string queueName, string subject, string body);
        void GetCounts(out int count, out int undelivered);
        void GetMessage(out SLMSErrorCode errorCode, out int resultCode, out SLMSMessageType msgType, out int messageId, out int dataSize, out int timeOutFactor, out int movedOutqueue, out string senderName, out string queueName, out string subject, out string body);
    }

    internal class SLMSMessage
    {
        public int Id;
        public int TimeOutFactor;
        public string SenderName;
        public string QueueName;
        public string Subject;
        public string Body;
    }

    /// <summary>Connection to the in-process queues of this machine.</summary>
    public class SLMSConnection : ISLMSConnection
    {
        internal static readonly Dictionary<string, SLMSQueue> Queues = new Dictionary<string, SLMSQueue>(StringComparer.OrdinalIgnoreCase);

        public void CreateQueue(out SLMSErrorCode errorCode, out int resultCode, string name, int p1, int p2, int p3, int p4, out object queue)
        {
            resultCode = 0;
            queue = null;
            if (string.IsNullOrEmpty(name))
            {
                errorCode = SLMSErrorCode.mcQueueError;
                return;
            }
            lock (Queues)
            {
                SLMSQueue q;
                if (!Queues.TryGetValue(name, out q))
                {
                    q = new SLMSQueue(name);
                    Queues.Add(name, q);
                }
                queue = q;
            }
            errorCode = SLMSErrorCode.mcSuccess;
        }

        public void SendMessage(out SLMSErrorCode errorCode, out int resultCode, int messageId, int timeOutFactor, string hostName, string queueName, string subject, string body)
        {
            Deliver(out errorCode, out resultCode, messageId, timeOutFactor, hostName, null, queueName, subject, body);
        }

        internal static void Deliver(out SLMSErrorCode errorCode, out int resultCode, int messageId, int timeOutFactor, string hostName, string fromQueue, string queueName, string subject, string body)
        {
            resultCode = 0;
            if (!IsLocalHost(hostName))
            {
                errorCode = SLMSErrorCode.mcMachineError;
                return;
            }
            SLMSQueue target;
            lock (Queues)
            {
                Queues.TryGetValue(queueName ?? "", out target);
            }
            if (target == null)
            {
                errorCode = SLMSErrorCode.mcNoQueue;
                return;
            }
            target.Enqueue(new SLMSMessage { Id = messageId, TimeOutFactor = timeOutFactor, SenderName = Environment.MachineName, QueueName = fromQueue ?? "", Subject = subject, Body = body });
            errorCode = SLMSErrorCode.mcSuccess;
        }

        private static bool IsLocalHost(string hostName)
        {
            return string.IsNullOrEmpty(hostName) || hostName == "." || hostName == "127.0.0.1"
                || string.Equals(hostName, "localhost", StringComparison.OrdinalIgnoreCase)
                || string.Equals(hostName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>A named in-process queue; messages sent from it carry its name.</summary>
    public class SLMSQueue : ISLMSQueue
    {
        private readonly Queue<SLMSMessage> _messages = new Queue<SLMSMessage>();
        private readonly string _name;

        internal SLMSQueue(string name)
        {
            _name = name;
        }

        internal void Enqueue(SLMSMessage message)
        {
            lock (_messages)
            {
                _messages.Enqueue(message);
            }
        }

        public void SendMessage(out SLMSErrorCode errorCode, out int resultCode, int messageId, int timeOutFactor, int flags, string hostName, string queueName, string subject, string body)
        {
            SLMSConnection.Deliver(out errorCode, out resultCode, messageId, timeOutFactor, hostName, _name, queueName, subject, body);
        }

        public void GetCounts(out int count, out int undelivered)
        {
            lock (_messages)
            {
                count = _messages.Count;
            }
            undelivered = 0;
        }

        public void GetMessage(out SLMSErrorCode errorCode, out int resultCode, out SLMSMessageType msgType, out int messageId, out int dataSize, out int timeOutFactor, out int movedOutqueue, out string senderName, out string queueName, out string subject, out string body)
        {
            SLMSMessage m = null;
            lock (_messages)
            {
                if (_messages.Count > 0)
                {
                    m = _messages.Dequeue();
                }
            }
            resultCode = 0;
            msgType = SLMSMessageType.mtMessage;
            movedOutqueue = 0;
            if (m == null)
            {
                errorCode = SLMSErrorCode.mcQueueError;
                messageId = dataSize = timeOutFactor = 0;
                senderName = queueName = subject = body = null;
                return;
            }
            errorCode = SLMSErrorCode.mcSuccess;
            messageId = m.Id;
            timeOutFactor = m.TimeOutFactor;
            senderName = m.SenderName;
            queueName = m.QueueName;
            subject = m.Subject;
            body = m.Body;
            dataSize = body == null ? 0 : body.Length * 2;
        }
    }
}
