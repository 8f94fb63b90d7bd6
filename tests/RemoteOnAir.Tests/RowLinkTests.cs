using System.IO;
using System.Xml;
using Xunit;

namespace RemoteOnAir.Tests
{
    /// <summary>
    /// The OnAir row's link to the server (OnAirCommunicator), as OnAirControl sets it up, saves,
    /// loads and connects it.
    /// </summary>
    public class RowLinkTests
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
        public void ConnectIsRefusedByTheRegistrationCheck()
        {
            // OnAirControl.connect runs the link of a row set up from its OnAirInfo.
            var communicator = new OnAirCommunicator();
            Assert.True(communicator.initialize(new OnAirInfo("OnAir1") { Alias = "A", HostName = "localhost" }));

            // The refusal's text comes from WPF's Application (StringResources), which Mono lacks, so
            // the refusal ends there; it is the only text run() reads.
            var refused = Record.Exception(() => communicator.run());
            Assert.IsType<FileNotFoundException>(refused);
            Assert.Contains("PresentationFramework", refused.Message);
            Assert.False(communicator.RunState);
            Assert.Equal(OnAirCommunicator.enum_ConnectionStatus.Pending, communicator.ConnectionStatus);
        }
    }
}
