/*
 * Contracts between a device container and its devices. The container hands each device an
 * IOnAirControl through setOnAirControl. It forwards message-bus commands and errors through the
 * onFromOnAir methods and collects outgoing requests from getRequestsToOnAir. Devices call back
 * through IOnAirControl. The file also imports the COM interface ISLRemoteSecurity.
 */
using System;
using System.Xml.Xsl;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SLMessageQueue2Lib;
using System.Windows.Ink;
using System.Windows.Documents;
using System.Windows.Interop;

namespace RemoteOnAir.Interfaces
{
    /// <summary>
    /// 设备接口
    /// </summary>
    public interface IOnAirItem
    {
        /// <summary>
        /// 当设备由非活动状态转为活动状态时被调用
        /// </summary>
        void resetState();

        /// <summary>
        /// 设备容器调用,以便设备与管理它的设备容器通信
        /// </summary>
        /// <param name="onAirCtrl"></param>
        void setOnAirControl(IOnAirControl onAirCtrl);

        /// <summary>
        /// 发向设备的指令，指令格式参考xmldata目录下的OnAirItemxxx.xml
        /// 由MsgBus发过来的消息转换而来
        /// </summary>
        /// <param name="cmd"></param>
        void onFromOnAirCmd(string cmd);

        /// <summary>
        /// 当MessageBus发生错误是调用
        /// </summary>
        /// <param name="error">错误描述字符串</param>
        /// <param name="errorCode">错误代码（参考SLMessageQueue2Lib.idl定义）</param>
        /// <param name="resultCode">对方返回结果</param>
        void onFromOnAirError(string error, SLMSErrorCode errorCode, int resultCode);

        /// <summary>
        /// 设备容器向设备询问设备需要设备容器向设备转发的由MsgBus收到的请求
        /// 通过OnAirDevice返回的请求格式参考xmldata目录下的Requestxxx.xml
        /// </summary>
        /// <returns>设备请求字符串列表</returns>
        List<string> getRequestsToOnAir();

        void updateItem();
    }

    /// <summary>
    /// 设备容器向AOASAT或InsetDevice提供的接口
    /// </summary>
    public interface IOnAirControl
    {
        /// <summary>
        /// 向设备容器发送一个请求，容器转发到所包含的设备
        /// </summary>
        /// <param name="request"></param>
        void onRequestToOnAir(string request);

        void onOnAirItemStatusChanged(string cmd);

        void setErrorString(string errorStr);
    }

    /// <summary>
    /// An IUnknown-based COM import. SuppressUnmanagedCodeSecurity skips the runtime's
    /// unmanaged-code permission stack walk on each call.
    /// </summary>
    [ComImport(), Guid("A9239A04-5CB1-4399-993C-0B71BE9F4B81"),
        System.Security.SuppressUnmanagedCodeSecurity,
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISLRemoteSecurity
    {
        /// <summary>
        /// The check's result comes back through the out parameter, not a return value.
        /// </summary>
        void CheckSoftwareId(string toMachine, UInt32 softwareId, out Int32 enabled);
    }
}
