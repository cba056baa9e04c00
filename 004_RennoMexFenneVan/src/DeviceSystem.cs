/*
 * Keeps one shared, static set of state for the device system: the bus system, the database, the
 * device list, the device tree view, the logger thread and the server settings. The constructor
 * fills these fields, and the static methods need it to have run first, since before that the
 * fields are null or false. Devices are built from the bus system's DeviceInfoList through
 * DeviceFactories. They are then checked against that list by index and drawn into the tree, with
 * slaves one level deep. Opening, closing and changing the interface move onto the parent form's
 * UI thread and load or save the interface's XML settings around the bus calls. ServerSettings
 * holds the server-mode options and moves the next cycle time forward by the cycle length,
 * rounding it down to the minute grid for some cycle lengths.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RennoMex.CommonLib;
using RennoMex.Interface;
using RennoMex.Data;
using RennoMex.Device;
using RennoMex.Language;
using RennoMex.AlsaRa;
using System.Threading;


namespace RennoMex.FenneVan
{
    /// <summary>
    /// Called by ChangeInterface with the new interface type, only after the new interface has been
    /// opened, and only if a handler was set through Notify_InterfaceChanged.
    /// </summary>
    public delegate void InterfaceChangedNotification(InterfaceType IntType);

    /// <summary>
    /// All state is static, yet it is set through an instance constructor, so each new DeviceSystem
    /// replaces the shared device list, logger thread and server settings for every caller.
    /// </summary>
    public class DeviceSystem
    {
        #region Fields

        /// <summary>
        /// Because of ThreadStatic, each thread sees its own copy: only the thread that ran the
        /// constructor or the LoggerThread setter sees that thread object, and every other thread
        /// reads null.
        /// </summary>
        [ThreadStatic]
        private static System.Threading.Thread loggerthread;
        private static string errorstring = string.Empty;
        /// <summary>
        /// Used as the Invoke target for moving calls onto the UI thread, as the window handle
        /// source in ParentHwnd, and as the parent passed to DeviceFactories; SelectMainForm and
        /// ParentHwnd throw if it is still null.
        /// </summary>
        public static MdiParent ParentForm = null;
        private static ThreadToolStripProgressBar progress;
        private static BusSystem bussystem;
        private static DataBase database;
        private static List<DeviceBase> devicelist;
        /// <summary>
        /// Is null when the constructor got no tree; NotifyException, RemoveDevice,
        /// UpdateDeviceTree and SearchDevices check for that before drawing into it.
        /// </summary>
        private static ThreadTreeView devicetree;
        private static bool interfaceopened = false;
        private static ServerSettings serversettings;
        private static InterfaceChangedNotification notify_interfacechanged = null;

        private static int loggerthreadid = 0;

        public static int LoggerThreadID
        {
            get { return loggerthreadid; }
        }

        #endregion Fields

        #region Properties

        public static List<DeviceBase> DeviceList
        {
            get { return devicelist; }
        }

        public static InterfaceChangedNotification Notify_InterfaceChanged
        {
            set { notify_interfacechanged = value; }
        }

        public static bool InterfaceOpened
        {
            get { return interfaceopened; }
            set { interfaceopened = value; }
        }

        public static int ParentHwnd
        {
            // Reads ParentForm.Handle, so ParentForm must be set; the handle is cast to int for
            // the interface's Open call.
            get { return (int)(ParentForm.Handle); }
        }

        public static ServerReadMode ServerMode
        {
            // Forwards to the ServerSettings object that the constructor creates, so it throws
            // before construction.
            get { return serversettings.ServerMode; }
            set { serversettings.ServerMode = value; }
        }

        public static ThreadToolStripProgressBar Progress
        {
            get { return progress; }
            set { progress = value; }
        }

        public static Thread LoggerThread
        {
            // Because the backing field is ThreadStatic, this returns the thread object only on
            // the thread that stored it.
            get { return loggerthread; }
            set { loggerthread = value; }
        }

        /// <summary>
        /// Datenspeicher
        /// </summary>
        public static DataBase DataBase
        {
            get { return database; }
            set { database = value; }
        }

        /// <summary>
        /// Einstellungen der Datenbank
        /// </summary>
        public static DataBaseSettings DataBaseSettings
        {
            // Forwards to the current database, so DataBase must be set before this is read or
            // written.
            get { return database.DataBaseSettings; }
            set { database.DataBaseSettings = value; }
        }

        /// <summary>
        /// Schnittstelle
        /// </summary>
        public static DeviceInfoList DeviceInfoList
        {
            // Reads through bussystem each time, so when SynchronizeDevices replaces
            // bussystem.DeviceInfoList this returns the new list.
            get { return bussystem.DeviceInfoList; }
        }

        /// <summary>
        /// Benötigte Bus- und Interfacefunktionen
        /// </summary>
        public static BusSystem BusSystem
        {
            get { return bussystem; }
            set { bussystem = value; }
        }

        /// <summary>
        /// Optionaler Datenlogger/MbServer
        /// </summary>
        public static ServerSettings ServerSettings
        {
            get { return serversettings; }
            set { serversettings = value; }
        }
        #endregion Properties

        #region construction

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="DataBase">Datenspeicher</param>
        /// <param name="BusSystem">Bus- und Interface-Funktionen</param>
        /// <param name="tree">Busstruktur, die gefüllt wird</param>
        public DeviceSystem(RennoMex.Data.DataBase DataBase, BusSystem BusSystem, ThreadTreeView tree)
        {
            devicetree = tree;
            bussystem = BusSystem;
            database = DataBase;
            devicelist = new List<DeviceBase>();
            // The logger thread is only created and named here; nothing in this class starts it.
            loggerthread = new Thread(SystemLoggerThread.LoggerThreadFunction);
            loggerthread.Name = "LogThread";
            // A fresh ServerSettings resets every server option to its constructor defaults.
            serversettings = new ServerSettings();
        }

        #endregion construction

        #region methods

        /// <summary>
        /// Erstelle Liste mit allen noch möglichen Adressen für ein bestimmtes Gerät
        /// </summary>
        /// <param name="DeviceAddr">Adresse des Gerätes</param>
        /// <returns>Liste</returns>
        public static List<int> GetAllowedAdressList(int DeviceAddr)
        {
            // The loop below runs from 1 to 254, so 0 and 255 are never offered. For example, if
            // the devices that share the range use addresses 1 and 3, the result is 2, 4, 5, …
            // 254.
            int MaxAdress = 255;	// 256 max. number of addresses
            int devicenumber = devicelist.Count;
            List<int> notallowed = new List<int>();
            DeviceInfo actualdevice = null;

            // Finds the device whose IdAddr equals DeviceAddr, and the last match wins. The caller
            // must pass an IdAddr that is in the list, or actualdevice stays null when the next
            // loop calls HasSameAddressRange on it.
            for (int i = 0; i < devicenumber; i++)
            {
                if (DeviceAddr == devicelist[i].DeviceInfo.IdAddr)
                {
                    actualdevice = devicelist[i].DeviceInfo;
                }
            }
            // The chosen device is compared with every device, itself included, so its own current
            // Addr also ends up in the excluded list.
            for (int i = 0; i < devicenumber; i++)
            {
                if (actualdevice.HasSameAddressRange(devicelist[i].DeviceInfo))
                {
                    int addr = devicelist[i].DeviceInfo.Addr;
                    notallowed.Add(addr);
                }
            }
            List<int> allowed = new List<int>();
            // Each candidate address is checked against the whole excluded list. Duplicates in
            // that list do no harm, they only repeat the check.
            for (int i = 1; i < MaxAdress; i++)
            {
                bool inlist = false;
                foreach (int j in notallowed)
                {
                    if (j == i)
                    {
                        inlist = true;
                    }
                }
                if (!inlist)
                {
                    allowed.Add(i);
                }
            }
            return allowed;
        }

        private delegate void SelectMainFormDelegate();

        public static void SelectMainForm()
        {
            // When called from another thread, the call re-enters itself through Invoke, which
            // blocks until the UI thread has selected the form.
            if (ParentForm.InvokeRequired)
            {
                ParentForm.Invoke(new SelectMainFormDelegate(SelectMainForm));
                return;
            }
            ParentForm.Select();
        }

        /// <summary>
        /// Benachrichtigung für den Datenspeicher über Veränderungen der Anzeigeeinstellungen,
        /// danach können den Benutzereinstellungen entsprechend angepasste Daten in der Datenbank gespeichert werden.
        /// </summary>
        /// <param name="device">Gerät, dessen Einstellungen geändert wurden</param>
        public static void LoggerDataNotify(RennoMex.Device.DeviceBase device)
        {
            // Only raises the device menu's LoggerDataChanged flag; the data is stored later by
            // whatever reads that flag.
            device.DeviceMenu.LoggerDataChanged = true;
        }

        /// <summary>
        /// Benachrichtigt alle Geräten in der Geräteliste über eine Änderung der Einstellungen
        /// </summary>
        public static void LoggerDataNotifyAllDevices()
        {
            foreach (DeviceBase dev in devicelist)
            {
                LoggerDataNotify(dev);
            }
        }



        /// <summary>
        /// Benachrichtigung vom Interface bei einer Exception
        /// </summary>
        /// <param name="Ex">Exception</param>
        public static void NotifyException(Exception Ex)
        {
            string exceptiontext = Ex.Message;
            // The message box is shown only when a tree was given to the constructor; otherwise
            // the exception text is dropped.
            if (devicetree != null)
            {
                MessageBox.Show(exceptiontext, "Error");
            }
        }


        private delegate void OpenInterfaceDelegate(Form ParentForm);

        /// <summary>
        /// Öffne das Interface Objekt
        /// </summary>
        public static void OpenInterface(Form ParentForm)
        {
            // Checked before InvokeRequired, because reading InvokeRequired needs a form object.
            if (ParentForm == null)
                throw new Exception("Parent Form is not initialized");
            if (ParentForm.InvokeRequired)
            {
                // Runs the whole method again on the UI thread with the same form, then returns so
                // nothing below runs twice.
                ParentForm.Invoke(new OpenInterfaceDelegate(OpenInterface), ParentForm);
                return;
            }
            // This local hides the static ParentHwnd property and takes the handle from the form
            // passed in, not from the static ParentForm.
            int ParentHwnd = (int)(ParentForm.Handle);
            Communication BusInterface = bussystem.Interface;
            // The directory is created relative to the current working directory, while the
            // settings file itself is looked up under AnalyzerPath.SettingsPath.
            if (!Directory.Exists("Settings"))
            {
                Directory.CreateDirectory("Settings");
            }
            string setfilename = bussystem.Interface.SettingFileName;
            setfilename = AnalyzerPath.SettingsPath + "\\" + setfilename;
            InterfaceType ifType = bussystem.Interface.InterfType;
            // ToolChain interfaces never load the XML settings. For the others, a missing file
            // leaves the interface with its own defaults.
            if (File.Exists(setfilename) && ifType != InterfaceType.ToolChain)
            {
                BusInterface.LoadXmlFile(setfilename);
            }
            // The language lookup is passed to the interface before the bus is opened.
            BusInterface.SetImportLanguageStringFunc(Sprache.GetLanguageString);

            bussystem.Open(ParentHwnd);
            // Set only after bussystem.Open returns; if Open throws, InterfaceOpened keeps its
            // earlier value.
            InterfaceOpened = true;
        }

        /// <summary>
        /// Schließe das Interface Objekt
        /// </summary>
        public static void CloseInterface()
        {
            // Builds the same path as OpenInterface, so settings are saved to the file they are
            // loaded from. This method does not move onto the UI thread.
            string setfilename = bussystem.Interface.SettingFileName;
            setfilename = AnalyzerPath.SettingsPath + "\\" + setfilename;
            InterfaceType ifType = bussystem.Interface.InterfType;
            // ToolChain interfaces are never saved, which matches OpenInterface never loading
            // them.
            if (ifType != InterfaceType.ToolChain)
            {
                bussystem.Interface.SaveXmlFile(setfilename);
            }
            bussystem.Close();
            InterfaceOpened = false;
        }

        private delegate void ChangeInterfaceDelegate(InterfaceType IntType, Form ParentForm);
        /// <summary>
        /// Ersetze das Interface Objekt
        /// </summary>
        public static void ChangeInterface(InterfaceType IntType, Form ParentForm)
        {
            if (ParentForm.InvokeRequired)
            {
                ParentForm.Invoke(new ChangeInterfaceDelegate(ChangeInterface), IntType, ParentForm);
                return;
            }

            // The old interface is closed, which saves its settings, before it is replaced; the
            // new interface is then opened through OpenInterface, which loads its own settings
            // file.
            CloseInterface();
            bussystem.Interface = Communication.CreateCommunication(ParentForm, IntType);
            OpenInterface(ParentForm);
            // The handler runs after the new interface is open, so it sees InterfaceOpened set to
            // true.
            if (notify_interfacechanged != null)
                notify_interfacechanged(IntType);
        }

        /// <summary>
        /// Vergleicht logische Adresse und DeviceInfo eines Gerätes mit der Geräteinformation
        /// des zugehörigen Dataloggerobjektes.
        /// </summary>
        /// <param name="device">Datenlogger</param>
        /// <param name="deviceinfo">Geräteinformation des Gerätes</param>
        /// <returns>Datenlogger vorhanden/nicht vorhanden</returns>
        private static bool IsEqual(DeviceBase device, DeviceInfo deviceinfo)
        {
            // A device matches only when IdAddr, DeviceId, UniqueID and DeviceName are all equal;
            // matching on the address alone is not enough.
            if (device.DeviceInfo.IdAddr == deviceinfo.IdAddr && device.DeviceInfo.DeviceId == deviceinfo.DeviceId &&
                device.DeviceInfo.UniqueID == deviceinfo.UniqueID && device.DeviceInfo.DeviceName == deviceinfo.DeviceName)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Suche ein Objekt vom Typ DataLogger, um den an die Schnittstelle angeschlossenen ECU geeignet aufzurufen
        /// </summary>
        /// <param name="deviceinfo">Geräteinformation des Gerätes</param>
        /// <returns>Datenlogger, falls gefunden</returns>
        public static DeviceBase GetDevice(DeviceInfo deviceinfo)
        {
            // Searches each top-level device and then its direct slaves, and returns the first
            // match. Slaves of slaves are not searched, and if nothing matches the result is null.
            foreach (DeviceBase ecu in devicelist)
            {
                if (IsEqual(ecu, deviceinfo))
                {
                    return ecu;
                }
                if (ecu.Slaves != null)
                {
                    foreach (DeviceBase slave in ecu.Slaves)
                    {
                        if (IsEqual(slave, deviceinfo))
                        {
                            return slave;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Änderung der Sprache
        /// </summary>
        /// <param name="LangType">Sprachenart</param>
        public static void UpdateLanguage(LanguageType LangType)
        {
            foreach (DeviceBase device in devicelist)
            {
                device.UpdateLanguage(LangType);
            }
        }

        /// <summary>
        /// Löschen der Geräteliste
        /// </summary>
        public static void ClearDevicelist()
        {
            // The running flag is cleared and 500 ms pass before the loggers are stopped. The flag
            // is cleared even when devicelist is null and the method returns early.
            SystemLoggerThread.ThreadRunning = false;
            Thread.Sleep(500);
            if (devicelist == null)
                return;
            SystemLoggerThread.StopAllLoggers();
            devicelist.Clear();
            // Both the device objects and the bus list of device infos are cleared, and the tree
            // is then redrawn from the now empty info list.
            bussystem.DeviceInfoList.Clear();
            bussystem.DeviceInfoList.SetTreeItems(devicetree);
        }

        private static void ThrowListError()
        {
            // Thrown by SynchronizeDevices when the bus list and the device list differ in count
            // or in device type at the same index.
            throw new Exception("Device List");
        }

        /// <summary>
        /// Einen neuen Datenlogger (dem Datentyp nach) anlegen.
        /// </summary>
        /// <param name="DeviceId">Typ des Gerätes</param>
        /// <returns>das neu angelegte Gerätfe</returns>
        public static DeviceBase AddNewDevice(DeviceTypeEnum DeviceId)
        {
            DeviceInfo deviceinfo = new DeviceInfo();
            deviceinfo.DeviceId = DeviceId;
            // The new address is the highest DeviceAddress plus one. For example, addresses 1, 4
            // and 2 give 5, and an empty list gives 1; no upper limit is checked.
            int actmaxaddr = 0;
            foreach (DeviceBase dev in devicelist)
            {
                if (actmaxaddr < dev.DeviceAddress)
                {
                    actmaxaddr = dev.DeviceAddress;
                }
            }
            deviceinfo.Addr = actmaxaddr + 1;
            // The info is added to the bus list before the device is built, so the tree drawn from
            // that list includes it.
            bussystem.DeviceInfoList.Add(deviceinfo);


            DeviceBase device = DeviceFactories.NewDevice(DeviceId, ParentForm, database, deviceinfo, bussystem);
            // Marked as having no communication because it was created here and not found on the
            // bus.
            device.HasCommunication = false;
            // Each device gets SystemLoggerThread.StartLoggerThread as its logger-reading
            // callback, the same as in every other creation path.
            device.ReadLoggerData = new DeviceReadLoggerData(SystemLoggerThread.StartLoggerThread);
            devicelist.Add(device);
            bussystem.DeviceInfoList.SetTreeItems(devicetree);
            return device;
        }

        /// <summary>
        /// Einen neuen Datenlogger (dem Datentyp nach) anlegen , falls nicht ein Datenlogger des gleichen Datentyps schon existiert
        /// </summary>
        /// <param name="DeviceId">Typ des Gerätes</param>
        /// <returns>das neu angelegte oder das vorhandene Gerät</returns>
        public static DeviceBase AddNewDeviceIfNotExisting(DeviceTypeEnum DeviceId)
        {
            DeviceInfo deviceinfo = new DeviceInfo();
            deviceinfo.DeviceId = DeviceId;
            int actmaxaddr = 0;
            foreach (DeviceBase dev in devicelist)
            {
                if (actmaxaddr < dev.DeviceAddress)
                {
                    actmaxaddr = dev.DeviceAddress;
                }
                // Returns the first device of the same type without adding anything. The address
                // maximum is then incomplete, but it is unused in that case.
                if (dev.DeviceInfo.DeviceId == DeviceId)
                {
                    return dev;
                }
            }
            deviceinfo.Addr = actmaxaddr + 1;
            bussystem.DeviceInfoList.Add(deviceinfo);


            DeviceBase device = DeviceFactories.NewDevice(DeviceId, ParentForm, database, deviceinfo, bussystem);
            device.HasCommunication = false;
            device.ReadLoggerData = new DeviceReadLoggerData(SystemLoggerThread.StartLoggerThread);
            devicelist.Add(device);
            bussystem.DeviceInfoList.SetTreeItems(devicetree);
            return device;
        }

        /// <summary>
        /// Einen neuen Datenlogger (exact wie im Datenspeicher bzw. aus der automatischen Suche am Bus) anlegen.
        /// </summary>
        /// <param name="ActualDevice">Geräteinformation</param>
        /// <param name="fromDataBase">Import aus der Datenbank</param>
        public static void AddNewDevice(DeviceInfo ActualDevice, bool fromDataBase)
        {
            // Unlike the other overload, this one neither adds to the bus DeviceInfoList nor
            // redraws the tree; it only appends the built device.
            DeviceBase device = DeviceFactories.NewDevice(ActualDevice.DeviceId, ParentForm, database, ActualDevice, bussystem);
            // The device's DeviceId is set from the info's UniqueID, cast to uint.
            device.DeviceId = (uint)ActualDevice.UniqueID;
            // Devices loaded from the database are marked as having no communication, and devices
            // from a bus search as having it.
            device.HasCommunication = !fromDataBase;
            device.ReadLoggerData = new DeviceReadLoggerData(SystemLoggerThread.StartLoggerThread);
            devicelist.Add(device);
        }

        /// <summary>
        /// Entfernt ein bestimmtes Gerät von der Geräteliste
        /// </summary>
        /// <param name="actualDevice">Zu löschendes Gerät</param>
        /// <returns>Index in der Geräteliste</returns>
        public static int RemoveDevice(DeviceBase actualDevice)
        {
            // The index is read before removal. The device list is then rebuilt from the bus list
            // instead of removing one entry, so earlier DeviceBase references may no longer be in
            // devicelist.
            int listindex = actualDevice.DeviceInfo.DeviceIndex;
            bussystem.RemoveDevice(actualDevice.DeviceInfo);
            GetNewDeviceList();
            if (devicetree != null)
            {
                CreateThreadTreeViewItems(devicetree);
            }
            return listindex;
        }

        /// <summary>
        /// Neue Geräteliste aus der Schnittstellenliste bauen
        /// </summary>
        public static void GetNewDeviceList()
        {
            // Builds one device per DeviceInfoList entry, in the same order. SynchronizeDevices
            // relies on this order to pair entries by index. HasCommunication is not set on this
            // path.
            devicelist.Clear();
            for (int i = 0; i < bussystem.DeviceInfoList.Count; i++)
            {
                DeviceInfo newDevInfo = bussystem.DeviceInfoList[i];
                DeviceTypeEnum Id = bussystem.DeviceInfoList[i].DeviceId;
                DeviceBase device = DeviceFactories.NewDevice(Id, ParentForm, database, newDevInfo, bussystem);
                device.ReadLoggerData = new DeviceReadLoggerData(SystemLoggerThread.StartLoggerThread);
                devicelist.Add(device);
            }
        }

        private static TreeNode CreateDeviceNode(DeviceBase Dev)
        {
            DeviceInfo deviceinfo = Dev.DeviceInfo;
            string nodetext;
            // When there is no description, the UniqueID in parentheses is shown instead, so nodes
            // stay distinguishable.
            if (deviceinfo.DeviceDescription == string.Empty)
            {
                nodetext = deviceinfo.ToString() + " (" + deviceinfo.UniqueID.ToString() + ")";
            }
            else
            {
                nodetext = deviceinfo.ToString() + " (" + deviceinfo.DeviceDescription + ")";
            }
            TreeNode devicenode = new TreeNode(nodetext);
            // The node's Tag holds the DeviceInfo, so a selected node leads back to its device
            // info.
            devicenode.Tag = deviceinfo;
            return devicenode;
        }

        /// <summary>
        /// Kopiert Anlagenstruktur in eine TreeView zur graphischen Darstellung
        /// </summary>
        /// <param name="tree">TreeView</param>
        public static void CreateThreadTreeViewItems(ThreadTreeView tree)
        {
            // Clears the tree and rebuilds it completely from devicelist on each call; nothing is
            // updated in place.
            tree.ClearNodes();
            foreach (DeviceBase dev in devicelist)
            {
                TreeNode DevNode = CreateDeviceNode(dev);
                // The image index is the device type's enum value plus one, except for an FTC201
                // with the Dual option, which always uses image 1.
                DevNode.ImageIndex = (int)dev.DeviceInfo.DeviceId + 1;
                if (dev.DeviceInfo.DeviceId == DeviceTypeEnum.FTC201 && dev.DeviceInfo.DeviceOption == DeviceOptionEnum.Dual)
                {
                    DevNode.ImageIndex = 1; //nur fest verbaut, auf Bild ohne Display ändern
                }
                DevNode.SelectedImageIndex = DevNode.ImageIndex;
                if (dev.Slaves != null)
                {
                    // Slaves become child nodes one level deep and use the same enum-plus-one
                    // image rule, without the FTC201 exception.
                    foreach (DeviceBase slave in dev.Slaves)
                    {
                        TreeNode SlaveNode = CreateDeviceNode(slave);
                        SlaveNode.ImageIndex = (int)slave.DeviceInfo.DeviceId + 1;
                        SlaveNode.SelectedImageIndex = SlaveNode.ImageIndex;
                        DevNode.Nodes.Add(SlaveNode);
                    }
                }
                tree.AddNode(DevNode);
            }
            ((TreeView)tree).ExpandAll();
        }

        /// <summary>
        /// Test,ob App. und Geräteliste die gleiche Information enthalten.
        /// </summary>
        public static void SynchronizeDevices()
        {
            // When the counts differ, the info list is fetched again from the interface; if they
            // still differ, an exception is thrown.
            if (bussystem.DeviceInfoList.Count != devicelist.Count)
            {
                bussystem.DeviceInfoList = bussystem.Interface.GetSlaveIDs();
            }
            if (bussystem.DeviceInfoList.Count != devicelist.Count)
            {
                ThrowListError();
            }
            // The ChangedByApplication flag is read before any device reads its ID, and the tree
            // is redrawn only if it was set.
            bool LogicalAdressChanged = bussystem.DeviceInfoList.ChangedByApplication;
            for (int i = 0; i < bussystem.DeviceInfoList.Count; i++)
            {
                DeviceInfo di = bussystem.DeviceInfoList[i];
                // Entries are paired by index. A type mismatch at any position throws before later
                // devices read their IDs.
                if (devicelist[i].DeviceInfo.DeviceId != di.DeviceId)
                {
                    ThrowListError();
                }
                devicelist[i].ReadDeviceIdFromDevice(bussystem);
            }
            if (LogicalAdressChanged)
            {
                bussystem.DeviceInfoList.SetTreeItems(devicetree);
            }
        }
        /// <summary>
        /// Tree View aktualisieren
        /// </summary>
        public static void UpdateDeviceTree()
        {
            if (devicetree != null)
            {
                CreateThreadTreeViewItems(devicetree);
            }
        }


        /// <summary>
        /// Automatische Suche aller Geräte und Aufbau der Geräteliste
        /// </summary>
        public static void SearchDevices()
        {
            try
            {
                try
                {
                    // The steps run in order: stop the loggers and clear, ask the bus for its
                    // slaves, build devices from the result, then check them against the list. An
                    // InterfaceExeption in any step is swallowed; other exceptions propagate.
                    ClearDevicelist();
                    bussystem.GetSlaveIDs();
                    // The devices found give their unique ids before their tables are named.
                    GetNewDeviceList();
                    SynchronizeDevices();
                }
                catch (InterfaceExeption)
                {
                }
            }
            finally
            {
                // Runs in every case: the list is rebuilt and drawn from whatever the bus list now
                // holds. An empty list raises ErrIntNoDeviceFound from inside finally, which
                // replaces any exception that was already propagating.
                GetNewDeviceList();
                if (devicetree != null)
                {
                    CreateThreadTreeViewItems(devicetree);
                }
                if(bussystem.DeviceInfoList.Count == 0)
                {
                    ExceptionInfo exinfo = new ExceptionInfo("---", ErrorAction.None, string.Empty);
                    InterfaceExeption.ThrowInterfaceException(ErrorCode.ErrIntNoDeviceFound, DeviceTypeEnum.NONE, exinfo, null, "Search devices");
                }
            }
        } //SearchDevices

        #endregion methods
    }
    /// <summary>
    /// Optionen des Servermodus
    /// </summary>
    [Serializable]
    public class ServerSettings
    {
        /// <summary>
        /// IgnoreWrongData
        /// </summary>
        public bool IgnoreWrongData { get; set; }

        /// <summary>
        /// HasEndlessMode
        /// </summary>
        public bool HasEndlessMode { get; set; }

        /// <summary>
        /// StopOnCommunicationError
        /// </summary>
        public bool StopOnCommunicationError { get; set; }

        /// <summary>
        /// Servermodus
        /// </summary>
        public ServerReadMode ServerMode { get; set; }

        /// <summary>
        /// Zeitzyklus
        /// </summary>
        public int CycleTimeMinutes { get; set; }
        /// <summary>
        /// Runde Synchronisierungszeiten ?
        /// </summary>
        public bool RoundMeanIntervals { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// Until Start is called, NextCycleTime holds TimeZoneClass.DateTime2106, and Stop puts
        /// that value back.
        /// </summary>
        private DateTime nextcycletime = TimeZoneClass.DateTime2106;
        /// <summary>
        /// Nächste Synchronisierungszeit (kann durch die Werte auf der Batterie gerundet sein)
        /// </summary>
        public DateTime NextCycleTime
        {
            get { return nextcycletime; }
        }

        /// <summary>
        /// Startzeit
        /// </summary>
        public DateTime StartTime { get; set; }


        /// <summary>
        /// nur einzugebendes Gerät, wird als erstes abgearbeitet
        /// </summary>
        public DeviceBase SingleDevice { get; set; }
        /// <summary>
        /// Konstruktor
        /// </summary>
        public ServerSettings()
        {
            HasEndlessMode = false;
            ServerMode = ServerReadMode.none;
            // Defaults: a 15-minute cycle, no server mode, no single device, and wrong data is not
            // ignored.
            CycleTimeMinutes = 15;
            Port = 4711;
            SingleDevice = null;
            RoundMeanIntervals = false;
            IgnoreWrongData = false;
            StartTime = new DateTime(1970,1,1);
        }
        /// <summary>
        /// Aktiviere Server
        /// </summary>
        public void Start()
        {
            // Starting sets the next cycle to the current time, so right after Start the next
            // cycle time is not in the future.
            nextcycletime = DateTime.Now;
        }
        /// <summary>
        /// Stoppe Server
        /// </summary>
        public void Stop()
        {
            nextcycletime = TimeZoneClass.DateTime2106;
        }
        /// <summary>
        /// Berechne nächsten Zeitpunkt, gerundet auf einzelne Geräte.
        /// </summary>
        public void CalcNextCycleTime()
        {
            // Adds the cycle length and, for some lengths, rounds down to a multiple of it. For
            // example, 10:07:30 with 15 minutes becomes 10:22:30 and then 10:15:00, and the next
            // call gives 10:30:00.
            nextcycletime = nextcycletime.AddMinutes(CycleTimeMinutes);
            int ye = nextcycletime.Year;
            int mo = nextcycletime.Month;
            int da = nextcycletime.Day;
            int ho = nextcycletime.Hour;

            // Values not listed here, such as 4 or 60, keep the added time as it is, seconds
            // included.
            switch (CycleTimeMinutes)
            {
                case 2:
                case 3:
                case 5:
                case 10:
                    {
                        // Integer division rounds the minute down. With 5 minutes, 10:12:30
                        // becomes 10:10:00, and the seconds are dropped as well.
                        int mi = (nextcycletime.Minute / CycleTimeMinutes) * CycleTimeMinutes;
                        nextcycletime = new DateTime(ye, mo, da, ho, mi, 0);
                    }
                    break;
                case 4:
                    break;
                case 15:
                case 30:
                    {
                        // The same rounding as for the short cycles. With 30 minutes, 10:47
                        // becomes 10:30:00, so the result can be earlier than the added time.
                        int mi = (nextcycletime.Minute / CycleTimeMinutes) * CycleTimeMinutes;
                        nextcycletime = new DateTime(ye, mo, da, ho, mi, 0);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Benachrichtigungsmethode in der Application für Änderungen in der Datenbank
    /// </summary>
    /// <param name="Running">Datenbank ist noch aktiv</param>
    public delegate void DeviceSystemNotification(bool Running);
    /// <summary>
    /// Benachrichtigung bei Veränderung der ServerSettings
    /// </summary>
    /// <param name="Settings">Änderung in ServerSettings</param>
    public delegate void ServerSettingsChangedNotification(ServerSettings Settings);

    public delegate void NotifyStopDelegate(bool stopped);
}
