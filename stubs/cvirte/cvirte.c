/*
 * Stand-in for the LabWindows/CVI run-time engine (cvirte.dll), which exists only on Windows.
 * It holds the three user interface functions the program's Cvi bridge calls. The bus drivers
 * here (stubs/) show no CVI panels, so no panel is ever active; the run-time state is still kept
 * so that the calls behave as the engine's do: nothing works before InitUIForDLL.
 * Built with gcc into an ELF shared library named cvirte.dll next to the exe, which Mono loads
 * for [DllImport("cvirte.dll")].
 */

/* CVI user interface error: the library has not been initialised. */
#define UIE_NOT_INITIALIZED (-1)

static int ui_initialized = 0;
static int active_panel = 0;

/* Initialises the user interface library for use from a DLL in a non-CVI program. */
int InitUIForDLL(void)
{
    ui_initialized = 1;
    active_panel = 0;
    return 0;
}

/* Handle of the active panel, 0 when no panel is shown. */
int GetActivePanel(void)
{
    if (!ui_initialized)
        return UIE_NOT_INITIALIZED;
    return active_panel;
}

/* Processes the pending user interface events; none are queued without a panel. */
int ProcessSystemEvents(void)
{
    if (!ui_initialized)
        return UIE_NOT_INITIALIZED;
    return 0;
}
