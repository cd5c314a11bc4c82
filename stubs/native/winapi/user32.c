/* Stand-in for user32.dll (Windows) under Mono on Linux, built as libuser32.so and libUser32.so.
 * Only the functions the program declares; each does the plain "nothing done" thing so the caller goes on.
 *   EnableMenuItem      ELROTIA.Plugins.Transform.{Baseline, CenterAndScale, COW, Deresolve, DerivativeNorrisGap,
 *                       Detrend, FillMissing, GaussianFilter, Noise, Normalize, OSC, SmoothingSGolay},
 *                       ELROTIA.Plugins.Input.{ASCII, Excel}, ELROTIA.Plugins.MatrixViewer.{Grid, Plots} (system-menu Move item)
 *   SendMessage         frmActivation (Activation), HelpSearch (Oblevex), Xutility (ELROTIA.Interfaces)
 *   SendMessageTimeout  frmMainActivation (ActivationMain), Xutility (ELROTIA.Interfaces)
 *   PostMessage, RegisterWindowMessage, FindWindow, EnumChildWindows, SetForegroundWindow   Xutility (ELROTIA.Interfaces)
 *   OpenClipboard, EmptyClipboard, SetClipboardData, CloseClipboard                           ClipBoardHelper (ELROTIA.Plugins.MatrixViewer.Plots)
 *   SetClipboardViewer  ucGridEditor (ELROTIA.Plugins.MatrixViewer.Grid)
 *   GetClientRect, GetDC, ReleaseDC, DrawFocusRect                                             MessageTool (ELROTIA.Components)
 * There are no Win32 windows or clipboard here: messages are not delivered, nothing is found, the clipboard
 * is never opened (Windows Forms' own Clipboard class is what works under Mono). */
#include <stdint.h>
#include <ctype.h>

/* Previous state of the item; -1 means "no such menu item". */
int EnableMenuItem(void *menu, int item, int enable) { return -1; }

intptr_t SendMessage(void *hwnd, unsigned msg, intptr_t wparam, intptr_t lparam) { return 0; }

/* 0 = not delivered (timed out); the reply is 0 too. */
intptr_t SendMessageTimeout(void *hwnd, unsigned msg, intptr_t wparam, intptr_t lparam,
                            unsigned flags, unsigned timeout, int *result)
{
    if (result) *result = 0;
    return 0;
}

int PostMessage(void *hwnd, unsigned msg, intptr_t wparam, intptr_t lparam) { return 0; }

/* One stable number per name in the range Windows uses for registered messages (0xC000-0xFFFF);
 * names compare without case, as on Windows. 0 means failure (no name). */
unsigned RegisterWindowMessage(const char *name)
{
    uint32_t h = 2166136261u;
    if (!name || !*name) return 0;
    for (; *name; name++) h = (h ^ (unsigned char)tolower((unsigned char)*name)) * 16777619u;
    return 0xC000u + (h % 0x4000u);
}

void *FindWindow(const char *class_name, const char *window_name) { return 0; }

/* No child windows to enumerate: the callback is never called. */
int EnumChildWindows(void *parent, void *callback, intptr_t lparam) { return 0; }

void *SetForegroundWindow(void *hwnd) { return 0; }

int OpenClipboard(void *owner) { return 0; }
int EmptyClipboard(void) { return 0; }
void *SetClipboardData(unsigned format, void *mem) { return 0; }
int CloseClipboard(void) { return 0; }
/* Returns the next viewer in the chain: none. */
void *SetClipboardViewer(void *hwnd) { return 0; }

int GetClientRect(void *hwnd, void *rect) { return 0; }
void *GetDC(void *hwnd) { return 0; }
int ReleaseDC(void *hwnd, void *hdc) { return 0; }
int DrawFocusRect(void *hdc, const void *rect) { return 0; }
