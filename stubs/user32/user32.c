/*
 * Stand-in for the Windows user32.dll: GetAsyncKeyState alone, answered from the X server's
 * keyboard state (XQueryKeymap) on $DISPLAY. Mono loads it as libuser32.so for
 * DllImport("user32.dll") when this folder is on LD_LIBRARY_PATH.
 */
#include <X11/Xlib.h>
#include <X11/keysym.h>

static Display *display = NULL;

/* The X key syms of a virtual-key code; the generic Shift, Control and Menu have both sides. */
static void VirtualKeyToKeySyms(int nVKey, KeySym aSyms[2])
{
    aSyms[0] = aSyms[1] = NoSymbol;
    if (nVKey >= 'A' && nVKey <= 'Z')
        aSyms[0] = XK_a + (nVKey - 'A');
    else if (nVKey >= '0' && nVKey <= '9')
        aSyms[0] = XK_0 + (nVKey - '0');
    else switch (nVKey)
    {
        case 0x10: aSyms[0] = XK_Shift_L; aSyms[1] = XK_Shift_R; break;
        case 0x11: aSyms[0] = XK_Control_L; aSyms[1] = XK_Control_R; break;
        case 0x12: aSyms[0] = XK_Alt_L; aSyms[1] = XK_Alt_R; break;
        case 0xA0: aSyms[0] = XK_Shift_L; break;
        case 0xA1: aSyms[0] = XK_Shift_R; break;
        case 0xA2: aSyms[0] = XK_Control_L; break;
        case 0xA3: aSyms[0] = XK_Control_R; break;
        case 0xA4: aSyms[0] = XK_Alt_L; break;
        case 0xA5: aSyms[0] = XK_Alt_R; break;
    }
}

/* 0x8000 while the key is down, else 0. */
short GetAsyncKeyState(int nVKey)
{
    KeySym aSyms[2];
    char aKeys[32];
    int i;

    if (display == NULL && (display = XOpenDisplay(NULL)) == NULL)
        return 0;

    VirtualKeyToKeySyms(nVKey, aSyms);
    XQueryKeymap(display, aKeys);
    for (i = 0; i < 2; i++)
    {
        KeyCode code = aSyms[i] == NoSymbol ? 0 : XKeysymToKeycode(display, aSyms[i]);
        if (code != 0 && (aKeys[code / 8] >> (code % 8)) & 1)
            return (short)0x8000;
    }
    return 0;
}
