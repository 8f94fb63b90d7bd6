/*
 * Turns the space-separated text commands sent by the server into state objects, with one static
 * parser per command kind and no state shared between calls. Most parsers skip a fixed leading
 * token plus one space. They then repeatedly find the next space, cut out the field before it and
 * move startIndex just past it, so the order of statements mirrors the order of fields in the
 * command. A missing separator makes a parser return null, and the public parsers catch exceptions
 * from number parsing or out-of-range indexes and also return null. parseScheduleCmd finds a
 * keyword inside a schedule line and passes the text from that keyword on to the same private
 * Internal parsers that the Player.Video, Player.Title, Player.Sound and Player.Pause parsers use
 * for their tails.
 */
using System;
using System.Globalization;
using System.Linq;

namespace RemoteOnAir
{
    /// <summary>
    /// recieved from the server commands parser
    /// </summary>
    public class OnAirCmdParser
    {
        /// <summary>
        /// Fills a BlockInfo from a Player.BlockInfo line whose nine fields each end in a space,
        /// then takes everything left as the command text. For "Player.BlockInfo 1 2 a b c 7 8 3 12
        /// rest of it" the numbers 1, 2, 7, 8, 3 and 12 go to the integer fields, a, b and c stay
        /// as strings, and m_command becomes "rest of it". Returns null when a separator is missing
        /// or a numeric field does not parse.
        /// </summary>
        public static BlockInfo parseBlockInfoCmd(string cmd)
        {
            BlockInfo blockInfo = null;
            try
            {
                blockInfo = new BlockInfo();
                string blockInfoToken = "Player.BlockInfo";
                // The 16-character token is skipped by length alone, plus one for the space after
                // it, so startIndex is 17. The text is never checked to actually begin with the
                // token. A command shorter than 17 characters makes IndexOf throw, and the catch
                // turns that into null.
                int startIndex = blockInfoToken.Length + 1;

                //m_scheduleNumber
                int currIndex = cmd.IndexOf(" ", startIndex);
                // No further space means the line ended before this field was terminated, so no
                // partial BlockInfo is handed out; every field up to the block length needs a
                // trailing space.
                if (currIndex == -1)
                {
                    return null;
                }
                // Int32.Parse throws on text such as "x", or on the empty field left by two
                // adjacent spaces; the catch below converts that into a null result.
                blockInfo.m_scheduleNumber = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                // Moving one past the found space leaves startIndex on the first character of the
                // next field.
                startIndex = currIndex + 1;

                //m_blockNumber
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                blockInfo.m_blockNumber = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;

                //m_startTime
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                // Time fields are kept as the raw text sent by the server; nothing here checks
                // their format.
                blockInfo.m_startTime = cmd.Substring(startIndex, currIndex - startIndex);
                startIndex = currIndex + 1;

                //m_playedTime
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                blockInfo.m_playedTime = cmd.Substring(startIndex, currIndex - startIndex);
                startIndex = currIndex + 1;

                //m_duration
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                blockInfo.m_duration = cmd.Substring(startIndex, currIndex - startIndex);
                startIndex = currIndex + 1;

                //m_editID
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                blockInfo.m_editID = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;

                //m_blockID
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                blockInfo.m_blockID = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;

                //m_blockPosition
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                blockInfo.m_blockPosition = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;

                //m_blockLength
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                blockInfo.m_blockLength = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                // After this step the whole remainder, spaces included, belongs to m_command, so
                // the command text may contain spaces while no earlier field may. It is empty when
                // the line ends right after the block length's space.
                startIndex = currIndex + 1;

                //m_command
                blockInfo.m_command = cmd.Substring(startIndex);
            }
            catch (Exception e)
            {
                // Null input, a too-short line and a failed number parse all end here, so a caller
                // only needs a null check.
                blockInfo = null;
            }
            return blockInfo;
        }

        /// <summary>
        /// Reads a Shedule.ItemEx line: the schedule number, then either nothing more, or the line
        /// number followed by state, start date, start time, logo and title, each ending in a
        /// space. The 14-character token is skipped by length, so fields begin at index 15. Any
        /// text after the title's trailing space is not read.
        /// </summary>
        public static ScheduleExCmdState parseScheduleExCmd(string cmd)
        {
            ScheduleExCmdState cmdState = null;
            try
            {
                cmdState = new ScheduleExCmdState();
                string scheduleItemToken = "Shedule.ItemEx";
                int startIndex = scheduleItemToken.Length + 1;

                //m_scheduleNumber
                int currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_scheduleNumber = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;

                //m_line
                currIndex = cmd.IndexOf(" ", startIndex);
                // A line carrying only the schedule number is accepted. For "Shedule.ItemEx 2 5"
                // the schedule number becomes 2, no space follows "5", and the result is marked
                // NoCommand with m_line left at its default and every later field unset.
                if (currIndex == -1)
                {
                    cmdState.m_blockType = ScheduleExCmdState.BlockType.NoCommand;                    
                    return cmdState;
                }
                cmdState.m_line = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;

                //m_state
                currIndex = cmd.IndexOf(" ", startIndex);
                // From here on, a missing separator rejects the whole line instead of returning a
                // partially filled state.
                if (currIndex == -1)
                {
                    return null;
                }
                // State, start date and start time are stored as text exactly as received.
                cmdState.m_state = cmd.Substring(startIndex, currIndex - startIndex);
                startIndex = currIndex + 1;

                //m_startDate
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_startDate = cmd.Substring(startIndex, currIndex - startIndex);
                startIndex = currIndex + 1;

                //m_startTime
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_startTime = cmd.Substring(startIndex, currIndex - startIndex);
                startIndex = currIndex + 1;

                //m_logo
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_logo = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;

                //m_title
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                // The title number must also be followed by a space; a line ending right after the
                // title digits fails the check above and yields null.
                cmdState.m_title = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;
            }
            catch (Exception e)
            {
                cmdState = null;
            }
            return cmdState;
        }

        /// <summary>
        /// Classifies one Shedule.Item line. After the schedule number, line, logo and title
        /// numbers it searches the whole line for misc keywords. Next come media and pause
        /// keywords, where the match position decides where the delegated sub-parser starts
        /// reading. Last come the wait operator, wait follow, wait time and comment forms. For
        /// media and pause items the filled sub-state, not m_blockType, tells the caller what was
        /// found.
        /// </summary>
        public static ScheduleCmdState parseScheduleCmd(string cmd)
        {
            ScheduleCmdState cmdState = null;

            // The operator and follow tokens include a trailing " 0", so only those exact forms
            // match, and like every keyword here they are searched for in the whole command, not
            // just the part after the title.
            string waitOperatorToken = "wait operator 0";
            string waitFollowToken = "wait follow 0";
            string waitTimeToken = "wait time";
            string commentToken = "comment";

            try
            {
                cmdState = new ScheduleCmdState();
                // "Shedule.Item" is 12 characters, so fields start at index 13; the prefix is
                // skipped by length and not compared.
                string scheduleItemToken = "Shedule.Item";
                int startIndex = scheduleItemToken.Length + 1;

                //m_scheduleNumber
                int currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                // The schedule number must parse as an integer; a non-numeric value throws and the
                // catch returns null.
                cmdState.m_scheduleNumber = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;

                //m_line
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    // A line with just a schedule number is treated as an empty slot: m_blockType
                    // is Empty, and line, logo and title stay at their defaults.
                    cmdState.m_blockType = ScheduleCmdState.BlockType.Empty;
                    return cmdState;
                }
                cmdState.m_line = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;

                //m_logo
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                // Logo and title are read as integers in this fixed order, each followed by a
                // space, before any keyword search starts.
                cmdState.m_logo = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;

                //m_title
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_title = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;

                //check misc commands
                if (cmd.Contains("repeat block"))
                {
                    // These Contains checks run over the whole line, numbers included, in the
                    // order shown, so a line containing both "repeat block" and "repeat script" is
                    // reported as RepeatBlock. None of the three needs an item-type word to be
                    // present.
                    cmdState.m_miscCmdType = ScheduleCmdState.MiscCmdType.RepeatBlock;
                    cmdState.m_blockType = ScheduleCmdState.BlockType.Misc;
                    return cmdState;
                }
                else if (cmd.Contains("repeat script"))
                {
                    cmdState.m_miscCmdType = ScheduleCmdState.MiscCmdType.RepeatScript;
                    cmdState.m_blockType = ScheduleCmdState.BlockType.Misc;
                    return cmdState;
                }
                else if (cmd.Contains("switch shedule"))
                {
                    cmdState.m_miscCmdType = ScheduleCmdState.MiscCmdType.SwitchSchedule;
                    cmdState.m_blockType = ScheduleCmdState.BlockType.Misc;
                    return cmdState;
                }

                //Item type (for example: Movie, titlePicture, etc)
                string blockTypeToken = String.Empty;
                // The word after the title is read here for the single-word check. A lone last
                // word other than pauseAllFinish (compared ignoring case) marks an empty slot,
                // while a lone pauseAllFinish falls through so the pause sub-parser can handle it.
                // A line ending in the title's trailing space also gives an empty word and so
                // Empty.
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    blockTypeToken = cmd.Substring(startIndex);
                    if (String.Compare(blockTypeToken, "pauseAllFinish", ignoreCase: true) != 0)
                    {
                        cmdState.m_blockType = ScheduleCmdState.BlockType.Empty;
                        return cmdState;
                    }
                }
                else
                {
                    blockTypeToken = cmd.Substring(startIndex, currIndex - startIndex);
                }

                int pos = 0;
                // m_blockType is reset to Empty before dispatch, and the video, title, sound and
                // pause branches leave it that way, so for those results the non-null sub-state is
                // what identifies the kind.
                cmdState.m_blockType = ScheduleCmdState.BlockType.Empty;
                // Each IndexOf assigns pos, and || stops at the first hit, so pos marks the first
                // keyword in this list order that occurs anywhere in the line, not the earliest
                // one in the text. IndexOf with a string argument is case-sensitive, so
                // "titleMovie" does not match "movie" and reaches the title group instead. A line
                // holding both "movie" and "picture", for example in a file name, is routed by
                // "movie".
                if (((pos = cmd.IndexOf("rpmfragment")) != -1) ||
                    ((pos = cmd.IndexOf("movie")) != -1) ||
                    ((pos = cmd.IndexOf("picture")) != -1) ||
                    ((pos = cmd.IndexOf("video1")) != -1) ||
                    ((pos = cmd.IndexOf("video2")) != -1) ||
                    ((pos = cmd.IndexOf("video3")) != -1) ||
                    ((pos = cmd.IndexOf("video4")) != -1) ||
                    ((pos = cmd.IndexOf("video5")) != -1) ||
                    ((pos = cmd.IndexOf("video6")) != -1) ||
                    ((pos = cmd.IndexOf("default1")) != -1) ||
                    ((pos = cmd.IndexOf("default2")) != -1))
                {
                    cmdState.m_videoCmdState = new PlayerVideoCmdState();
                    // The sub-parser receives the text from the keyword on and fills the new
                    // object in place. When it returns null, for example because no space follows
                    // the type word, m_videoCmdState becomes null while the schedule state is
                    // still returned. Any exception it throws is caught below and makes the whole
                    // result null.
                    cmdState.m_videoCmdState = parsePlayerVideoCmdInternal(cmd.Substring(pos), cmdState.m_videoCmdState);
                    return cmdState;
                }
                else if (((pos = cmd.IndexOf("titleMovie")) != -1) ||
                    ((pos = cmd.IndexOf("titlePicture")) != -1) ||
                    ((pos = cmd.IndexOf("titleScript")) != -1) ||
                    ((pos = cmd.IndexOf("titleOff")) != -1))
                {
                    cmdState.m_titleCmdState = new PlayerTitleCmdState();
                    // Same hand-off as for video: the title sub-parser starts at the matched
                    // keyword, and a null from it leaves m_titleCmdState null in an otherwise
                    // returned state.
                    cmdState.m_titleCmdState = parsePlayerTitleCmdInternal(cmd.Substring(pos), cmdState.m_titleCmdState);
                    return cmdState;
                }
                else if (((pos = cmd.IndexOf("sound")) != -1) ||
                    ((pos = cmd.IndexOf("soundOff")) != -1) ||
                    ((pos = cmd.IndexOf("auxOn")) != -1) ||
                    ((pos = cmd.IndexOf("auxOff")) != -1))
                {
                    // "sound" is tested before "soundOff", which contains it, so both give the
                    // same position. The sound sub-parser then reads the full word up to the next
                    // space to tell them apart.
                    cmdState.m_soundCmdState = new PlayerSoundCmdState();
                    cmdState.m_soundCmdState = parsePlayerSoundCmdInternal(cmd.Substring(pos), cmdState.m_soundCmdState);
                    return cmdState;
                }
                else if (((pos = cmd.IndexOf("titleObjOn")) != -1) ||
                    ((pos = cmd.IndexOf("titleObjOff")) != -1) ||
                    ((pos = cmd.IndexOf("titleObjAbort")) != -1) ||
                    ((pos = cmd.IndexOf("titleObjLoad")) != -1) ||
                    ((pos = cmd.IndexOf("titleObjWait")) != -1) ||
                    ((pos = cmd.IndexOf("gpiwaitshout")) != -1) ||
                    ((pos = cmd.IndexOf("pause")) != -1) ||
                    ((pos = cmd.IndexOf("waitshout")) != -1) ||
                    ((pos = cmd.IndexOf("gpishout")) != -1) ||
                    ((pos = cmd.IndexOf("messageshout")) != -1) ||
                    ((pos = cmd.IndexOf("shout")) != -1) ||
                    ((pos = cmd.IndexOf("titleObjGroupOff")) != -1) ||
                    ((pos = cmd.IndexOf("titleObjGroupOn")) != -1) ||
                    ((pos = cmd.IndexOf("titleObjGroupAbort")) != -1) ||
                    ((pos = cmd.IndexOf("pauseAllFinish")) != -1))
                {
                    // Several keywords here sit inside longer ones: "pause" also matches the start
                    // of "pauseAllFinish", and "shout" is listed after "gpiwaitshout",
                    // "waitshout", "gpishout" and "messageshout". The pause sub-parser therefore
                    // re-reads the whole type word itself and does not rely on which keyword
                    // matched.
                    cmdState.m_pauseCmdState = new PlayerPauseCmdState();
                    cmdState.m_pauseCmdState = parsePlayerPauseCmdInternal(cmd.Substring(pos), cmdState.m_pauseCmdState);
                    return cmdState;
                }
                else if ((pos = cmd.IndexOf(waitOperatorToken)) != -1)
                {
                    cmdState.m_blockType = ScheduleCmdState.BlockType.Operator;
                    // The comment is everything after the token, so it starts with the separating
                    // space; the follow branch below skips one extra character for that space.
                    cmdState.m_comment = cmd.Substring(pos + waitOperatorToken.Length);
                }
                else if ((pos = cmd.IndexOf(waitFollowToken)) != -1)
                {
                    cmdState.m_blockType = ScheduleCmdState.BlockType.Follow;
                    // If the line ends exactly at the token, pos plus the length plus one is past
                    // the end, and Substring throws, which the catch turns into null.
                    cmdState.m_comment = cmd.Substring(pos + waitFollowToken.Length + 1);
                }
                else if ((pos = cmd.IndexOf(waitTimeToken)) != -1)
                {
                    //Wait Time [hh:mm:ss:ff format code] [duration] [fade out parameters] [active section] comment text
                    startIndex = pos + waitTimeToken.Length + 1;

                    //start time  
                    currIndex = cmd.IndexOf(" ", startIndex);
                    // The start time must be followed by a space; without one the wait-time line
                    // is rejected as a whole.
                    if (currIndex == -1)
                    {
                        return null;
                    }
                    cmdState.m_startTime = cmd.Substring(startIndex, currIndex - startIndex);
                    startIndex = currIndex + 1;

                    //fade out
                    if (startIndex < cmd.Length && cmd[startIndex] =='[')
                    {
                        // Only a bracketed fade value leads on to the fade, active and comment
                        // fields. When the character after the start time is not '[', only
                        // m_startTime is filled and m_blockType stays Empty.
                        currIndex = cmd.IndexOf(" ", startIndex);
                        if (currIndex != -1)
                        {
                            // The fade value runs up to the next space, so it must be followed by
                            // one; the brackets are trimmed only from its ends.
                            string fadeStr = cmd.Substring(startIndex, currIndex - startIndex);
                            char[] cc2 = { '[', ']' };
                            fadeStr = fadeStr.Trim(cc2);

                            try
                            {
                                // Parsing first uses the current culture with NumberStyles.Float.
                                // If that fails, the decimal mark is swapped and the text is
                                // parsed again. In a culture whose separator is a comma, "[1.5]"
                                // trims to "1.5", fails, becomes "1,5" and parses as 1.5. A second
                                // failure propagates to the outer catch and yields null.
                                cmdState.m_fadeOut = Double.Parse(fadeStr, NumberStyles.Float);
                            }
                            catch (FormatException)
                            {
                                if (fadeStr.Contains("."))
                                {
                                    fadeStr = fadeStr.Replace('.', ',');
                                }
                                else if (fadeStr.Contains(","))
                                {
                                    fadeStr = fadeStr.Replace(',', '.');
                                }
                                cmdState.m_fadeOut = Double.Parse(fadeStr);
                            }

                            startIndex = currIndex + 1;
                        }
                        else
                        {
                            // A bracketed value with no space after it leaves the wait-time line
                            // without its required comment position, so the line is rejected.
                            return null;
                        }

                        //active section
                        string actTag = "active";
                        // "active" must start exactly at the current position. startIndex then
                        // moves past its six letters and the following space, so the comment
                        // begins at the next word: "[2] active note" gives TimeActive with the
                        // comment "note".
                        if (cmd.IndexOf(actTag, startIndex)==startIndex)
                        {
                            cmdState.m_blockType = ScheduleCmdState.BlockType.TimeActive;
                            startIndex += actTag.Length + 1;                            
                        }
                        else
                        {
                            cmdState.m_blockType = ScheduleCmdState.BlockType.Time;
                        }

                        // Whatever remains, spaces included, is the comment; it is empty when the
                        // line ends right after the fade value's space.
                        cmdState.m_comment = cmd.Substring(startIndex);
                    }
                }
                else if ((pos = cmd.IndexOf(commentToken)) != -1)
                {
                    // Reached only when no media, pause or wait keyword appeared. The two
                    // characters that follow the word are skipped before the comment text starts.
                    // m_blockType stays Empty, and m_commentCmdState marks the kind.
                    cmdState.m_commentCmdState = new PlayerCommentCmdState();
                    cmdState.m_commentCmdState.m_comment = cmd.Substring(pos + commentToken.Length + 2);
                }
                else
                {
                    // Lines matching none of the keywords are still returned, marked Unknown, so
                    // the caller can tell them apart from parse failures, which give null.
                    cmdState.m_blockType = ScheduleCmdState.BlockType.Unknown;
                    return cmdState;
                }
                
            }
            catch (Exception e)
            {
                cmdState = null;
            }
            return cmdState;
        }

        /// <summary>
        /// Reads a Player.TitleButton line. After the 18-character token comes the button number,
        /// and a bare number means the button is off. Otherwise the line continues with an object
        /// name in braces, the on flag, run state, loop count, two time strings and a trailing task
        /// name, each separated by a space.
        /// </summary>
        public static PlayerTitleButtonCmdState parsePlayerTitleButtonCmd(string cmd)
        {
            PlayerTitleButtonCmdState cmdState = null;
            try
            {
                cmdState = new PlayerTitleButtonCmdState();
                string token = "Player.TitleButton";
                int startIndex = token.Length + 1;

                //m_buttonNum
                int currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_buttonNum = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));

                startIndex = currIndex + 1;
                // The bare form is recognised by total length only: token, space, one digit and
                // trailing space make 21 characters, as in "Player.TitleButton 3 ". A two-digit
                // button number with nothing after it does not match this length and instead fails
                // the brace search below, giving null.
                if (cmd.Length == (token.Length + 1 + 1 + 1))
                {
                    cmdState.m_bButtonState = false;
                    return cmdState;
                }

                cmdState.m_bButtonState = true;
                // The object name ends at the first "} " pair, so it may contain spaces. Trimming
                // strips braces and spaces from both ends, turning "{My Logo" into "My Logo", and
                // startIndex then jumps past the brace and its space.
                currIndex = cmd.IndexOf("} ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_objectName = cmd.Substring(startIndex, currIndex - startIndex);
                char[] cc = { '{', '}', ' ' };
                cmdState.m_objectName = cmdState.m_objectName.Trim(cc);
                startIndex = currIndex + 2;

                //m_bOnState
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                string onStateStr = cmd.Substring(startIndex, currIndex - startIndex);
                // Only the exact text "1" counts as on; "0", "true" or anything else gives false.
                cmdState.m_bOnState = (onStateStr == "1" ? true : false);
                startIndex = currIndex + 1;

                //runState
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                string runState = cmd.Substring(startIndex, currIndex - startIndex);
                // Only "0", "1" and "2" map to a run state. Any other value leaves m_runState at
                // the new object's default, and parsing continues.
                if (runState == "0")
                {
                    //stopped
                    cmdState.m_runState =  PlayerTitleButtonCmdState.TitleButtonRunState.Stop;
                }
                else if (runState == "1")
                {
                    //run
                    cmdState.m_runState = PlayerTitleButtonCmdState.TitleButtonRunState.Run;
                }
                else if (runState == "2")
                {
                    //stopping
                    cmdState.m_runState = PlayerTitleButtonCmdState.TitleButtonRunState.Stopping;
                }
                
                startIndex = currIndex + 1;

                //m_loopCount
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                // The loop count must be an integer; a non-numeric value throws and the catch
                // returns null.
                cmdState.m_loopCount = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;

                //m_resTimeStr
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_resTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                startIndex = currIndex + 1;

                //m_durationTimeStr
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_durationTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                startIndex = currIndex + 1;

                // The task name is the unbounded rest of the line, so it may contain spaces or be
                // empty.
                cmdState.m_taskName = cmd.Substring(startIndex);
            }
            catch (Exception e)
            {
                cmdState = null;
            }            
            return cmdState;
        }

        /// <summary>
        /// Reads the Player.Video header after the 12-character token: start time, played time and
        /// wait flag, each ending in a space. It then passes the remainder, which begins with the
        /// type word, to the shared internal video parser. That parser can return null or throw,
        /// and both lead to a null result here.
        /// </summary>
        public static PlayerVideoCmdState parsePlayerVideoCmd(string cmd)
        {
            PlayerVideoCmdState cmdState = null;
            try
            {
                cmdState = new PlayerVideoCmdState();
                string token = "Player.Video";
                int startIndex = token.Length + 1;

                //m_startTimeStr
                int currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_startTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                startIndex = currIndex + 1;

                //m_playedTimeStr
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_playedTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                startIndex = currIndex + 1;

                //m_bWait
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                string waitStr = cmd.Substring(startIndex, currIndex - startIndex);
                // As with the other header flags, only "1" sets m_bWait.
                cmdState.m_bWait = (waitStr == "1" ? true : false);
                startIndex = currIndex + 1;

                //process rest
                cmdState = parsePlayerVideoCmdInternal(cmd.Substring(startIndex), cmdState);
            }
            catch (Exception e)
            {
                cmdState = null;
            }
            return cmdState;
        }

        /// <summary>
        /// Shared by parsePlayerVideoCmd and parseScheduleCmd. cmd must begin with the type word;
        /// the state object is filled in place and returned, or null is returned when a required
        /// separator is missing. It has no catch of its own, so out-of-range reads propagate to the
        /// caller's catch.
        /// </summary>
        private static PlayerVideoCmdState parsePlayerVideoCmdInternal(string cmd, PlayerVideoCmdState cmdState)
        {
            // Type (for example: Movie, Picture, etc)
            int startIndex = 0;
            int currIndex = cmd.IndexOf(" ", startIndex);
            // Even the type word needs a following space, so a bare "movie" at the end of the text
            // is rejected here rather than classified.
            if (currIndex == -1)
            {
                return null;
            }
            string typeStr = cmd.Substring(startIndex, currIndex - startIndex);

            if (typeStr == "rpmfragment")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.RPMFragment;
            }
            else if (typeStr == "movie")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Movie;
            }
            else if (typeStr == "picture")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Picture;
            }
            else if (typeStr == "video1")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Video1;
            }
            else if (typeStr == "video2")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Video2;
            }
            else if (typeStr == "video3")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Video3;
            }
            else if (typeStr == "video4")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Video4;
            }
            else if (typeStr == "video5")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Video5;
            }
            else if (typeStr == "video6")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Video6;
            }
            else if (typeStr == "default1")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Default1;
            }
            else if (typeStr == "default2")
            {
                cmdState.m_videoType = PlayerVideoCmdState.VideoType.Default2;
            }
            else
            {
                // An unrecognised word returns at once as Unknown, while an empty word, which
                // occurs when the text starts with a space, returns as Empty; neither reads
                // further fields.
                if (typeStr.Length > 0)
                {
                    cmdState.m_videoType = PlayerVideoCmdState.VideoType.Unknown;
                    return cmdState;
                }
                else
                {
                    cmdState.m_videoType = PlayerVideoCmdState.VideoType.Empty;
                    return cmdState;
                }
            }
            startIndex = currIndex + 1;

            if (cmdState.m_videoType == PlayerVideoCmdState.VideoType.Movie)
            {
                //Video State : Movie
                if (cmd[startIndex] == '<')
                {
                    // A movie may carry a trim start in angle brackets. currIndex is moved past
                    // '>' so the cut includes it, trimming removes the brackets, and startIndex
                    // skips the space after '>'. With "<00:01> (5) clip", "00:01" becomes
                    // m_startTrimTimeStr and the duration comes next. The character check above
                    // expects text after the type word's space.
                    currIndex = cmd.IndexOf(">", startIndex);
                    if (currIndex == -1)
                    {
                        return null;
                    }
                    currIndex++;

                    cmdState.m_bIsTrimEdited = true;
                    cmdState.m_startTrimTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                    char[] cc = { '<', '>', ' ' };
                    cmdState.m_startTrimTimeStr = cmdState.m_startTrimTimeStr.Trim(cc);
                    startIndex = currIndex + 1;
                }
                

                //duration
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_durationTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                // A duration written in parentheses marks the item as currently waiting, and the
                // parentheses are then trimmed. "(12)" becomes "12" with m_bCurrWaitState true,
                // while a plain "12" leaves it false.
                cmdState.m_bCurrWaitState = cmdState.m_durationTimeStr.Contains("(");

                char[] cc1 = { '(', ')', ' ' };
                cmdState.m_durationTimeStr = cmdState.m_durationTimeStr.Trim(cc1);                

                startIndex = currIndex + 1;

                //delay
                if (cmd[startIndex] == '[')
                {
                    // An optional bracketed delay must be followed by a space, because the file
                    // name comes after it: "[2] a.mov" sets m_delay to 2 and leaves "a.mov".
                    currIndex = cmd.IndexOf(" ", startIndex);
                    if (currIndex != -1)
                    {
                        string delayStr = cmd.Substring(startIndex, currIndex - startIndex);
                        char[] cc2 = { '[', ']' };
                        delayStr = delayStr.Trim(cc2);

                        try
                        {
                            // The same two-step parse as for the fade value: current culture
                            // first, then again with '.' and ',' swapped, and a second failure
                            // propagates.
                            cmdState.m_delay = Double.Parse(delayStr, NumberStyles.Float);
                        }
                        catch (FormatException)
                        {
                            if (delayStr.Contains("."))
                            {
                                delayStr = delayStr.Replace('.', ',');
                            }
                            else if (delayStr.Contains(","))
                            {
                                delayStr = delayStr.Replace(',', '.');
                            }
                            cmdState.m_delay = Double.Parse(delayStr);
                        }

                        startIndex = currIndex + 1;
                    }
                    else
                    {
                        return null;
                    }
                }

                // The file name is the rest of the text and may contain spaces.
                cmdState.m_fileName = cmd.Substring(startIndex);
            }
            else if (cmdState.m_videoType == PlayerVideoCmdState.VideoType.Video1 ||
                     cmdState.m_videoType == PlayerVideoCmdState.VideoType.Video2 ||
                     cmdState.m_videoType == PlayerVideoCmdState.VideoType.Video3 ||
                     cmdState.m_videoType == PlayerVideoCmdState.VideoType.Video4 ||
                     cmdState.m_videoType == PlayerVideoCmdState.VideoType.Video5 ||
                     cmdState.m_videoType == PlayerVideoCmdState.VideoType.Video6 ||
                     cmdState.m_videoType == PlayerVideoCmdState.VideoType.Default1 ||
                     cmdState.m_videoType == PlayerVideoCmdState.VideoType.Default2 ||
                     cmdState.m_videoType == PlayerVideoCmdState.VideoType.Picture)
            {
                //Video State : Direct file
                //duration
                currIndex = cmd.IndexOf(" ", startIndex);
                // For these types the duration may be the last field. It is then taken whole, the
                // wait flag is forced false even if the value was in parentheses, and no delay or
                // file name is read, for pictures too.
                if (currIndex == -1)
                {
                    cmdState.m_durationTimeStr = cmd.Substring(startIndex);
                    cmdState.m_bCurrWaitState = false;
                    char[] cc1 = { '(', ')', ' ' };
                    cmdState.m_durationTimeStr = cmdState.m_durationTimeStr.Trim(cc1);
                }
                else
                {
                    cmdState.m_durationTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                    cmdState.m_bCurrWaitState = cmdState.m_durationTimeStr.Contains("(");

                    char[] cc1 = { '(', ')', ' ' };
                    cmdState.m_durationTimeStr = cmdState.m_durationTimeStr.Trim(cc1);

                    startIndex = currIndex + 1;

                    //delay
                    if (startIndex < cmd.Length && cmd[startIndex] == '[')
                    {
                        // Here the delay may end the text, so it is cut to the end when no space
                        // follows, and startIndex advances only when something comes after it.
                        currIndex = cmd.IndexOf(" ", startIndex);

                        string delayStr = string.Empty;
                        if (currIndex == -1)
                        {
                            delayStr = cmd.Substring(startIndex);
                        }
                        else
                        {
                            delayStr = cmd.Substring(startIndex, currIndex - startIndex);
                        }
                        char[] cc2 = { '[', ']' };
                        delayStr = delayStr.Trim(cc2);


                        try
                        {
                            cmdState.m_delay = Double.Parse(delayStr, NumberStyles.Float);
                        }
                        catch (FormatException)
                        {
                            if (delayStr.Contains("."))
                            {
                                delayStr = delayStr.Replace('.', ',');
                            }
                            else if (delayStr.Contains(","))
                            {
                                delayStr = delayStr.Replace(',', '.');
                            }
                            
                            cmdState.m_delay = Double.Parse(delayStr);
                        }

                        if (currIndex != -1)
                        {
                            startIndex = currIndex + 1;
                        }
                    }

                    // Only pictures carry a file name.
                    if (cmdState.m_videoType == PlayerVideoCmdState.VideoType.Picture)
                    {
                        // The picture's file name is whatever follows the duration and the
                        // optional delay, spaces included.
                        cmdState.m_fileName = cmd.Substring(startIndex);
                    }
                }  
            }
            else if (cmdState.m_videoType == PlayerVideoCmdState.VideoType.RPMFragment)
            {
                //duration
                currIndex = cmd.IndexOf(" ", startIndex);
                // An RPM fragment, like a movie, requires a space after its duration and cannot
                // end there.
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_durationTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                cmdState.m_bCurrWaitState = cmdState.m_durationTimeStr.Contains("(");

                char[] cc1 = { '(', ')', ' ' };
                cmdState.m_durationTimeStr = cmdState.m_durationTimeStr.Trim(cc1);

                startIndex = currIndex + 1;

                //delay
                if (cmd[startIndex] == '[')
                {
                    currIndex = cmd.IndexOf(" ", startIndex);
                    if (currIndex != -1)
                    {
                        string delayStr = cmd.Substring(startIndex, currIndex - startIndex);
                        char[] cc2 = { '[', ']' };
                        delayStr = delayStr.Trim(cc2);

                        try
                        {
                            cmdState.m_delay = Double.Parse(delayStr, NumberStyles.Float);
                        }
                        catch (FormatException)
                        {
                            if (delayStr.Contains("."))
                            {
                                delayStr = delayStr.Replace('.', ',');
                            }
                            else if (delayStr.Contains(","))
                            {
                                delayStr = delayStr.Replace(',', '.');
                            }
                            cmdState.m_delay = Double.Parse(delayStr);
                        }

                        startIndex = currIndex + 1;
                    }
                    else
                    {
                        return null;
                    }
                }

                // The file path stops before the first '{' and also drops the character just
                // before it, normally the separating space, so "a.rpm {opts}" gives "a.rpm".
                // Without a brace the whole remainder is the path.
                currIndex = cmd.IndexOf("{", startIndex);
                //get just file path
                if (currIndex == -1)
                {
                    cmdState.m_fileName = cmd.Substring(startIndex);
                }
                else
                {
                    cmdState.m_fileName = cmd.Substring(startIndex, currIndex - startIndex - 1);
                }
            }

            return cmdState;
        }

        /// <summary>
        /// Reads the Player.Title header like the video parser: a 12-character token, start time,
        /// played time and wait flag, then the shared title parser on the rest. A null from that
        /// parser or any exception gives null.
        /// </summary>
        public static PlayerTitleCmdState parsePlayerTitleCmd(string cmd)
        {
            PlayerTitleCmdState cmdState = null;
            try
            {
                cmdState = new PlayerTitleCmdState();
                string token = "Player.Title";
                int startIndex = token.Length + 1;

                //m_startTimeStr
                int currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_startTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                startIndex = currIndex + 1;

                //m_playedTimeStr
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_playedTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                startIndex = currIndex + 1;

                //m_bWait
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                string waitStr = cmd.Substring(startIndex, currIndex - startIndex);
                cmdState.m_bWait = (waitStr == "1" ? true : false);
                startIndex = currIndex + 1;

                //process rest
                cmdState = parsePlayerTitleCmdInternal(cmd.Substring(startIndex), cmdState);
            }
            catch (Exception e)
            {
                cmdState = null;
            }
            return cmdState;
        }

        /// <summary>
        /// Shared by parsePlayerTitleCmd and parseScheduleCmd. It starts at the type word, which
        /// must be followed by a space. An unrecognised word returns as Unknown and an empty word
        /// as Empty before any field is read.
        /// </summary>
        private static PlayerTitleCmdState parsePlayerTitleCmdInternal(string cmd, PlayerTitleCmdState cmdState)
        {
            // Type (for example: Movie, Picture, etc)
            int startIndex = 0;
            int currIndex = cmd.IndexOf(" ", startIndex);
            if (currIndex == -1)
            {
                return null;
            }
            string typeStr = cmd.Substring(startIndex, currIndex - startIndex);
            if (typeStr == "titleMovie")
            {
                cmdState.m_titleType = PlayerTitleCmdState.TitleType.Movie;
            }
            else if (typeStr == "titlePicture")
            {
                cmdState.m_titleType = PlayerTitleCmdState.TitleType.Picture;
            }
            else if (typeStr == "titleScript")
            {
                cmdState.m_titleType = PlayerTitleCmdState.TitleType.Script;
            }
            else if (typeStr == "titleOff")
            {
                cmdState.m_titleType = PlayerTitleCmdState.TitleType.Off;
            }
            else
            {
                if (typeStr.Length > 0)
                {
                    cmdState.m_titleType = PlayerTitleCmdState.TitleType.Unknown;
                    return cmdState;
                }
                else
                {
                    cmdState.m_titleType = PlayerTitleCmdState.TitleType.Empty;
                    return cmdState;
                }
            }
            startIndex = currIndex + 1;

            //duration
            currIndex = cmd.IndexOf(" ", startIndex);
            // Every title type, titleOff included, must have a space-terminated duration after its
            // type word.
            if (currIndex == -1)
            {
                return null;
            }
            cmdState.m_durationTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
            cmdState.m_bCurrWaitState = cmdState.m_durationTimeStr.Contains("(");

            char[] cc1 = { '(', ')', ' ' };
            cmdState.m_durationTimeStr = cmdState.m_durationTimeStr.Trim(cc1);

            startIndex = currIndex + 1;

            //delay
            if (startIndex < cmd.Length && cmd[startIndex] == '[')
            {
                // The length check above lets a title end right after its duration's space. A
                // bracketed delay must still be followed by a space, or the item is rejected.
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex != -1)
                {
                    string delayStr = cmd.Substring(startIndex, currIndex - startIndex);
                    char[] cc2 = { '[', ']' };
                    delayStr = delayStr.Trim(cc2);

                    try
                    {
                        cmdState.m_delay = Double.Parse(delayStr, NumberStyles.Float);
                    }
                    catch (FormatException)
                    {
                        if (delayStr.Contains("."))
                        {
                            delayStr = delayStr.Replace('.', ',');
                        }
                        else if (delayStr.Contains(","))
                        {
                            delayStr = delayStr.Replace(',', '.');
                        }
                        cmdState.m_delay = Double.Parse(delayStr);
                    }

                    startIndex = currIndex + 1;
                }
                else
                {
                    return null;
                }
            }

            // Off carries no file name, so only picture, movie and script items take the
            // remainder. It is empty if the text ends after the duration or delay.
            if (cmdState.m_titleType == PlayerTitleCmdState.TitleType.Picture ||
                cmdState.m_titleType == PlayerTitleCmdState.TitleType.Movie ||
                cmdState.m_titleType == PlayerTitleCmdState.TitleType.Script)
            {
                //filename
                cmdState.m_fileName = cmd.Substring(startIndex);
            }

            return cmdState;
        }

        /// <summary>
        /// Returns the integer second word of a command such as "Cmd.H 1", which gives 1. Splitting
        /// on single spaces means "Cmd.H  1" has an empty second part and yields the sentinel, as
        /// do a missing or non-numeric second word. Words beyond the second are ignored.
        /// </summary>
        public static int parseTwoPartCmd(string cmd)
        {
            //parses two parameter commands of type "Cmd.H 1"
            char[] cc = { ' ' };
            string[] cmdParts = cmd.Split(cc);
            // int.MaxValue is the not-found value, since any parsed integer, including zero and
            // negatives, is a valid result.
            int res = int.MaxValue;
            try
            {
                if (cmdParts.Length >= 2)
                {
                    res = Int32.Parse(cmdParts[1]);
                }
            }
            catch (Exception ex)
            {
                
            }
            return res;
        }

        /// <summary>
        /// Reads the Player.Sound header like the video and title parsers, then hands the remainder
        /// to the shared sound parser; failures and exceptions give null.
        /// </summary>
        public static PlayerSoundCmdState parsePlayerSoundCmd(string cmd)
        {
            PlayerSoundCmdState cmdState = null;
            try
            {
                cmdState = new PlayerSoundCmdState();
                string token = "Player.Sound";
                int startIndex = token.Length + 1;

                //m_startTimeStr
                int currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_startTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                startIndex = currIndex + 1;

                //m_playedTimeStr
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_playedTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                // Any played time containing a minus sign, such as a negative value, is replaced
                // with the fixed zero string shown.
                if (cmdState.m_playedTimeStr.Contains("-"))
                {
                    cmdState.m_playedTimeStr = "00:00:00.00";
                }
                startIndex = currIndex + 1;

                //m_bWait
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                string waitStr = cmd.Substring(startIndex, currIndex - startIndex);
                cmdState.m_bWait = (waitStr == "1" ? true : false);
                startIndex = currIndex + 1;

                //process rest
                cmdState = parsePlayerSoundCmdInternal(cmd.Substring(startIndex), cmdState);
            }
            catch (Exception e)
            {
                cmdState = null;
            }
            return cmdState;
        }

        /// <summary>
        /// Shared by parsePlayerSoundCmd and parseScheduleCmd. The type word picks between a
        /// playable sound, which may have a trim start, duration, delay and file name, and the off
        /// and aux forms, which carry only a duration and an optional delay.
        /// </summary>
        private static PlayerSoundCmdState parsePlayerSoundCmdInternal(string cmd, PlayerSoundCmdState cmdState)
        {
            // Type (for example: Movie, Off, etc)
            int startIndex = 0;
            int currIndex = cmd.IndexOf(" ", startIndex);
            if (currIndex == -1)
            {
                return null;
            }
            string typeStr = cmd.Substring(startIndex, currIndex - startIndex);

            if (typeStr == "sound")
            {
                cmdState.m_soundType = PlayerSoundCmdState.SoundType.Sound;
            }
            else if (typeStr == "soundOff")
            {
                cmdState.m_soundType = PlayerSoundCmdState.SoundType.Off;
            }
            else if (typeStr == "auxOn")
            {
                cmdState.m_soundType = PlayerSoundCmdState.SoundType.AuxOn;
            }
            else if (typeStr == "auxOff")
            {
                cmdState.m_soundType = PlayerSoundCmdState.SoundType.AuxOff;
            }
            else
            {
                if (typeStr.Length > 0)
                {
                    cmdState.m_soundType = PlayerSoundCmdState.SoundType.Unknown;
                    return cmdState;
                }
                else
                {
                    cmdState.m_soundType = PlayerSoundCmdState.SoundType.Empty;
                    return cmdState;
                }
            }
            startIndex = currIndex + 1;

            if (cmdState.m_soundType == PlayerSoundCmdState.SoundType.Sound)
            {
                //Sound State
                if (startIndex < cmd.Length && cmd[startIndex] == '<')
                {
                    // The same angle-bracket trim start as for movies. The length check lets the
                    // text end after the type word without throwing, and in that case the duration
                    // check below returns null.
                    currIndex = cmd.IndexOf(">", startIndex);
                    if (currIndex == -1)
                    {
                        return null;
                    }
                    currIndex++;

                    cmdState.m_bIsTrimEdited = true;
                    cmdState.m_startTrimTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                    char[] cc = { '<', '>', ' ' };
                    cmdState.m_startTrimTimeStr = cmdState.m_startTrimTimeStr.Trim(cc);
                    startIndex = currIndex + 1;
                }


                //duration
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_durationTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                cmdState.m_bCurrWaitState = cmdState.m_durationTimeStr.Contains("(");

                char[] cc1 = { '(', ')', ' ' };
                cmdState.m_durationTimeStr = cmdState.m_durationTimeStr.Trim(cc1);

                startIndex = currIndex + 1;

                //delay
                if (cmd[startIndex] == '[')
                {
                    // Inside the sound branch the delay must be followed by a space, because the
                    // file name comes after it.
                    currIndex = cmd.IndexOf(" ", startIndex);
                    if (currIndex != -1)
                    {
                        string delayStr = cmd.Substring(startIndex, currIndex - startIndex);
                        char[] cc2 = { '[', ']' };
                        delayStr = delayStr.Trim(cc2);

                        try
                        {
                            cmdState.m_delay = Double.Parse(delayStr, NumberStyles.Float);
                        }
                        catch (FormatException)
                        {
                            if (delayStr.Contains("."))
                            {
                                delayStr = delayStr.Replace('.', ',');
                            }
                            else if (delayStr.Contains(","))
                            {
                                delayStr = delayStr.Replace(',', '.');
                            }
                            cmdState.m_delay = Double.Parse(delayStr);
                        }

                        startIndex = currIndex + 1;
                    }
                    else
                    {
                        return null;
                    }
                }

                //filename
                cmdState.m_fileName = cmd.Substring(startIndex);                
            }
            else
            {
                // The off and aux forms still need a space after the duration, so "soundOff 5"
                // with no trailing space returns null.
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_durationTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                cmdState.m_bCurrWaitState = cmdState.m_durationTimeStr.Contains("(");

                char[] cc1 = { '(', ')', ' ' };
                cmdState.m_durationTimeStr = cmdState.m_durationTimeStr.Trim(cc1);

                startIndex = currIndex + 1;

                //delay
                if (startIndex < cmd.Length && cmd[startIndex] == '[')
                {
                    // The delay is the last field read here and must still end in a space;
                    // startIndex is not moved afterwards because nothing further is read.
                    currIndex = cmd.IndexOf(" ", startIndex);
                    if (currIndex != -1)
                    {
                        string delayStr = cmd.Substring(startIndex, currIndex - startIndex);
                        char[] cc2 = { '[', ']' };
                        delayStr = delayStr.Trim(cc2);

                        try
                        {
                            cmdState.m_delay = Double.Parse(delayStr, NumberStyles.Float);
                        }
                        catch (FormatException)
                        {
                            if (delayStr.Contains("."))
                            {
                                delayStr = delayStr.Replace('.', ',');
                            }
                            else if (delayStr.Contains(","))
                            {
                                delayStr = delayStr.Replace(',', '.');
                            }
                            cmdState.m_delay = Double.Parse(delayStr);
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            return cmdState;
        }

        /// <summary>
        /// Reads the Player.Pause header with the same three space-terminated fields after the
        /// 12-character token, then hands the rest to the shared pause parser.
        /// </summary>
        public static PlayerPauseCmdState parsePlayerPauseCmd(string cmd)
        {
            PlayerPauseCmdState cmdState = null;
            try
            {
                cmdState = new PlayerPauseCmdState();
                string token = "Player.Pause";
                int startIndex = token.Length + 1;

                //m_startTimeStr
                int currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_startTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                startIndex = currIndex + 1;

                //m_playedTimeStr
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_playedTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                startIndex = currIndex + 1;

                //m_bWait
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                string waitStr = cmd.Substring(startIndex, currIndex - startIndex);
                cmdState.m_bWait = (waitStr == "1" ? true : false);
                startIndex = currIndex + 1;

                //process rest
                cmdState = parsePlayerPauseCmdInternal(cmd.Substring(startIndex), cmdState);
            }
            catch (Exception e)
            {
                cmdState = null;
            }
            return cmdState;
        }

        /// <summary>
        /// Shared by parsePlayerPauseCmd and parseScheduleCmd. The first word selects one of
        /// several layouts. Title-object commands carry a name, duration and optional delay; the
        /// shout and GPI forms keep the whole text as m_fileName; plain pauses keep the rest as the
        /// duration. Unlike the other sub-parsers, this one accepts a type word with no space after
        /// it.
        /// </summary>
        private static PlayerPauseCmdState parsePlayerPauseCmdInternal(string cmd, PlayerPauseCmdState cmdState)
        {
            // Type (for example: Movie, Off, etc)
            int startIndex = 0;
            int currIndex = cmd.IndexOf(" ", startIndex);
            string pauseTypeStr = string.Empty;
            bool bSinglePause = false;
            if (currIndex == -1)
            {
                //maybe we have just pause
                pauseTypeStr = cmd.Substring(startIndex);
                // bSinglePause records that the type word was the whole text, so the branches
                // below can skip reading a name or duration.
                bSinglePause = true;
            }
            else
            {
                pauseTypeStr = cmd.Substring(startIndex, currIndex - startIndex);
            }
            // With no space, currIndex is -1 and startIndex becomes 0. A branch that reads from
            // startIndex without checking bSinglePause therefore gets the type word itself: a lone
            // "shout" gives m_pauseName "shout".
            startIndex = currIndex + 1;



            if (pauseTypeStr == "titleObjOn" ||
                pauseTypeStr == "titleObjOff" ||
                pauseTypeStr == "titleObjAbort" ||
                pauseTypeStr == "titleObjLoad" ||
                pauseTypeStr == "titleObjGroupAbort" ||
                pauseTypeStr == "titleObjGroupOn" ||
                pauseTypeStr == "titleObjGroupOff")
            {
                //Pause name
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                // The object name is a single word, and the title-object forms need both the name
                // and the duration, each ending in a space.
                cmdState.m_pauseName = cmd.Substring(startIndex, currIndex - startIndex);
                startIndex = currIndex + 1;

                //duration
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_durationTimeStr = cmd.Substring(startIndex, currIndex - startIndex);
                cmdState.m_bCurrWaitState = cmdState.m_durationTimeStr.Contains("(");

                char[] cc1 = { '(', ')', ' ' };
                cmdState.m_durationTimeStr = cmdState.m_durationTimeStr.Trim(cc1);

                startIndex = currIndex + 1;

                //delay
                if (startIndex < cmd.Length && cmd[startIndex] == '[')
                {
                    string delayStr;

                    // Only titleObjLoad has a file name after the delay, so its delay ends at the
                    // next space. For the other title-object forms the delay runs to the end of
                    // the text, and its spaces are trimmed along with the brackets.
                    if (pauseTypeStr == "titleObjLoad")
                    {
                        currIndex = cmd.IndexOf(" ", startIndex);
                        if (currIndex == -1)
                        {
                            return null;
                        }
                        delayStr = cmd.Substring(startIndex, currIndex - startIndex);
                        startIndex = currIndex + 1;
                    }
                    else
                    {
                        delayStr = cmd.Substring(startIndex);
                    }

                    char[] cc2 = { '[', ']', ' ' };
                    delayStr = delayStr.Trim(cc2);

                    try
                    {
                        // The same culture fallback as elsewhere: a value with the wrong decimal
                        // mark is retried with '.' and ',' swapped.
                        cmdState.m_delay = Double.Parse(delayStr, NumberStyles.Float);
                    }
                    catch (FormatException)
                    {
                        if (delayStr.Contains("."))
                        {
                            delayStr = delayStr.Replace('.', ',');
                        }
                        else if (delayStr.Contains(","))
                        {
                            delayStr = delayStr.Replace(',', '.');
                        }
                        cmdState.m_delay = Double.Parse(delayStr);
                    }
                }

                // The name gets a suffix naming the action, so "logo" with titleObjOn becomes
                // "logo On". titleObjLoad keeps the bare name and gets a file name from the
                // remaining text instead.
                if (pauseTypeStr == "titleObjOn")
                {
                    cmdState.m_pauseName += " On";
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.TitleObjOn;
                }
                else if (pauseTypeStr == "titleObjOff")
                {
                    cmdState.m_pauseName += " Off";
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.TitleObjOff;
                }
                else if (pauseTypeStr == "titleObjAbort")
                {
                    cmdState.m_pauseName += " Abort";
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.TitleObjAbort;
                }
                else if (pauseTypeStr == "titleObjLoad")
                {
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.TitleObjLoad;
                    //filename
                    cmdState.m_fileName = cmd.Substring(startIndex);
                }
                else if (pauseTypeStr == "titleObjGroupAbort")
                {
                    cmdState.m_pauseName += " GroupAbort";
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.TitleObjGroupAbort;
                }
                else if (pauseTypeStr == "titleObjGroupOn")
                {
                    cmdState.m_pauseName += " GroupOn";
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.TitleObjGroupOn;
                }
                else if (pauseTypeStr == "titleObjGroupOff")
                {
                    cmdState.m_pauseName += " GroupOff";
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.TitleObjGroupOff;
                }
                
                
            }
            else if (pauseTypeStr == "titleObjWait")
            {
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.TitleObjWait;
                // titleObjWait has no fields of its own: everything after the type word becomes
                // the name, or the word itself when it stands alone.
                cmdState.m_pauseName = cmd.Substring(startIndex);
            }
            else if (pauseTypeStr == "gpishout")
            {
                // gpishout needs a kind word followed by a space; without one the item is
                // rejected.
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }

                string gpiType = cmd.Substring(startIndex, currIndex - startIndex);
                // gpiTypeReal is everything from the kind word on, kept as the fallback name.
                string gpiTypeReal = cmd.Substring(startIndex);
                startIndex = currIndex + 1;

                // Only GPIOn, GPIOff and GPI, compared case-sensitively, have their own types; any
                // other kind word still parses as the generic GPIShout.
                if (gpiType == "GPIOn")
                {
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.GPIShoutOn;
                }
                else if (gpiType == "GPIOff")
                {
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.GPIShoutOff;
                }
                else if (gpiType == "GPI")
                {
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.GPIShoutSimple;
                }
                else
                {                    
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.GPIShout;
                }

                //filename
                cmdState.m_fileName = cmd;

                // The display name follows the first '}' after the kind word. startIndex skips the
                // brace and one more character, normally a space. When nothing follows, the name
                // falls back to the whole text from the kind word on.
                currIndex = cmd.IndexOf("}", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                startIndex = currIndex + 2;

                cmdState.m_pauseName = cmd.Substring(startIndex);
                if (String.IsNullOrEmpty(cmdState.m_pauseName))
                {
                    cmdState.m_pauseName = gpiTypeReal;
                }
            }
            else if (pauseTypeStr == "gpiwaitshout")
            {
                // gpiwaitshout, waitshout and shout keep the entire text as m_fileName, and their
                // name is the rest after the type word when there is one.
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.GPIWaitShout;                
                if (!bSinglePause)
                {
                    cmdState.m_pauseName = cmd.Substring(startIndex);
                }
                //filename
                cmdState.m_fileName = cmd;
            }
            else if (pauseTypeStr == "pause")
            {
                // A plain pause stores the rest as its duration text; a lone "pause" leaves the
                // duration unset.
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.Pause;
                if (!bSinglePause)
                {
                    cmdState.m_durationTimeStr = cmd.Substring(startIndex);
                }
            }
            else if (pauseTypeStr == "pauseAllFinish")
            {
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.PauseAllFinish;
                if (!bSinglePause)
                {
                    cmdState.m_durationTimeStr = cmd.Substring(startIndex);
                }
            }
            else if (String.Compare(pauseTypeStr, "waitshout", ignoreCase: true) == 0)
            {
                // The three shout words are compared ignoring case, unlike the other type words
                // here.
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.WaitShout;
                if (!bSinglePause)
                {
                    cmdState.m_pauseName = cmd.Substring(startIndex);
                }
                //filename
                cmdState.m_fileName = cmd;
            }
            else if (String.Compare(pauseTypeStr, "shout", ignoreCase: true) == 0)
            {
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.Shout;
                cmdState.m_pauseName = cmd.Substring(startIndex);
                //filename
                cmdState.m_fileName = cmd;
            }
            else if (String.Compare(pauseTypeStr, "messageshout", ignoreCase: true) == 0)
            {
                cmdState.m_pauseType = PlayerPauseCmdState.PauseType.MessageShout;
                // For messageshout the name is quoted. startIndex skips the space and the opening
                // quote, and the name runs up to the next quote, so messageshout "Hello there"
                // gives Hello there. An unclosed quote returns null.
                startIndex = currIndex + 2;

                currIndex = cmd.IndexOf("\"", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_pauseName = cmd.Substring(startIndex, currIndex - startIndex);
                //filename
                cmdState.m_fileName = cmd;
            }
            else
            {
                // An unrecognised type word returns as Unknown and an empty one as Empty, with no
                // other field filled.
                if (pauseTypeStr.Length > 0)
                {
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.Unknown;
                    return cmdState;
                }
                else
                {
                    cmdState.m_pauseType = PlayerPauseCmdState.PauseType.Empty;
                    return cmdState;
                }
            }

            return cmdState;
        }

        /// <summary>
        /// Player time command
        /// </summary>
        public static string parsePlayerTimeCmd(string cmd)
        {
            // The 11-character token is compared exactly. When more follows, everything after
            // those characters is returned, leading space included, so "Player.Time 10" gives "
            // 10". A string shorter than the token makes Substring throw, and this parser has no
            // catch.
            string cmdToken = "Player.Time";

            if (cmdToken == cmd) 
            {
                return null;
            }

            return cmd.Substring(cmdToken.Length);
        }

        /// <summary>
        /// Player.Peak
        /// </summary>
        public static bool parsePlayerPeakCmd(string cmd, out int lineNum, out double peak)
        {
            // Splits on single spaces. The second word is a line number and the third a peak value
            // parsed in the current culture, so "Player.Peak 2 0.5" sets 2 and 0.5 and returns
            // true under a culture that uses '.'.
            char[] cc = { ' ' };
            string[] cmdParts = cmd.Split(cc);
            lineNum = -1;
            // The defaults -1 and 0.0 are what callers see on false. lineNum may already hold the
            // parsed number when only the peak value fails.
            peak = 0.0;

            try
            {
                if (cmdParts.Length >= 3)
                {
                    lineNum = Int32.Parse(cmdParts[1]);
                    peak = Double.Parse(cmdParts[2], NumberStyles.Float);

                    return true;
                }
            }
            catch (Exception ex)
            {

            }
            return false;
        }

        public static bool parseThreeStateCmd(string cmd, out int lineNum, out int state)
        {
            char[] cc = { ' ' };
            string[] cmdParts = cmd.Split(cc);
            lineNum = -1;
            state = 0;

            try
            {
                if (cmdParts.Length >= 3)
                {
                    lineNum = Int32.Parse(cmdParts[1]);
                    state = Int32.Parse(cmdParts[2]);

                    return true;
                }
            }
            catch (Exception ex)
            {

            }
            return false;
        }

        public static bool parseFourStateCmd(string cmd, out int arg1, out int arg2, out int arg3)
        {
            char[] cc = { ' ' };
            // Needs at least four words. The three integers after the first word fill arg1 to arg3
            // in order, and a failure part way leaves the earlier ones set while returning false.
            string[] cmdParts = cmd.Split(cc);
            arg1 = 0;
            arg2 = 0;
            arg3 = 0;

            try
            {
                if (cmdParts.Length >= 4)
                {
                    arg1 = Int32.Parse(cmdParts[1]);
                    arg2 = Int32.Parse(cmdParts[2]);
                    arg3 = Int32.Parse(cmdParts[3]);

                    return true;
                }
            }
            catch (Exception ex)
            {

            }
            return false;
        }

        /// <summary>
        /// Reads a Folder.Info line. After the 11-character token come the folder number, a folder
        /// kind word, the file count and the edit ID, each ending in a space; the rest is kept
        /// unparsed as XML text.
        /// </summary>
        public static FolderInfoCmdState parseFolderInfoCmd(string cmd)
        {
            FolderInfoCmdState cmdState = null;
            try
            {
                cmdState = new FolderInfoCmdState();
                string token = "Folder.Info";
                int startIndex = token.Length + 1;

                //m_number
                int currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_number = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;

                //m_folderType
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                string folderName = cmd.Substring(startIndex, currIndex - startIndex);
                // Kind words are compared ignoring case and matched as spelled, "Shedules"
                // included. An unrecognised word gives Unknown but does not stop parsing.
                if (String.Compare("Shedules", folderName, ignoreCase: true) == 0)
                {
                    cmdState.m_folderType = FolderInfoCmdState.FolderType.Schedules;
                }
                else if (String.Compare("Movies", folderName, ignoreCase: true) == 0)
                {
                    cmdState.m_folderType = FolderInfoCmdState.FolderType.Movies;
                }
                else if (String.Compare("Pictures", folderName, ignoreCase: true) == 0)
                {
                    cmdState.m_folderType = FolderInfoCmdState.FolderType.Pictures;
                }
                else if (String.Compare("RPM", folderName, ignoreCase: true) == 0)
                {
                    cmdState.m_folderType = FolderInfoCmdState.FolderType.RPM;
                }
                else if (String.Compare("Sounds", folderName, ignoreCase: true) == 0)
                {
                    cmdState.m_folderType = FolderInfoCmdState.FolderType.Sounds;
                }
                else if (String.Compare("AlphaPictures", folderName, ignoreCase: true) == 0)
                {
                    cmdState.m_folderType = FolderInfoCmdState.FolderType.AlphaPictures;
                }
                else if (String.Compare("AlphaMovies", folderName, ignoreCase: true) == 0)
                {
                    cmdState.m_folderType = FolderInfoCmdState.FolderType.AlphaMovies;
                }
                else if (String.Compare("TitleScripts", folderName, ignoreCase: true) == 0)
                {
                    cmdState.m_folderType = FolderInfoCmdState.FolderType.TitleScripts;
                }
                else if (String.Compare("TitleObjects", folderName, ignoreCase: true) == 0)
                {
                    cmdState.m_folderType = FolderInfoCmdState.FolderType.TitleObjects;
                }
                else if (String.Compare("Custom", folderName, ignoreCase: true) == 0)
                {
                    cmdState.m_folderType = FolderInfoCmdState.FolderType.Custom;
                }
                else
                {
                    cmdState.m_folderType = FolderInfoCmdState.FolderType.Unknown;
                }
                startIndex = currIndex + 1;

                //m_fileCount
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_fileCount = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;

                //m_editId
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_editId = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                // The XML remainder is stored as text only; no XML parsing happens in this method.
                startIndex = currIndex + 1;

                //m_folderInfoXml
                cmdState.m_folderInfoXml = cmd.Substring(startIndex);
            }
            catch (Exception e)
            {
                cmdState = null;
            }
            return cmdState;
        }

        /// <summary>
        /// Reads a Folder.FileInfo line: folder and file numbers after the 15-character token, then
        /// an XML element. Its fullname attribute gives the file name, and its type attribute, in
        /// singular form, is mapped to the plural FolderType values that parseFolderInfoCmd also
        /// uses.
        /// </summary>
        public static FileInfoCmdState parseFolderFileInfoCmd(string cmd)
        {
            FileInfoCmdState cmdState = null;
            try
            {
                cmdState = new FileInfoCmdState();
                string token = "Folder.FileInfo";
                int startIndex = token.Length + 1;

                //m_folderNumber
                int currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_folderNumber = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;

                //m_fileNumber
                currIndex = cmd.IndexOf(" ", startIndex);
                if (currIndex == -1)
                {
                    return null;
                }
                cmdState.m_fileNumber = Int32.Parse(cmd.Substring(startIndex, currIndex - startIndex));
                startIndex = currIndex + 1;

                string fileXmlStr = cmd.Substring(startIndex);
                System.Xml.XmlDocument fileXmlDoc = new System.Xml.XmlDocument();
                // With XmlResolver set to null the document loads without resolving external
                // resources such as DTDs. LoadXml still throws on malformed text, and the catch
                // turns that into null.
                fileXmlDoc.XmlResolver = null;
                fileXmlDoc.LoadXml(fileXmlStr);

                // GetAttribute returns an empty string for a missing attribute, so a missing type
                // falls through to Unknown and a missing fullname leaves an empty file name.
                cmdState.m_fileName = fileXmlDoc.DocumentElement.GetAttribute("fullname");
                string typeName = fileXmlDoc.DocumentElement.GetAttribute("type");
                // Type names are compared ignoring case and matched as spelled, "Shedule"
                // included.
                if (String.Compare("Shedule", typeName, ignoreCase: true) == 0)
                {
                    cmdState.m_fileType = FolderInfoCmdState.FolderType.Schedules;
                }
                else if (String.Compare("Movie", typeName, ignoreCase: true) == 0)
                {
                    cmdState.m_fileType = FolderInfoCmdState.FolderType.Movies;
                }
                else if (String.Compare("Picture", typeName, ignoreCase: true) == 0)
                {
                    cmdState.m_fileType = FolderInfoCmdState.FolderType.Pictures;
                }
                else if (String.Compare("RPM", typeName, ignoreCase: true) == 0)
                {
                    cmdState.m_fileType = FolderInfoCmdState.FolderType.RPM;
                }
                else if (String.Compare("Sound", typeName, ignoreCase: true) == 0)
                {
                    cmdState.m_fileType = FolderInfoCmdState.FolderType.Sounds;
                }
                else if (String.Compare("AlphaPicture", typeName, ignoreCase: true) == 0)
                {
                    cmdState.m_fileType = FolderInfoCmdState.FolderType.AlphaPictures;
                }
                else if (String.Compare("AlphaMovie", typeName, ignoreCase: true) == 0)
                {
                    cmdState.m_fileType = FolderInfoCmdState.FolderType.AlphaMovies;
                }
                else if (String.Compare("TitleScript", typeName, ignoreCase: true) == 0)
                {
                    cmdState.m_fileType = FolderInfoCmdState.FolderType.TitleScripts;
                }
                else if (String.Compare("TitleObject", typeName, ignoreCase: true) == 0)
                {
                    cmdState.m_fileType = FolderInfoCmdState.FolderType.TitleObjects;
                }
                else if (String.Compare("Custom", typeName, ignoreCase: true) == 0)
                {
                    cmdState.m_fileType = FolderInfoCmdState.FolderType.Custom;
                }
                else
                {
                    cmdState.m_fileType = FolderInfoCmdState.FolderType.Unknown;
                }
            }
            catch (Exception e)
            {
                cmdState = null;
            }
            return cmdState;
        }
    }
}
