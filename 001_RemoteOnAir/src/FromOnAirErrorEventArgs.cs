/*
 * Event data pairing an SLMSErrorCode with an integer result code, both set only by the
 * constructor.
 */
using SLMessageQueue2Lib;
using System;

namespace RemoteOnAir
{
    public class FromOnAirErrorEventArgs : EventArgs
    {
        public SLMSErrorCode ErrorCode { get; private set; }
        public int ResultCode { get; private set; }

        public FromOnAirErrorEventArgs(SLMSErrorCode errorCode, int resultCode)
        {
            this.ErrorCode = errorCode;
            this.ResultCode = resultCode;
        }
    }
}
