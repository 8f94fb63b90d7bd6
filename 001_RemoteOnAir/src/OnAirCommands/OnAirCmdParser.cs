/*
 * Turns space-separated text command lines (schedule items, player video, title, sound and pause
 * reports, periodic time, peak and state messages, and folder listings) into state objects or
 * plain values. Most parsers skip a fixed prefix by its length and walk the fields with a
 * pos/nextpos pair over single spaces. They return null when a separator is missing or, through a
 * try/catch, when a parse or Substring call throws. Schedule items find an embedded player command
 * by keyword and pass it to the same internal parsers the Player methods use after reading their
 * start, played and wait fields. The class holds only constants, so calls need no order.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Xml;

namespace RemoteOnAir.OnAirCommands
{
    /// <summary>
    /// Static and without instance state: each method works only on its arguments and the constants
    /// declared at the end of the class.
    /// </summary>
    static class OnAirCmdParser
    {
        //================================================================================================
        #region public_interfaces
        static public BlockInfo parseBlockInfoCmd(string cmd)
        {
            // Reads ten space-separated parts, skipping the first, into a BlockInfo; anything
            // after the tenth part becomes the block's command text. The object is built inside
            // the try, so a null line, a missing part or a non-numeric number all end in the catch
            // and a null result.
            BlockInfo blockInfo = null;
            try
            {
                blockInfo = new BlockInfo();
                // Limiting the split to eleven pieces keeps spaces inside the trailing command
                // intact. Example: "B 1 2 00:00:01 00:00:00 00:00:05 7 8 0 3 Player.Video x y"
                // gives ten fixed parts and an eleventh piece "Player.Video x y". Split keeps
                // empty entries, so two adjacent spaces shift every later field and usually make
                // an int.Parse throw.
                string[] arr = cmd.Trim().Split(s_cmdSeparator, _cmdPartCount + 1);

                // Fewer than ten pieces means a fixed field is missing; exactly ten is accepted
                // and leaves Command null.
                if (arr.Length < _cmdPartCount)
                    return null;

                blockInfo.ScheduleNumber = int.Parse(arr[1]);
                blockInfo.BlockNumber = int.Parse(arr[2]);
                blockInfo.StartTime = arr[3];
                blockInfo.PlayedTime = arr[4];
                blockInfo.Duration = arr[5];
                blockInfo.EditID = int.Parse(arr[6]);
                blockInfo.BlockID = int.Parse(arr[7]);
                blockInfo.BlockPosition = int.Parse(arr[8]);
                blockInfo.BlockLength = int.Parse(arr[9]);

                // Only an eleventh piece carries command text; with exactly ten pieces Command is
                // null rather than an empty string.
                blockInfo.Command = (arr.Length == _cmdPartCount + 1) ? arr[_cmdPartCount] : null;
            }
            catch (Exception)
            {
                // Exceptions from Trim on a null line or from int.Parse on a non-numeric or
                // overflowing field land here, so callers see either a fully filled BlockInfo or
                // null.
                blockInfo = null;
            }

            return blockInfo;
        }

        static public ScheduleExCmdState parseScheduleExCmd(string cmd)
        {
            // Splits the trimmed line on single spaces with no piece limit, so each field is one
            // token and tokens past the eighth are ignored. A three-token line is a slot with no
            // command; any other line needs at least eight tokens, the first of which is skipped.
            ScheduleExCmdState schCmdState = null;
            try
            {
                schCmdState = new ScheduleExCmdState();
                string[] arr = cmd.Trim().Split(s_cmdSeparator);

                // Exactly three tokens returns at once with NoCommand; none of the tokens are
                // parsed, so the schedule number and line fields stay at their defaults.
                if (arr.Length == 3)
                {
                    schCmdState.m_blockType = ScheduleExCmdState.BlockType.NoCommand;
                    return schCmdState;
                }

                // Four to seven tokens cannot fill the fields below and give null.
                if (arr.Length < 8)
                    return null;

                // Tokens one, two, six and seven must be integers; a failing int.Parse drops into
                // the catch and the method returns null even though earlier fields were already
                // stored.
                schCmdState.m_scheduleNumber = int.Parse(arr[1]);
                schCmdState.m_line = int.Parse(arr[2]);
                schCmdState.m_state = arr[3];
                schCmdState.m_startDate = arr[4];
                schCmdState.m_startTime = arr[5];
                schCmdState.m_logo = int.Parse(arr[6]);
                schCmdState.m_title = int.Parse(arr[7]);
            }
            catch (Exception)
            {
                schCmdState = null;
            }

            return schCmdState;
        }

        /// <summary>
        /// 時間の片方(All等)または両方に数値以外が含まれる場合、全て0に。
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static double StringToDouble(string str)
        {
            // Every bracketed delay or fade value found by the parsers goes through here. Null or
            // empty input gives 0 without any parsing.
            if (String.IsNullOrEmpty(str)) return 0;

            double result = 0;

            // NumberFormatInfo.CurrentInfo.NumberDecimalSeparator が使えなかった。
            // 小数点の違いをここで調整する
            if (!Double.TryParse(str, NumberStyles.Float, NumberFormatInfo.CurrentInfo, out result))
            {
                // Only one direction of swap is applied: a string holding a point has all points
                // turned into commas, and only a string with no point has its commas turned into
                // points.
                if (str.Contains("."))
                {
                    str = str.Replace('.', ',');
                }
                else if (str.Contains(","))
                {
                    str = str.Replace(',', '.');
                }
                // The retry uses Double.TryParse's default style, still with the current culture;
                // when it also fails, TryParse leaves result at 0, so bad text never throws from
                // this method.
                Double.TryParse(str, out result);
            }
            return result;

        }

        //================================================================================================
        /// <summary>
        /// Schedule.Item n line logo title [コマンド]
        /// </summary>
        /// <param name="cmd"></param>
        static public ScheduleCmdState parseScheduleCmd(string cmd)
        {
            // Parses a schedule item line: after the prefix come schedule number, line, logo and
            // title numbers, then an optional embedded command. The embedded command is identified
            // by keyword search and passed to the internal parsers shared with the Player methods,
            // whose result goes into the matching sub-state field; misc markers, waits, times and
            // comments are decoded here.
            ScheduleCmdState schCmdState = null;

            try
            {
                // These phrases are searched literally, spaces and trailing digit included, so
                // only these exact spellings are recognized.
                string operator_str = "wait operator 0";
                string follow_str = "wait follow 0";
                string time_str = "wait time";
                string comment_str = "comment";


                schCmdState = new ScheduleCmdState();

                // The prefix text is not compared; its length plus one space is simply skipped.
                // With the twelve-character prefix the schedule number starts at offset 13, so a
                // line that does not start with that prefix and a space is misread or fails
                // int.Parse.
                int pos = _schItemPrefix.Length + 1;
                int nextpos = cmd.IndexOf(" ", pos);
                // A line with nothing after the schedule number is treated as malformed and gives
                // null.
                if (nextpos == -1)
                    return null;

                schCmdState.m_scheduleNumber = int.Parse(cmd.Substring(pos, nextpos - pos));

                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                // When no space follows the token after the schedule number, that token is not
                // parsed as the line number; the result carries only the schedule number and
                // BlockType.Empty.
                if (nextpos == -1)
                {
                    schCmdState.m_blockType = ScheduleCmdState.BlockType.Empty;
                    return schCmdState;
                }

                schCmdState.m_line = int.Parse(cmd.Substring(pos, nextpos - pos));

                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                // Logo and title must each be followed by a space; a line ending right after
                // either gives null.
                if (nextpos == -1)
                    return null;

                schCmdState.m_logo = int.Parse(cmd.Substring(pos, nextpos - pos));

                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                schCmdState.m_title = int.Parse(cmd.Substring(pos, nextpos - pos));

                // From here pos marks the start of the embedded command text.
                pos = nextpos + 1;

                // These markers are searched in the whole line, not only after pos, and take
                // priority over every keyword test below; the result gets BlockType.Misc and no
                // sub-state.
                if (cmd.Contains("repeat block"))
                {
                    schCmdState.m_miscCmdType = ScheduleCmdState.MiscCmdType.RepeatBlock;
                    schCmdState.m_blockType = ScheduleCmdState.BlockType.Misc;
                    return schCmdState;
                }

                if (cmd.Contains("repeat script"))
                {
                    schCmdState.m_miscCmdType = ScheduleCmdState.MiscCmdType.RepeatScript;
                    schCmdState.m_blockType = ScheduleCmdState.BlockType.Misc;
                    return schCmdState;
                }

                // The search is case-sensitive and must match the sender's spelling exactly.
                if (cmd.Contains("switch shedule"))
                {
                    schCmdState.m_miscCmdType = ScheduleCmdState.MiscCmdType.SwitchSchedule;
                    schCmdState.m_blockType = ScheduleCmdState.BlockType.Misc;
                    return schCmdState;
                }

                // When the command part is one word with no following space, only pauseAllFinish
                // (compared ignoring case) goes on to the keyword search; any other single word,
                // or no text at all, makes an Empty block. Example: "... 0 0 pauseAllFinish"
                // reaches the pause branch, while "... 0 0 cut" returns Empty.
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                {
                    if(string.Compare(cmd.Substring(pos), "pauseAllFinish", true) != 0)
                    {
                        schCmdState.m_blockType = ScheduleCmdState.BlockType.Empty;
                        return schCmdState;
                    }
                }


                // 作成タイプ取得
                int idx = 0;
                {
                    // Empty is the default the player branches below leave in place: for video,
                    // title, sound, pause and comment commands the block type stays Empty and the
                    // non-null sub-state field tells the caller which kind was found. An internal
                    // parser that fails returns null, so such a result can have Empty and no
                    // sub-state at all.
                    schCmdState.m_blockType = ScheduleCmdState.BlockType.Empty;

                    // Player.Video
                    if ((idx = cmd.IndexOf("movie")) != -1 ||
                        (idx = cmd.IndexOf("movieex")) != -1 ||
                        (idx = cmd.IndexOf("picture")) != -1 ||
                        (idx = cmd.IndexOf("pictureex")) != -1 ||
                        (idx = cmd.IndexOf("video1")) != -1 ||
                        (idx = cmd.IndexOf("video2")) != -1 ||
                        (idx = cmd.IndexOf("video3")) != -1 ||
                        (idx = cmd.IndexOf("video4")) != -1 ||
                        (idx = cmd.IndexOf("video5")) != -1 ||
                        (idx = cmd.IndexOf("video6")) != -1 ||
                        (idx = cmd.IndexOf("video7")) != -1 ||
                        (idx = cmd.IndexOf("video8")) != -1 ||
                        (idx = cmd.IndexOf("default1")) != -1 ||
                        (idx = cmd.IndexOf("default2")) != -1 ||
                        (idx = cmd.IndexOf("default3")) != -1 ||
                        (idx = cmd.IndexOf("default4")) != -1 ||
                        (idx = cmd.IndexOf("rpmfragment")) != -1
                        )
                    {
                        // Each IndexOf scans the whole line and the first keyword found decides
                        // the branch. A longer keyword that starts with a listed shorter one, such
                        // as movieex after movie, is found by the shorter test at the same index,
                        // so the substring still starts with the full word and the internal parser
                        // tells them apart. Video keywords are tried before title, sound and pause
                        // ones.
                        schCmdState.m_videoCmdState = new PlayerVideoCmdState();

                        // The internal parser receives text starting at the keyword, without the
                        // start, played and wait fields a Player.Video line carries. It returns
                        // the same instance it was given, or null, and either is stored as is.
                        schCmdState.m_videoCmdState = parsePlayerVideoCmdInternal(cmd.Substring(idx), schCmdState.m_videoCmdState);
                        return schCmdState;
                    }

                    // Player.Title
                    if ((idx = cmd.IndexOf("titleMovie")) != -1 ||
                        (idx = cmd.IndexOf("titleMovieEx")) != -1 ||
                        (idx = cmd.IndexOf("titlePicture")) != -1 ||
                        (idx = cmd.IndexOf("titlePictureEx")) != -1 ||
                        (idx = cmd.IndexOf("titleScript")) != -1 ||
                        (idx = cmd.IndexOf("titleScriptEx")) != -1 ||
                        (idx = cmd.IndexOf("titleOff")) != -1
                        )
                    {
                        // Title keywords are reached only when no video keyword appears anywhere
                        // in the line; IndexOf here is case-sensitive, so titleMovie does not
                        // trigger the lowercase movie test above.
                        schCmdState.m_titleCmdState = new PlayerTitleCmdState();
                        schCmdState.m_titleCmdState = parsePlayerTitleCmdInternal(cmd.Substring(idx), schCmdState.m_titleCmdState);

                        return schCmdState;
                    }

                    // Player.Sound
                    if ((idx = cmd.IndexOf("sound")) != -1 ||
                        (idx = cmd.IndexOf("soundOff")) != -1 ||
                        (idx = cmd.IndexOf("soundex")) != -1 ||

                        (idx = cmd.IndexOf("auxOn1")) != -1 ||
                        (idx = cmd.IndexOf("auxOff1")) != -1 ||
                        (idx = cmd.IndexOf("auxOn2")) != -1 ||
                        (idx = cmd.IndexOf("auxOff2")) != -1 ||
                        (idx = cmd.IndexOf("auxOn3")) != -1 ||
                        (idx = cmd.IndexOf("auxOff3")) != -1 ||
                        (idx = cmd.IndexOf("auxOn4")) != -1 ||
                        (idx = cmd.IndexOf("auxOff4")) != -1 ||
                        (idx = cmd.IndexOf("auxOn")) != -1 ||
                        (idx = cmd.IndexOf("auxOff")) != -1
                        )
                    {
                        // soundOff and soundex are found by the sound test at their own index, so
                        // the internal parser still sees the full word; aux keywords are tested
                        // only when no sound keyword appears.
                        schCmdState.m_soundCmdState = new PlayerSoundCmdState();
                        schCmdState.m_soundCmdState = parsePlayerSoundCmdInternal(cmd.Substring(idx), schCmdState.m_soundCmdState);


                        return schCmdState;
                    }

                    // Player.Pause
                    if ((idx = cmd.IndexOf("titleObjOn")) != -1 ||
                        (idx = cmd.IndexOf("titleObjOff")) != -1 ||
                        (idx = cmd.IndexOf("titleObjAbort")) != -1 ||
                        (idx = cmd.IndexOf("titleObjLoad")) != -1 ||
                        (idx = cmd.IndexOf("titleObjLoadEx")) != -1 ||
                        (idx = cmd.IndexOf("titleObjReset")) != -1 ||
                        (idx = cmd.IndexOf("titleObjWait")) != -1 ||
                        (idx = cmd.IndexOf("gpiwaitshout")) != -1 ||
                        (idx = cmd.IndexOf("pause")) != -1 ||
                        (idx = cmd.IndexOf("waitshout")) != -1 ||
                        (idx = cmd.IndexOf("gpishout")) != -1 ||
                        (idx = cmd.IndexOf("messageshout")) != -1 ||
                        (idx = cmd.IndexOf("shout")) != -1 ||
                        (idx = cmd.IndexOf("titleObjGroupOff")) != -1 ||
                        (idx = cmd.IndexOf("titleObjGroupOn")) != -1 ||
                        (idx = cmd.IndexOf("titleObjGroupAbort")) != -1 ||
                        (idx = cmd.IndexOf("pauseAllFinish")) != -1 ||
                        (idx = cmd.IndexOf("markstart")) != -1 ||
                        (idx = cmd.IndexOf("markstop")) != -1
                        )
                    {
                        // Pause keywords come last among the player groups, so a line containing
                        // any video, title or sound keyword never reaches them; pauseAllFinish is
                        // found by the pause test at its own index and the internal parser
                        // separates the two.
                        schCmdState.m_pauseCmdState = new PlayerPauseCmdState();
                        schCmdState.m_pauseCmdState = parsePlayerPauseCmdInternal(cmd.Substring(idx), schCmdState.m_pauseCmdState);

                        return schCmdState;
                    }


                    // operator
                    if ((idx = cmd.IndexOf(operator_str)) != -1)
                    {
                        // For an operator wait the comment is all text after the phrase, starting
                        // with the character right after it.
                        schCmdState.m_blockType = ScheduleCmdState.BlockType.Operator;
                        schCmdState.m_comment = cmd.Substring(idx + operator_str.Length);
                    }
                    // follow
                    else if ((idx = cmd.IndexOf(follow_str)) != -1)
                    {
                        schCmdState.m_blockType = ScheduleCmdState.BlockType.Follow;

                        // The extra one skips the separator after the phrase; if the line ends at
                        // the phrase, Substring throws and the catch returns null.
                        schCmdState.m_comment = cmd.Substring(idx + follow_str.Length + 1);
                    }
                    // time
                    else if ((idx = cmd.IndexOf(time_str)) != -1)
                    {
                        // 時間
                        pos = idx + time_str.Length + 1;
                        // A time wait reads a start time that must be followed by a space, then
                        // expects a bracketed fade value; without a bracket right after the time,
                        // no block type is set and the result keeps Empty with only the start time
                        // filled.
                        nextpos = cmd.IndexOf(" ", pos);
                        if (nextpos == -1)
                            return null;

                        schCmdState.m_startTime = cmd.Substring(pos, nextpos - pos);

                        pos = nextpos + 1;

                        if (pos < cmd.Length && cmd[pos] == '[')
                        {
                            // フェードアウト
                            nextpos = cmd.IndexOf(" ", pos);
                            if (nextpos == -1)
                                return null;
                            {
                                // Example: "[1.50]" is trimmed to "1.50" and StringToDouble gives
                                // 1.5; the fade value must be followed by a space or the method
                                // returns null.
                                string tmp = cmd.Substring(pos, nextpos - pos);
                                // [0.00] ... はフェードアウト秒数。[0.00]削除
                                tmp = tmp.Trim('[', ']');
                                schCmdState.m_fadeOut = StringToDouble(tmp);

                                pos = nextpos + 1;
                            }

                            // アクティブ？
                            string temp_str = "active";
                            // IndexOf with a start offset of pos equals pos only when the match
                            // begins exactly there, so active must be the very next word; pos then
                            // moves past it and its separator so the comment excludes it.
                            if (cmd.IndexOf(temp_str, pos) == pos)
                            {
                                schCmdState.m_blockType = ScheduleCmdState.BlockType.TimeActive;
                                pos += temp_str.Length + 1;
                            }
                            else
                            {
                                schCmdState.m_blockType = ScheduleCmdState.BlockType.Time;
                            }

                            // コメント
                            schCmdState.m_comment = cmd.Substring(pos);
                        }
                    }
                    // comment
                    else if ((idx = cmd.IndexOf(comment_str)) != -1)
                    {

                        // A comment line stores its text in a comment sub-state rather than in
                        // m_comment, and the block type stays Empty. The text starts two
                        // characters after the keyword, skipping the separator and one more
                        // character; a line that ends too soon throws and yields null.
                        schCmdState.m_commentCmdState = new PlayerCommentCmdState();
                        // コメント
                        schCmdState.m_commentCmdState.m_comment = cmd.Substring(idx + comment_str.Length + 2);
                    }

                    else
                    {
                        // No known keyword anywhere in the command part: the numbers read so far
                        // are kept and the block is marked Unknown.
                        schCmdState.m_blockType = ScheduleCmdState.BlockType.Unknown;
                        return schCmdState;
                    }
                }
            }
            catch (Exception)
            {
                // int.Parse failures, Substring range errors and index errors raised inside the
                // internal parsers all end here, since those parsers have no try of their own.
                schCmdState = null;
            }

            return schCmdState;
        }

        //=====================================================================
        /// <summary>
        /// Player.TitleButton 0 {objectFilename} 1 1 0 0:00:20.0 0:00:20.0 TEST  
        /// 
        /// 文字化け回避のためにTaskNameは最後に二重引用符で囲んで格納
        /// </summary>
        /// <param name="cmd"></param>
        static public PlayerTitleButtonCmdState parsePlayerTitleButtonCmd(string cmd)
        {
            // Reads a title-button line: button number, then either nothing (button hidden) or an
            // object name in braces, on flag, run state, loop count, two time strings and a task
            // name. Any missing separator gives null, and a parse error gives null through the
            // catch.
            PlayerTitleButtonCmdState ptbCmdState = null;
            try
            {
                ptbCmdState = new PlayerTitleButtonCmdState();
                string temp_str = "Player.TitleButton";
                // The prefix is skipped by length; with its eighteen characters the button number
                // starts at offset 19 and must be followed by a space.
                int pos = temp_str.Length + 1;
                int nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                ptbCmdState.m_buttonNum = int.Parse(cmd.Substring(pos, nextpos - pos));


                pos = nextpos + 1;
                // The hidden case is detected by total length: prefix, space, one-character button
                // number and one trailing space make 21 characters, so only a single-digit button
                // number with exactly one trailing space is taken as hidden.
                if (cmd.Length == (temp_str.Length + 3))    // "Player.TitleButton" + " " + buttonNuber
                {
                    // ボタン非表示
                    ptbCmdState.m_bButtonState = false;
                    return ptbCmdState;
                }

                ptbCmdState.m_bButtonState = true;


                // The object name ends at the first brace followed by a space, and pos then jumps
                // two characters past that brace. Example: "{intro} 1 1 0 ..." gives intro after
                // trimming braces and spaces.
                nextpos = cmd.IndexOf("} ", pos);
                if (nextpos == -1)
                    return null;

                ptbCmdState.m_objectName = cmd.Substring(pos, nextpos - pos);
                ptbCmdState.m_objectName = ptbCmdState.m_objectName.Trim('{', '}', ' ');

                pos = nextpos + 2;
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                // Only the exact token "1" counts as on; any other token is off.
                ptbCmdState.m_bOnState = (cmd.Substring(pos, nextpos - pos) == "1") ? true : false;


                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                {
                    // Tokens 0, 1 and 2 map to Stop, Run and Stopping; any other token leaves the
                    // run state as the new object had it.
                    string tmp = cmd.Substring(pos, nextpos - pos);

                    if (tmp == "0")
                        ptbCmdState.m_runState = PlayerTitleButtonCmdState.TitleButtonRunState.Stop;
                    else if (tmp == "1")
                        ptbCmdState.m_runState = PlayerTitleButtonCmdState.TitleButtonRunState.Run;
                    else if (tmp == "2")
                        ptbCmdState.m_runState = PlayerTitleButtonCmdState.TitleButtonRunState.Stopping;
                }


                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                ptbCmdState.m_loopCount = int.Parse(cmd.Substring(pos, nextpos - pos));


                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                ptbCmdState.m_resTimeStr = cmd.Substring(pos, nextpos - pos);

                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                ptbCmdState.m_durationTimeStr = cmd.Substring(pos, nextpos - pos);


                pos = nextpos + 1;
                // The task name starts as the rest of the line, spaces included.
                ptbCmdState.m_taskName = cmd.Substring(pos);

                // When a quote appears, the name becomes the text between the first and second
                // quote, dropping anything around them; with only one quote, TrimStart removes
                // quote characters only from the start. Example: "Cue A" x gives Cue A.
                pos = ptbCmdState.m_taskName.IndexOf('"');
                if (pos != -1)
                {
                    nextpos = ptbCmdState.m_taskName.IndexOf('"', pos + 1);
                    if (nextpos != -1)
                    {
                        ptbCmdState.m_taskName = ptbCmdState.m_taskName.Substring(pos + 1, nextpos - pos - 1);
                    }
                    else
                    {
                        ptbCmdState.m_taskName = ptbCmdState.m_taskName.TrimStart('"');
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions from int.Parse or Substring land here and make the whole result null.
                ptbCmdState = null;
            }

            return ptbCmdState;
        }

        //=====================================================================
        /// <summary>
        /// Player.Video 00:00:10.00 00:00:03.00 0 movie {c:\video\MOVIE.MQF} 
        /// </summary>
        /// <param name="cmd"></param>
        static public PlayerVideoCmdState parsePlayerVideoCmd(string cmd)
        {
            // A Player.Video line holds keyword, start time, played time and wait flag as its
            // first four space-separated parts; the fifth part, kept whole, is the video command
            // handed to the internal parser.
            PlayerVideoCmdState pvCmdState = null;

            try
            {
                pvCmdState = new PlayerVideoCmdState();
                // With a limit of five, Split puts everything after the fourth separator into the
                // last piece, spaces included. The line is not trimmed, so a leading space adds an
                // empty first piece and shifts every field.
                string[] arr = cmd.Split(s_cmdSeparator, _pvCmdPartCount);

                // Fewer than five pieces means the video command is missing.
                if (arr.Length < _pvCmdPartCount)
                    return null;

                pvCmdState.m_startTimeStr = arr[1];
                pvCmdState.m_playedTimeStr = arr[2];
                // Only the exact token "1" sets the wait flag.
                pvCmdState.m_bWait = (arr[3] == "1") ? true : false;

                // The internal parser may return null, which then becomes this method's result.
                pvCmdState = parsePlayerVideoCmdInternal(arr[4], pvCmdState);
            }
            catch (Exception)
            {
                pvCmdState = null;
            }

            return pvCmdState;
        }

        //---------------------------------------------------------------------
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} rpmfragment {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} movie (<{3:hh\\:mm\\:ss\\.ff}> {4:hh\\:mm\\:ss\\.ff}) [{5:0.00}] {6}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} movie (<{3:hh\\:mm\\:ss\\.ff}> {4:hh\\:mm\\:ss\\.ff}) [{5:0.00}] {6}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} movie (<{3:hh\\:mm\\:ss\\.ff}> {4:hh\\:mm\\:ss\\.ff}) [{5:0.00}] {6}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} video1 {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} video2 {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} video3 {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} video4 {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} video5 {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} video6 {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} video7 {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} video8 {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} default1 {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} default2 {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} default3 {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} default4 {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} picture {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} movieex (<{3:hh\\:mm\\:ss\\.ff}> {4:hh\\:mm\\:ss\\.ff}) [{5:0.00}] {6}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} movieex (<{3:hh\\:mm\\:ss\\.ff}> {4:hh\\:mm\\:ss\\.ff}) [{5:0.00}] {6}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} movieex (<{3:hh\\:mm\\:ss\\.ff}> {4:hh\\:mm\\:ss\\.ff}) [{5:0.00}] {6}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} pictureex {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Video {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} rpmfragment {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        static PlayerVideoCmdState parsePlayerVideoCmdInternal(string cmd, PlayerVideoCmdState cmdState)
        {
            // Fills cmdState from text starting at the video type word and returns it, or null
            // when a required separator or bracket is missing. There is no try block here; both
            // callers run it inside theirs, so index and parse exceptions here turn into a null
            // result there. The type word must be followed by a space, so a bare word at the end
            // of the text gives null.
            int pos = 0;
            int nextpos = cmd.IndexOf(" ", pos);
            if (nextpos == -1)
                return null;

            string temp_str = cmd.Substring(pos, nextpos - pos);

            // movieex and pictureex share the Movie and Picture types, so the same branches below
            // parse them as movie and picture.
            if (temp_str == "rpmfragment")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.RPMFragment;
            }
            else if (temp_str == "movie") 
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Movie;
            }
            else if (temp_str == "movieex")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Movie;
            }
            else if (temp_str == "picture")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Picture;
            }
            else if (temp_str == "pictureex")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Picture;
            }
            else if (temp_str == "video1")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Video1;
            }
            else if (temp_str == "video2")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Video2;
            }
            else if (temp_str == "video3")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Video3;
            }
            else if (temp_str == "video4")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Video4;
            }
            else if (temp_str == "video5")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Video5;
            }
            else if (temp_str == "video6")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Video6;
            }
            else if (temp_str == "video7")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Video7;
            }
            else if (temp_str == "video8")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Video8;
            }
            else if (temp_str == "default1")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Default1;
            }
            else if (temp_str == "default2")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Default2;
            }
            else if (temp_str == "default3")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Default3;
            }
            else if (temp_str == "default4")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Default4;
            }
            else
            {
                // A non-empty word that is not listed returns Unknown with nothing else read; an
                // empty word arises only when the text starts with a space, and gives Empty.
                if (temp_str.Length > 0)
                {
                    cmdState.m_videoType = PlayerVideoCmdState.VideoType.Unknown;
                    return cmdState;
                }

                // 空コマンド
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Empty;
                return cmdState;
            }


            pos = nextpos + 1;
            // Movie layout: optional <trim start>, a duration token that may be wrapped in
            // parentheses, an optional bracketed delay, then the file name. Example: movie
            // <00:00:01.00> (00:00:05.00) [0.50] "C:\a.mqf" gives trim start 00:00:01.00, duration
            // 00:00:05.00 with the wait state set, delay 0.5 and file name C:\a.mqf.
            if (cmdState.m_videoType == PlayerVideoCmdState.VideoType.Movie)
            {
                // Trimタグがないときはコマンドの一部を実施する
                // ※エディットコピーしたものでは削られているかもしれないので
                if (cmd[pos] == '<')
                {
                    nextpos = cmd.IndexOf(">", pos);
                    if (nextpos == -1)
                        return null;

                    // Moving one past the closing angle bracket keeps it in the substring for
                    // trimming, and pos then skips the space that follows it.
                    nextpos += 1;

                    cmdState.m_bIsTrimEdited = true;
                    cmdState.m_startTrimTimeStr = cmd.Substring(pos, nextpos - pos);
                    cmdState.m_startTrimTimeStr = cmdState.m_startTrimTimeStr.Trim('<', '>', ' ');
                    pos = nextpos + 1;
                }

                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                cmdState.m_durationTimeStr = cmd.Substring(pos, nextpos - pos);
                // Parentheses around the duration are the only sign of the current wait state;
                // they are trimmed away afterwards.
                cmdState.m_bCurrWaitState = cmdState.m_durationTimeStr.Contains("(");
                cmdState.m_durationTimeStr = cmdState.m_durationTimeStr.Trim('(', ')', ' ');

                pos = nextpos + 1;
                // A bracketed delay must be followed by a space, otherwise the text is rejected
                // with null.
                if (cmd[pos] == '[')
                {
                    nextpos = cmd.IndexOf(" ", pos);
                    if (nextpos != -1)
                    {
                        string tmp = cmd.Substring(pos, nextpos - pos);
                        // [0.00] ... はディレイ（秒）。[0.00]削除
                        tmp = tmp.Trim('[', ']');
                        cmdState.m_delay = StringToDouble(tmp);
                        pos = nextpos + 1;
                    }
                    else
                    {
                        return null;
                    }
                }

                // The file name defaults to all remaining text; only a name that starts with a
                // quote and has a closing quote is cut to the text between them, dropping anything
                // after the closing quote.
                cmdState.m_fileName = cmd.Substring(pos);

                // 二重引用符が入っているのと
                // 二重引用符がないのも混在しているようだ。
                if (cmd[pos] == '"')
                {
                    nextpos = cmd.IndexOf("\"", pos + 1);
                    if (nextpos != -1)
                    {
                        cmdState.m_fileName = cmd.Substring(pos + 1, nextpos - pos - 1);

                        pos = nextpos + 1;
                    }
                }
            }
            else if (cmdState.m_videoType == PlayerVideoCmdState.VideoType.Video1 || cmdState.m_videoType == PlayerVideoCmdState.VideoType.Video2 ||
                cmdState.m_videoType == PlayerVideoCmdState.VideoType.Video3 || cmdState.m_videoType == PlayerVideoCmdState.VideoType.Video4 ||
                cmdState.m_videoType == PlayerVideoCmdState.VideoType.Video5 || cmdState.m_videoType == PlayerVideoCmdState.VideoType.Video6 ||
                cmdState.m_videoType == PlayerVideoCmdState.VideoType.Video7 || cmdState.m_videoType == PlayerVideoCmdState.VideoType.Video8 ||
                cmdState.m_videoType == PlayerVideoCmdState.VideoType.Default1 || cmdState.m_videoType == PlayerVideoCmdState.VideoType.Default2 ||
                cmdState.m_videoType == PlayerVideoCmdState.VideoType.Default3 || cmdState.m_videoType == PlayerVideoCmdState.VideoType.Default4 ||
                cmdState.m_videoType == PlayerVideoCmdState.VideoType.Picture)
            {
                // Video, default and picture layout: a duration token, an optional bracketed delay
                // that may also end the text, and for pictures a file name. When the duration is
                // the last token it is still trimmed of parentheses, but the wait state is set
                // false without looking for them and nothing more is read.
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                {
                    cmdState.m_durationTimeStr = cmd.Substring(pos);
                    cmdState.m_bCurrWaitState = false;
                    cmdState.m_durationTimeStr = cmdState.m_durationTimeStr.Trim('(', ')', ' ');
                }
                else
                {
                    cmdState.m_durationTimeStr = cmd.Substring(pos, nextpos - pos);
                    cmdState.m_bCurrWaitState = cmdState.m_durationTimeStr.Contains("(");
                    cmdState.m_durationTimeStr = cmdState.m_durationTimeStr.Trim('(', ')', ' ');

                    pos = nextpos + 1;
                    // Unlike the movie branch, the delay here may be the final token: with no
                    // following space the bracket runs to the end of the text and pos stays where
                    // it is.
                    if (pos < cmd.Length && cmd[pos] == '[')
                    {
                        nextpos = cmd.IndexOf(" ", pos);

                        string tmp = string.Empty;
                        if (nextpos == -1)
                        {
                            tmp = cmd.Substring(pos);
                        }
                        else
                        {
                            tmp = cmd.Substring(pos, nextpos - pos);
                        }

                        // [0.00] ... はディレイ（秒）。[0.00]削除
                        tmp = tmp.Trim('[', ']');
                        cmdState.m_delay = StringToDouble(tmp);
                        if (nextpos != -1)
                        {
                            pos = nextpos + 1;
                        }
                    }
            

                    // Only pictures take a file name here, cut from quotes the same way as for
                    // movies; video and default inputs store none.
                    if (cmdState.m_videoType == PlayerVideoCmdState.VideoType.Picture)
                    {

                        cmdState.m_fileName = cmd.Substring(pos);

                        // 二重引用符が入っているのと
                        // 二重引用符がないのも混在しているようだ。
                        if (cmd[pos] == '"')
                        {
                            nextpos = cmd.IndexOf("\"", pos + 1);
                            if (nextpos != -1)
                            {
                                cmdState.m_fileName = cmd.Substring(pos + 1, nextpos - pos - 1);
                                pos = nextpos + 1;
                            }
                        }

                    }
                    else
                    {
                        // ビデオはファイル名は基本ない
                    }

                }
            }
            else if (cmdState.m_videoType == PlayerVideoCmdState.VideoType.RPMFragment)
            {
                // RPMFragment
                // ===========
                nextpos = cmd.IndexOf(" ", pos);
                // RPM fragment layout: duration, optional delay, then a name running up to a
                // brace; the duration must be followed by a space.
                if (nextpos == -1)
                    return null;

                cmdState.m_durationTimeStr = cmd.Substring(pos, nextpos - pos);

                cmdState.m_bCurrWaitState = cmdState.m_durationTimeStr.Contains("(");
                cmdState.m_durationTimeStr = cmdState.m_durationTimeStr.Trim('(', ')', ' ');

                pos = nextpos + 1;
                if (cmd[pos] == '[')
                {
                    nextpos = cmd.IndexOf(" ", pos);
                    if (nextpos != -1)
                    {
                        string tmp = cmd.Substring(pos, nextpos - pos);
                        // [0.00] ... はディレイ（秒）。[0.00]削除
                        tmp = tmp.Trim('[', ']');
                        cmdState.m_delay = StringToDouble(tmp);
                        pos = nextpos + 1;
                    }
                    else
                    {
                        return null;
                    }
                }

                // The name stops one character before the first brace at or after pos, dropping
                // the separator in front of it; without a brace the whole rest is the name.
                // Example: "frag1 {x}" gives frag1.
                nextpos = cmd.IndexOf("{", pos);
                if (nextpos == -1)
                {
                    cmdState.m_fileName = cmd.Substring(pos);
                }
                else
                {
                    cmdState.m_fileName = cmd.Substring(pos, nextpos - pos - 1);
                }
            }


            // The instance passed in comes back, so callers can assign the result over their own
            // reference and treat null as failure.
            return cmdState;
        }


        //=====================================================================
        /// <summary>
        /// Player.Title 00:00:07.28 00:00:02.00 1 {C:\title\PT060706.MQF}
        /// ※ボタンを押したときは経過時間を引き伸ばして送ってくるので(2010/12/15の自宅UDPキャプチャにて確認)、表示用には無視
        /// </summary>
        /// <param name="cmd"></param>
        static public PlayerTitleCmdState parsePlayerTitleCmd(string cmd)
        {
            // Expects "Player.Title start played wait type ...". The played time may be stretched
            // while a button is held.
            PlayerTitleCmdState ptCmdState = null;

            // Skips the prefix by length, reads start time, played time and wait flag as
            // single-space tokens, and passes the remaining text, starting at the type word, to
            // the internal title parser. Each of the three fields must be followed by a space or
            // the result is null.
            try
            {
                ptCmdState = new PlayerTitleCmdState();

                int pos = _playerTitlePrefix.Length + 1;
                // A line shorter than the prefix plus one space returns null here, before IndexOf,
                // which throws for a start index past the end.
                if (pos > cmd.Length)
                    return null;
                int nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                ptCmdState.m_startTimeStr = cmd.Substring(pos, nextpos - pos);

                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                ptCmdState.m_playedTimeStr = cmd.Substring(pos, nextpos - pos);


                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                // Only the exact token "1" counts as waiting.
                ptCmdState.m_bWait = (cmd.Substring(pos, nextpos - pos) == "1") ? true : false;
                pos = nextpos + 1;

                ptCmdState = parsePlayerTitleCmdInternal(cmd.Substring(pos), ptCmdState);

            }
            catch (Exception)
            {
                ptCmdState = null;
            }

            return ptCmdState;
        }

        //---------------------------------------------------------------------
        // Player.Title {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} titleMovie (<{3:hh\\:mm\\:ss\\.ff}> {4:hh\\:mm\\:ss\\.ff}) [{5:0.00}] {6}
        // Player.Title {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} titleMovieEx (<{3:hh\\:mm\\:ss\\.ff}> {4:hh\\:mm\\:ss\\.ff}) [{5:0.00}] {6}
        // Player.Title {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} titlePicture {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Title {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} titlePictureEx {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Title {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} titleScript {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Title {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} titleScriptEx {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        // Player.Title {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} titleOff {3:hh\\:mm\\:ss\\.ff} [{4:0.00}] {5}
        static PlayerTitleCmdState parsePlayerTitleCmdInternal(string cmd, PlayerTitleCmdState cmdState)
        {
            // Expects the type word, a duration, an optional bracketed delay and, for movie,
            // picture and script titles, the file name. Matching is exact against the four type
            // constants, so any other non-empty word returns Unknown with no further fields.
            // Exceptions propagate to the calling parser's try.
            int pos = 0;
            int nextpos = cmd.IndexOf(" ", pos);
            if (nextpos == -1)
                return null;

            string temp_str = cmd.Substring(pos, nextpos - pos);
            if (temp_str == _ptCmdTypeMovie)
            {
                cmdState.m_titleType = PlayerTitleCmdState.TitleType.Movie;
            }
            else if (temp_str == _ptCmdTypePicture)
            {
                cmdState.m_titleType = PlayerTitleCmdState.TitleType.Picture;
            }
            else if (temp_str == _ptCmdTypeScript)
            {
                cmdState.m_titleType = PlayerTitleCmdState.TitleType.Script;
            }
            else if (temp_str == _ptCmdTypeOff)
            {
                cmdState.m_titleType = PlayerTitleCmdState.TitleType.Off;
            }
            else
            {
                if (temp_str.Length > 0)
                {
                    cmdState.m_titleType = PlayerTitleCmdState.TitleType.Unknown;
                    return cmdState;
                }

                // 空コマンド
                cmdState.m_titleType = PlayerTitleCmdState.TitleType.Empty;
                return cmdState;
            }



            // The duration must be followed by a space; text that ends at the duration returns
            // null, even for titleOff.
            pos = nextpos + 1;
            nextpos = cmd.IndexOf(" ", pos);
            if (nextpos == -1)
                return null;


            cmdState.m_durationTimeStr = cmd.Substring(pos, nextpos - pos);
            // Parentheses mark the current wait state and are then stripped.
            cmdState.m_bCurrWaitState = cmdState.m_durationTimeStr.Contains("(");
            cmdState.m_durationTimeStr = cmdState.m_durationTimeStr.Trim('(', ')', ' ');

            pos = nextpos + 1;
            // The delay is optional; when present it must be followed by a space or the text is
            // rejected with null.
            if (pos < cmd.Length && cmd[pos] == '[')
            {
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos != -1)
                {
                    string tmp = cmd.Substring(pos, nextpos - pos);
                    // [0.00] ... はディレイ（秒）。[0.00]削除
                    tmp = tmp.Trim('[', ']');
                    cmdState.m_delay = StringToDouble(tmp);
                    pos = nextpos + 1;
                }
                else
                {
                    return null;
                }
            }

            // The file name is the remaining text as it stands, surrounding quotes included;
            // titleOff stores none.
            if (cmdState.m_titleType == PlayerTitleCmdState.TitleType.Picture ||
                cmdState.m_titleType == PlayerTitleCmdState.TitleType.Movie ||
                cmdState.m_titleType == PlayerTitleCmdState.TitleType.Script)
            {

                // 必ず二重引用符は付くはず
                cmdState.m_fileName = cmd.Substring(pos);
            }

            return cmdState;
        }


        //================================================================================================
        
        /// <summary>
        /// Server.Time 1
        /// </summary>
        /// <param name="cmd"></param>
        static public int parseTwoPartCmd(string cmd)
        {
            // Returns the integer in the second space-separated token. Three outcomes differ:
            // "Server.Time 1" gives 1, a line with no second token gives int.MaxValue, and a
            // non-numeric second token gives 0 because TryParse writes 0 on failure. A null line
            // throws from Split, as there is no try here.
            char[] delimiters = new char[] { ' ' };
            string[] arr = cmd.Split(delimiters);

            int tm = int.MaxValue;

            if (arr.Length >= 2)
            {
                int.TryParse(arr[1], out tm);
            }
            
            return tm;
        }

        //================================================================================================
        /// <summary>
        /// Player.Sound 00:00:00.00 00:00:29.50 1 sound {c:\tempMount\studio.mqf} 
        /// </summary>
        /// <param name="cmd"></param>
        static public PlayerSoundCmdState parsePlayerSoundCmd(string cmd)
        {
            // Same walk as the title parser: prefix skipped by length, then start time, played
            // time and wait flag, each followed by a space, with the played time normalized before
            // the wait flag is read.
            PlayerSoundCmdState psCmdState = null;
            try
            {
                psCmdState = new PlayerSoundCmdState();

                int pos = _playerSoundPrefix.Length + 1;
                int nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;
                psCmdState.m_startTimeStr = cmd.Substring(pos, nextpos - pos);

                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                psCmdState.m_playedTimeStr = cmd.Substring(pos, nextpos - pos);
                // 再生中に"-99:99:94:4000"のような値が入ることがあるようだ
                if (psCmdState.m_playedTimeStr.Contains("-"))
                {
                    // Any minus sign anywhere in the played time replaces the whole value with
                    // zero time, so negative readings never reach the caller.
                    psCmdState.m_playedTimeStr = "00:00:00.00";
                }



                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                // Only the exact token "1" counts as waiting.
                psCmdState.m_bWait = (cmd.Substring(pos, nextpos - pos) == "1") ? true : false;
                pos = nextpos + 1;

                psCmdState = parsePlayerSoundCmdInternal(cmd.Substring(pos), psCmdState);
            }
            catch (Exception)
            {
                psCmdState = null;
            }

            return psCmdState;
        }

        //---------------------------------------------------------------------
        // Player.Sound {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} sound {3:hh\\:mm\\:ss\\.ff} {4:hh\\:mm\\:ss\\.ff} [{5:0.00}]  {C:\onair\movie.mqf}
        // Player.Sound {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} sound (<{3:hh\\:mm\\:ss\\.ff}> {4:hh\\:mm\\:ss\\.ff}) [{5:0.00}] {6}
        // Player.Sound {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} soundOff {3:hh\\:mm\\:ss\\.ff} [{4:0.00}]
        // Player.Sound {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} soundOff (<{3:hh\\:mm\\:ss\\.ff}>) [{4:0.00}]  {5}
        // Player.Sound {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} sound {3:hh\\:mm\\:ss\\.ff} {4:hh\\:mm\\:ss\\.ff} [0.00]  {5}
        static PlayerSoundCmdState parsePlayerSoundCmdInternal(string cmd, PlayerSoundCmdState cmdState)
        {
            // Recognizes exactly sound, soundOff, auxOn and auxOff; any other non-empty word,
            // including soundex and numbered aux words, returns Unknown with nothing else read.
            // Sound commands then read an optional trim start, a duration, an optional delay and
            // the file name, while the other three read only duration and delay. Exceptions
            // propagate to the calling parser's try.
            int pos = 0;
            int nextpos = cmd.IndexOf(" ", pos);
            if (nextpos == -1)
                return null;

            string temp_str = cmd.Substring(pos, nextpos - pos);
            if (temp_str == "sound")
            {
                cmdState.m_soundType = PlayerSoundCmdState.SoundType.Sound;
            }
            else if (temp_str == "soundOff")
            {
                cmdState.m_soundType = PlayerSoundCmdState.SoundType.Off;
            }
            else if (temp_str == "auxOn")
            {
                cmdState.m_soundType = PlayerSoundCmdState.SoundType.AuxOn;
            }
            else if (temp_str == "auxOff")
            {
                cmdState.m_soundType = PlayerSoundCmdState.SoundType.AuxOff;
            }
            else
            {
                if (temp_str.Length > 0)
                {
                    cmdState.m_soundType = PlayerSoundCmdState.SoundType.Unknown;
                    return cmdState;
                }

                // 空コマンド
                cmdState.m_soundType = PlayerSoundCmdState.SoundType.Empty;
                return cmdState;
            }


            pos = nextpos + 1;
            if (cmdState.m_soundType == PlayerSoundCmdState.SoundType.Sound)
            {
                // The trim start is looked for only when text remains after the type word.
                // Example: sound <00:00:02.00> 00:00:10.00 [0.00] {C:\s.mqf} gives trim start
                // 00:00:02.00, duration 00:00:10.00, delay 0 and file name {C:\s.mqf} with its
                // braces.
                if (pos < cmd.Length && cmd[pos] == '<')
                {
                    // Trimタグがないときはコマンドの一部を実施する
                    // ※エディットコピーしたものでは削られているかもしれないので
                    nextpos = cmd.IndexOf(">", pos);
                    if (nextpos == -1)
                        return null;

                    nextpos += 1;

                    cmdState.m_bIsTrimEdited = true;
                    cmdState.m_startTrimTimeStr = cmd.Substring(pos, nextpos - pos);
                    cmdState.m_startTrimTimeStr = cmdState.m_startTrimTimeStr.Trim('<', '>', ' ');
                    pos = nextpos + 1;
                }

                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                cmdState.m_durationTimeStr = cmd.Substring(pos, nextpos - pos);
                cmdState.m_bCurrWaitState = cmdState.m_durationTimeStr.Contains("(");
                cmdState.m_durationTimeStr = cmdState.m_durationTimeStr.Trim('(', ')', ' ');

                pos = nextpos + 1;
                // A bracketed delay must be followed by a space; otherwise the text gives null.
                if (cmd[pos] == '[')
                {
                    nextpos = cmd.IndexOf(" ", pos);
                    if (nextpos != -1)
                    {
                        string tmp = cmd.Substring(pos, nextpos - pos);
                        // [0.00] ... はディレイ（秒）。[0.00]削除
                        tmp = tmp.Trim('[', ']');
                        cmdState.m_delay = StringToDouble(tmp);
                        pos = nextpos + 1;
                    }
                    else
                    {
                        return null;
                    }
                }


                // The file name is kept exactly as sent, braces or quotes included.
                cmdState.m_fileName = cmd.Substring(pos);
            }
            else
            {
                // Off and aux commands need a duration followed by a space; their optional delay
                // is read but pos is not moved past it, since nothing else is parsed.
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                cmdState.m_durationTimeStr = cmd.Substring(pos, nextpos - pos);
                cmdState.m_bCurrWaitState = cmdState.m_durationTimeStr.Contains("(");
                cmdState.m_durationTimeStr = cmdState.m_durationTimeStr.Trim('(', ')', ' ');

                pos = nextpos + 1;
                if (pos < cmd.Length && cmd[pos] == '[')
                {
                    nextpos = cmd.IndexOf(" ", pos);
                    if (nextpos != -1)
                    {
                        string tmp = cmd.Substring(pos, nextpos - pos);
                        // [0.00] ... はディレイ（秒）。[0.00]削除
                        tmp = tmp.Trim('[', ']');
                        cmdState.m_delay = StringToDouble(tmp);
                    }
                    else
                    {
                        return null;
                    }
                }
            }


            return cmdState;
        }



        //================================================================================================
        /// <summary>
        /// //Player.Pause 00:00:00.00 00:00:9.20 0 titleObjOn {0} 0:00:00.00 B   "出演者テロップ１"
        /// </summary>
        /// <param name="cmd"></param>
        static public PlayerPauseCmdState parsePlayerPauseCmd(string cmd)
        {
            // Same walk as the sound and title parsers: prefix skipped by length, then start time,
            // played time and wait flag, each followed by a space, and the rest handed to the
            // internal pause parser.
            PlayerPauseCmdState ppCmdState = null;
            try
            {
                ppCmdState = new PlayerPauseCmdState();

                int pos = _playerPausePrefix.Length + 1;
                int nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                ppCmdState.m_startTimeStr = cmd.Substring(pos, nextpos - pos);

                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                ppCmdState.m_playedTimeStr = cmd.Substring(pos, nextpos - pos);


                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                ppCmdState.m_bWait = (cmd.Substring(pos, nextpos - pos) == "1") ? true : false;
                pos = nextpos + 1;

                ppCmdState = parsePlayerPauseCmdInternal(cmd.Substring(pos), ppCmdState);
            }
            catch (Exception)
            {
                ppCmdState = null;
            }

            return ppCmdState;
        }

        //---------------------------------------------------------------------
        // Player.Pause {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} titleObjOn {3} {4:hh\\:mm\\:ss\\.ff} {5} {6}
        // Player.Pause {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} titleObjOff {3} {4:hh\\:mm\\:ss\\.ff} {5} {6}
        // Player.Pause {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} titleObjAbort {3} {4:hh\\:mm\\:ss\\.ff} {5} {6}
		// （New!）Player.Pause {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} titleObjLoad {3} {4:hh\\:mm\\:ss\\.ff} {5} {6}
		// （New!）Player.Pause {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} titleObjLoadEx {3} {4:hh\\:mm\\:ss\\.ff} {5} {6}
        // （New!）Player.Pause {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} titleObjReset {3} {4:hh\\:mm\\:ss\\.ff} {5} {6}
        // （New!）Player.Pause {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} titleObjWait {3}
        // （New!）Player.Pause {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} gpiwaitshout {3}
        // Player.Pause {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} pause {3:hh\\:mm\\:ss\\.ff}
        // Player.Pause {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} waitshout {3}
        // Player.Pause {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} gpishout {3} {c:\title\PS100915.MQF} "{4}"
        // Player.Pause {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} messageshout {3} "{4}"
        // Player.Pause {0:hh\\:mm\\:ss\\.ff} {1:hh\\:mm\\:ss\\.ff} {2} shout {3}
        static PlayerPauseCmdState parsePlayerPauseCmdInternal(string cmd, PlayerPauseCmdState cmdState)
        {
            // Dispatches on the first word of the pause command. Title-object commands read a
            // name, duration, optional delay and optional quoted file name; shout and GPI commands
            // keep the whole command text in m_fileName and take a display name from the tail;
            // pause commands keep a duration; marker commands take the text after three parts.
            // Unknown and empty words return without further reading.
            int pos = 0;
            int nextpos = cmd.IndexOf(" ", pos);
            string temp_str = string.Empty;
            bool bcmdEnd = false;
            // A word with no following space is the whole command; bcmdEnd records that, because
            // pos below then becomes 0 and branches that read after the word must not reread the
            // word itself.
            if (nextpos == -1)
            {
                temp_str = cmd.Substring(pos) ;
                bcmdEnd = true;
            }
            else
            {
                temp_str = cmd.Substring(pos, nextpos - pos);
            }

            // When nextpos is -1 this sets pos to 0. Example: for "pause" alone, bcmdEnd is true
            // and the duration is left unset instead of becoming "pause".
            pos = nextpos + 1;

            if (temp_str == "titleObjOn"
                || temp_str == "titleObjOff"
                || temp_str == "titleObjAbort"
                || temp_str == "titleObjReset"
                || temp_str == "titleObjLoad"
                || temp_str == "titleObjLoadEx"
                || temp_str == "titleObjGroupAbort"
                || temp_str == "titleObjGroupOn"
                || temp_str == "titleObjGroupOff")
            {
                // A title-object word must be followed by a name and another space; the word
                // alone, or a name at the end of the text, gives null.
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;


                cmdState.m_pauseName = cmd.Substring(pos, nextpos - pos);
                pos = nextpos + 1;


                // The duration may be the last token; in that case no delay or file name is read.
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                {
                    cmdState.m_durationTimeStr = cmd.Substring(pos);
                }
                else
                {
                    cmdState.m_durationTimeStr = cmd.Substring(pos, nextpos - pos);
                }

                cmdState.m_bCurrWaitState = cmdState.m_durationTimeStr.Contains("(");
                cmdState.m_durationTimeStr = cmdState.m_durationTimeStr.Trim('(', ')', ' ');

                if (nextpos != -1)
                {
                    pos = nextpos + 1;
                    // The delay here ends at the closing bracket rather than at a space, and pos
                    // jumps over the bracket and one separator. Example: titleObjOn 3 (0:00:05.00)
                    // [1.00] "a.mqf" gives duration 0:00:05.00 with the wait state set, delay 1.0,
                    // file name a.mqf and, after the suffix below, the name "3 On".
                    if (pos < cmd.Length && cmd[pos] == '[')
                    {
                        nextpos = cmd.IndexOf("]", pos);
                        if (nextpos != -1)
                        {
                            // [0.00] ... はディレイ（秒）。[]削除
                            string tmp = cmd.Substring(pos + 1, nextpos - pos - 1);
                            cmdState.m_delay = StringToDouble(tmp);

                            pos = nextpos + 2;
                        }
                    }

                    // Any remaining text is the file name; a leading quote with a matching closing
                    // quote cuts it to the quoted part, otherwise all of it is kept, other tokens
                    // included.
                    if (pos < cmd.Length)
                    {
                        cmdState.m_fileName = cmd.Substring(pos);

                        if (cmd[pos] == '"')
                        {
                            nextpos = cmd.IndexOf("\"", pos + 1);
                            if (nextpos != -1)
                            {
                                cmdState.m_fileName = cmd.Substring(pos + 1, nextpos - pos - 1);
                            }
                        }
                    }
                }


                // The command word is appended to the name for display, e.g. a name of 3 becomes
                // "3 On"; load commands keep the bare name and both load words share one pause
                // type.
                if (temp_str == "titleObjOn")
                {
                    cmdState.m_pauseName += " On";

                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.TitleObjOn;
                }
                else if (temp_str == "titleObjOff")
                {
                    cmdState.m_pauseName += " Off";

                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.TitleObjOff;
                }
                else if (temp_str == "titleObjAbort")
                {
                    cmdState.m_pauseName += " Abort";

                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.TitleObjAbort;
                }
                else if (temp_str == "titleObjLoad"
                        || temp_str == "titleObjLoadEx")
                {
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.TitleObjLoad;
                }
                else if (temp_str == "titleObjGroupAbort")
                {
                    cmdState.m_pauseName += " GroupAbort";

                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.TitleObjGroupAbort;
                }
                else if (temp_str == "titleObjGroupOn")
                {
                    cmdState.m_pauseName += " GroupOn";

                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.TitleObjGroupOn;
                }
                else if (temp_str == "titleObjGroupOff")
                {
                    cmdState.m_pauseName += " GroupOff";

                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.TitleObjGroupOff;
                }
            }
            else if (temp_str == "titleObjWait")
            {
                // The whole rest is the name; when the word stands alone pos is 0 and the name is
                // the word itself.
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.TitleObjWait;

                cmdState.m_pauseName = cmd.Substring(pos);
            }
            else if (temp_str == "gpishout")
            {
                // A GPI shout needs a subtype word followed by a space. GPIOn, GPIOff and GPI are
                // compared exactly; any other subtype gives the generic GPI shout type.
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;


                string cmdType = cmd.Substring(pos, nextpos - pos);
                // backup keeps the text from the subtype onward, used as the name when nothing
                // follows the script file.
                string backup = cmd.Substring(pos);
                pos = nextpos + 1;
                if (cmdType == "GPIOn")
                {
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.GPIShoutOn;
                }
                else if (cmdType == "GPIOff")
                {
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.GPIShoutOff;
                }
                else if (cmdType == "GPI")
                {
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.GPIShoutSimple;
                }
                else
                {
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.GPIShout;
                }

                // m_fileName holds the entire pause command, keyword included, rather than a path.
                cmdState.m_fileName = cmd;

                // The name starts two characters after the first closing brace, skipping it and
                // one separator. Example: gpishout GPIOn {c:\t.mqf} "Wait A" gives GPIShoutOn and
                // the name "Wait A" with its quotes. Text without a closing brace returns null,
                // and a brace as the final character makes Substring throw so the caller returns
                // null.
                nextpos = cmd.IndexOf("}", pos);
                if (nextpos == -1)
                    return null;

                // スクリプトファイルの後の " "(", 1"の場合は" 1")は
                // 無視
                pos = nextpos + 2;
                cmdState.m_pauseName = cmd.Substring(pos);

                // ウエイト名が指定されていない場合はコマンドを一時表示する
                if (string.IsNullOrEmpty(cmdState.m_pauseName))
                    cmdState.m_pauseName = backup;

            }
            else if (temp_str == "gpiwaitshout")
            {
                // The name is the text after the word unless the word stands alone; the whole
                // command is kept in m_fileName either way.
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.GPIWaitShout;

                if (!bcmdEnd)
                    cmdState.m_pauseName = cmd.Substring(pos);
                
                cmdState.m_fileName = cmd;
            }
            else if (temp_str == "pause")
            {
                // For pause and pauseAllFinish the text after the word, possibly several tokens,
                // is stored unchanged as the duration string.
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.Pause;
                if (!bcmdEnd)
                    cmdState.m_durationTimeStr = cmd.Substring(pos);
            }
            else if (temp_str == "pauseAllFinish")
            {
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.PauseAllFinish;
                if (!bcmdEnd)
                    cmdState.m_durationTimeStr = cmd.Substring(pos);
            }
            else if (0 == string.Compare(temp_str, "waitshout", true))
            {
                // From here on the word is compared ignoring case, unlike the exact comparisons
                // above.
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.WaitShout;

                if (!bcmdEnd)
                    cmdState.m_pauseName = cmd.Substring(pos);
                cmdState.m_fileName = cmd;
            }
            else if (0 == string.Compare(temp_str, "shout", true))
            {
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.Shout;
                // No bcmdEnd check here: a lone shout word leaves pos at 0, so the name is the
                // word itself.
                cmdState.m_pauseName = cmd.Substring(pos);
                cmdState.m_fileName = cmd;
            }
            else if (0 == string.Compare(temp_str, "messageshout", true))
            {
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.MessageShout;

                // pos skips the separator after the word and one more character, normally the
                // opening quote, and the name runs to the next quote. Example: messageshout
                // "Hello" gives Hello; without a further quote the result is null.
                pos = nextpos + 2;
                nextpos = cmd.IndexOf("\"", pos);
                if (nextpos == -1)
                    return null;

                cmdState.m_pauseName = cmd.Substring(pos, nextpos - pos);
                cmdState.m_fileName = cmd;
            }

            //----------------
            // マーカー
            else if (0 == string.Compare(temp_str, "markstart", true))
            {
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.Markstart;

                // Splitting the command into at most four pieces leaves the marker name, spaces
                // included, in the fourth. Example: "markstart 1 2 Opening titles" gives Opening
                // titles; with three or fewer pieces the name is not set.
                string[] arr = cmd.Split(s_cmdSeparator, _markCmdPartCount + 1);
                if (arr.Length == (_markCmdPartCount + 1))
                {
                    cmdState.m_pauseName = arr[_markCmdPartCount];
                }
            }
            else if (0 == string.Compare(temp_str, "markstop", true))
            {
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.Markstop;

                string[] arr = cmd.Split(s_cmdSeparator, _markCmdPartCount + 1);
                if (arr.Length == (_markCmdPartCount + 1))
                {
                    cmdState.m_pauseName = arr[_markCmdPartCount];
                }
            }
            //----------------
            else
            {
                // An empty word comes only from text that is empty or starts with a space.
                if (temp_str.Length > 0)
                {
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.Unknown;
                    return cmdState;
                }

                // 空コマンド
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.Empty;
                return cmdState;
            }

            return cmdState;
        }


        //================================================================================================
        // *****定周期で無条件に送ってくるコマンド*****

        /// <summary>
        /// Player.Time 00010:15.04
        /// </summary>
        /// <param name="cmd"></param>
        static public string parsePlayerTimeCmd(string cmd)
        {
            // A line that is exactly the prefix carries no time and gives null. Otherwise
            // everything after the prefix is returned, leading space included, so "Player.Time
            // 00010:15.04" gives " 00010:15.04". The prefix is not checked, and a string shorter
            // than it makes Substring throw out of this method.
            if (_playerTimePrefix == cmd) return null;

            return cmd.Substring(_playerTimePrefix.Length);
        }

        /// <summary>
        /// Player.Peak 1 0.000000 
        /// </summary>
        /// <param name="cmd"></param>
        static public bool parsePlayerPeakCmd(string cmd, out int lineNum, out double peak)
        {
            // Needs at least three space-separated tokens, the line number in the second and the
            // peak in the third; a trailing space adds an empty fourth token, which is ignored.
            char[] delimiters = new char[] { ' ' };
            string[] arr = cmd.Split(delimiters);

            // The out values are set before parsing so a false result still leaves defined values;
            // if the line number parses but the peak does not, lineNum keeps the parsed number
            // while the method returns false.
            lineNum = -1;
            peak = 0;
            try
            {
                if (arr.Length >= 3)
                {
                    lineNum = int.Parse(arr[1]);
                    // The peak uses the current culture and NumberStyles.Float; unlike
                    // StringToDouble there is no retry with the other decimal separator, so a
                    // failure here returns false.
                    peak = double.Parse(arr[2], NumberStyles.Float);

                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Player.Mute 1 0 
        /// </summary>
        /// <param name="cmd"></param>
        static public bool parseThreeStateCmd(string cmd, out int lineNum, out int state)
        {
            // Same shape as the peak parser with two integers: line number and state from the
            // second and third tokens, -1 and 0 as starting values, and true only when both parse.
            char[] delimiters = new char[] { ' ' };
            string[] arr = cmd.Split(delimiters);

            lineNum = -1;
            state = 0;
            try
            {
                if (arr.Length >= 3)
                {
                    lineNum = int.Parse(arr[1]);
                    state = int.Parse(arr[2]);

                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Player.Fft 0 0 0 
        /// </summary>
        /// <param name="cmd"></param>
        static public bool parseFourStateCmd(string cmd, out int arg1, out int arg2, out int arg3)
        {
            // Reads three integers from the second to fourth tokens; all start at 0, and an
            // earlier one keeps its parsed value when a later one fails and false is returned.
            char[] delimiters = new char[] { ' ' };
            string[] arr = cmd.Split(delimiters);

            arg1 = 0;
            arg2 = 0;
            arg3 = 0;

            try
            {
                if (arr.Length >= 4)
                {
                    arg1 = int.Parse(arr[1]);
                    arg2 = int.Parse(arr[2]);
                    arg3 = int.Parse(arr[3]);

                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        //================================================================================================
        /// <summary>
        /// Folder.Info {0} {1} {2} {3} {4}
        /// </summary>
        /// <param name="cmd"></param>
        static public FolderInfoCmdState parseFolderInfoCmd(string cmd)
        {
            // Reads the folder number, a folder-kind word, file count and edit ID, each followed
            // by a space, and keeps the rest of the line as raw XML text without parsing it.
            FolderInfoCmdState fiCmdState = null;
            try
            {
                fiCmdState = new FolderInfoCmdState();

                int pos = _folderInfoPrefix.Length + 1;
                int nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                fiCmdState.m_number = int.Parse(cmd.Substring(pos, nextpos - pos));

                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                string tmpstr = cmd.Substring(pos, nextpos - pos);
                // Kind words are compared ignoring case against the folder name constants; an
                // unrecognized word still parses as Unknown rather than failing the line.
                if (string.Compare(_shedulesStr, tmpstr, true) == 0)
                {
                    fiCmdState.m_folderType = FolderInfoCmdState.FolderType.Schedules;
                }
                else if (string.Compare(_moviesStr, tmpstr, true) == 0)
                {
                    fiCmdState.m_folderType = FolderInfoCmdState.FolderType.Movies;
                }
                else if (string.Compare(_picturesStr, tmpstr, true) == 0)
                {
                    fiCmdState.m_folderType = FolderInfoCmdState.FolderType.Pictures;
                }
                else if (string.Compare(_rpmStr, tmpstr, true) == 0)
                {
                    fiCmdState.m_folderType = FolderInfoCmdState.FolderType.RPM;
                }
                else if (string.Compare(_soundsStr, tmpstr, true) == 0)
                {
                    fiCmdState.m_folderType = FolderInfoCmdState.FolderType.Sounds;
                }
                else if (string.Compare(_alphPicturesStr, tmpstr, true) == 0)
                {
                    fiCmdState.m_folderType = FolderInfoCmdState.FolderType.AlphaPictures;
                }
                else if (string.Compare(_alphMoviesStr, tmpstr, true) == 0)
                {
                    fiCmdState.m_folderType = FolderInfoCmdState.FolderType.AlphaMovies;
                }
                else if (string.Compare(_titleScriptsStr, tmpstr, true) == 0)
                {
                    fiCmdState.m_folderType = FolderInfoCmdState.FolderType.TitleScripts;
                }
                else if (string.Compare(_titleObjectsStr, tmpstr, true) == 0)
                {
                    fiCmdState.m_folderType = FolderInfoCmdState.FolderType.TitleObjects;
                }
                else if (string.Compare(_customsStr, tmpstr, true) == 0)
                {
                    fiCmdState.m_folderType = FolderInfoCmdState.FolderType.Custom;
                }
                else
                {
                    fiCmdState.m_folderType = FolderInfoCmdState.FolderType.Unknown;
                }


                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                fiCmdState.m_fileCount = int.Parse(cmd.Substring(pos, nextpos - pos));

                // 3.3から編集IDを下四桁のみ送ってくる
                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                fiCmdState.m_editId = int.Parse(cmd.Substring(pos, nextpos - pos));


                pos = nextpos + 1;
                // The XML is stored as text; nothing here checks that it is well formed.
                fiCmdState.m_folderInfoXml = cmd.Substring(pos);
            }
            catch (Exception)
            {
                fiCmdState = null;
            }

            return fiCmdState;
        }


        //================================================================================================
        /// <summary>
        /// Folder.FileInfo {0} {1} "{2}" 
        /// </summary>
        /// <param name="cmd"></param>
        static public FileInfoCmdState parseFolderFileInfoCmd(string cmd)
        {
            // Reads folder and file numbers, then parses the rest of the line as an XML element
            // whose attributes give the full file name, creation and modification text, and file
            // type.
            FileInfoCmdState fiCmdState = null;
            try
            {
                fiCmdState = new FileInfoCmdState();

                int pos = _folderFileInfoPrefix.Length + 1;
                int nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                fiCmdState.m_folderNumber = int.Parse(cmd.Substring(pos, nextpos - pos));


                pos = nextpos + 1;
                nextpos = cmd.IndexOf(" ", pos);
                if (nextpos == -1)
                    return null;

                fiCmdState.m_fileNumber = int.Parse(cmd.Substring(pos, nextpos - pos));

                pos = nextpos + 1;
                string tmpstr = cmd.Substring(pos);

                XmlDocument xml = new XmlDocument();
                // With XmlResolver cleared, LoadXml does not fetch external DTDs or entities
                // referenced in the received text.
                xml.XmlResolver = null;
                // Text that is not well-formed XML throws here and the method returns null.
                xml.LoadXml(tmpstr);


                // GetAttribute returns an empty string for a missing attribute, so absent values
                // show up as empty strings rather than nulls.
                fiCmdState.m_fileName = xml.DocumentElement.GetAttribute("fullname");
                fiCmdState.CreatedStr = xml.DocumentElement.GetAttribute("created");
                fiCmdState.ModifiedStr = xml.DocumentElement.GetAttribute("modified");

                // File types use singular forms compared ignoring case and map onto the same
                // FolderType values as folder kinds; any other value gives Unknown.
                string strType = xml.DocumentElement.GetAttribute("type");
                if (0 == string.Compare("Shedule", strType, true))
                {
                    fiCmdState.m_fileType = FolderInfoCmdState.FolderType.Schedules;
                }
                else if (0 == string.Compare("Movie", strType, true))
                {
                    fiCmdState.m_fileType = FolderInfoCmdState.FolderType.Movies;
                }
                else if (0 == string.Compare("Picture", strType, true))
                {
                    fiCmdState.m_fileType = FolderInfoCmdState.FolderType.Pictures;
                }
                else if (0 == string.Compare("RPM", strType, true))
                {
                    fiCmdState.m_fileType = FolderInfoCmdState.FolderType.RPM;
                }
                else if (0 == string.Compare("Sound", strType, true))
                {
                    fiCmdState.m_fileType = FolderInfoCmdState.FolderType.Sounds;
                }
                else if (0 == string.Compare("AlphaPicture", strType, true))
                {
                    fiCmdState.m_fileType = FolderInfoCmdState.FolderType.AlphaPictures;
                }
                else if (0 == string.Compare("AlphaMovie", strType, true))
                {
                    fiCmdState.m_fileType = FolderInfoCmdState.FolderType.AlphaMovies;
                }
                else if (0 == string.Compare("TitleScript", strType, true))
                {
                    fiCmdState.m_fileType = FolderInfoCmdState.FolderType.TitleScripts;
                }
                else if (0 == string.Compare("TitleObject", strType, true))
                {
                    fiCmdState.m_fileType = FolderInfoCmdState.FolderType.TitleObjects;
                }
                else if (0 == string.Compare("Custom", strType, true))
                {
                    fiCmdState.m_fileType = FolderInfoCmdState.FolderType.Custom;
                }
                else
                {
                    fiCmdState.m_fileType = FolderInfoCmdState.FolderType.Unknown;
                }
            }
            catch (Exception)
            {
                fiCmdState = null;
            }

            return fiCmdState;
        }

        #endregion

        #region private_members

        /// <summary>
        /// Single-space separator shared by every Split in this class that limits the piece count;
        /// nothing here changes its contents.
        /// </summary>
        static private readonly char[] s_cmdSeparator = new char[] { ' ' };

        /// <summary>
        /// Fixed fields of a block-info line, keyword included; splitting into one more piece than
        /// this keeps the trailing command whole.
        /// </summary>
        private const int _cmdPartCount = 10;
        /// <summary>
        /// Pieces of a Player.Video line: keyword, start time, played time, wait flag and the video
        /// command.
        /// </summary>
        private const int _pvCmdPartCount = 5;
        /// <summary>
        /// Parts before a marker name, the marker word and two more tokens; splitting into one more
        /// piece leaves the name whole.
        /// </summary>
        private const int _markCmdPartCount = 3;

        /// <summary>
        /// Prefixes are used for their lengths to find where the first field starts; only the
        /// Player.Time prefix is also compared as text.
        /// </summary>
        private const string _schItemPrefix = "Shedule.Item";
        private const string _playerTitlePrefix = "Player.Title";
        private const string _playerSoundPrefix = "Player.Sound";
        private const string _playerPausePrefix = "Player.Pause";
        private const string _playerTimePrefix = "Player.Time";
        private const string _folderInfoPrefix = "Folder.Info";
        private const string _folderFileInfoPrefix = "Folder.FileInfo";

        /// <summary>
        /// Exact type words accepted by the title parser.
        /// </summary>
        private const string _ptCmdTypeMovie = "titleMovie";
        private const string _ptCmdTypePicture = "titlePicture";
        private const string _ptCmdTypeScript = "titleScript";
        private const string _ptCmdTypeOff = "titleOff";

        /// <summary>
        /// Folder-kind words from Folder.Info lines, compared ignoring case.
        /// </summary>
        private const string _shedulesStr = "Shedules";
        private const string _moviesStr = "Movies";
        private const string _picturesStr = "Pictures";
        private const string _rpmStr = "RPM";
        private const string _soundsStr = "Sounds";
        private const string _alphPicturesStr = "AlphaPictures";
        private const string _alphMoviesStr = "AlphaMovies";
        private const string _titleScriptsStr = "TitleScripts";
        private const string _titleObjectsStr = "TitleObjects";
        private const string _customsStr = "Custom";

        #endregion
    }
}
