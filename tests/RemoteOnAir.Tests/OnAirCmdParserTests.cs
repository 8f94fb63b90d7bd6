using RemoteOnAir.OnAirCommands;
using Xunit;

namespace RemoteOnAir.Tests
{
    public class OnAirCmdParserTests
    {
        [Fact]
        public void BlockInfoReplyIsReadFieldByField()
        {
            var info = OnAirCmdParser.parseBlockInfoCmd("Player.BlockInfo 2 5 10:00:00 00:00:12 00:01:30 7 42 100 3 play next");

            Assert.NotNull(info);
            Assert.Equal(2, info.ScheduleNumber);
            Assert.Equal(5, info.BlockNumber);
            Assert.Equal("00:00:12", info.PlayedTime);
            Assert.Equal(100, info.BlockPosition);
            Assert.Equal(3, info.BlockLength);
            Assert.Equal("play next", info.Command);
            Assert.Null(OnAirCmdParser.parseBlockInfoCmd("Player.BlockInfo 2 x 10:00:00 00:00:12 00:01:30 7 42 100 3"));
        }
    }
}
