using System.Xml;
using Xunit;

namespace RemoteOnAir.Tests
{
    /// <summary>
    /// The OnAir row's link to the server as far as it runs without WPF: OnAirControl saves and
    /// loads its OnAirInfo and removes its link through OnAirCommunicator.
    /// </summary>
    public class OnAirControlTests
    {
        [Fact]
        public void RowLinkSettingsRoundTripThroughProjectXml()
        {
            var communicator = new OnAirCommunicator();
            Assert.True(communicator.initialize(new OnAirInfo("OnAir3") { Alias = "Studio B", HostName = "127.0.0.1" }));

            var doc = new XmlDocument();
            var rowElement = doc.CreateElement("OnAirControl");
            doc.AppendChild(rowElement);
            communicator.save(rowElement, doc);

            var loaded = new OnAirCommunicator();
            Assert.True(loaded.load(rowElement));
            Assert.True(loaded.Initialized);
            Assert.Equal("Studio B", loaded.OnAirInfo.Alias);
            Assert.Equal("127.0.0.1", loaded.OnAirInfo.HostName);
            Assert.Equal("OnAir3", loaded.OnAirInfo.OnAirQueueName);
            Assert.Equal("RemoteOnAir_OnAir3_Studio B", loaded.OnAirInfo.QueueName);
        }

        [Fact]
        public void RemovingRowReleasesItsLinkUnderTheStandIn()
        {
            var communicator = new OnAirCommunicator();
            Assert.True(communicator.initialize(new OnAirInfo("OnAir1") { Alias = "A" }));
            // a new queue name (as after OnAir > Configure) sets the link up again
            Assert.True(communicator.initialize(new OnAirInfo("OnAir2") { Alias = "A" }));
            Assert.Equal("OnAir2", communicator.OnAirInfo.OnAirName);

            communicator.deinitialize();

            Assert.False(communicator.Initialized);
            Assert.Equal("OnAir1", communicator.OnAirInfo.OnAirName);
        }
    }
}
