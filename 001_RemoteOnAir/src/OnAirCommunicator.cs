/*
 * Connects to an OnAir host through the SLMessageQueue2 COM library by opening a connection and
 * its own queue, then exchanging text messages with the host's queue. initialize or the XML load
 * builds the setup; run checks the software registration and starts two threads, and stop ends
 * them. deinitialize frees the COM objects and is ignored while running. One thread sends every
 * stored request every 500 ms, and the other polls the own queue every 100 ms and raises
 * FromOnAirCmdReceived for each answer. Failures pass through communicationErrorHandler, which
 * updates ErrorStateStr and ConnectionStatus and can raise a Stop command.
 */
using RemoteOnAir.Interfaces;
using SLMessageQueue2Lib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Xml;

namespace RemoteOnAir
{
    /// <summary>
    /// Property setters and both events are also raised from the worker threads, so handlers can
    /// run off the thread that called run.
    /// </summary>
    public class OnAirCommunicator : IStorable, INotifyPropertyChanged
    {
        /// <summary>
        /// Command text handed to FromOnAirCmdReceived when an error should end the session.
        /// </summary>
        public static readonly string StopCmd = "Stop";

        #region PropertyChanged Event Args
        /// <summary>
        /// Cached event arguments, one per notifying property, so the setters allocate nothing.
        /// </summary>
        private static readonly PropertyChangedEventArgs _pcea_initialized = new PropertyChangedEventArgs("Initialized");
        private static readonly PropertyChangedEventArgs _pcea_runState = new PropertyChangedEventArgs("RunState");
        private static readonly PropertyChangedEventArgs _pcea_errorStateStr = new PropertyChangedEventArgs("ErrorStateStr");
        private static readonly PropertyChangedEventArgs _pcea_connectionStatus = new PropertyChangedEventArgs("ConnectionStatus");
        #endregion

        private bool _initialized;
        private bool _runState;
        private string _errorStateStr = String.Empty;
        /// <summary>
        /// Pause of the reader thread between queue checks.
        /// </summary>
        private static readonly int _onAirReplyTimeout = 100; //unit in ms
        /// <summary>
        /// Pause of the update thread between rounds of sending every request.
        /// </summary>
        private static readonly int _onAirUpdateTimeout = 500; //unit in ms
        /// <summary>
        /// How long stop waits for each thread to end before aborting it.
        /// </summary>
        private static readonly int _threadWaitTime = 1000; //unit in ms
        /// <summary>
        /// Identifier passed to CheckSoftwareId; run refuses to start unless the host accepts it.
        /// </summary>
        private static readonly UInt32 _remoteOnAirSoftwareId = 12324;
        /// <summary>
        /// Manual-reset stop signals: run resets both, stop sets them, and each thread's loop ends
        /// once its signal is seen set.
        /// </summary>
        private ManualResetEvent _updateThreadStopEvent = new ManualResetEvent(false);
        private ManualResetEvent _fromThreadStopEvent = new ManualResetEvent(false);

        /// <summary>
        /// Request texts sent to the host in each update round; callers and the update thread share
        /// the list, and access is guarded by locking the list itself.
        /// </summary>
        private List<String> _requests = new List<string>();

        private enum_ConnectionStatus _connectionStatus;
        private OnAirInfo _onAirInfo = new OnAirInfo();

        private ISLMSConnection _msConnecton;
        private ISLMSQueue _msQueue;
        /// <summary>
        /// Together with _lastResultCode, overwritten by each COM call, by whichever thread made
        /// the latest one.
        /// </summary>
        private SLMSErrorCode _lastErrorCode = SLMSErrorCode.mcSuccess;

        private Thread _fromOnAirThread;
        private Thread _onAirUpdateThread;

        private int _lastResultCode = 0;

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value does not change; RunState and
        /// ConnectionStatus behave the same way.
        /// </summary>
        public bool Initialized
        {
            get
            {
                return _initialized;
            }
            set
            {
                _initialized = value;
                this.OnPropertyChanged(_pcea_initialized);
            }
        }

        public bool RunState
        {
            get
            {
                return _runState;
            }
            set
            {
                _runState = value;
                this.OnPropertyChanged(_pcea_runState);
            }
        }

        /// <summary>
        /// Unlike the other properties, this one notifies only on a real change, because the reader
        /// thread clears it for every answer it accepts.
        /// </summary>
        public string ErrorStateStr
        {
            get => _errorStateStr;
            set
            {
                if (_errorStateStr != value)
                {
                    _errorStateStr = value;
                    this.OnPropertyChanged(_pcea_errorStateStr);
                }
            }
        }

        public enum_ConnectionStatus ConnectionStatus
        {
            get
            {
                return _connectionStatus;
            }
            set
            {
                _connectionStatus = value;
                this.OnPropertyChanged(_pcea_connectionStatus);
            }
        }

        public event EventHandler<FromOnAirErrorEventArgs> FromOnAirErrorReceived;
        public event EventHandler<FromOnAirCmdEventArgs> FromOnAirCmdReceived;

        /// <summary>
        /// The delegate is copied to a local first, so a handler removed on another thread between
        /// the check and the call cannot leave a null delegate to invoke.
        /// </summary>
        protected void OnFromOnAirErrorReceived(SLMSErrorCode errorCode, int resultCode)
        {
            EventHandler<FromOnAirErrorEventArgs> local = this.FromOnAirErrorReceived;
            if (local != null)
            {
                local(this, new FromOnAirErrorEventArgs(errorCode, resultCode));
            }
        }

        protected void OnFromOnAirCmdReceived(string cmd)
        {
            EventHandler<FromOnAirCmdEventArgs> local = this.FromOnAirCmdReceived;
            if (local != null)
            {
                local(this, new FromOnAirCmdEventArgs(cmd));
            }
        }

        private List<String> Requests
        {
            get { return _requests; }
        }

        public OnAirInfo OnAirInfo
        {
            get
            {
                return _onAirInfo;
            }
        }

        public SLMSErrorCode LastErrorCode
        {
            get
            {
                return _lastErrorCode;
            }
        }

        public int LastResultCode
        {
            get
            {
                return _lastResultCode;
            }
        }

        /// <summary>
        /// Returns false for text already in the list, so each request is sent once per round.
        /// </summary>
        public bool addRequest(string request)
        {
            if (_requests == null || _requests.Contains(request))
            {
                return false;
            }

            lock (_requests)
            {
                _requests.Add(request);
            }
            return true;
        }

        /// <summary>
        /// Substring match: with "Stop Now" in the list, containCmd("Stop") returns true.
        /// </summary>
        public bool containCmd(string cmd)
        {
            lock (_requests)
            {
                foreach (String s in _requests)
                {
                    if (s.Contains(cmd))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the first equal text and returns false when none was present.
        /// </summary>
        public bool removeRequest(string request)
        {
            if (_requests == null)
            {
                return false;
            }

            lock (_requests)
            {
                return _requests.Remove(request);
            }
        }

        /// <summary>
        /// After this, the update thread sends nothing until new requests are added.
        /// </summary>
        public void clearRequestedStates()
        {
            if (_requests != null)
            {
                lock (_requests)
                {
                    _requests.Clear();
                }
            }
        }

        /// <summary>
        /// Returns false without any change for null info, and also while running, in which case
        /// the last codes are reset to success. With the same queue name and an existing setup,
        /// only the info is copied and the connection and queue are kept. Otherwise everything is
        /// torn down and rebuilt. If the connection cannot be created, or the queue cannot be made,
        /// it throws OnAirException; a failed queue also sets ErrorStateStr and leaves the object
        /// uninitialized.
        /// </summary>
        public bool initialize(OnAirInfo onAirInfo)
        {
            if (onAirInfo == null)
            {
                return false;
            }

            ErrorStateStr = "";

            // while the state is running, the initialization cannot be done
            if (RunState)
            {
                _lastErrorCode = SLMSErrorCode.mcSuccess;
                _lastResultCode = 0;
                return false;
            }

            if (_onAirInfo.QueueName == onAirInfo.QueueName && Initialized)
            {
                _onAirInfo.copy(onAirInfo);
                return true;
            }

            // RunState is false here, so this does release the old connection and queue and resets
            // the info to defaults.
            deinitialize();

            try
            {
                _msConnecton = new SLMSConnection();
            }
            catch (COMException ex)
            {
                _msConnecton = null;
                throw new OnAirException(ex.Message);
            }
            if (!createNewQueue(onAirInfo.QueueName))
            {
                if (Marshal.IsComObject(_msConnecton))
                {
                    Marshal.ReleaseComObject(_msConnecton);
                }
                _msConnecton = null;
                string s = String.Format(StringResources.Err_Queue_CreationFail, onAirInfo.QueueName);
                ErrorStateStr = s;
                throw new OnAirException(s);
            }

            // The info is copied only after the queue exists, so a failed attempt leaves the
            // defaults set by deinitialize.
            _onAirInfo.copy(onAirInfo);
            Initialized = true;

            return true;
        }

        /// <summary>
        /// Does nothing while running, so the worker threads never lose the COM objects they use.
        /// Otherwise it releases them (only COM objects take a release; plain .NET
        /// objects need none) and resets the info to defaults.
        /// </summary>
        public void deinitialize()
        {
            if (RunState)
            {
                return;
            }

            if (_msConnecton != null)
            {
                if (Marshal.IsComObject(_msConnecton))
                {
                    Marshal.ReleaseComObject(_msConnecton);
                }
                _msConnecton = null;
            }

            if (_msQueue != null)
            {
                if (Marshal.IsComObject(_msQueue))
                {
                    Marshal.ReleaseComObject(_msQueue);
                }
                _msQueue = null;
            }

            _onAirInfo.setDefault();
            Initialized = false;
        }

        /// <summary>
        /// Queries the connection for ISLRemoteSecurity and calls CheckSoftwareId with the host
        /// name; a nonzero result means accepted. A missing connection, a missing interface or any
        /// exception gives false.
        /// </summary>
        private bool checkSoftwareID()
        {
            try
            {
                if (_msConnecton == null)
                {
                    return false;
                }

                ISLRemoteSecurity _remoteSecurity = _msConnecton as ISLRemoteSecurity;
                if (_remoteSecurity == null)
                {
                    return false;
                }

                int retValue;
                _remoteSecurity.CheckSoftwareId(this.OnAirInfo.HostName, _remoteOnAirSoftwareId, out retValue);
                return (retValue != 0);
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Needs initialize or load first and fails if already running. The signals are reset
        /// before the threads start, otherwise each loop would exit after its first pass.
        /// </summary>
        public bool run()
        {
            if (!Initialized || RunState)
            {
                return false;
            }

            _updateThreadStopEvent.Reset();
            _fromThreadStopEvent.Reset();
            ErrorStateStr = "";

            // Reads each message counted as waiting and keeps none of them, all before the reader
            // thread starts.
            getAllMessages();

            ConnectionStatus = enum_ConnectionStatus.Pending;
            // On rejection no thread is started and the status ends as Error; stop returns at once
            // here because RunState is still false.
            if (!checkSoftwareID())
            {
                ErrorStateStr = StringResources.Err_OnAir_NoRegistration;

                stop();

                ConnectionStatus = enum_ConnectionStatus.Error;
                return false;
            }

            // The instance is passed as the thread argument to the static entry points, and the
            // alias in each name tells apart the threads of several communicators.
            _fromOnAirThread = new Thread(fromOnAirThreadStart);
            _fromOnAirThread.Name = string.Format("From OnAir thread: {0}", this.OnAirInfo.Alias);
            _fromOnAirThread.Start(this);

            _onAirUpdateThread = new Thread(onAirUpdateThreadStart);
            _onAirUpdateThread.Name = string.Format("OnAir update thread: {0}", this.OnAirInfo.Alias);
            _onAirUpdateThread.Start(this);

            // RunState is set only after both threads have started.
            RunState = true;
            return true;
        }

        /// <summary>
        /// Sets the signal, waits up to one second, then aborts, and afterwards resets the status
        /// to Ok.
        /// </summary>
        private void stopFromOnAirThread()
        {
            _fromThreadStopEvent.Set();

            if (_fromOnAirThread != null && !_fromOnAirThread.Join(_threadWaitTime))
            {
                _fromOnAirThread.Abort();
            }
            _fromOnAirThread = null;

            ConnectionStatus = enum_ConnectionStatus.Ok;
        }

        private void stopUpdateOnAirThread()
        {
            _updateThreadStopEvent.Set();

            if (_onAirUpdateThread != null && !_onAirUpdateThread.Join(_threadWaitTime))
            {
                _onAirUpdateThread.Abort();
            }
            _onAirUpdateThread = null;
        }

        /// <summary>
        /// Stops the update thread before the reader and clears RunState last, so deinitialize
        /// stays a no-op until both threads are gone.
        /// </summary>
        public bool stop()
        {
            if (!RunState)
            {
                return false;
            }

            stopUpdateOnAirThread();
            stopFromOnAirThread();

            RunState = false;
            return true;
        }

        /// <summary>
        /// Ignored unless running. Sends the body under Subject through the connection to the
        /// host's OnAir queue; a non-success code or a nonzero result goes to
        /// communicationErrorHandler.
        /// </summary>
        public void sendMessage(string body)
        {
            if (!RunState)
            {
                return;
            }

            if (_msConnecton != null)
            {
                SLMSErrorCode errorCode;
                int resultCode;
                _msConnecton.SendMessage(out errorCode, out resultCode, 1,0, _onAirInfo.HostName, _onAirInfo.OnAirQueueName, OnAirInfo.Subject, body);
                _lastErrorCode = errorCode;
                _lastResultCode = resultCode; 

                if (errorCode != SLMSErrorCode.mcSuccess || resultCode != 0)
                {
                    communicationErrorHandler(errorCode, resultCode);
                }
            }
        }

        /// <summary>
        /// Same as sendMessage, but sent through the own queue with the query subject, which is the
        /// path the update thread uses for each stored request.
        /// </summary>
        public void sendRequestMsg(string request)
        {
            if (!RunState)
            {
                return;
            }

            if (_msQueue != null)
            {
                SLMSErrorCode errorCode;
                int resultCode;
                _msQueue.SendMessage(out errorCode, out resultCode, 0, 0, 0, _onAirInfo.HostName, _onAirInfo.OnAirQueueName, OnAirInfo.SubjectQuery, request);
                _lastErrorCode = errorCode;
                _lastResultCode = resultCode;

                if (errorCode != SLMSErrorCode.mcSuccess || resultCode != 0)
                {
                    communicationErrorHandler(errorCode, resultCode);
                }
            }
        }

        /// <summary>
        /// Fails when there is no connection, while running, or for a null name. Any earlier queue
        /// is released first. CreateQueue writes the last codes directly, and a result that is not
        /// an SLMSQueue counts as failure.
        /// </summary>
        private bool createNewQueue(string name)
        {
            if (_msConnecton == null || RunState == true || name == null)
            {
                return false;
            }

            if (_msQueue != null)
            {
                if (Marshal.IsComObject(_msQueue))
                {
                    Marshal.ReleaseComObject(_msQueue);
                }
                _msQueue = null;
            }

            object msQueue = null;
            _msConnecton.CreateQueue(out _lastErrorCode, out _lastResultCode, name, 0, 0, 0, 0, out msQueue);
            _msQueue = msQueue as SLMSQueue;

            if (_msQueue == null)
            {
                return false;
            }
            return true;
        }

        private void getAllMessages()
        {
            if (_msQueue != null)
            {
                int count = 0;
                int undelivered = 0;
                SLMSMessageType msgType;

                _msQueue.GetCounts(out count, out undelivered);

                int messageID = 0;
                int dataSize = 0;
                int timeOutFactor = 0;
                int movedOutqueue = 0;
                string senderName = null;
                string queueName = null;
                string subject = null;
                string body = null;

                for (int i = 0; i < count; i++)
                {
                    _msQueue.GetMessage(out _lastErrorCode, out _lastResultCode, out msgType, out messageID, out dataSize, out timeOutFactor, out movedOutqueue, out senderName, out queueName, out subject, out body);
                }
            }
        }

        /// <summary>
        /// Always raises the error event first. A queue error only sets the status to Pending and
        /// returns, so the session is not stopped. Every other code sets ErrorStateStr, sets
        /// Pending and raises the Stop command. mcSuccess arrives with a nonzero result code or
        /// from an exception caught in a thread entry point, and is shown as an unknown COM error.
        /// </summary>
        private void communicationErrorHandler(SLMSErrorCode errorCode, int resultCode)
        {
            OnFromOnAirErrorReceived(errorCode, resultCode);

            if (errorCode == SLMSErrorCode.mcMachineError)
            {
                ErrorStateStr = String.Format(StringResources.Err_OnAir_MachineError, this.OnAirInfo.HostName);
            }
            else if (errorCode == SLMSErrorCode.mcQueueError)
            {
                if (ConnectionStatus != enum_ConnectionStatus.Pending)
                {
                    ConnectionStatus = enum_ConnectionStatus.Pending;
                }
                return;
            }
            else if (errorCode == SLMSErrorCode.mcNoQueue)
            {
                ErrorStateStr = String.Format(StringResources.Err_OnAir_NoQueue, this.OnAirInfo.OnAirQueueName);
            }
            else if (errorCode == SLMSErrorCode.mcSuccess)
            {
                ErrorStateStr = StringResources.Err_OnAir_UnknownCOMError;
            }
            else
            {
                ErrorStateStr = StringResources.Err_OnAir_UnknownError;
            }
            ConnectionStatus = enum_ConnectionStatus.Pending;
            OnFromOnAirCmdReceived(StopCmd);
        }

        /// <summary>
        /// Any exception ends the thread. Other than an abort, it is reported as an unknown COM
        /// error with its HResult as the result code; RunState is left as it was, so a disconnect
        /// still stops both threads.
        /// </summary>
        private static void onAirUpdateThreadStart(object obj)
        {
            OnAirCommunicator c = obj as OnAirCommunicator;
            try
            {
                if (c != null)
                {
                    c.onAirUpdateThread();
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                c.communicationErrorHandler(SLMSErrorCode.mcSuccess, ex.HResult);
            }
        }

        /// <summary>
        /// Each round sends every request and numbers the messages from 0, so three requests get
        /// IDs 0, 1 and 2 in every round. The first failure ends that round, and the next one
        /// starts after the 500 ms wait. The list stays locked during a round, so addRequest,
        /// removeRequest and the others block until the round finishes.
        /// </summary>
        private void onAirUpdateThread()
        {
            string hostName = _onAirInfo.HostName;
            do
            {
                int messageId = 0;
                if (_msQueue != null && _requests != null)
                {
                    lock (_requests)
                    {
                        foreach (string request in _requests)
                        {
                            SLMSErrorCode errorCode;
                            int resultCode;
                            _msQueue.SendMessage(out errorCode, out resultCode, messageId++, 0, 0, hostName, _onAirInfo.OnAirQueueName, OnAirInfo.SubjectQuery, request);
                            _lastErrorCode = errorCode;
                            _lastResultCode = resultCode;

                            if (errorCode != SLMSErrorCode.mcSuccess || resultCode != 0)
                            {
                                communicationErrorHandler(errorCode, resultCode);
                                break;
                            }
                        }
                    }
                }
            }
            while (!_updateThreadStopEvent.WaitOne(_onAirUpdateTimeout, false));
        }

        /// <summary>
        /// Same entry pattern as the update thread: an abort from stop is swallowed, and any other
        /// exception is reported through communicationErrorHandler and ends the reader.
        /// </summary>
        private static void fromOnAirThreadStart(object obj)
        {
            OnAirCommunicator c = obj as OnAirCommunicator;
            try
            {
                if (c != null)
                {
                    c.fromOnAirThread();
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                c.communicationErrorHandler(SLMSErrorCode.mcSuccess, ex.HResult);
            }
        }

        /// <summary>
        /// Each pass reads as many messages as GetCounts reports. A message counts as an answer
        /// only if it is a plain message from the OnAir queue name (case-sensitive) with the answer
        /// subject (case-insensitive). Each answer clears the error text, sets the status to Ok and
        /// passes its body to FromOnAirCmdReceived. Other successful messages are dropped, while
        /// failed reads go to the error handler and the loop carries on.
        /// </summary>
        private void fromOnAirThread()
        {
            do
            {
                if (_msQueue != null)
                {
                    int count = 0;
                    int undelivered = 0;
                    _msQueue.GetCounts(out count, out undelivered);

                    SLMSMessageType msgType;
                    int messageID = 0;
                    int dataSize = 0;
                    int timeOutFactor = 0;
                    int movedOutqueue = 0;
                    SLMSErrorCode errorCode;
                    int resultCode;
                    for (int i = 0; i < count; i++)
                    {
                        string senderName;
                        string queueName;
                        string subject;
                        string body;
                        _msQueue.GetMessage(out errorCode, out resultCode, out msgType, out messageID, out dataSize, out timeOutFactor, out movedOutqueue, out senderName, out queueName, out subject, out body);
                        _lastErrorCode = errorCode;
                        _lastResultCode = resultCode;

                        if (resultCode == 0 && errorCode == SLMSErrorCode.mcSuccess)
                        {
                            if (msgType == SLMSMessageType.mtMessage && string.Compare(queueName, _onAirInfo.OnAirQueueName) == 0 && string.Compare(subject, OnAirInfo.SubjectAnswer, true) == 0)
                            {
                                ErrorStateStr = string.Empty;
                                ConnectionStatus = enum_ConnectionStatus.Ok;
                                OnFromOnAirCmdReceived(body);
                            }
                        }
                        else
                        {
                            communicationErrorHandler(errorCode, resultCode);
                        }
                    }
                }
            } while (!_fromThreadStopEvent.WaitOne(_onAirReplyTimeout, false));
        }

        #region IStorable 成員
        /// <summary>
        /// Returns false without change when the element or its OnAirInfo child is missing.
        /// Otherwise it frees the previous setup and rebuilds the connection and queue from the
        /// loaded info, like initialize, but it returns false instead of throwing.
        /// </summary>
        public bool load(XmlElement currElement)
        {
            if (currElement == null)
            {
                return false;
            }

            XmlElement childElement = currElement.SelectSingleNode("OnAirInfo") as XmlElement;
            if (childElement == null)
            {
                return false;
            }

            deinitialize();

            _onAirInfo.load(childElement);

            try
            {
                _msConnecton = new SLMSConnection();
            }
            catch (COMException)
            {
                _msConnecton = null;
                return false;
            }
            if (!createNewQueue(_onAirInfo.QueueName))
            {
                if (Marshal.IsComObject(_msConnecton))
                {
                    Marshal.ReleaseComObject(_msConnecton);
                }
                _msConnecton = null;

                ErrorStateStr = String.Format(StringResources.Err_Queue_CreationFail, _onAirInfo.QueueName);
                return false;
            }
            _onAirInfo.copy(_onAirInfo);
            Initialized = true;

            return true;
        }

        /// <summary>
        /// Throws for a null element or document, and writes the info as an OnAirInfo child, the
        /// element load looks for.
        /// </summary>
        public void save(XmlElement currElement, XmlDocument doc)
        {
            if (currElement == null || doc == null)
            {
                throw new ArgumentNullException();
            }

            XmlElement childElement = doc.CreateElement("OnAirInfo");
            _onAirInfo.save(childElement, doc);
            currElement.AppendChild(childElement);
        }
        #endregion

        #region INotifyPropertyChanged 成員

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs pcea)
        {
            PropertyChangedEventHandler eventHandler = this.PropertyChanged;
            if (eventHandler != null)
            {
                eventHandler(this, pcea);
            }
        }
        #endregion

        /// <summary>
        /// Set to Pending when run starts and after errors, to Ok when an answer arrives or the
        /// reader is stopped, and to Error when the registration check fails.
        /// </summary>
        public enum enum_ConnectionStatus
        {
            Ok,
            Pending,
            Error,
        }
    }
}
