/*
 * Translates an SDL key event into a source key code by trying the layout keycode for letters and
 * digits first, then fixed scancode ranges, then a per-key table. Letters map to 11–36, digits 0–9
 * to 1–10, keypad 0–9 to 37–46, F1–F12 to 92–103, and anything unrecognised to 0. Modifiers lists
 * the codes for left and right shift, alt and control.
 */
namespace Prism.Desktop.Input;

// SDL scancodes → source key codes.
internal static class KeyMap
{
    /// <summary>
    /// The keycode is checked before the scancode so letters follow the active layout. If the
    /// physical Q key types 'a', keycode 97 gives 11, where its scancode 20 would have given 27.
    /// Keys whose keycode is not an ASCII letter or digit fall through to the scancode paths.
    /// </summary>
    public static int ToSource(int scancode, int keycode)
    {
        // Letters and digits follow the layout key first.
        if (keycode is >= 97 and <= 122)
            return 11 + keycode - 97;
        // Digit keycodes 48–57 give 1–10, so '0' is 1 and '7' is 8, matching the scancode paths
        // below.
        if (keycode is >= 48 and <= 57)
            return 1 + keycode - 48;

        // The range checks depend on the constants below being consecutive. Scancode A (4) through
        // Z (29) give 11 through 36, the same codes the keycode path produces.
        if (scancode >= SDL_SCANCODE_A && scancode <= SDL_SCANCODE_Z)
            return 11 + scancode - SDL_SCANCODE_A;
        // Scancode 1 (30) through 9 (38) give 2 through 10. Digit 0 is scancode 39, after 9, so it
        // is handled in the switch instead.
        if (scancode >= SDL_SCANCODE_1 && scancode <= SDL_SCANCODE_9)
            return 2 + scancode - SDL_SCANCODE_1;
        // F1 (58) gives 92 and F12 (69) gives 103.
        if (scancode >= SDL_SCANCODE_F1 && scancode <= SDL_SCANCODE_F12)
            return 92 + scancode - SDL_SCANCODE_F1;
        // Keypad 1 (89) gives 38 and keypad 9 (97) gives 46. Keypad 0 is 98, after keypad 9, so it
        // cannot join this range and maps to 37 in the switch.
        if (scancode >= SDL_SCANCODE_KP_1 && scancode <= SDL_SCANCODE_KP_9)
            return 38 + scancode - SDL_SCANCODE_KP_1;

        // The remaining keys are matched one by one, and any scancode not listed returns 0.
        return scancode switch
        {
            SDL_SCANCODE_0 => 1,
            SDL_SCANCODE_ESCAPE => 70,
            SDL_SCANCODE_RETURN => 64,
            SDL_SCANCODE_TAB => 67,
            SDL_SCANCODE_BACKSPACE => 66,
            SDL_SCANCODE_SPACE => 65,
            SDL_SCANCODE_DELETE => 73,
            SDL_SCANCODE_INSERT => 72,
            SDL_SCANCODE_HOME => 74,
            SDL_SCANCODE_END => 75,
            SDL_SCANCODE_PAGEUP => 76,
            SDL_SCANCODE_PAGEDOWN => 77,
            SDL_SCANCODE_LEFT => 89,
            SDL_SCANCODE_RIGHT => 91,
            SDL_SCANCODE_UP => 88,
            SDL_SCANCODE_DOWN => 90,
            SDL_SCANCODE_MINUS => 62,
            SDL_SCANCODE_EQUALS => 63,
            SDL_SCANCODE_LEFTBRACKET => 53,
            SDL_SCANCODE_RIGHTBRACKET => 54,
            SDL_SCANCODE_BACKSLASH => 61,
            SDL_SCANCODE_SEMICOLON => 55,
            SDL_SCANCODE_APOSTROPHE => 56,
            SDL_SCANCODE_GRAVE => 57,
            SDL_SCANCODE_COMMA => 58,
            SDL_SCANCODE_PERIOD => 59,
            SDL_SCANCODE_SLASH => 60,
            SDL_SCANCODE_CAPSLOCK => 68,
            SDL_SCANCODE_KP_MULTIPLY => 48,
            SDL_SCANCODE_SCROLLLOCK => 71,
            SDL_SCANCODE_PAUSE => 78,
            SDL_SCANCODE_KP_SUBTRACT => 49,
            SDL_SCANCODE_NUMLOCKCLEAR => 69,
            SDL_SCANCODE_KP_PLUS => 50,
            SDL_SCANCODE_KP_ENTER => 51,
            SDL_SCANCODE_KP_DIVIDE => 47,
            SDL_SCANCODE_KP_0 => 37,
            SDL_SCANCODE_KP_PERIOD => 52,
            SDL_SCANCODE_APPLICATION => 87,
            SDL_SCANCODE_LCTRL => 83,
            SDL_SCANCODE_LSHIFT => 79,
            SDL_SCANCODE_LALT => 81,
            SDL_SCANCODE_LGUI => 85,
            SDL_SCANCODE_RCTRL => 84,
            SDL_SCANCODE_RSHIFT => 80,
            SDL_SCANCODE_RALT => 82,
            SDL_SCANCODE_RGUI => 86,
            _ => 0
        };
    }

    // Modifier source keys: shift, alt and control, left and right
    public static readonly int[] Modifiers = [
        79,
        80,
        81,
        82,
        83,
        84,
    ];

    private const int SDL_SCANCODE_A = 4;
    private const int SDL_SCANCODE_Z = 29;
    private const int SDL_SCANCODE_1 = 30;
    private const int SDL_SCANCODE_9 = 38;
    private const int SDL_SCANCODE_0 = 39;
    private const int SDL_SCANCODE_F1 = 58;
    private const int SDL_SCANCODE_F12 = 69;
    private const int SDL_SCANCODE_ESCAPE = 41;
    private const int SDL_SCANCODE_RETURN = 40;
    private const int SDL_SCANCODE_TAB = 43;
    private const int SDL_SCANCODE_BACKSPACE = 42;
    private const int SDL_SCANCODE_SPACE = 44;
    private const int SDL_SCANCODE_DELETE = 76;
    private const int SDL_SCANCODE_INSERT = 73;
    private const int SDL_SCANCODE_HOME = 74;
    private const int SDL_SCANCODE_END = 77;
    private const int SDL_SCANCODE_PAGEUP = 75;
    private const int SDL_SCANCODE_PAGEDOWN = 78;
    private const int SDL_SCANCODE_LEFT = 80;
    private const int SDL_SCANCODE_RIGHT = 79;
    private const int SDL_SCANCODE_UP = 82;
    private const int SDL_SCANCODE_DOWN = 81;
    private const int SDL_SCANCODE_MINUS = 45;
    private const int SDL_SCANCODE_EQUALS = 46;
    private const int SDL_SCANCODE_LEFTBRACKET = 47;
    private const int SDL_SCANCODE_RIGHTBRACKET = 48;
    private const int SDL_SCANCODE_BACKSLASH = 49;
    private const int SDL_SCANCODE_SEMICOLON = 51;
    private const int SDL_SCANCODE_APOSTROPHE = 52;
    private const int SDL_SCANCODE_GRAVE = 53;
    private const int SDL_SCANCODE_COMMA = 54;
    private const int SDL_SCANCODE_PERIOD = 55;
    private const int SDL_SCANCODE_SLASH = 56;
    private const int SDL_SCANCODE_CAPSLOCK = 57;
    private const int SDL_SCANCODE_KP_MULTIPLY = 85;
    private const int SDL_SCANCODE_SCROLLLOCK = 71;
    private const int SDL_SCANCODE_PAUSE = 72;
    private const int SDL_SCANCODE_KP_SUBTRACT = 86;
    private const int SDL_SCANCODE_NUMLOCKCLEAR = 83;
    private const int SDL_SCANCODE_KP_PLUS = 87;
    private const int SDL_SCANCODE_KP_ENTER = 88;
    private const int SDL_SCANCODE_KP_DIVIDE = 84;
    private const int SDL_SCANCODE_KP_0 = 98;
    private const int SDL_SCANCODE_KP_1 = 89;
    private const int SDL_SCANCODE_KP_9 = 97;
    private const int SDL_SCANCODE_KP_PERIOD = 99;
    private const int SDL_SCANCODE_APPLICATION = 101;
    /// <summary>
    /// The modifier scancodes 224–231 each map to their own code. The GUI keys go to 85 and 86,
    /// which are outside Modifiers.
    /// </summary>
    private const int SDL_SCANCODE_LCTRL = 224;
    private const int SDL_SCANCODE_LSHIFT = 225;
    private const int SDL_SCANCODE_LALT = 226;
    private const int SDL_SCANCODE_LGUI = 227;
    private const int SDL_SCANCODE_RCTRL = 228;
    private const int SDL_SCANCODE_RSHIFT = 229;
    private const int SDL_SCANCODE_RALT = 230;
    private const int SDL_SCANCODE_RGUI = 231;
}
