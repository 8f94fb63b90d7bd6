namespace RemoteOnAir.OnAirCommands
{
    /// <summary>
    /// One "Player.BlockInfo" reply: a block of a schedule, its times and its place in the list.
    /// </summary>
    public class BlockInfo
    {
        public int ScheduleNumber { get; set; }
        public int BlockNumber { get; set; }
        public string StartTime { get; set; }
        public string PlayedTime { get; set; }
        public string Duration { get; set; }
        public int EditID { get; set; }
        public int BlockID { get; set; }
        public int BlockPosition { get; set; }
        public int BlockLength { get; set; }
        public string Command { get; set; }
    }
}
