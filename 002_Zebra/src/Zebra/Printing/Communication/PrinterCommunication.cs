/*
 * Runs one background worker per printer device, which queues communication requests and handles
 * them one at a time on its own thread. CreateThread builds the worker and starts RunThread, and
 * callers then add CommRequest values through SendRequest. RunThread takes each request from the
 * queue while holding a mutex, then passes it to HandleRequest after releasing it. An
 * AutoResetEvent wakes the loop when new work arrives or the worker is terminated. Open and Close
 * hand off to a PrinterCommunicator, and SaveLutToFile writes a LUT XML string to a file named
 * after its first cal_lut entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace Zebra.Printing.Communication
{
    /// <summary>
    /// Because this is a struct, the queue stores a copy of the caller's value, so the handler
    /// works on that copy and not on the caller's variable.
    /// </summary>
    public struct CommRequest : IDisposable
    {
        public CommRequestType requestType;
        public object requestData;
        public object responseData;
        public string strPrintername;
        public completionCallBack callBackFunction;

        public void Dispose() { GC.SuppressFinalize(this); }
    }

    // ================================================================================
    //                            PrinterCommunicationWorker
    // ================================================================================
    public partial class PrinterCommunicationWorker
    {
        /// <summary>
        /// Serves as the mutex wait limit in both RunThread and SendRequest, so the loop rechecks
        /// terminateWorker at least every 500 ms while the queue is busy.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 500; // in milliseconds

        PrinterCommunicator printerCommunicator;

        Queue<CommRequest> requestsQueue;
        Mutex requestQueueGuard;
        AutoResetEvent requestNotifyEvent;
        bool terminateWorker;
        String m_strDeviceName;


        private void RunThread()
        {
            while (!terminateWorker)
            {
                if (requestQueueGuard.WaitOne(DEFAULT_TIMEOUT))
                {
                    // Records whether the mutex was already released after the dequeue, so the
                    // finally block releases it exactly once on every path.
                    bool bReleased = false;
                    if (requestsQueue.Count > 0)
                    {
                        try
                        {
                            CommRequest request = requestsQueue.Dequeue();

                            // The lock is released before handling, so callers can keep enqueuing
                            // while a slow printer request runs.
                            requestQueueGuard.ReleaseMutex();
                            bReleased = true;

                            HandleRequest(ref request);
                        }
                        catch (System.InvalidOperationException)
                        {
                            // in case queue is already empty
                        }
                        catch (System.Exception exception)
                        {
                            MessageBox.Show(exception.Message);
                        }
                        finally
                        {
                            // Covers a Dequeue that throws while the mutex is still held.
                            if (!bReleased)
                                requestQueueGuard.ReleaseMutex();
                        }
                    }
                    else
                    {
                        requestQueueGuard.ReleaseMutex();
                        // This wait has no timeout, so an idle worker wakes only when SendRequest
                        // or TerminateWorker sets the event.
                        requestNotifyEvent.WaitOne();
                    }
                }
            }
        }

        public static void CreateThread(string strDeviceName, out PrinterCommunicationWorker objCommThread)
        {
            objCommThread = new PrinterCommunicationWorker(strDeviceName);
            Thread thread = new Thread(new ThreadStart(objCommThread.RunThread));
            // As a background thread it does not keep the process alive on exit.
            thread.IsBackground = true;
            thread.Start();
        }

        // constructors are private
        // threads should be created only via method CreateThread
        private PrinterCommunicationWorker(string strDeviceName)
        {
            terminateWorker = false;
            printerCommunicator = new PrinterCommunicator();
            printerCommunicator.strPrintername = strDeviceName;
            requestQueueGuard = new Mutex();
            // Starts non-signalled, and each Set releases a single wait before it resets.
            requestNotifyEvent = new AutoResetEvent(false);
            requestsQueue = new Queue<CommRequest>();
            m_strDeviceName = strDeviceName;
        }

        // open communication with printer
        public bool Open(ref CommError Error)
        {
            bool bRet = true;
            try
            {
                bRet = printerCommunicator.Open(m_strDeviceName, ref Error);
            }
            catch (System.Exception exception)
            {
                // The stored error carries the full exception text, while the message box shows
                // only the message.
                Error.description = exception.ToString();
                bRet = false;
                MessageBox.Show(exception.Message);
            }

            return bRet;
        }

        // close communication with printer
        public bool Close(ref CommError Error)
        {
            bool bRet = true;

            try
            {
                bRet = printerCommunicator.Close(ref Error);
            }
            catch (System.Exception exception)
            {
                Error.description = exception.ToString();
                bRet = false;
            }

            return bRet;
        }

        // enqueue a request
        public bool SendRequest(ref CommRequest request)
        {
            // If the mutex is not obtained within 500 ms, nothing is queued and false is returned.
            if (requestQueueGuard.WaitOne(DEFAULT_TIMEOUT))
            {
                requestsQueue.Enqueue(request);

                requestQueueGuard.ReleaseMutex();
                // If the loop is not waiting yet, the event stays signalled, so its next
                // empty-queue wait returns at once and the new request is not missed.
                requestNotifyEvent.Set();
                return true;
            }
            return false;
        }

        public void TerminateWorker()
        {
            CommError Ignored;
            Ignored = new CommError();
            try
            {
                printerCommunicator.Close(ref Ignored);
                // The flag and wake-up are reached only if Close does not throw, and the Set lets
                // an idle loop see the flag and exit.
                terminateWorker = true;
                requestNotifyEvent.Set();
            }
            catch (System.Exception exception)
            {
                Ignored.description = exception.Message;
                MessageBox.Show(exception.Message);
            }
        }

        // Saves specified LUT to designated path.
        public bool SaveLutToFile(String Path, String XML, ref CommError Error)
        {
            XmlReader reader = XmlReader.Create(new StringReader(XML));
            XmlDocument Doc = new XmlDocument();
            Doc.Load(reader);
            // Only the first cal_lut element is used, and its name attribute decides the file
            // name.
            XmlNode LutNode = Doc.DocumentElement.SelectSingleNode("/cal_luts/cal_lut");

            String Name = LutNode.Attributes["name"].Value;

            // Names with characters that are not allowed in file names, such as a directory
            // separator, are rejected, so the file cannot land outside Path.
            if (String.IsNullOrEmpty(Name) || Name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
            {
                Error.description = "Invalid LUT name: " + Name;
                return false;
            }

            // Path is joined by plain concatenation, so it must end with a separator: "luts\" and
            // "Gray" give "luts\Gray.xml".
            String FilePath = Path + Name + ".xml";
            try
            {
                // An existing file with the same name is overwritten.
                System.IO.StreamWriter file = new System.IO.StreamWriter(FilePath);
                file.Write(XML);
                file.Close();
            }
            catch (System.Exception exception)
            {
                Error.description = exception.Message;
                return false;
            }
            return true;
        }


    }
}
