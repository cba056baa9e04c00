/*
 * Runs every bus request on one worker thread that takes CommunicationInfo items from a shared
 * list in arrival order. Callers add a request through NewCommunication under busSemaphore. The
 * synchronous methods then spin until IsFinished is set and rethrow any exception the worker
 * stored on the request. The asynchronous methods return at once and are told the result through
 * the request's callback, which runs on the worker thread. When the list is empty, the worker
 * sleeps for 5 s at a time and flags this in ThreadSleeping, so a new request can interrupt the
 * sleep instead of waiting it out.
 */
using System;
using System.Collections.Generic;
using RennoMex.CommonLib;
using System.Threading;

namespace RennoMex.Interface
{
    public class BusThread
    {
        /// <summary>
        /// Static, so it holds the thread of the most recently constructed BusThread. AbortThread
        /// and the wake-up logic of every instance act on that thread.
        /// </summary>
        private static System.Threading.Thread communicationthread;
        private Thread guithread;
        /// <summary>
        /// Used as a mutex with a count of 1, guarding comunicationList between the queuing callers
        /// and the worker.
        /// </summary>
        private Semaphore busSemaphore = new Semaphore(1, 1);
        /// <summary>
        /// Guards ThreadSleeping, so that the worker's flag changes and the waker's
        /// test-and-interrupt cannot interleave.
        /// </summary>
        private Semaphore CheckSleepSemaphore = new Semaphore(1, 1);
        private System.Collections.Generic.List<CommunicationInfo> comunicationList = new List<CommunicationInfo>();
        /// <summary>
        /// True only while the GUI thread is inside NewCommunication. Other threads never touch it.
        /// </summary>
        private bool GuiThreadBlocking = false;
        private Communication interf;
        private ShowDebugMessageDelegate showdebugmessage;

        /// <summary>
        /// Stays 0 until the worker thread has started and recorded its Win32 id.
        /// </summary>
        private int communicationthread_id = 0;

        private bool ThreadSleeping;

        public Communication Interf
        {
            get { return interf; }
            set { interf = value; }
        }

        public int ThreadID { get { return communicationthread_id; } }

        public ShowDebugMessageDelegate ShowDebugMessage { get { return showdebugmessage; } set { showdebugmessage = value; } }

        /// <summary>
        /// The worker starts here, before Interf is set. It uses interf only while running a
        /// request, so Interf must be assigned before the first request is queued.
        /// </summary>
        public BusThread(Thread GuiThread)
        {
            guithread = GuiThread;
            communicationthread = new Thread(new ThreadStart(this.CommunicationThreadFunction));
            communicationthread.Name = "ComThread";
            communicationthread.Start();
        }

        private void DebugMessage(string Message)
        {
        }

        public void AbortThread()
        {
            communicationthread.Abort();
        }

        /// <summary>
        /// Returns false only when the GUI thread is already inside NewCommunication. Any other
        /// thread always gets true and changes nothing.
        /// </summary>
        private bool EnterGuiThread()
        {
            if (Thread.CurrentThread == guithread)
            {
                if (GuiThreadBlocking == true)
                    return false;
                GuiThreadBlocking = true;
            }
            return true;
        }

        private void DeblockGuiThread()
        {
            if (Thread.CurrentThread == guithread)
                GuiThreadBlocking = false;
        }

        private void ThrowGuiEnterException()
        {
            CommonLib.ExceptionInfo exceptionInfo = new CommonLib.ExceptionInfo(String.Empty, CommonLib.ErrorAction.ABORT_RETRY_IGNORE, String.Empty);
            InterfaceExeption.ThrowInterfaceException(CommonLib.ErrorCode.ErrCommunicationBlocked,
                DeviceTypeEnum.MASTER, exceptionInfo, null, String.Empty);

        }

        /// <summary>
        /// Runs on the worker thread. A driver InterfaceExeption, or any other fault wrapped in one,
        /// is stored on CInfo for the caller to rethrow rather than ending the loop. IsFinished is
        /// set before the callback, so the callback sees the request as done.
        /// </summary>
        private void MakeCommunication(CommunicationInfo CInfo)
        {
            DebugMessage("MakeCommunication...");
            if (CInfo == null)
                DebugMessage("cInfo=null");
            DebugMessage("MakeCommunication(" + CInfo.ComType.ToString() + ")...");

            try
            {
                // Read for every request type before the switch. A request without a DeviceInfo
                // therefore ends in the general catch as ErrSoftware.
                int DevAddr = CInfo.DeviceInfo.IdAddr;
                DebugMessage("try, switch...");
                switch (CInfo.ComType)
                {
                    case CommunicationType.OPEN:
                        interf.Open(CInfo.ParentHwnd);
                        break;
                    case CommunicationType.CLOSE:
                        interf.Close();
                        break;
                    case CommunicationType.READ_SLAVEIDS:
                        CInfo.DeviceList = interf.GetSlaveIDs();
                        break;
                    case CommunicationType.READ_SLAVEIDS_CVI:
                        InterfaceDevices slaveids = new InterfaceDevices();
                        // The driver fills a fresh InterfaceDevices by ref, with "---" and MASTER
                        // as the description and device type for its error reports.
                        this.interf.GetSlaveIDs(DevAddr, ref slaveids, "---", DeviceTypeEnum.MASTER);
                        CInfo.SlaveList = slaveids;
                        break;
                    case CommunicationType.READ_DATA:
                        interf.ReadData(DevAddr, CInfo.ComFunction, CInfo.Address, CInfo.Count, CInfo.DataBuffer, CInfo.DeviceInfo.DeviceDescription, CInfo.DeviceInfo.DeviceId);
                        break;
                    case CommunicationType.WRITE_DATA:
                        interf.WriteData(DevAddr, CInfo.ComFunction, CInfo.Address, CInfo.Count, CInfo.DataBuffer, CInfo.DeviceInfo.DeviceDescription, CInfo.DeviceInfo.DeviceId);
                        break;
                    case CommunicationType.READ_LOGGER:
                        LoggerInfoStructure LoggerInfo = CInfo.LoggerInfo;
                        interf.ReadLogger(DevAddr, LoggerInfo.Function, LoggerInfo.Source, LoggerInfo.DataId, LoggerInfo.Datetime, CInfo.DataBuffer, CInfo.DeviceInfo.DeviceDescription, CInfo.DeviceInfo.DeviceId);
                        break;
                    case CommunicationType.VERIFY_SYSTEM:
                        // Changes the driver makes to the list object reach the caller's list. A
                        // replacement list assigned through the ref parameter stays in this local.
                        DeviceInfoList DevInfoList = CInfo.DeviceList;
                        interf.UpdateDeviceInfoList(ref DevInfoList);
                        break;
                    default:
                        break;
                }
            }
            catch (InterfaceExeption e)
            {
                CInfo.CommunicationException = e;
            }
            catch (Exception e)
            {
                // Any other fault reaches the caller the same way, as a software error.
                CInfo.CommunicationException = new InterfaceExeption(ErrorCode.ErrSoftware);
                CInfo.CommunicationException.LowLewelException = e;
            }
            CInfo.IsFinished = true;
            if (CInfo.ReadWriteDelegate != null)
                CInfo.ReadWriteDelegate(CInfo);
        }

        private void CommunicationThreadFunction()
        {
            // Recorded from inside the thread, so ThreadID only becomes valid once the worker has
            // begun running.
            communicationthread_id = ThreadUtility.CurrentWin32ThreadId;

            // Saves this thread's id and name to the registry, then reloads the thread list from
            // it.
            ThreadRegistry Threadregistry = new ThreadRegistry(communicationthread_id, communicationthread.Name);
            Threadregistry.SaveToRegistry();
            ThreadRegistry.DetermineThreadListFromRegistry();

            // The head request stays in the list while it runs and is removed at the start of the
            // next pass. So the list still counts it while MakeCommunication is busy.
            bool Pop = false;

            while (true)
            {
                try
                {

                    if (Pop == true)
                    {
                        busSemaphore.WaitOne();
                        comunicationList.RemoveAt(0);
                        busSemaphore.Release();
                        Pop = false;
                    }
                    // Only the head item is taken per pass, so requests run strictly one at a
                    // time, in the order they were queued.
                    if (comunicationList.Count > 0)
                    {
                        CommunicationInfo cInfo;
                        busSemaphore.WaitOne();
                        cInfo = (CommunicationInfo)comunicationList[0];
                        busSemaphore.Release();
                        MakeCommunication(cInfo);
                        Pop = true;
                    }
                    else
                    {
                        CheckSleepSemaphore.WaitOne();
                        ThreadSleeping = true;
                        CheckSleepSemaphore.Release();
                        // An Interrupt ends this sleep early with a ThreadInterruptedException,
                        // which is caught below, and the loop checks the list again. If the sleep
                        // has just ended, the interrupt may land in the WaitOne that follows; the
                        // waker has then already cleared ThreadSleeping.
                        Thread.Sleep(5000);
                        CheckSleepSemaphore.WaitOne();
                        ThreadSleeping = false;
                        CheckSleepSemaphore.Release();
                    }
                }
                catch (ThreadInterruptedException)
                { }
                // Only a callback can throw here, after its request has finished, so the request
                // is popped and the worker goes on.
                catch (Exception)
                {
                    // Pop is set again so the finished head request is not run a second time.
                    Pop = true;
                }
            }
        }

        /// <summary>
        /// Interrupts the worker only if it has flagged itself as sleeping, and only once per sleep:
        /// the flag is cleared with the interrupt (Mono aborts on repeated interrupts). The flag's
        /// semaphore is held until the interrupt is sent, so the worker cannot wake and start a
        /// request first.
        /// </summary>
        private void WakeupIfCommunicationSleeping()
        {
            this.CheckSleepSemaphore.WaitOne();
            var sleepy = this.ThreadSleeping;

            // ThreadState is checked as well as the flag, so an interrupt is only sent while the
            // worker is blocked.
            if (sleepy && communicationthread.ThreadState == ThreadState.WaitSleepJoin)
            {
                this.ThreadSleeping = false;
                communicationthread.Interrupt();
            }
            this.CheckSleepSemaphore.Release();
        }

        /// <summary>
        /// Queues the request and then wakes the worker. If the GUI thread is already inside this
        /// method, the request is never queued and an ErrCommunicationBlocked exception is thrown
        /// instead.
        /// </summary>
        private void NewCommunication(CommunicationInfo CInfo)
        {
            bool ret = EnterGuiThread();
            if (ret == false)
            {
                // Marked finished before the throw, so a request that never reached the list is
                // not left pending.
                CInfo.IsFinished = true;
                ThrowGuiEnterException();
            }

            busSemaphore.WaitOne();
            comunicationList.Add(CInfo);
            busSemaphore.Release();

            // Releases the GUI flag as soon as the request is in the list, before the caller
            // starts waiting for it.
            DeblockGuiThread();

            var state = communicationthread.ThreadState;
            WakeupIfCommunicationSleeping();
        }

        public void Open (int ParentHwnd)
        {
            CommunicationInfo info = new CommunicationInfo(ParentHwnd, CommunicationType.OPEN);
            NewCommunication(info);
            // Busy-waits, waking the worker if it sleeps. Without the wakeup this would wait out
            // the remaining 5 s sleep.
            while (!info.IsFinished)
            {
                WakeupIfCommunicationSleeping();
            }

            if (info.CommunicationException != null)
            {
                throw info.CommunicationException;
            }
        }

        /// <summary>
        /// Returns right after queuing. The worker writes into Buffer, so the caller should leave
        /// it alone until Callback runs on the worker thread. An exception thrown by Callback is
        /// swallowed by the worker loop.
        /// </summary>
        public void ReadDataAsync (DeviceInfo DeviceInfo, int ParameterType, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer, ReadWriteDelegate Callback)
        {
            CommunicationInfo Info;
            Info = new CommunicationInfo(DeviceInfo, CommunicationType.READ_DATA, CommType, Addr, Anzahl, Buffer, Callback);
            Info.ParameterType = ParameterType;
            NewCommunication(Info);
        }

        public void WriteDataAsync(DeviceInfo DeviceInfo, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer, ReadWriteDelegate Callback)
        {
            CommunicationInfo Info;

            Info = new CommunicationInfo(DeviceInfo, CommunicationType.WRITE_DATA, CommType, Addr, Anzahl, Buffer, Callback);
            NewCommunication(Info);
        }

        /// <summary>
        /// Blocks until the worker has filled Buffer, then rethrows on this thread any driver
        /// exception that was stored on the request.
        /// </summary>
        public void ReadData(DeviceInfo DeviceInfo, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer)
        {
            CommunicationInfo Info;

            Info = new CommunicationInfo(DeviceInfo, CommunicationType.READ_DATA, CommType, Addr, Anzahl, Buffer, null);
            NewCommunication(Info);
            while (!Info.IsFinished)
            {
                WakeupIfCommunicationSleeping();
            }

            if (Info.CommunicationException != null)
            {
                throw Info.CommunicationException;
            }
        }

        public void WriteData(DeviceInfo DeviceInfo, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer)
        {
            CommunicationInfo Info = new CommunicationInfo(DeviceInfo, CommunicationType.WRITE_DATA, CommType, Addr, Anzahl, Buffer, null);

            NewCommunication(Info);

            while (!Info.IsFinished)
            {
                WakeupIfCommunicationSleeping();
            }

            if (Info.CommunicationException != null)
            {
                throw Info.CommunicationException;
            }
        }

        /// <summary>
        /// Blocks until the worker has run VERIFY_SYSTEM on the given list.
        /// </summary>
        public void VerifySystem(ref DeviceInfoList DeviceList)
        {
            CommunicationInfo Info = new CommunicationInfo(DeviceList);
            Info.ComType = CommunicationType.VERIFY_SYSTEM;
            // The spin that follows does not call WakeupIfCommunicationSleeping, so it can wait
            // until the worker's current 5 s sleep ends.
            NewCommunication(Info);
            while (!Info.IsFinished);
            if (Info.CommunicationException != null)
            {
                throw Info.CommunicationException;
            }
        }
       
        /// <summary>
        /// Returns the DeviceInfoList that the driver built on the worker thread, or rethrows the
        /// driver's exception.
        /// </summary>
        public DeviceInfoList GetSlaveIDs()
        {
            CommunicationInfo Info = new CommunicationInfo();
            Info.ComType = CommunicationType.READ_SLAVEIDS;
            NewCommunication(Info);

            while (!Info.IsFinished)
            {
                WakeupIfCommunicationSleeping();
            }

            if (Info.CommunicationException != null)
            {
                throw Info.CommunicationException;
            }

            return Info.DeviceList;
        }
        
        /// <summary>
        /// The worker takes the address from the request's DeviceInfo, so DeviceAddr is stored
        /// there.
        /// </summary>
        public void GetSlaveIDs(int DeviceAddr, ref InterfaceDevices SlaveIDs)
        {
            CommunicationInfo Info = new CommunicationInfo();
            Info.DeviceInfo.Addr = DeviceAddr;
            Info.ComType = CommunicationType.READ_SLAVEIDS_CVI;
            // As in VerifySystem, the spin after this call does not wake the worker, so it can
            // take up to the rest of a 5 s sleep.
            NewCommunication(Info);
            while (!Info.IsFinished) ;
            if (Info.CommunicationException != null)
            {
                throw Info.CommunicationException;
            }
            // The caller's reference is replaced by the InterfaceDevices the worker filled.
            SlaveIDs = Info.SlaveList;
        }

        /// <summary>
        /// Packs the logger arguments into a LoggerInfoStructure and blocks like ReadData. The
        /// reply lands in Buffer.
        /// </summary>
        public void ReadLogger(DeviceInfo DeviceInfo, int Function, int Source, int DataId, DateTime datetime, byte[] Buffer)
        {
            LoggerInfoStructure LogInfo = new LoggerInfoStructure(Function, Source, DataId, datetime);
            CommunicationInfo Info = new CommunicationInfo(DeviceInfo, LogInfo, Buffer, null);
            Info.ComType = CommunicationType.READ_LOGGER;
            NewCommunication(Info);
            while (!Info.IsFinished)
            {
                WakeupIfCommunicationSleeping();
            }

            if (Info.CommunicationException != null)
            {
                throw Info.CommunicationException;
            }
        }

        /// <summary>
        /// Same packing as ReadLogger, but it returns after queuing and reports through Callback
        /// with ParameterType attached.
        /// </summary>
        public void ReadLoggerAsync(DeviceInfo DeviceInfo, int ParameterType, int Function, int Source, int DataId, DateTime datetime, byte[] Buffer, ReadWriteDelegate Callback)
        {
            LoggerInfoStructure LogInfo = new LoggerInfoStructure(Function, Source, DataId, datetime);
            CommunicationInfo Info = new CommunicationInfo(DeviceInfo, LogInfo, Buffer, Callback);
            Info.ComType = CommunicationType.READ_LOGGER;
            Info.ParameterType = ParameterType;
            NewCommunication(Info);
        }

    }
}
