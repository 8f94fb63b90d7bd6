// Stand-in for the vendor about box SLAbout: a plain modal box showing the program's name and
// description. Only the members BriviTor's Form1 calls.
using System;
using System.Windows.Forms;

namespace SLAbout
{
    public class Dialog : IDisposable
    {
        public string ProgramName { get; set; }

        public string ProgramDescr { get; set; }

        public void Show(IntPtr owner, bool option) // shown modal either way
        {
            MessageBox.Show(Control.FromHandle(owner), ProgramName + "\r\n\r\n" + ProgramDescr, ProgramName,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public void Dispose() { }
    }
}
