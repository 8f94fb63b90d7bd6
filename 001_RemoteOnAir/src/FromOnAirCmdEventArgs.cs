/*
 * Event data holding one command string, set only by the constructor.
 */
using System;

namespace RemoteOnAir
{
    public class FromOnAirCmdEventArgs : EventArgs
    {
        public string Command { get; private set; }

        public FromOnAirCmdEventArgs(string cmd)
        {
            this.Command = cmd;
        }
    }
}
