/*
 * Serves local files over HTTP so another party can pull them. GetLocalHTTPServer tries the
 * configured ports in order, keeps the first one an HttpListener can bind, and builds a URL from
 * the host's first IPv4 address. Start opens a listener on that prefix and runs ThreadRun on a new
 * thread, which accepts requests one at a time and passes each to the static
 * ServerRequestCallback. The callback reads fileid, shareid and connectionid from the query, waits
 * for the ITormeraShareWrapper to confirm the transfer, and then either streams the file or sends
 * an empty body. GetLocalHTTPServer must run before Start, and Stop ends the loop and releases the
 * listener.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using System.Net;
using System.IO;
using System.Threading;

using BelsaTra.Utils;

namespace IxroVex
{
    /// <summary>
    /// State passed through BeginGetContext's AsyncState, because the static callback cannot reach
    /// the server instance.
    /// </summary>
    public class LocalRequestInfo
    {
        public ITormeraShareWrapper tormeraShareWrapper { get; set; }
        /// <summary>
        /// The listener whose EndGetContext must be called with the IAsyncResult that listener
        /// produced.
        /// </summary>
        public HttpListener httpListener { get; set; }
    }

    public class AnywhereHTTPServer
    {
        /// <summary>
        /// Used first as a throwaway probe in GetLocalHTTPServer, then replaced by the serving
        /// listener in Start.
        /// </summary>
        HttpListener mListener;
        /// <summary>
        /// Candidate ports, tried in list order; the first one that binds wins.
        /// </summary>
        List<string> mPorts;
        string mAddress;
        /// <summary>
        /// Cached result of GetLocalHTTPServer; while it is empty, every call probes the ports
        /// again.
        /// </summary>
        string mURL;

        /// <summary>
        /// Loop flag read by ThreadRun; Start clears it and Stop sets it.
        /// </summary>
        bool mStop;
        Thread mThread;
        /// <summary>
        /// Stays "0" (length 1) until a probe succeeds, so GetUrl and Start use Length &gt; 1 to
        /// mean a port was found.
        /// </summary>
        string mPort;

        ITormeraShareWrapper mTormeraShareWrapper;

        public AnywhereHTTPServer(List<string> ports, ITormeraShareWrapper TormeraShareWrapper)
        {
            mPorts = ports;
            mPort = "0";
            mURL = "";
            mTormeraShareWrapper = TormeraShareWrapper;
            mListener = null;
            mStop = false;
        }

        public string GetLocalHTTPServer()
        {
            if (mURL.Length == 0)
            {
                foreach (string port in mPorts)
                {
                    try
                    {
                        mAddress = "http://+:" + port + "/";
                        mListener = new HttpListener();
                        mListener.Prefixes.Add(mAddress);
                        mListener.Start();
                        mListener.Stop();
                        mPort = port;
                        break;
                    }
                    catch (Exception e)
                    {
                        Logger.Instance().WriteLog(LogLevels.error, string.Format("AnywhereHTTPServer failed to start for {0} exception: {1}", mAddress, e.Message));
                    }
                }
                mURL = GetUrl();
            }

            Logger.Instance().WriteLog(LogLevels.debug, string.Format("GetLocalHTTPServer() returns {0}", mURL));

            return mURL;
        }

        /// <summary>
        /// Uses the first InterNetwork (IPv4) address the host resolves to. If the host has none,
        /// the host part of the URL is empty. Returns "" when no port was chosen or the DNS lookup
        /// throws.
        /// </summary>
        public string GetUrl()
        {
            if (mPort.Length > 1)
            {
                try
                {
                    string localIP = "";
                    foreach (IPAddress item in System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList)
                    {
                        if (item.AddressFamily.ToString() == "InterNetwork")
                        {
                            localIP = item.ToString();
                            break;
                        }
                    }
                    return "http://" + localIP + ":" + mPort + "/";
                }
                catch (Exception e)
                {
                    Logger.Instance().WriteLog(LogLevels.error, string.Format("AnywhereHTTPServer failed to start for {0} exception: {1}", mAddress, e.Message));
                }
            }

            return "";
        }

        /// <summary>
        /// Needs GetLocalHTTPServer to have succeeded first, because it reuses mAddress and mPort.
        /// Returns false without starting a thread if no port was chosen or binding fails.
        /// </summary>
        public bool Start()
        {
            mStop = false;

            if (mPort.Length > 1)
            {
                try
                {
                    //start the server on that port to enable pushes from the node
                    mListener = new HttpListener();
                    mListener.Prefixes.Add(mAddress);
                    mListener.Start();
                    mThread = new Thread(this.ThreadRun);
                    mThread.Start();
                    return true;
                }
                catch (HttpListenerException)
                {
                    Logger.Instance().WriteLog(LogLevels.error, string.Format("AnywhereHTTPServer failed to start for {0}", mAddress));
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Setting mStop first lets ThreadRun leave its loop once the pending accept fails on the
        /// stopped listener. That failure is logged and followed by a 100 ms sleep before the flag
        /// is checked again.
        /// </summary>
        public void Stop()
        {
            mStop = true;

            if (mListener != null)
            {
                try
                {
                    mListener.Stop();
                    mListener.Close();
                    mListener.Abort();
                }
                catch (System.ObjectDisposedException)
                {
                    Logger.Instance().WriteLog(LogLevels.error, string.Format("AnywhereHTTPServer Stop throws ObjectDisposedException for {0}", mAddress));
                }
            }
        }

        /// <summary>
        /// Captures mListener once, so a listener created by a later Start call is not used by this
        /// thread.
        /// </summary>
        void ThreadRun()
        {
            LocalRequestInfo requestInfo = new LocalRequestInfo();
            requestInfo.tormeraShareWrapper = mTormeraShareWrapper;
            requestInfo.httpListener = mListener;

            while (!mStop)
            {
                try
                {
                    // BeginGetContext followed by WaitOne blocks until the pending accept
                    // completes, so only one accept is outstanding at a time.
                    mListener.BeginGetContext(new AsyncCallback(ServerRequestCallback), requestInfo).AsyncWaitHandle.WaitOne();
                }
                catch (HttpListenerException e)
                {
                    Logger.Instance().WriteLog(LogLevels.error, e.Message);
                    // The 100 ms pause keeps a listener that fails repeatedly from spinning the
                    // loop.
                    Thread.Sleep(100);
                }
                catch (Exception e)
                {
                    Logger.Instance().WriteLog(LogLevels.warning, e.Message);
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Requests lacking fileid or shareid get no response from this method. Once confirmed, the
        /// share is marked as transferring for the whole send, and the mark is cleared afterwards
        /// whether or not the send succeeded.
        /// </summary>
        public static void ServerRequestCallback(IAsyncResult result)
        {
            LocalRequestInfo localRequestInfo = (LocalRequestInfo)result.AsyncState;
            HttpListenerContext context = null;
            try
            {
                // A failed EndGetContext, for example after the listener is stopped, ends the
                // callback without a context to answer.
                context = localRequestInfo.httpListener.EndGetContext(result);
            }
            catch (Exception e)
            {
                Logger.Instance().WriteLog(LogLevels.error, "ServerRequestCallback: " + e.Message);
                return;
            }
 
            HttpListenerRequest request = context.Request;
            if (request == null)
            {
                return;
            }

            NameValueCollection query = request.QueryString;
            string fileId = query.Get("fileid");
            string shareId = query.Get("shareid");
            string transferId = query.Get("connectionid");

            if ((fileId != null) && (shareId != null))
            {
                // Wait for confirmation
                if (!localRequestInfo.tormeraShareWrapper.WaitForTransferConfirmation(transferId))
                {
                    Logger.Instance().WriteLog(LogLevels.debug, string.Format("WaitForTransferConfirmation returned false for: shareid {0} fileid {1} transferid {2}", shareId, fileId, transferId));
                    SendEmptyResponse(context);
                    return;
                }               

                // Null when the id is not numeric, the path lookup fails, or the file cannot be
                // opened; in each case the client gets an empty response.
                FileStream fs = GetFileStream(localRequestInfo.tormeraShareWrapper, fileId);
                if (fs != null)
                {
                    //always outgoing transfer
                    localRequestInfo.tormeraShareWrapper.RegisterFileTransfer(shareId, true);
                    if (SendFileAsResponse(context, fs))
                    {
                        // We only need to remove confirmation if we send a confiramtion, otherwise it might gives other transfer a confirmation by mistake.
                        localRequestInfo.tormeraShareWrapper.RemoveTransferConfirmation(transferId); 
                        Logger.Instance().WriteLog(LogLevels.debug, string.Format("SendFileAsResponse succeeded for: shareid {0} fileid {1} transferid {2}", shareId, fileId, transferId));
                    }
                    localRequestInfo.tormeraShareWrapper.RegisterFileTransfer(shareId, false);
                    fs.Close();
                }
                else
                {
                    SendEmptyResponse(context);
                }
            }
        }

        /// <summary>
        /// Convert.ToInt32 throws on a non-numeric id; that exception, and any from GetFilePath or
        /// File.OpenRead, is logged and turned into a null return.
        /// </summary>
        static FileStream GetFileStream(ITormeraShareWrapper tormeraShareWrapper, string fileid)
        {
            FileStream fs = null;
            try
            {
                string filepath = tormeraShareWrapper.GetFilePath(Convert.ToInt32(fileid));

                fs = File.OpenRead(filepath);
                Logger.Instance().WriteLog(LogLevels.debug, string.Format("GetFileStream begin for file id {0} file name {1}", fileid, filepath));
            }
            catch (Exception e)
            {
                Logger.Instance().WriteLog(LogLevels.warning, e.Message);
            }

            return fs;
        }

        /// <summary>
        /// Declares the full file length before writing, then copies in 32768-byte chunks until
        /// Read returns 0. Closing the output stream completes the response. Any exception makes it
        /// return false, which leaves the transfer confirmation in place.
        /// </summary>
        static bool SendFileAsResponse(HttpListenerContext context, FileStream fs)
        {
            bool success = true;
            Stream output = null;
            try
            {
                HttpListenerResponse response = context.Response;
                response.ContentLength64 = fs.Length;
                output = response.OutputStream;

                byte[] buffer = new byte[0x8000];
                while (true)
                {
                    int read = fs.Read(buffer, 0, buffer.Length);
                    if (read <= 0)
                    {
                        break;
                    }

                    output.Write(buffer, 0, read);
                }

                output.Close();
            }
            catch (HttpListenerException e)
            {
                success = false;
                Logger.Instance().WriteLog(LogLevels.error, e.Message);
            }
            catch (Exception ex)
            {
                success = false;
                Logger.Instance().WriteLog(LogLevels.warning, ex.Message);
            }

            return success;
        }

        /// <summary>
        /// A zero Content-Length plus a closed output stream sends a complete, empty reply, so the
        /// client is not left waiting.
        /// </summary>
        static void SendEmptyResponse(HttpListenerContext context)
        {
            try
            {
                HttpListenerResponse response = context.Response;
                response.ContentLength64 = 0;
                Stream output = response.OutputStream;
                output.Close();
            }
            catch (HttpListenerException e)
            {
                Logger.Instance().WriteLog(LogLevels.error, e.Message);
            }
            catch (Exception ex)
            {
                Logger.Instance().WriteLog(LogLevels.warning, ex.Message);
            }
        }
    }
}
