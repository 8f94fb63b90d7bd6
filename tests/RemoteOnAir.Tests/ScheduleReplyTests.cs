/*
 * Feeds reply lines shaped like the server's to OnAirCmdParser and checks the state objects it
 * returns, field by field. Each test pairs a well-formed line with one or more cut or malformed
 * lines, which must come back null rather than half filled. The folder file reply is also passed
 * through FileDesc, and the column model of ScheduleBlock is checked through PropertyChanged and a
 * save/load round trip on an XmlElement.
 */
using System.Collections.Generic;
using System.Xml;
using RemoteOnAir.Controls;
using RemoteOnAir.OnAirCommands;
using RemoteOnAir.ViewModel;
using Xunit;

namespace RemoteOnAir.Tests
{
    /// <summary>
    /// Replies the schedule blocks poll for (ScheduleBlock, ScheduleEditBlock), read by the
    /// program's own parser, and the column settings of ScheduleBlock.
    /// </summary>
    public class ScheduleReplyTests
    {
        [Fact]
        public void BlockInfoWithoutTrailingCommandIsValidAndShortLineIsRejected()
        {
            // The fields are read by position: the first number is the schedule, the sixth the
            // edit id, the seventh the block id and the ninth the block length, so this line gives
            // 1, 3, 9 and 6.
            var info = OnAirCmdParser.parseBlockInfoCmd("Player.BlockInfo 1 0 10:00:00 00:00:00 00:05:00 3 9 4 6");

            Assert.NotNull(info);
            Assert.Equal(1, info.ScheduleNumber);
            Assert.Equal(3, info.EditID);
            Assert.Equal(9, info.BlockID);
            Assert.Equal(6, info.BlockLength);
            // Nine fields with nothing after them is a complete reply, and it leaves Command null.
            Assert.Null(info.Command);
            // Dropping the ninth field rejects the whole line.
            Assert.Null(OnAirCmdParser.parseBlockInfoCmd("Player.BlockInfo 1 0 10:00:00 00:00:00 00:05:00 3 9 4"));
            // A non-numeric second field rejects the line even though all nine fields are present.
            Assert.Null(OnAirCmdParser.parseBlockInfoCmd("Player.BlockInfo 2 x 10:00:00 00:00:12 00:01:30 7 42 100 3"));
        }

        [Fact]
        public void ScheduleItemBlockHeadersGiveTheirBlockType()
        {
            // After "Shedule.Item" come schedule, line, logo and title (1, 40, 2, 1). "wait time"
            // followed by "active" makes it TimeActive.
            var timed = OnAirCmdParser.parseScheduleCmd("Shedule.Item 1 40 2 1 wait time 12:00:00.00 [2.5] active Evening news");
            Assert.Equal(ScheduleCmdState.BlockType.TimeActive, timed.m_blockType);
            Assert.Equal(1, timed.m_scheduleNumber);
            Assert.Equal(40, timed.m_line);
            Assert.Equal(2, timed.m_logo);
            Assert.Equal(1, timed.m_title);
            Assert.Equal("12:00:00.00", timed.m_startTime);
            // The fade-out is the number between the square brackets.
            Assert.Equal(2.5, timed.m_fadeOut);
            // The comment is all text after the block header, spaces included.
            Assert.Equal("Evening news", timed.m_comment);

            // Without "active" the same header gives Time, and the text after "[0]" is the
            // comment.
            var time = OnAirCmdParser.parseScheduleCmd("Shedule.Item 0 3 0 0 wait time 06:00:00.00 [0] Morning");
            Assert.Equal(ScheduleCmdState.BlockType.Time, time.m_blockType);
            Assert.Equal("Morning", time.m_comment);

            // "wait follow" is followed by a number, and only the text after that number is the
            // comment.
            var follow = OnAirCmdParser.parseScheduleCmd("Shedule.Item 0 8 0 0 wait follow 0 Weather");
            Assert.Equal(ScheduleCmdState.BlockType.Follow, follow.m_blockType);
            Assert.Equal("Weather", follow.m_comment);

            var op = OnAirCmdParser.parseScheduleCmd("Shedule.Item 0 9 0 0 wait operator 0 Live");
            Assert.Equal(ScheduleCmdState.BlockType.Operator, op.m_blockType);
        }

        [Fact]
        public void ScheduleItemLinesCarryTheirSubCommand()
        {
            // A plain command line is not a block header, so the block type stays Empty and the
            // command goes into the video sub-state.
            var movie = OnAirCmdParser.parseScheduleCmd("Shedule.Item 0 12 0 0 movie (00:00:30.00) [0.5] D:/clips/intro clip.avi");
            Assert.Equal(ScheduleCmdState.BlockType.Empty, movie.m_blockType);
            Assert.Equal(PlayerVideoCmdState.VideoType.Movie, movie.m_videoCmdState.m_videoType);
            Assert.True(movie.m_videoCmdState.m_bCurrWaitState);
            // The duration is stored without its parentheses and the delay is taken from the
            // brackets.
            Assert.Equal("00:00:30.00", movie.m_videoCmdState.m_durationTimeStr);
            Assert.Equal(0.5, movie.m_videoCmdState.m_delay);
            // The file name runs to the end of the line, so its space is kept.
            Assert.Equal("D:/clips/intro clip.avi", movie.m_videoCmdState.m_fileName);

            // The pause name is the text after the time and the number, spaces included.
            var mark = OnAirCmdParser.parseScheduleCmd("Shedule.Item 0 13 0 0 markstart 00:00:05.00 1 Kick off");
            Assert.Equal(PlayerPauseCmdState.PauseType.Markstart, mark.m_pauseCmdState.m_pauseType);
            Assert.Equal("Kick off", mark.m_pauseCmdState.m_pauseName);
            // a quoted name is taken from inside the quotes
            Assert.Equal("Caption", OnAirCmdParser.parseScheduleCmd("Shedule.Item 0 15 0 0 titleObjOn 3 (0:00:10.00) [1.5] \"Caption\"").m_pauseCmdState.m_fileName);

            // "repeat block" is not a video or pause command; it is reported as Misc with its own
            // MiscCmdType.
            var repeat = OnAirCmdParser.parseScheduleCmd("Shedule.Item 0 14 0 0 repeat block");
            Assert.Equal(ScheduleCmdState.BlockType.Misc, repeat.m_blockType);
            Assert.Equal(ScheduleCmdState.MiscCmdType.RepeatBlock, repeat.m_miscCmdType);
        }

        /// <summary>
        /// A line with no command is an empty slot (Empty, no sub-command), which ScheduleBlock
        /// accepts and leaves blank; the parser never reports NoCommand for Shedule.Item. A line
        /// cut after the logo, or with a bad number, is rejected.
        /// </summary>
        [Fact]
        public void ScheduleItemEmptySlotIsNotAnErrorButMalformedLineIs()
        {
            // Schedule and line alone are enough for a valid reply.
            var empty = OnAirCmdParser.parseScheduleCmd("Shedule.Item 0 5");
            Assert.NotNull(empty);
            Assert.Equal(ScheduleCmdState.BlockType.Empty, empty.m_blockType);
            Assert.Null(empty.m_videoCmdState);
            Assert.Null(empty.m_pauseCmdState);
            Assert.Null(empty.m_commentCmdState);

            Assert.Null(OnAirCmdParser.parseScheduleCmd("Shedule.Item 0 5 1"));
            // A non-numeric line number rejects the line even though a valid command follows.
            Assert.Null(OnAirCmdParser.parseScheduleCmd("Shedule.Item 0 x 0 0 movie (00:00:30.00) a.avi"));
        }

        [Fact]
        public void ScheduleItemExGivesStartTimeOrNoCommand()
        {
            // ItemEx reads schedule, line, state, date and time, then logo and title. A full line
            // stays Empty, unlike Shedule.Item, which never reports NoCommand.
            var ex = OnAirCmdParser.parseScheduleExCmd("Shedule.ItemEx 1 17 READY 2026.12.13 18:30:00.00 2 1");
            Assert.Equal(ScheduleExCmdState.BlockType.Empty, ex.m_blockType);
            Assert.Equal(1, ex.m_scheduleNumber);
            Assert.Equal(17, ex.m_line);
            Assert.Equal("READY", ex.m_state);
            Assert.Equal("2026.12.13", ex.m_startDate);
            Assert.Equal("18:30:00.00", ex.m_startTime);
            Assert.Equal(2, ex.m_logo);
            Assert.Equal(1, ex.m_title);

            // With only schedule and line, ItemEx reports NoCommand instead of rejecting the line.
            Assert.Equal(ScheduleExCmdState.BlockType.NoCommand, OnAirCmdParser.parseScheduleExCmd("Shedule.ItemEx 1 17").m_blockType);
            // A line cut after the date is rejected.
            Assert.Null(OnAirCmdParser.parseScheduleExCmd("Shedule.ItemEx 1 17 READY 2026.12.13"));
        }

        [Fact]
        public void FolderInfoKeepsTheXmlWithItsSpaces()
        {
            // The lowercase type word "shedules" still maps to Schedules.
            var folder = OnAirCmdParser.parseFolderInfoCmd("Folder.Info 2 shedules 5 1234 <folder name=\"Day plan\" path=\"test7/Schedules\"/>");

            Assert.Equal(2, folder.m_number);
            Assert.Equal(FolderInfoCmdState.FolderType.Schedules, folder.m_folderType);
            Assert.Equal(5, folder.m_fileCount);
            Assert.Equal(1234, folder.m_editId);
            // The trailing XML is kept whole, including the space inside the attribute value.
            Assert.Equal("<folder name=\"Day plan\" path=\"test7/Schedules\"/>", folder.m_folderInfoXml);

            // An unknown type word gives Unknown, not a rejection.
            Assert.Equal(FolderInfoCmdState.FolderType.Unknown, OnAirCmdParser.parseFolderInfoCmd("Folder.Info 3 Nothing 1 1 <folder/>").m_folderType);
            // With the edit id missing, the XML takes its place and the line is rejected.
            Assert.Null(OnAirCmdParser.parseFolderInfoCmd("Folder.Info 2 Shedules 5 <folder/>"));
        }

        /// <summary>
        /// The file row of the schedule folder tab is made from the reply as ScheduleTab.addFile
        /// makes it.
        /// </summary>
        [Fact]
        public void FolderFileInfoFillsTheFileRow()
        {
            var file = OnAirCmdParser.parseFolderFileInfoCmd("Folder.FileInfo 2 0 <file fullname=\"test7/Schedules/day 1.sch\" created=\"2026.12.01 08:00\" modified=\"2026.12.12 17:45\" type=\"shedule\"/>");

            Assert.Equal(2, file.m_folderNumber);
            Assert.Equal(0, file.m_fileNumber);
            // The type attribute "shedule" of the file element sets the file type to Schedules.
            Assert.Equal(FolderInfoCmdState.FolderType.Schedules, file.m_fileType);

            var row = new FileDesc();
            row.FromFileInfoCmdState(file);
            // FileName is the last path segment of fullname, space included.
            Assert.Equal("day 1.sch", row.FileName);
            Assert.Equal("2026.12.01 08:00", row.CreatedStr);
            Assert.Equal("2026.12.12 17:45", row.ModifiedStr);

            // An unclosed file element rejects the reply.
            Assert.Null(OnAirCmdParser.parseFolderFileInfoCmd("Folder.FileInfo 2 0 <file fullname=\"a.sch\""));
        }

        [Fact]
        public void ColumnSettingsNotifyUnderTheirOwnNamesAndSurviveSaveAndLoad()
        {
            var model = new ScheduleBlockConfigModel();
            var names = new List<string>();
            model.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            model.ShowSimultaneously = false;
            // Setting one column raises PropertyChanged exactly once, under that column's own
            // name.
            Assert.Equal(new[] { "ShowSimultaneously" }, names);

            var doc = new XmlDocument();
            var element = doc.CreateElement("ScheduleBlock");
            model.ShowLogo = false;
            // Save writes attributes onto the given element, which Load then reads back.
            model.Save(element);

            var loaded = new ScheduleBlockConfigModel();
            loaded.Load(element);
            Assert.False(loaded.ShowSimultaneously);
            Assert.False(loaded.ShowLogo);
            // ShowStart was never changed, and it still reads true after the load.
            Assert.True(loaded.ShowStart);
        }
    }
}
