/*
 * Defines data holders for the state of player commands, schedule entries, blocks, folders and
 * files. Most classes expose public fields with defaults, mostly empty strings for text and
 * Unknown or Empty for kinds. The only method here is BlockInfo.copy. Schedule entry classes
 * bundle one state object per command kind (comment, video, title, sound and pause) alongside a
 * block kind tag and a MiscCmdType. Times and durations are held as strings rather than parsed
 * values.
 */
using System.Windows;
using System.Xml.Serialization;

namespace RemoteOnAir
{
	public class ActionDesc
	{
		private string m_name="";

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		private string m_comment="";

		public string Comment
		{
			get { return m_comment; }
			set { m_comment = value; }
		}

		public ActionDesc()
		{}
	}

	/// <summary>
	/// Comment carried by a comment-kind schedule command; it defaults to empty.
	/// </summary>
	public class PlayerCommentCmdState
	{
		
		public string m_comment = "";

		public PlayerCommentCmdState() { }
	}

	public class PlayerTitleButtonCmdState
	{	
		public enum TitleButtonRunState
		{
			Run, Stop, Stopping
		}
		
		public bool m_bOnState = false;
		
		/// <summary>
		/// Starts at -1, so an unset number is distinct from button 0; m_loopCount follows the same
		/// pattern.
		/// </summary>
		public int m_buttonNum = -1;
		
		public string m_objectName = "";
		
		public TitleButtonRunState m_runState = TitleButtonRunState.Stop;
		
		public int m_loopCount = -1;
		
		public string m_resTimeStr = "";
		
		public string m_durationTimeStr = "";
		
		public string m_taskName = "";
		
		public bool m_bButtonState = true;

		public PlayerTitleButtonCmdState() { }
	}

	public class PlayerVideoCmdState
	{
		/// <summary>
		/// Undefined and NotDefined are aliases for Unknown at 0, so they compare equal to it.
		/// Members after Empty continue the numbering: Empty is 12, so Video7 is 13 and NoVideo is
		/// 17. Inserting a member earlier would shift every later value.
		/// </summary>
		public enum VideoType
		{	Unknown, 
			Picture, 
			Movie, 
			Video1,
			Video2,
			Video3,
			Video4,
			Video5,
			Video6,
			Default1, 
			Default2,
			RPMFragment,
			Empty,
			Video7, Video8, Default3, Default4, NoVideo,
			Undefined = Unknown, NotDefined = Unknown
		}
		
		public bool m_bWait = false;
		
		public string m_startTimeStr = "";
		
		public string m_playedTimeStr = "";
		
		public VideoType m_videoType = VideoType.Unknown;
		
		public string m_durationTimeStr = "";
		
		public string m_startTrimTimeStr = "";
		
		public string m_fileName = "";
		
		public bool m_bCurrWaitState = false;
		
		public bool m_bIsTrimEdited = false;
		
		public double m_delay = 0;

		public PlayerVideoCmdState() { }
	}

	public class PlayerTitleCmdState
	{
		/// <summary>
		/// Invalid is an alias for Unknown at 0; NoTitle, the last distinct member, is 6.
		/// </summary>
		public enum TitleType
		{
			Unknown, 
			Picture, 
			Movie, 
			Script,
			Off,
			Empty,
			NoTitle, Invalid = Unknown
		}
		
		public bool m_bWait = false;
		
		public string m_startTimeStr = "";
		
		public string m_playedTimeStr = "";
		
		public TitleType m_titleType = TitleType.Unknown;
		
		public string m_durationTimeStr = "";
		
		public string m_fileName = "";
		
		public bool m_bCurrWaitState = false;
		
		public double m_delay = 0;

		public PlayerTitleCmdState() { }
	}

	public class PlayerSoundCmdState
	{
		/// <summary>
		/// Undefined and NotDefined are aliases for Unknown at 0; NoSound is 6.
		/// </summary>
		public enum SoundType
		{
			Unknown, 
			Sound, 
			Off,
			AuxOn,
			AuxOff,
			Empty,
			NoSound, Undefined = Unknown, NotDefined = Unknown
		}
		
		public bool m_bWait = false;
		
		public string m_startTimeStr = "";
		
		public string m_playedTimeStr = "";
		
		public SoundType m_soundType = SoundType.Unknown;
		
		public string m_durationTimeStr = "";
		
		public string m_startTrimTimeStr = "";
		
		public string m_fileName = "";
		
		public bool m_bCurrWaitState = false;
		
		public bool m_bIsTrimEdited = false;
		
		public double m_delay = 0;

		public PlayerSoundCmdState() { }
	}

	public class PlayerPauseCmdState
	{
		/// <summary>
		/// NotDefined is an alias for Unknown at 0; NoPause, the last distinct member, is 22.
		/// </summary>
		public enum PauseType
		{
			Unknown, 
			Empty, 
			GPIWaitShout, 
			GPIShout, 
			GPIShoutOn, 
			GPIShoutOff, 
			GPIShoutSimple, 
			Shout, 
			WaitShout, 
			Pause, 
			MessageShout, 
			TitleObjOn, 
			TitleObjOff, 
			TitleObjAbort, 
			TitleObjLoad, 
			TitleObjWait, 
			TitleObjGroupOn, 
			TitleObjGroupOff, 
			TitleObjGroupAbort,			
			PauseAllFinish,
			Markstart, Markstop, NoPause, NotDefined = Unknown
		}
		
		public bool m_bWait = false;
		
		public string m_startTimeStr = "";
		
		public string m_playedTimeStr = "";
		
		public PauseType m_pauseType = PauseType.Unknown;
		
		public string m_pauseName = "";
		
		public string m_fileName = "";
		
		public string m_durationTimeStr = "";
		
		public bool m_bCurrWaitState = false;
		
		public double m_delay = 0;

		public PlayerPauseCmdState() { }
	}

	/// <summary>
	/// Same layout as ScheduleCmdState plus a start date and a state string. The nested enums are
	/// separate types from ScheduleCmdState's, but their numbers match, so values convert between
	/// the two by casting.
	/// </summary>
	public class ScheduleExCmdState
	{
		public enum MiscCmdType
		{
			/// <summary>
			/// Values are fixed explicitly at 0 to 3, with Unknown last at 3 rather than at 0.
			/// </summary>
			RepeatBlock = 0, 
			RepeatScript = 1, 
			SwitchSchedule = 2, 
			Unknown = 3
		}
		public enum BlockType {Unknown, Operator, Follow, Time, TimeActive, Empty,
								Misc, NoCommand}
		public string m_startTime = "";
		public string m_startDate = "";
		public int m_line;
		public int m_logo;
		public int m_title;
		public int m_scheduleNumber;
		public string m_state = "";
		public double m_fadeOut;
		public string m_comment = "";
		/// <summary>
		/// The per-kind state objects have no initializer, so each is null until assigned.
		/// </summary>
		public PlayerCommentCmdState m_commentCmdState;
		public PlayerVideoCmdState m_videoCmdState;
		public PlayerTitleCmdState m_titleCmdState;
		public PlayerSoundCmdState m_soundCmdState;
		public PlayerPauseCmdState m_pauseCmdState;
		public MiscCmdType m_miscCmdType = MiscCmdType.Unknown;
		/// <summary>
		/// A new entry starts as Empty, not Unknown.
		/// </summary>
		public BlockType m_blockType = BlockType.Empty;
	}

    /// <summary>
    /// One schedule entry: its start time, line, numbers, fade-out and comment, plus a state object
    /// per command kind and tags for its block kind and misc command kind.
    /// </summary>
    public class ScheduleCmdState
    {
        public enum MiscCmdType
        {
            RepeatBlock = 0, 
            RepeatScript = 1, 
            SwitchSchedule = 2, 
            Unknown = 3
        }

        public enum BlockType {Unknown, Operator, Follow, Time, TimeActive, Empty, Misc, NoCommand}

        public string m_startTime = "";
        public int m_line;
        public int m_logo;
        public int m_title;
        public int m_scheduleNumber;
        public double m_fadeOut;
        public string m_comment = "";
        public PlayerCommentCmdState m_commentCmdState;
        public PlayerVideoCmdState m_videoCmdState;
        public PlayerTitleCmdState m_titleCmdState;
        public PlayerSoundCmdState m_soundCmdState;
        public PlayerPauseCmdState m_pauseCmdState;
        public MiscCmdType m_miscCmdType = MiscCmdType.Unknown;
        public BlockType m_blockType = BlockType.Empty;
    }

    public class BlockInfo
    {
        public string m_startTime = "";
        public string m_playedTime = "";
        public string m_duration = "";
        public int m_scheduleNumber;
        public int m_blockNumber;
        public string m_command = "";

        public int m_editID;
        public int m_blockID;
        public int m_blockPosition;
        public int m_blockLength;

        /// <summary>
        /// Copies all ten fields from blockInfo into this instance; a null argument leaves it
        /// unchanged. The string fields share references, which is harmless because strings are
        /// immutable.
        /// </summary>
        public void copy(BlockInfo blockInfo)
        {
            if (blockInfo != null)
            {
                m_scheduleNumber = blockInfo.m_scheduleNumber;
                m_blockNumber = blockInfo.m_blockNumber;
                m_startTime = blockInfo.m_startTime;
                m_playedTime = blockInfo.m_playedTime;
                m_duration = blockInfo.m_duration;
                m_editID = blockInfo.m_editID;
                m_blockID = blockInfo.m_blockID;
                m_blockPosition = blockInfo.m_blockPosition;
                m_blockLength = blockInfo.m_blockLength;
                m_command = blockInfo.m_command;
            }
        }
    }

    public class FolderInfoCmdState
    {
        /// <summary>
        /// Schedules is fixed at 0 and the rest follow in order, so Custom is 9 and Unknown is 10.
        /// </summary>
        public enum FolderType
        {
            Schedules = 0, 
            Movies, 
            Pictures, 
            RPM, 
            Sounds, 
            AlphaPictures,
            AlphaMovies,
            TitleScripts,
            TitleObjects,
            Custom, 
            Unknown
        }

        public FolderType m_folderType = FolderType.Unknown;
        public string m_folderInfoXml = "";
        public int m_number;
        public int m_fileCount;
        public int m_editId ;

        public FolderInfoCmdState()
        {
            
        }
       
    }

    /// <summary>
    /// Icon kind of a folder file; no reply sets it yet.
    /// </summary>
    public enum IconType { Unknown }

    public partial class FileInfoCmdState
    {
        public int m_fileNumber;
        public int m_folderNumber;

        /// <summary>
        /// A file's type reuses the folder kinds enum, so it is stated in the same terms as its
        /// folder's type.
        /// </summary>
        public FolderInfoCmdState.FolderType m_fileType = FolderInfoCmdState.FolderType.Unknown;
        
        public string m_fileName = "";
        /// <summary>
        /// Has no initializer, so it holds IconType.Unknown, the enum's only member, at 0.
        /// </summary>
        public IconType m_iconType;
        /// <summary>
        /// Unlike the other string members, these auto-properties start as null, not empty.
        /// </summary>
        public string CreatedStr { get; set; }
        public string ModifiedStr { get; set; }

        public FileInfoCmdState() { }
    }
}
