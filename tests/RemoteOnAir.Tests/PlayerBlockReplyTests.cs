/*
 * Feeds sample server replies to OnAirCmdParser's static parse methods and checks the fields each
 * one fills. In the samples, two times come first and the second is the played time. A duration in
 * parentheses, a delay in brackets and a file in braces or quotes may follow the type. A malformed
 * reply gives null, or false from the parsers with out parameters. An unknown type still parses to
 * a marker value: Undefined for video, NotDefined for sound and pause, and Invalid for title.
 */
using System;
using RemoteOnAir.OnAirCommands;
using Xunit;

namespace RemoteOnAir.Tests
{
    /// <summary>
    /// The replies the player blocks (TimeBlock, FullVideo*, AdvertInsertionBlock, Title*, AudioBlock)
    /// read, through the program's own parser, as each block reads them.
    /// </summary>
    public class PlayerBlockReplyTests
    {
        [Fact]
        public void VideoReplyGivesSourceWaitAndRemainingTime()
        {
            // The third token is 0, yet the wait state is true. In these samples the wait state
            // goes with a parenthesised duration, and the bare duration of the video3 reply leaves
            // it false. The braced file name keeps its braces.
            var movie = OnAirCmdParser.parsePlayerVideoCmd(@"Player.Video 00:00:10.00 00:00:03.00 0 movie (00:00:20.00) [0.50] {c:\video\MOVIE.MQF}");
            Assert.Equal(PlayerVideoCmdState.VideoType.Movie, movie.m_videoType);
            Assert.True(movie.m_bCurrWaitState);
            Assert.Equal(0.5, movie.m_delay);
            Assert.Equal(@"{c:\video\MOVIE.MQF}", movie.m_fileName);
            // FullVideoLargeBlock shows duration - played, cut to seconds.
            TimeSpan rem = OnAirStringTimeUtil.convert(movie.m_durationTimeStr) - OnAirStringTimeUtil.convert(movie.m_playedTimeStr);
            // Duration 00:00:20.00 minus played 00:00:03.00 is 17 s. TimeSpan prints that as
            // 00:00:17, with no fraction for cutMilliSeconds to remove.
            Assert.Equal("00:00:17", OnAirStringTimeUtil.cutMilliSeconds(rem.ToString()));

            // A quoted name is taken from inside the quotes; a picture's or fragment's name follows
            // its delay.
            Assert.Equal("MOVIE.MQF", OnAirCmdParser.parsePlayerVideoCmd("Player.Video 00:00:00.00 00:00:05.00 0 movie 00:00:20.00 \"MOVIE.MQF\"").m_fileName);
            // As with the quoted movie name, the picture's quotes are stripped; the fragment's
            // bare path after its delay is taken whole.
            Assert.Equal(@"c:\pic\A.TGA", OnAirCmdParser.parsePlayerVideoCmd(@"Player.Video 00:00:00.00 00:00:05.00 0 picture (00:00:10.00) [0.50] ""c:\pic\A.TGA""").m_fileName);
            Assert.Equal(@"c:\frag\F.RPM", OnAirCmdParser.parsePlayerVideoCmd(@"Player.Video 00:00:00.00 00:00:05.00 0 rpmfragment (00:00:10.00) [0.50] c:\frag\F.RPM").m_fileName);

            // Inputs and defaults light the matching button; the last token is the duration.
            var input = OnAirCmdParser.parsePlayerVideoCmd("Player.Video 00:00:00.00 00:00:05.00 0 video3 00:01:00.00");
            Assert.Equal(PlayerVideoCmdState.VideoType.Video3, input.m_videoType);
            Assert.Equal("00:01:00.00", input.m_durationTimeStr);
            Assert.False(input.m_bCurrWaitState);
            Assert.Equal(PlayerVideoCmdState.VideoType.Default2,
                OnAirCmdParser.parsePlayerVideoCmd("Player.Video 00:00:00.00 00:00:05.00 0 default2 (00:01:00.00) [0.00]").m_videoType);

            // An empty type resets the blocks.
            Assert.Equal(PlayerVideoCmdState.VideoType.Empty,
                OnAirCmdParser.parsePlayerVideoCmd("Player.Video 00:00:00.00 00:00:00.00 0  ").m_videoType);
        }

        [Fact]
        public void VideoReplyErrorsAreWhatTheBlocksReport()
        {
            // An unknown type is the value each block compares against to report the reply.
            Assert.Equal(PlayerVideoCmdState.VideoType.Undefined,
                OnAirCmdParser.parsePlayerVideoCmd("Player.Video 00:00:00.00 00:00:00.00 0 live 00:00:01.00").m_videoType);

            // Two times with no flag or type, and a movie with no file name, both give null rather
            // than an Undefined state.
            Assert.Null(OnAirCmdParser.parsePlayerVideoCmd("Player.Video 00:00:00.00 00:00:00.00"));
            Assert.Null(OnAirCmdParser.parsePlayerVideoCmd("Player.Video 00:00:00.00 00:00:00.00 0 movie 00:00:20.00"));
        }

        [Fact]
        public void SoundReplyGivesTypeWaitAndTimes()
        {
            // This reads like the video reply: the braced file keeps its braces, and the
            // parenthesised duration goes with a true wait state.
            var sound = OnAirCmdParser.parsePlayerSoundCmd(@"Player.Sound 00:00:00.00 00:00:29.50 1 sound (00:01:00.00) [0.00] {c:\tempMount\studio.mqf}");
            Assert.Equal(PlayerSoundCmdState.SoundType.Sound, sound.m_soundType);
            Assert.True(sound.m_bCurrWaitState);
            Assert.Equal("00:01:00.00", sound.m_durationTimeStr);
            Assert.Equal("00:00:29.50", sound.m_playedTimeStr);
            Assert.Equal(@"{c:\tempMount\studio.mqf}", sound.m_fileName);

            // A negative played time from the server reads as zero.
            Assert.Equal("00:00:00.00", OnAirCmdParser.parsePlayerSoundCmd("Player.Sound 00:00:00.00 -99:99:94:4000 0 soundOff 00:00:05.00 [0.00] ").m_playedTimeStr);
            // Two spaces after the flag leave an empty type token, giving Empty. The unknown
            // auxOn1 gives NotDefined, and a sound type with no file gives null.
            Assert.Equal(PlayerSoundCmdState.SoundType.Empty, OnAirCmdParser.parsePlayerSoundCmd("Player.Sound 00:00:00.00 00:00:00.00 0  ").m_soundType);
            Assert.Equal(PlayerSoundCmdState.SoundType.NotDefined, OnAirCmdParser.parsePlayerSoundCmd("Player.Sound 00:00:00.00 00:00:00.00 0 auxOn1 00:00:05.00").m_soundType);
            Assert.Null(OnAirCmdParser.parsePlayerSoundCmd("Player.Sound 00:00:00.00 00:00:00.00 0 sound 00:01:00.00"));
        }

        [Fact]
        public void PauseReplyGivesKindNameAndDuration()
        {
            // The pause name is the object number followed by On, so 3 gives "3 On". The duration
            // text is kept as sent, one-digit hour included, and the bracketed 1.5 is the delay.
            var obj = OnAirCmdParser.parsePlayerPauseCmd("Player.Pause 00:00:00.00 00:00:09.20 0 titleObjOn 3 (0:00:10.00) [1.5] \"Caption\"");
            Assert.Equal(PlayerPauseCmdState.PauseType.TitleObjOn, obj.m_pauseType);
            Assert.Equal("3 On", obj.m_pauseName);
            Assert.Equal("0:00:10.00", obj.m_durationTimeStr);
            Assert.True(obj.m_bCurrWaitState);
            Assert.Equal(1.5, obj.m_delay);

            var pause = OnAirCmdParser.parsePlayerPauseCmd("Player.Pause 00:00:00.00 00:00:02.00 0 pause 00:00:30.00");
            Assert.Equal(PlayerPauseCmdState.PauseType.Pause, pause.m_pauseType);
            Assert.Equal("00:00:30.00", pause.m_durationTimeStr);

            // gpiwaitshout takes the rest of the reply, Start VTR, as its name.
            var gpi = OnAirCmdParser.parsePlayerPauseCmd("Player.Pause 00:00:00.00 00:00:02.00 0 gpiwaitshout Start VTR");
            Assert.Equal(PlayerPauseCmdState.PauseType.GPIWaitShout, gpi.m_pauseType);
            Assert.Equal("Start VTR", gpi.m_pauseName);

            // An empty type gives Empty, rewind gives NotDefined, and titleObjOn without its
            // duration gives null.
            Assert.Equal(PlayerPauseCmdState.PauseType.Empty, OnAirCmdParser.parsePlayerPauseCmd("Player.Pause 00:00:00.00 00:00:00.00 0 ").m_pauseType);
            Assert.Equal(PlayerPauseCmdState.PauseType.NotDefined, OnAirCmdParser.parsePlayerPauseCmd("Player.Pause 00:00:00.00 00:00:00.00 0 rewind 1").m_pauseType);
            Assert.Null(OnAirCmdParser.parsePlayerPauseCmd("Player.Pause 00:00:00.00 00:00:00.00 0 titleObjOn 3"));
        }

        [Fact]
        public void TitleButtonReplyGivesButtonStateOrHidesIt()
        {
            // The tokens are the button number, the braced object name, then 1, 2 and 5 (read here
            // as on, Stopping and a loop count of 5), then the texts for m_resTimeStr and
            // m_durationTimeStr, and the task name without its quotes.
            var btn = OnAirCmdParser.parsePlayerTitleButtonCmd("Player.TitleButton 3 {Team line} 1 2 5 0:00:15.0 0:00:20.0 \"TEST\"");
            Assert.Equal(3, btn.m_buttonNum);
            Assert.True(btn.m_bButtonState);
            Assert.Equal("Team line", btn.m_objectName);
            Assert.True(btn.m_bOnState);
            Assert.Equal(PlayerTitleButtonCmdState.TitleButtonRunState.Stopping, btn.m_runState);
            Assert.Equal(5, btn.m_loopCount);
            Assert.Equal("0:00:15.0", btn.m_resTimeStr);
            Assert.Equal("0:00:20.0", btn.m_durationTimeStr);
            Assert.Equal("TEST", btn.m_taskName);

            // The number alone disables the button.
            var hidden = OnAirCmdParser.parsePlayerTitleButtonCmd("Player.TitleButton 4 ");
            Assert.Equal(4, hidden.m_buttonNum);
            Assert.False(hidden.m_bButtonState);

            // A loop count that is not a number, or an object name outside braces, makes the whole
            // reply null.
            Assert.Null(OnAirCmdParser.parsePlayerTitleButtonCmd("Player.TitleButton 3 {Team line} 1 1 x 0:00:15.0 0:00:20.0 TEST"));
            Assert.Null(OnAirCmdParser.parsePlayerTitleButtonCmd("Player.TitleButton 3 Team 1 1 0 0:00:15.0 0:00:20.0 TEST"));
        }

        [Fact]
        public void TitleReplyGivesKindAndWait()
        {
            // titlePicture maps to Picture; the times, wait state and braced file read as in the
            // video reply.
            var title = OnAirCmdParser.parsePlayerTitleCmd(@"Player.Title 00:00:07.28 00:00:02.00 1 titlePicture (00:00:10.00) [0.00] {C:\title\PT060706.MQF}");
            Assert.Equal(PlayerTitleCmdState.TitleType.Picture, title.m_titleType);
            Assert.True(title.m_bCurrWaitState);
            Assert.Equal("00:00:10.00", title.m_durationTimeStr);
            Assert.Equal("00:00:02.00", title.m_playedTimeStr);
            Assert.Equal(@"{C:\title\PT060706.MQF}", title.m_fileName);

            // titleOff with a bracketed delay and no file parses to Off, two spaces after the flag
            // give Empty, and the bare command gives null.
            Assert.Equal(PlayerTitleCmdState.TitleType.Off, OnAirCmdParser.parsePlayerTitleCmd("Player.Title 00:00:00.00 00:00:00.00 0 titleOff 00:00:05.00 [0.00] ").m_titleType);
            Assert.Equal(PlayerTitleCmdState.TitleType.Empty, OnAirCmdParser.parsePlayerTitleCmd("Player.Title 00:00:00.00 00:00:00.00 0  ").m_titleType);
            // TitleLargeBlock clears its title area on Invalid.
            Assert.Equal(PlayerTitleCmdState.TitleType.Invalid, OnAirCmdParser.parsePlayerTitleCmd("Player.Title 00:00:00.00 00:00:00.00 0 titleMovieEx 00:00:05.00").m_titleType);
            Assert.Null(OnAirCmdParser.parsePlayerTitleCmd("Player.Title"));
        }

        [Fact]
        public void LineReplyGivesLineAndValue()
        {
            // Player.LineEnabled, Player.DefaultEnabled, Player.Mute and Player.Volume.
            int line, state;
            // Two integers after the command give the line and the value, negatives included; a
            // missing or non-numeric part returns false.
            Assert.True(OnAirCmdParser.parseThreeStateCmd("Player.Volume 2 -12", out line, out state));
            Assert.Equal(2, line);
            Assert.Equal(-12, state);
            Assert.False(OnAirCmdParser.parseThreeStateCmd("Player.Mute 1", out line, out state));
            Assert.False(OnAirCmdParser.parseThreeStateCmd("Player.LineEnabled x 1", out line, out state));

            double peak;
            // Same layout with a double value; without the value the parse fails.
            Assert.True(OnAirCmdParser.parsePlayerPeakCmd("Player.Peak 7 -20.5", out line, out peak));
            Assert.Equal(7, line);
            Assert.Equal(-20.5, peak);
            Assert.False(OnAirCmdParser.parsePlayerPeakCmd("Player.Peak 7", out line, out peak));
        }

        [Fact]
        public void SingleValueReplyMarksAMissingValue()
        {
            // Player.BackFade, Player.ForeFade, Player.Titling, Player.Logotip, Player.Aux, Player.AudioBound.
            Assert.Equal(400, OnAirCmdParser.parseTwoPartCmd("Player.BackFade 400"));
            Assert.Equal(int.MaxValue, OnAirCmdParser.parseTwoPartCmd("Player.ForeFade"));
            Assert.Equal(0, OnAirCmdParser.parseTwoPartCmd("Player.Titling on"));
        }

        [Fact]
        public void TimeReplyKeepsTheClockText()
        {
            // The clock text after the command is returned, so cutting its fraction and trimming
            // gives 10:15:04; a reply with no time gives null.
            Assert.Equal("10:15:04", OnAirStringTimeUtil.cutMilliSeconds(OnAirCmdParser.parsePlayerTimeCmd("Player.Time 10:15:04.12")).Trim());
            Assert.Null(OnAirCmdParser.parsePlayerTimeCmd("Player.Time"));
        }
    }
}
