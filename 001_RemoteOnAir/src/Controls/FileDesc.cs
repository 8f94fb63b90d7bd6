/*
 * Holds display text for one file: its name without the directory, plus its created and modified
 * strings, copied from a FileInfoCmdState.
 */
using System.IO;
using RemoteOnAir.OnAirCommands;

namespace RemoteOnAir.Controls
{
    public class FileDesc
    {
        public string FileName { get; set; }
        public string ModifiedStr { get; set; }
        public string CreatedStr { get; set; }

        public void FromFileInfoCmdState(FileInfoCmdState cmdState)
        {
            // A null state leaves all three fields as they were.
            if (cmdState == null)
            {
                return;
            }

            this.FileName = Path.GetFileName(cmdState.m_fileName);
            this.CreatedStr = cmdState.CreatedStr;
            this.ModifiedStr = cmdState.ModifiedStr;
        }

    }
}
