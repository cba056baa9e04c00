/*
 * Stand-in for the vendor bus drivers RS232Treiber.dll, USBTreiber.dll and TCPTreiber.dll and the
 * devices behind them (009_RennoMexInterface calls their 14 entry points). This one file is built
 * three times by RennoMex.Interface.csproj (gcc); INTERFACE_ID (InterfaceType: RS232 1, USB 2,
 * TCPIP 3) and SETTINGS_SIZE (the bytes the interface's settings class packs) tell them apart.
 *
 * The simulated bus: the devices on it are read from BusDevices.txt next to the drivers, one device
 * a line, "address device-id unique-id [host-name]" (device id as DeviceTypeEnum numbers them,
 * CAM 3, APLUS 4; '#' starts a comment). The file is read at interfaceOpen and at every search.
 * Each device keeps its register memory (2 bytes a register, one memory per ComFunction area) for
 * the life of the process; its unique id stands in registers 1999/2000. Errors come back as
 * CodedErrors' negative codes and are also handed to the ShowErrorMessage callback. No dialog.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERR_INT_INITIALIZE   (-1)   /* ErrorCode.ErrIntInitialize: interface not open */
#define ERR_INT_TIMEOUT      (-4)   /* ErrorCode.ErrIntTimeout: no device answers the address */
#define ERR_ILLEGAL_ADDRESS  (-10)  /* ErrorCode.ErrIllegalAddress: register outside the memory */
#define ERR_INT_NO_DEVICE    (-34)  /* ErrorCode.ErrIntNoDeviceFound: search found nothing */

#define MAX_ADDR      256
#define MEM_AREAS     7             /* ComFunction REGISTER .. INPUT; BLOCK (0x100) is a flag */
#define MEM_REGISTERS 65536
#define UNIQUE_ID_REG 1999

typedef struct
{
    int   (*GetMainPanelId)(void);
    int   (*GetMenuBar)(void);
    void  (*GetLanguageString)(int LanguageID, char *Buffer);
    void  (*ShowErrorMessage)(int deviceType, int Error, char *deviceDescription);
    char *(*LoadInterfaceSettings)(int ApplicationID);
    int   (*SaveInterfaceSettings)(int ApplicationID, char *Buffer);
    void  (*ShowHelp)(int helpId);
} InterfaceImports;

typedef struct
{
    int NumDevices;
    int Addr[1024];
    int DevIDs[1024];
    int Error[1024];
    int Version[1024];
} InterfaceDevices;

typedef struct
{
    int  present;
    int  devId;
    int  uniqueId;
    char hostName[200];
} Device;

static InterfaceImports imports;
static int opened;
static unsigned char settings[SETTINGS_SIZE + 1];
static Device bus[MAX_ADDR];
static unsigned short *memory[MAX_ADDR][MEM_AREAS];
static char panelTitle[256];                 /* the driver's panel caption, in the chosen language */

/* Top-level devices only: the bus address is the low byte of DeviceInfo.IdAddr. */
static int busAddr(int DeviceAddr)
{
    return DeviceAddr & 0xFF;
}

static int fail(int addr, int error)
{
    char description[21];
    snprintf(description, sizeof description, "ADDR%d", addr);
    memset(description + strlen(description), ' ', 20 - strlen(description));
    description[20] = 0;
    if (imports.ShowErrorMessage != NULL)
        imports.ShowErrorMessage(bus[addr].devId, error, description);
    return error;
}

static unsigned short *area(int addr, int CommType)
{
    int a = (CommType & 0xFF) % MEM_AREAS;
    if (memory[addr][a] == NULL)
        memory[addr][a] = calloc(MEM_REGISTERS, sizeof(unsigned short));
    return memory[addr][a];
}

static void loadBus(void)
{
    Dl_info info;
    char path[4096], line[512], *slash;
    FILE *file;

    memset(bus, 0, sizeof bus);
    dladdr((void *)loadBus, &info);
    snprintf(path, sizeof path, "%s", info.dli_fname);
    slash = strrchr(path, '/');
    snprintf(slash ? slash + 1 : path, sizeof path - (slash ? slash + 1 - path : 0), "BusDevices.txt");
    file = fopen(path, "r");
    if (file == NULL)
        return;
    while (fgets(line, sizeof line, file) != NULL)
    {
        int addr, devId, uniqueId;
        char host[200] = "";
        if (line[0] == '#' || sscanf(line, "%d %d %d %199s", &addr, &devId, &uniqueId, host) < 3)
            continue;
        if (addr <= 0 || addr >= MAX_ADDR)
            continue;
        bus[addr].present = 1;
        bus[addr].devId = devId;
        bus[addr].uniqueId = uniqueId;
        strcpy(bus[addr].hostName, host);
        memcpy(area(addr, 0) + UNIQUE_ID_REG, &uniqueId, sizeof uniqueId);
    }
    fclose(file);
}

/* Checks that the interface is open and a device answers the address; 0 or the error code. */
static int reach(int addr)
{
    if (!opened)
        return fail(addr, ERR_INT_INITIALIZE);
    if (!bus[addr].present)
        return fail(addr, ERR_INT_TIMEOUT);
    return 0;
}

int interfaceOpen(int ParentPanel, int ParentHwnd, InterfaceImports *Imports, unsigned char *Settings)
{
    imports = *Imports;
    memcpy(settings, Settings, SETTINGS_SIZE);
    loadBus();
    opened = 1;
    return 0;
}

/* The callbacks are dropped with the link: the object that gave them may be gone by the next open. */
void interfaceClose(void)
{
    opened = 0;
    memset(&imports, 0, sizeof imports);
}

int interfaceWriteData(int DeviceAddr, int CommType, int Addr, int Anzahl, unsigned char *Buffer)
{
    int addr = busAddr(DeviceAddr), error = reach(addr);
    if (error < 0)
        return error;
    if (Addr < 0 || Anzahl < 0 || Addr + Anzahl > MEM_REGISTERS)
        return fail(addr, ERR_ILLEGAL_ADDRESS);
    memcpy(area(addr, CommType) + Addr, Buffer, 2 * Anzahl);
    return 0;
}

int interfaceReadData(int DeviceAddr, int CommType, int Addr, int Anzahl, unsigned char *Buffer)
{
    int addr = busAddr(DeviceAddr), error = reach(addr);
    if (error < 0)
        return error;
    if (Addr < 0 || Anzahl < 0 || Addr + Anzahl > MEM_REGISTERS)
        return fail(addr, ERR_ILLEGAL_ADDRESS);
    memcpy(Buffer, area(addr, CommType) + Addr, 2 * Anzahl);
    return 0;
}

/* Searches the whole bus (DeviceAddr 0) or the one address given. */
int interfaceSlaveIDs(int DeviceAddr, InterfaceDevices *SlaveIDs)
{
    int addr, n = 0;
    if (!opened)
        return fail(0, ERR_INT_INITIALIZE);
    loadBus();
    for (addr = 1; addr < MAX_ADDR; addr++)
    {
        if (!bus[addr].present || (busAddr(DeviceAddr) != 0 && addr != busAddr(DeviceAddr)))
            continue;
        SlaveIDs->Addr[n] = addr;
        SlaveIDs->DevIDs[n] = bus[addr].devId;
        SlaveIDs->Error[n] = 0;
        SlaveIDs->Version[n] = 1;
        n++;
    }
    SlaveIDs->NumDevices = n;
    return n == 0 ? fail(0, ERR_INT_NO_DEVICE) : 0;
}

/* The number of devices on the bus. */
int interfaceSlavesFound(int *Buffer)
{
    int addr, n = 0;
    for (addr = 1; addr < MAX_ADDR; addr++)
        n += bus[addr].present;
    return n;
}

/* The settings dialog: the stand-in shows none, the settings stay as they are. */
void interfaceNewSettings(void)
{
}

void interfaceGetSettings(int *InterfaceId, unsigned char *Buffer)
{
    *InterfaceId = INTERFACE_ID;
    memcpy(Buffer, settings, SETTINGS_SIZE);
}

int interfaceChangeAddr(int NewAddr, int OldAddr)
{
    int from = busAddr(OldAddr), to = busAddr(NewAddr), a, error = reach(from);
    if (error < 0 || to == from)
        return error;
    bus[to] = bus[from];
    bus[from].present = 0;
    for (a = 0; a < MEM_AREAS; a++)
    {
        free(memory[to][a]);
        memory[to][a] = memory[from][a];
        memory[from][a] = NULL;
    }
    return 0;
}

/* One logger block for the time TimeStamp (seconds since 1970) + Time100 hundredths: until the
   device issue fills it, every device answers "no more data" (Buffer left all zero). */
int interfaceReadLogger(int DeviceAddr, int Function, int Source, int DataId, int TimeStamp, int Time100,
                        unsigned char *Buffer)
{
    int addr = busAddr(DeviceAddr), error = reach(addr);
    if (error < 0)
        return error;
    return 0;
}

/* Fetches the panel caption (word 1, IDLA_SPRACHE) in the language now chosen. */
void interfaceChangeLanguage(void)
{
    if (imports.GetLanguageString != NULL)
        imports.GetLanguageString(1, panelTitle);
}

/* Forgets the device until the next search finds it again. */
int interfaceRemoveDevice(int DeviceAddr)
{
    int addr = busAddr(DeviceAddr), error = reach(addr);
    if (error < 0)
        return error;
    bus[addr].present = 0;
    return 0;
}

void interfaceGetServerHostName(int DeviceAddr, int HostType, char *Buffer)
{
    strcpy(Buffer, bus[busAddr(DeviceAddr)].present ? bus[busAddr(DeviceAddr)].hostName : "");
}

int interfaceCloseDevice(int DeviceAddr)
{
    return reach(busAddr(DeviceAddr));
}
