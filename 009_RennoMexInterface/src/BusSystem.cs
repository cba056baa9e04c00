/*
 * Connects the application to one device bus by holding a Communication driver, a list of known
 * devices and a BusThread that runs requests on its own worker thread. The synchronous read,
 * write, logger and slave-ID calls first open the driver if it is not open yet, using the last
 * window handle given to Open. They then hand the request to BusThread and block until the worker
 * finishes it. The typed overloads pack float, ushort and uint values into small byte buffers
 * around the raw byte calls. The asynchronous calls queue the request and return at once.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using RennoMex.CommonLib;

namespace RennoMex.Interface
{
    [Serializable]
    public class BusSystem
    {
        /// <summary>
        /// Shared with busthread: the constructors and the Interface setter give the same object to
        /// BusThread.Interf, so the worker drives the same driver that Open and Close act on here.
        /// </summary>
        private Communication interf;
        private DeviceInfoList deviceinfolist;
        private Form parentform;
        System.Threading.Thread GuiThread, CurrentThread;
        /// <summary>
        /// Set by Open and cleared by Close. The synchronous calls test it and open on demand with
        /// parenthwnd, which stays 0 until Open has run once.
        /// </summary>
        private bool InterfaceOpened;
        private int parenthwnd;
        private BusThread busthread;

        public InterfaceType InterfaceType
        {
            get { return interf.InterfType; }
        }

        public Communication Interface
        {
            get { return interf; }
            set
            {
                interf = value;
                // Keeps the worker on the new driver. Without this line the queued requests would
                // still go to the previous object.
                busthread.Interf = interf;
            }
        }

        public Form ParentForm
        {
            get { return parentform; }
            set { parentform = value; }
        }

        public DeviceInfoList DeviceInfoList
        {
            get { return deviceinfolist; }
            set { deviceinfolist = value; }
        }

        public int ThreadID { get { return busthread.ThreadID; } }

        public BusThread Busthread { get { return busthread; } set { busthread = value; } }

        /// <summary>
        /// Uses a plain Communication, whereas CreateBusSystem gets a typed driver from
        /// Communication.CreateCommunication. Either way, creating the BusThread here starts its
        /// worker thread.
        /// </summary>
        public BusSystem(Form Parent, Thread tGui)
        {
            this.GuiThread = tGui;
            this.parentform = Parent;
            this.interf = new Communication();
            this.deviceinfolist = new DeviceInfoList();
            Busthread = new BusThread(tGui);
            Busthread.Interf = interf;
        }

        public BusSystem(Form Parent, Communication Interface, Thread tGui)
        {
            this.GuiThread = tGui;
            this.parentform = Parent;
            this.interf = Interface;
            this.deviceinfolist = new DeviceInfoList();
            Busthread = new BusThread(tGui);
            Busthread.Interf = interf;
        }

        /// <summary>
        /// A negative index from deviceinfolist is turned into an InterfaceExeption with
        /// ErrIntNoDeviceFound and the device's description, so a caller only ever receives an
        /// index of 0 or more.
        /// </summary>
        private int GetDeviceIndex(DeviceInfo DeviceInfo)
        {
            ExceptionInfo ExceptionInfo = new ExceptionInfo(DeviceInfo.DeviceDescription, ErrorAction.ABORT_RETRY_IGNORE, String.Empty);
            int idx = deviceinfolist.GetIndex(DeviceInfo);

            if (idx < 0)
            {
                InterfaceExeption.ThrowInterfaceException(CommonLib.ErrorCode.ErrIntNoDeviceFound,
                    DeviceInfo.DeviceId, ExceptionInfo, null, "Get device index");
            }
            return idx;
        }

        private void CheckBusSystem()
        {
            // The field is passed by ref and the call blocks until the worker has run the
            // VERIFY_SYSTEM request against this list.
            Busthread.VerifySystem(ref deviceinfolist);
        }

        public static BusSystem CreateBusSystem(Form Parent, InterfaceType InterfType, Thread tGui)
        {
            Communication interf = Communication.CreateCommunication(Parent, InterfType);
            BusSystem bSys = new BusSystem(Parent, interf, tGui);

            return bSys;
        }

        public void EditSettings()
        {
            interf.EditSettings();
        }

        public void LoadXmlFile(string FileName)
        {
            interf.LoadXmlFile(FileName);
        }

        public void SaveXmlFile(string FileName)
        {
            interf.SaveXmlFile(FileName);
        }
        /// <summary>
        /// Reads a 32-bit value through the uint ReadData overload, from register 1999 for CS_1S
        /// and from register 21 for FLOW_SENSOR. Every other device type returns 0 without touching
        /// the bus.
        /// </summary>
        private int ReadDeviceIdFromDevice(DeviceInfo DevInfo)
        {
            UInt32 ulValue = 0;

            switch (DevInfo.DeviceId)
            {
                case DeviceTypeEnum.CS_1S:
                    ReadData(DevInfo, ComFunction.REGISTER, 1999, ref ulValue);
                    return (int)ulValue;
                case DeviceTypeEnum.FLOW_SENSOR:
                    ReadData(DevInfo, ComFunction.REGISTER, 21, ref ulValue);
                    return (int)ulValue;
                default:
                    return 0;
            }
        }

        public void GetSlaveIDs()
        {
            if (InterfaceOpened == false)
                Open(parenthwnd);

            // Clear empties the old list object before the field is replaced by the list the
            // worker returns, so any other holder of the old list sees it empty.
            deviceinfolist.Clear();
            deviceinfolist = Busthread.GetSlaveIDs();
        }

        /// <summary>
        /// Opens the driver directly on the calling thread, not through the worker queue. It keeps
        /// the handle for later on-demand opens.
        /// </summary>
        public void Open(int ParentHwnd)
        {
            parenthwnd = ParentHwnd;
            this.interf.Open(ParentHwnd);
            InterfaceOpened = true;
        }

        /// <summary>
        /// Does nothing unless Open has run since the last Close.
        /// </summary>
        public void Close()
        {
            if (InterfaceOpened == false)
                return;
            this.interf.Close();
            InterfaceOpened = false;
        }
        public void AbortThread()
        {
            Busthread.AbortThread();
        }

        public virtual void GetSlaveIDs(int DeviceAddr, ref InterfaceDevices SlaveIDs)
        {
            Busthread.GetSlaveIDs(DeviceAddr, ref SlaveIDs);
        }

        /// <summary>
        /// Stops re-entry from the GUI thread: a second entry while CurrentThread is set throws
        /// ErrCommunicationBlocked with MASTER as device type. Calls from other threads pass
        /// unchecked, and DeblockGuiThread releases the block.
        /// </summary>
        private void BlockGuiThread()
        {
            if (Thread.CurrentThread == GuiThread)
            {
                if (CurrentThread != null)
                {
                    ExceptionInfo ExceptionInfo = new ExceptionInfo(String.Empty, ErrorAction.ABORT_RETRY_IGNORE, String.Empty);
                    InterfaceExeption.ThrowInterfaceException(CommonLib.ErrorCode.ErrCommunicationBlocked, 
                        DeviceTypeEnum.MASTER, ExceptionInfo, null, String.Empty);
                }
                CurrentThread = Thread.CurrentThread;
            }
        }

        private void DeblockGuiThread()
        {
            if (Thread.CurrentThread == GuiThread)
            {
                CurrentThread = null;
            }
        }
        public virtual void ReadData(DeviceInfo DeviceInfo, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer)
        {
            if (InterfaceOpened == false)
                Open(parenthwnd);
            Busthread.ReadData(DeviceInfo, CommType, Addr, Anzahl, Buffer);
        }

        /// <summary>
        /// Queues the request and returns without the on-demand open that the synchronous calls do.
        /// The worker fills Buffer and then calls Callback on the worker thread.
        /// </summary>
        public void ReadAsyncData(DeviceInfo DeviceInfo, int ParameterType, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer, ReadWriteDelegate Callback)
        {
            Busthread.ReadDataAsync(DeviceInfo, ParameterType, CommType, Addr, Anzahl, Buffer, Callback);
        }

        public virtual void WriteData(DeviceInfo DeviceInfo, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer)
        {
            if (InterfaceOpened == false)
                Open(parenthwnd);
            Busthread.WriteData(DeviceInfo, CommType, Addr, Anzahl, Buffer);
        }

        /// <summary>
        /// A float takes 4 bytes and is sent with count 2, and the ushort overload sends 2 bytes
        /// with count 1. So the count is in two-byte units.
        /// </summary>
        public void WriteData(DeviceInfo DeviceInfo, ComFunction CommType, int Addr, float fValue)
        {
            byte[] Buffer = new byte[4];

            Communication.CopyToBuffer(ref Buffer, 0, fValue);
            WriteData(DeviceInfo, CommType, Addr, 2, Buffer);
        }

        public void WriteData(DeviceInfo DeviceInfo, ComFunction CommType, int Addr, ushort usValue)
        {
            byte[] Buffer = new byte[2];

            Communication.CopyToBuffer(ref Buffer, 0, usValue);
            WriteData(DeviceInfo, CommType, Addr, 1, Buffer);
        }

        /// <summary>
        /// Reads count 2 into a 4-byte buffer and decodes it with CopyFromBuffer. The ushort and
        /// float overloads follow the same pattern with counts 1 and 2.
        /// </summary>
        public void ReadData(DeviceInfo DeviceInfo, ComFunction CommType, int Addr, ref UInt32 ulValue)
        {
            byte[] Buffer = new byte[4];

            ReadData(DeviceInfo, CommType, Addr, 2, Buffer);
            Communication.CopyFromBuffer(Buffer, 0, ref ulValue);
        }

        public void ReadData(DeviceInfo DeviceInfo, ComFunction CommType, int Addr, ref UInt16 usValue)
        {
            byte[] Buffer = new byte[2];

            ReadData(DeviceInfo, CommType, Addr, 1, Buffer);
            Communication.CopyFromBuffer(Buffer, 0, ref usValue);
        }

        public void ReadData(DeviceInfo DeviceInfo, ComFunction CommType, int Addr, ref float fValue)
        {
            byte[] Buffer = new byte[4];

            ReadData(DeviceInfo, CommType, Addr, 2, Buffer);
            Communication.CopyFromBuffer(Buffer, 0, ref fValue);
        }

        public void ReadLogger(DeviceInfo DeviceInfo, int Function, int Source, int DataId, DateTime datetime, byte[] Buffer)
        {
            if (InterfaceOpened == false)
                Open(parenthwnd);
            Busthread.ReadLogger(DeviceInfo, Function, Source, DataId, datetime, Buffer);
        }

        public void ReadLoggerAsync(DeviceInfo DeviceInfo, int ParameterType, int Function, int Source, int DataId, DateTime datetime, byte[] Buffer, ReadWriteDelegate Callback)
        {
            Busthread.ReadLoggerAsync(DeviceInfo, ParameterType, Function, Source, DataId, datetime, Buffer, Callback);
        }

        /// <summary>
        /// Removes the device from the local list first, then from the driver by its IdAddr.
        /// </summary>
        public void RemoveDevice(DeviceInfo devToRemove)
        {
            this.DeviceInfoList.RemoveDevice(devToRemove);
            this.Interface.RemoveDevice(devToRemove.IdAddr);
        }


    }
}
