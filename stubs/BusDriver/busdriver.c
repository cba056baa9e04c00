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
#include <time.h>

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

/* The simulated CAM logger (DeviceTableCam reads its blocks). Each group logs one record every
   interval, at whole multiples of the interval since 1970, the record's id being that multiple;
   the logger holds the records of the last LOGGER_SPAN seconds up to now. A block holds the
   records from the requested time on (as many as LOGGER_BLOCK bytes hold), after a header of
   record count, config id (0), config start (LOGGER_EPOCH), interval and the quantity code of each
   value slot (none for the meters); values are single floats.
   Values: meters count up from LOGGER_EPOCH by (slot + 1) kWh per hour (the 12 tariff meters,
   the free meters stay 0); means, minima and maxima follow the record id; events switch the
   inputs 1-4 on and off in turn. No records: count 0, "no more data". */
#define DEVICE_CAM       3
#define LOGGER_BLOCK     300                /* bytes: the interface's DebugBuffer */
#define LOGGER_SPAN      (2 * 86400)
#define LOGGER_EPOCH     1577836800u        /* 2020-01-01 00:00:00 */
#define SOURCE_EVENTS    0                  /* ReadTableBlock's end index of each group */
#define SOURCE_METERS    7
#define SOURCE_MEAN1     8
#define SOURCE_MINMAX    9

static const unsigned int meanCodes[12] = { 65538, 65540, 65542, 65554, 65556, 65558,   /* U1N U2N U3N I1 I2 I3 */
                                            65570, 65578, 65586, 65594, 65596, 2162744 }; /* P Q S F PF THDU */

static void put32(unsigned char *p, unsigned int v) { memcpy(p, &v, 4); }
static void putFloat(unsigned char *p, float v) { memcpy(p, &v, 4); }

int interfaceReadLogger(int DeviceAddr, int Function, int Source, int DataId, int TimeStamp, int Time100,
                        unsigned char *Buffer)
{
    int addr = busAddr(DeviceAddr), error = reach(addr);
    int slots, codes, recordSize, interval, i, n, count, max;
    long long now = (long long)time(NULL), k, first, last;
    unsigned char *p;
    if (error < 0)
        return error;
    if (bus[addr].devId != DEVICE_CAM)
        return 0;
    switch (Source)
    {
        case SOURCE_METERS: slots = 36; recordSize = 9 + 4 * 36; interval = 900; break;
        case SOURCE_MEAN1:  slots = 12; recordSize = 9 + 4 * 12; interval = 900; break;
        case SOURCE_MINMAX: slots = 6;  recordSize = 9 + 16 * 6; interval = 900; break;
        case SOURCE_EVENTS: slots = 0;  recordSize = 9 + 2 + 20; interval = 3600; break;
        default: return 0;
    }
    /* The first record at or after the requested time, the oldest one kept, the newest one. */
    first = ((long long)TimeStamp * 100 + Time100 + interval * 100LL - 1) / (interval * 100LL);
    if (first < (now - LOGGER_SPAN) / interval + 1)
        first = (now - LOGGER_SPAN) / interval + 1;
    last = now / interval;
    codes = Source == SOURCE_METERS ? 0 : slots;
    max = (LOGGER_BLOCK - 16 - 4 * codes) / recordSize;
    count = last < first ? 0 : (int)(last - first + 1 > max ? max : last - first + 1);
    memset(Buffer, 0, LOGGER_BLOCK);
    put32(Buffer, count);
    put32(Buffer + 4, 0);
    put32(Buffer + 8, LOGGER_EPOCH);
    put32(Buffer + 12, interval);
    for (i = 0; i < codes; i++)
        put32(Buffer + 16 + 4 * i, meanCodes[i]);
    for (n = 0; n < count; n++)
    {
        unsigned int t;
        k = first + n;
        t = (unsigned int)(k * interval);
        p = Buffer + 16 + 4 * codes + n * recordSize;
        put32(p, (unsigned int)k);
        put32(p + 4, t);
        p[8] = 0;
        p += 9;
        for (i = 0; i < slots; i++)
        {
            switch (Source)
            {
                case SOURCE_METERS:
                    putFloat(p + 4 * i, i < 12 ? (float)((t - LOGGER_EPOCH) / 3600.0 * (i + 1)) : 0.0f);
                    break;
                case SOURCE_MEAN1:
                    putFloat(p + 4 * i, (float)(230.0 + i + (k % 10) * 0.1));
                    break;
                case SOURCE_MINMAX:
                    putFloat(p + 16 * i, (float)(100.0 + i - (k % 5)));
                    put32(p + 16 * i + 4, t - interval + 60 * (i + 1));
                    putFloat(p + 16 * i + 8, (float)(200.0 + i + (k % 7)));
                    put32(p + 16 * i + 12, t - interval / 2 + 30 * i);
                    break;
            }
        }
        if (Source == SOURCE_EVENTS)
        {
            p[0] = (unsigned char)(k % 4 + 1);
            p[1] = (unsigned char)((k / 4) % 2);
            snprintf((char *)p + 2, 20, "%s Input %d", p[1] ? "ON" : "OFF", p[0]);
        }
    }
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
