/*
 * Declares the interop contract between managed code and the native interface drivers. It holds
 * callback delegates the driver can call back into, enums for communication functions and states,
 * and sequentially laid-out structs passed to native entry points. The serial and network
 * interface classes pass InterfaceImports by reference when opening a driver. They pass
 * InterfaceDevices by reference when reading slave IDs.
 */
namespace RennoMex.Interface
{
	#region Using directives

	using System;
    using System.Runtime.InteropServices;
    using RennoMex.CommonLib;
    #endregion

    #region delegates

    public delegate int GetMainPanelIdDelegate();

    public delegate int GetMenuBarDelegate();

    public delegate void ErrorMessage(int deviceType, int Error, IntPtr deviceDescription);

    public delegate void GetLanguageString(int LanguageID, IntPtr Buffer);

    public unsafe delegate IntPtr LoadSettings(int ApplicationID);

    public unsafe delegate int SaveSettings(int ApplicationID, IntPtr Buffer);

    public delegate void ShowHelpDelegate(int helpId);

    public delegate void InterfaceStatusChangedHandler(object sender, InterfaceStatusEventArgs e);

    public delegate void NotifyInterfaceExceptionDelegate(Exception catchedException);

    public delegate void ReadWriteDelegate(CommunicationInfo Info);

    public delegate void ShowDebugMessageDelegate(string Message, int level);
 
    #endregion


    /// <summary>
    /// Values 0 to 6 select an area. BLOCK sits in its own bit (0x0100), so OR-ing it onto any of
    /// them gives a new value without colliding; for example, EEPROM | BLOCK gives 0x0102.
    /// </summary>
    public enum ComFunction : int
    {
        REGISTER = 0,
        RAM = 1,
        EEPROM = 2,
        FLASH = 3,
        MODOWN = 4,
        COIL = 5,
        INPUT = 6,
        BLOCK = 0x0100
    }; 


    public enum CommunicationType : int
    {
        NONE = 0,
        OPEN = 1,
        CLOSE = 2,
        READ_SLAVEIDS = 3,
        READ_SLAVEIDS_CVI = 4,
        READ_DATA = 5,
        WRITE_DATA = 6,
        READ_LOGGER = 7,
        VERIFY_SYSTEM = 8
    }

    /// <summary>
    /// Members after NONE take implicit consecutive values: RS232 = 1, USB = 2, TCPIP = 3,
    /// ToolChain = 4. Inserting or reordering members changes these numbers.
    /// </summary>
    public enum InterfaceType : int
    {
        NONE = 0,
        RS232,
        USB,
        TCPIP,
        ToolChain
    };

    /// <summary>
    /// Sequential layout keeps the declared field order, and delegate fields are marshalled as
    /// function pointers. Reordering these fields changes which callback the native side finds at
    /// each slot.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [Serializable()]
    public struct InterfaceImports
    {
        public GetMainPanelIdDelegate GetMainPanelId;
        public GetMenuBarDelegate GetMenuBar;
        public GetLanguageString Getlanguagestring;
        public ErrorMessage ShowErrorMessage;
        public LoadSettings LoadInterfaceSettings;
        public SaveSettings SaveInterfaceSettings;
        public ShowHelpDelegate ShowHelp;
	}

    /// <summary>
    /// The four fixed buffers of 1024 ints are embedded inline after NumDevices. That lets the
    /// whole struct travel by ref to native code as one contiguous block, which requires the unsafe
    /// context.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public unsafe struct InterfaceDevices
    {
        public int NumDevices;
        public fixed int Addr[1024];
        public fixed int DevIDs[1024];
        public fixed int Error[1024];
        public fixed int Version[1024];
    };


    public struct tCtrlIdType
    {
	    public int					Ctrl_Type;			    // Typ des Controls
	    public int					Lang_ID;			    // zugehörige Language ID
        public System.IntPtr        Ctrl_Id;			    // UI Control ID
        public int					MaxLen;				    // maximum length of string
    }

}
