/*
 * Loads from and saves to an XmlElement; load reports success.
 */
using System.Xml;

namespace RemoteOnAir.Interfaces
{
    public interface IStorable
    {
        bool load(XmlElement currElement);

        void save(XmlElement currElement, XmlDocument doc);
    }
}
