using System;
using System.Xml;

namespace RemoteOnAir
{
    /// <summary>
    /// Settings of one OnAir link: the shown alias, the server's host, the OnAir number ("OnAirN"),
    /// the local queue that receives the answers and the server's queue named after the OnAir.
    /// </summary>
    public class OnAirInfo
    {
        public const string Subject = "OnAirCmd";
        public const string SubjectQuery = "OnAirQuery";
        public const string SubjectAnswer = "OnAirAnswer";

        public OnAirInfo()
        {
            setDefault();
        }

        public OnAirInfo(string onAirName)
            : this()
        {
            OnAirName = onAirName;
            Alias = onAirName;
        }

        public string Alias { get; set; }

        public string HostName { get; set; }

        public string OnAirName { get; set; }

        /// <summary>
        /// Local queue, named after the OnAir and the alias.
        /// </summary>
        public string QueueName
        {
            get { return string.Format("RemoteOnAir_{0}_{1}", OnAirName, Alias); }
        }

        /// <summary>
        /// The server's queue carries the OnAir's name.
        /// </summary>
        public string OnAirQueueName
        {
            get { return OnAirName; }
        }

        public void copy(OnAirInfo info)
        {
            Alias = info.Alias;
            HostName = info.HostName;
            OnAirName = info.OnAirName;
        }

        public void setDefault()
        {
            Alias = string.Empty;
            HostName = "localhost";
            OnAirName = "OnAir1";
        }

        public void load(XmlElement currElement)
        {
            setDefault();
            if (currElement.HasAttribute("Alias"))
                Alias = currElement.GetAttribute("Alias");
            if (currElement.HasAttribute("HostName"))
                HostName = currElement.GetAttribute("HostName");
            if (currElement.HasAttribute("OnAirName"))
                OnAirName = currElement.GetAttribute("OnAirName");
        }

        public void save(XmlElement currElement, XmlDocument doc)
        {
            currElement.SetAttribute("Alias", Alias);
            currElement.SetAttribute("HostName", HostName);
            currElement.SetAttribute("OnAirName", OnAirName);
        }
    }

    public class OnAirException : Exception
    {
        public OnAirException(string message)
            : base(message)
        {
        }
    }
}
