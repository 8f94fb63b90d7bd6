/*
 * Gives on-air user controls a common entry point. Callers hand in the on-air control link and
 * push commands, errors, resets and refreshes, and each call is forwarded to an abstract hook that
 * a subclass implements. The reset, command and update hooks run on the control's UI thread: a
 * call made on that thread runs at once, while a call from another thread is queued with
 * BeginInvoke and returns before the hook runs. The error hook runs on whatever thread calls it.
 * The control link is stored before its hook sees it.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using RemoteOnAir.Interfaces;

namespace RemoteOnAir.Controls
{
    public abstract class OnAirItemBase : StorableUserControl, IOnAirItem
    {
        /// <summary>
        /// RequestsToOnAir and getRequestsToOnAir both return this same list, so callers can add to
        /// it or clear it in place.
        /// </summary>
        readonly List<string> _requestsToOnAir = new List<string>();
        public IOnAirControl OnAirCtrl { get; protected set; }

        public List<string> RequestsToOnAir
        {
            get { return _requestsToOnAir; }
        }
        public void setOnAirControl(IOnAirControl onAirCtrl)
        {
            this.OnAirCtrl = onAirCtrl;
            setOnAirControlInternal(onAirCtrl);
        }
        public void onFromOnAirError(string error, SLMessageQueue2Lib.SLMSErrorCode errorCode, int resultCode)
        {
            onFromOnAirErrorInternal(error, errorCode, resultCode);
        }
        public List<string> getRequestsToOnAir()
        {
            return this.RequestsToOnAir;
        }
        public void resetState()
        {
            if(this.Dispatcher.CheckAccess())
            {
                resetStateInternal();
                return;
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {
                resetStateInternal();
            }));
        }
        public void onFromOnAirCmd(string cmd)
        {
            if(this.Dispatcher.CheckAccess())
            {
                onFromOnAirCmdInternal(cmd);
                return;
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {
                onFromOnAirCmdInternal(cmd);
            }));
        }
        public void updateItem()
        {
            if (this.Dispatcher.CheckAccess())
            {
                updateItemInternal();
                return;
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {
                updateItemInternal();
            }));
        }

        protected abstract void onFromOnAirCmdInternal(string cmd);
        protected abstract void resetStateInternal();
        protected abstract void updateItemInternal();
        protected abstract void setOnAirControlInternal(IOnAirControl onAirCtrl);
        protected abstract void onFromOnAirErrorInternal(string error,
            SLMessageQueue2Lib.SLMSErrorCode errorCode, int resultCode);

    }

}
