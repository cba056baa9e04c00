/*
 * Names the event codes 0 to 32, numbered without gaps, that CviEventFunction receives as its
 * third parameter; with int as the underlying type each value crosses the native boundary as a
 * plain 32-bit integer.
 */
namespace RennoMex.TellaRia
{
    public enum CviEvents
    {
        /// <summary>
        /// As the zero value, EVENT_NONE is what default(CviEvents) and unassigned fields hold.
        /// </summary>
        EVENT_NONE = 0,
        EVENT_COMMIT = 1,
        EVENT_VAL_CHANGED = 2,
        EVENT_LEFT_CLICK = 3,
        EVENT_LEFT_DOUBLE_CLICK = 4,
        EVENT_RIGHT_CLICK = 5,
        EVENT_RIGHT_DOUBLE_CLICK = 6,
        EVENT_KEYPRESS = 7,
        EVENT_GOT_FOCUS = 8,
        EVENT_LOST_FOCUS = 9,
        EVENT_IDLE = 10,
        EVENT_CLOSE = 11,
        EVENT_PANEL_SIZE = 12,
        EVENT_PANEL_MOVE = 13,
        EVENT_END_TASK = 14,
        EVENT_TIMER_TICK = 15,
        EVENT_DISCARD = 16,
        EVENT_EXPAND = 17,
        EVENT_COLLAPSE = 18,
        EVENT_DRAG = 19,
        EVENT_DROP = 20,
        EVENT_DROPPED = 21,
        EVENT_SORT = 22,
        EVENT_SELECTION_CHANGE = 23,
        EVENT_HSCROLL = 24,
        EVENT_VSCROLL = 25,
        EVENT_MARK_STATE_CHANGE = 26,
        EVENT_COMBO_BOX_INSERT = 27,
        EVENT_ACTIVE_CELL_CHANGE = 28,
        EVENT_ROW_SIZE_CHANGE = 29,
        EVENT_COLUMN_SIZE_CHANGE = 30,
        EVENT_ACTIVE_TAB_CHANGE = 31,
        EVENT_EDIT_MODE_STATE_CHANGE = 32
    }
}
