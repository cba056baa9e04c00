/*
 * Gives names to integer control style codes, grouped into numeric blocks by control family:
 * numeric displays from 100, strings 150, text messages 160, text boxes 170, command buttons 200,
 * buttons 220, lights 260, switches 280, rings 300, lists 340, decorations 380, graphs and charts
 * 440, pictures 480, timer 490, canvas 500, ActiveX 503, tables and trees 510, splitters 520 and
 * tabs 540. The underlying type is int, so any value converts to and from int with a cast, and a
 * cast never checks that the number matches a member.
 */
using System;

namespace RennoMex.TellaRia
{
    /// <summary>
    /// Alle Styles aller Controls
    /// </summary>
    public enum CviControlStyles
    {
        // Numeric
        CTRL_NUMERIC = 100,
        /// <summary>
        /// Within each family the values rise one by one from the family's base. C# accepts two
        /// members with the same value without warning, and ToString may then return either name. A
        /// new member should therefore take an unused number inside its block.
        /// </summary>
        CTRL_NUMERIC_THERMOMETER = 101,
        CTRL_NUMERIC_TANK = 102,
        CTRL_NUMERIC_GAUGE = 103,
        CTRL_NUMERIC_METER = 104,
        CTRL_NUMERIC_KNOB = 105,
        CTRL_NUMERIC_DIAL = 106,
        CTRL_NUMERIC_VSLIDE = 107,
        CTRL_NUMERIC_HSLIDE = 108,
        CTRL_NUMERIC_FLAT_VSLIDE = 109,
        CTRL_NUMERIC_FLAT_HSLIDE = 110,
        CTRL_NUMERIC_LEVEL_VSLIDE = 111,
        CTRL_NUMERIC_LEVEL_HSLIDE = 112,
        CTRL_NUMERIC_POINTER_VSLIDE = 113,
        CTRL_NUMERIC_POINTER_HSLIDE = 114,
        CTRL_NUMERIC_LS = 115,
        CTRL_NUMERIC_THERMOMETER_LS = 116,
        CTRL_NUMERIC_TANK_LS = 117,
        CTRL_NUMERIC_GAUGE_LS = 118,
        CTRL_NUMERIC_METER_LS = 119,
        CTRL_NUMERIC_KNOB_LS = 120,
        CTRL_NUMERIC_DIAL_LS = 121,
        /// <summary>
        /// Numbering jumps from 121 to 126 here, so an int such as 123 cast to this enum has no
        /// name: Enum.IsDefined returns false and ToString gives "123".
        /// </summary>
        CTRL_NUMERIC_LEVEL_VSLIDE_LS = 126,
        CTRL_NUMERIC_LEVEL_HSLIDE_LS = 127,
        CTRL_NUMERIC_POINTER_VSLIDE_LS = 128,
        CTRL_NUMERIC_POINTER_HSLIDE_LS = 129,
        /// <summary>
        /// The color numeric styles share the numeric block, taking 130 and 131.
        /// </summary>
        CTRL_COLOR_NUMERIC = 130,
        CTRL_COLOR_NUMERIC_LS = 131,
        // String
        CTRL_STRING = 150,
        /// <summary>
        /// String styles take 150 and 151, leaving 132 to 149 unused after the numeric block.
        /// </summary>
        CTRL_STRING_LS = 151,
        // Text msg
        CTRL_TEXT_MSG = 160,
        // Text box
        CTRL_TEXT_BOX = 170,
        CTRL_TEXT_BOX_LS = 171,
        // Command buttons
        CTRL_SQUARE_COMMAND_BUTTON = 200,
        CTRL_OBLONG_COMMAND_BUTTON = 201,
        CTRL_ROUND_COMMAND_BUTTON = 202,
        CTRL_ROUNDED_COMMAND_BUTTON = 203,
        CTRL_PICTURE_COMMAND_BUTTON = 204,
        CTRL_SQUARE_COMMAND_BUTTON_LS = 205,
        CTRL_PICTURE_COMMAND_BUTTON_LS = 206,
        // Buttons
        CTRL_ROUND_BUTTON = 220,
        CTRL_SQUARE_BUTTON = 221,
        CTRL_ROUND_FLAT_BUTTON = 222,
        CTRL_SQUARE_FLAT_BUTTON = 223,
        CTRL_ROUND_RADIO_BUTTON = 224,
        CTRL_SQUARE_RADIO_BUTTON = 225,
        CTRL_CHECK_BOX = 226,
        
        CTRL_ROUND_PUSH_BUTTON = 227,
        CTRL_SQUARE_PUSH_BUTTON = 228,
        CTRL_ROUND_PUSH_BUTTON2 = 229,
        CTRL_SQUARE_PUSH_BUTTON2 = 230,
        CTRL_SQUARE_TEXT_BUTTON = 231,
        CTRL_OBLONG_TEXT_BUTTON = 232,
        CTRL_ROUND_TEXT_BUTTON = 233,
        CTRL_ROUNDED_TEXT_BUTTON = 234,
        CTRL_PICTURE_TOGGLE_BUTTON = 235,

        /// <summary>
        /// After 235 the button block skips to 240 for its remaining four members.
        /// </summary>
        CTRL_SQUARE_BUTTON_LS = 240,
        CTRL_PICTURE_TOGGLE_BUTTON_LS = 241,
        CTRL_SQUARE_PUSH_BUTTON_LS = 242,
        CTRL_SQUARE_TEXT_BUTTON_LS = 243,
        // Lights e. g. LEDS
        CTRL_ROUND_LIGHT = 260,
        CTRL_SQUARE_LIGHT = 261,
        CTRL_ROUND_LED = 262,
        CTRL_SQUARE_LED = 263,
        CTRL_ROUND_LED_LS = 264,
        CTRL_SQUARE_LED_LS = 265,
        // Switch
        CTRL_HSWITCH = 280,
        CTRL_VSWITCH = 281,
        CTRL_GROOVED_HSWITCH = 282,
        CTRL_GROOVED_VSWITCH = 283,
        CTRL_TOGGLE_HSWITCH = 284,
        CTRL_TOGGLE_VSWITCH = 285,
        /// <summary>
        /// Switch values skip 286 and 287.
        /// </summary>
        CTRL_TOGGLE_HSWITCH_LS = 288,
        CTRL_TOGGLE_VSWITCH_LS = 289,
        // Rings
        CTRL_RING = 300,
        CTRL_RECESSED_MENU_RING = 301,
        CTRL_MENU_RING = 302,
        CTRL_POPUP_MENU_RING = 303,
        CTRL_RING_VSLIDE = 304,
        CTRL_RING_HSLIDE = 305,
        CTRL_RING_FLAT_VSLIDE = 306,
        CTRL_RING_FLAT_HSLIDE = 307,
        CTRL_RING_LEVEL_VSLIDE = 308,
        CTRL_RING_LEVEL_HSLIDE = 309,
        CTRL_RING_POINTER_VSLIDE = 310,
        CTRL_RING_POINTER_HSLIDE = 311,
        CTRL_RING_THERMOMETER = 312,
        CTRL_RING_TANK = 313,
        CTRL_RING_GAUGE = 314,
        CTRL_RING_METER = 315,
        CTRL_RING_KNOB = 316,
        CTRL_RING_DIAL = 317,
        CTRL_PICTURE_RING = 318,
        CTRL_RING_LS = 319,
        CTRL_RECESSED_MENU_RING_LS = 320,
        CTRL_MENU_RING_LS = 321,
        CTRL_POPUP_MENU_RING_LS = 322,
        /// <summary>
        /// Ring values skip 323 to 326 between the popup menu ring and the level slides.
        /// </summary>
        CTRL_RING_LEVEL_VSLIDE_LS = 327,
        CTRL_RING_LEVEL_HSLIDE_LS = 328,
        CTRL_RING_POINTER_VSLIDE_LS = 329,
        CTRL_RING_POINTER_HSLIDE_LS = 330,
        CTRL_RING_THERMOMETER_LS = 331,
        CTRL_RING_TANK_LS = 332,
        CTRL_RING_GAUGE_LS = 333,
        CTRL_RING_METER_LS = 334,
        CTRL_RING_KNOB_LS = 335,
        CTRL_RING_DIAL_LS = 336,
        CTRL_PICTURE_RING_LS = 337,
        // Lists
        CTRL_LIST = 340,
        CTRL_LIST_LS = 341,
        // Decorations
        CTRL_RAISED_BOX = 380,
        CTRL_RECESSED_BOX = 381,
        CTRL_FLAT_BOX = 382,
        CTRL_RAISED_CIRCLE = 383,
        CTRL_RECESSED_CIRCLE = 384,
        CTRL_FLAT_CIRCLE = 385,
        CTRL_RAISED_FRAME = 386,
        CTRL_RECESSED_FRAME = 387,
        CTRL_FLAT_FRAME = 388,
        CTRL_RAISED_ROUND_FRAME = 389,
        CTRL_RECESSED_ROUND_FRAME = 390,
        CTRL_FLAT_ROUND_FRAME = 391,
        CTRL_RAISED_ROUNDED_BOX = 392,
        CTRL_RECESSED_ROUNDED_BOX = 393,
        CTRL_FLAT_ROUNDED_BOX = 394,
        CTRL_RAISED_BOX_LS = 395,
        CTRL_RECESSED_BOX_LS = 396,
        CTRL_SMOOTH_VERTICAL_BOX_LS = 397,
        CTRL_SMOOTH_HORIZONTAL_BOX_LS = 398,
        /// <summary>
        /// This decoration sits at 410, apart from the other decorations at 380 to 398, and still
        /// below the graph block at 440.
        /// </summary>
        CTRL_RECESSED_NARROW_FRAME = 410,
        // Graphische Anzeigen
        CTRL_GRAPH = 440,
        CTRL_GRAPH_LS = 441,
        CTRL_DIGITAL_GRAPH = 450,
        CTRL_DIGITAL_GRAPH_LS = 451,
        CTRL_STRIP_CHART = 460,
        CTRL_STRIP_CHART_LS = 461,
        // Picture controls
        CTRL_PICTURE = 480,
        CTRL_PICTURE_LS = 481,
        // Timer
        CTRL_TIMER = 490,
        // Canvas
        CTRL_CANVAS = 500,
        // OLE 
        CTRL_ACTIVEX = 503,
        // Tables and Trees
        CTRL_TABLE = 510,
        CTRL_TABLE_LS = 511,
        CTRL_TREE = 512,
        CTRL_TREE_LS = 513,
        // Splitter
        CTRL_HORIZONTAL_SPLITTER = 520,
        CTRL_VERTICAL_SPLITTER = 521,
        CTRL_HORIZONTAL_SPLITTER_LS = 522,
        /// <summary>
        /// Splitters end at 523; the next value, tabs at 540, is the highest member.
        /// </summary>
        CTRL_VERTICAL_SPLITTER_LS = 523,
        // Tabs
        CTRL_TABS = 540

    }
}
