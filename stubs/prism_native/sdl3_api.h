/* Stand-in for the product's native renderer/window layer (prism_native): the few declarations of
 * SDL3's public C API that the stand-in calls. The library itself is the libSDL3.so that the
 * ppy.SDL3-CS package ships, opened at run time; its headers are not on this machine, so the used
 * part is declared here. */
#ifndef PN_SDL3_API_H
#define PN_SDL3_API_H
#include <stdint.h>
#include <stdbool.h>
#include <stddef.h>

typedef struct SDL_Window SDL_Window;
typedef struct SDL_Cursor SDL_Cursor;
typedef uint32_t SDL_WindowID;
typedef uint32_t SDL_DisplayID;
typedef uint64_t SDL_WindowFlags;

#define SDL_INIT_VIDEO 0x20u
#define SDL_INIT_EVENTS 0x4000u

#define SDL_WINDOW_BORDERLESS 0x10u
#define SDL_WINDOW_RESIZABLE 0x20u
#define SDL_WINDOW_HIGH_PIXEL_DENSITY 0x2000u
#define SDL_WINDOW_TOOLTIP 0x40000u
#define SDL_WINDOW_POPUP_MENU 0x80000u

#define SDL_PIXELFORMAT_ARGB8888 0x16362004u

enum {
    SDL_EVENT_QUIT = 0x100,
    SDL_EVENT_WINDOW_SHOWN = 0x202, SDL_EVENT_WINDOW_EXPOSED = 0x204, SDL_EVENT_WINDOW_RESIZED = 0x206,
    SDL_EVENT_WINDOW_PIXEL_SIZE_CHANGED = 0x207, SDL_EVENT_WINDOW_MOUSE_ENTER = 0x20C,
    SDL_EVENT_WINDOW_MOUSE_LEAVE = 0x20D, SDL_EVENT_WINDOW_FOCUS_GAINED = 0x20E,
    SDL_EVENT_WINDOW_FOCUS_LOST = 0x20F, SDL_EVENT_WINDOW_CLOSE_REQUESTED = 0x210,
    SDL_EVENT_WINDOW_DISPLAY_SCALE_CHANGED = 0x214,
    SDL_EVENT_KEY_DOWN = 0x300, SDL_EVENT_KEY_UP = 0x301, SDL_EVENT_TEXT_EDITING = 0x302,
    SDL_EVENT_TEXT_INPUT = 0x303,
    SDL_EVENT_MOUSE_MOTION = 0x400, SDL_EVENT_MOUSE_BUTTON_DOWN = 0x401, SDL_EVENT_MOUSE_BUTTON_UP = 0x402,
    SDL_EVENT_MOUSE_WHEEL = 0x403,
    SDL_EVENT_DROP_FILE = 0x1000, SDL_EVENT_DROP_TEXT = 0x1001, SDL_EVENT_DROP_BEGIN = 0x1002,
    SDL_EVENT_DROP_COMPLETE = 0x1003,
};

typedef struct { uint32_t type, reserved; uint64_t timestamp; SDL_WindowID windowID; int32_t data1, data2; } SDL_WindowEvent;
typedef struct { uint32_t type, reserved; uint64_t timestamp; SDL_WindowID windowID; uint32_t which, scancode, key;
    uint16_t mod, raw; bool down, repeat; } SDL_KeyboardEvent;
typedef struct { uint32_t type, reserved; uint64_t timestamp; SDL_WindowID windowID; const char *text;
    int32_t start, length; } SDL_TextEditingEvent;
typedef struct { uint32_t type, reserved; uint64_t timestamp; SDL_WindowID windowID; const char *text; } SDL_TextInputEvent;
typedef struct { uint32_t type, reserved; uint64_t timestamp; SDL_WindowID windowID; uint32_t which, state;
    float x, y, xrel, yrel; } SDL_MouseMotionEvent;
typedef struct { uint32_t type, reserved; uint64_t timestamp; SDL_WindowID windowID; uint32_t which;
    uint8_t button; bool down; uint8_t clicks, padding; float x, y; } SDL_MouseButtonEvent;
typedef struct { uint32_t type, reserved; uint64_t timestamp; SDL_WindowID windowID; uint32_t which;
    float x, y; int32_t direction; float mouse_x, mouse_y; int32_t integer_x, integer_y; } SDL_MouseWheelEvent;
typedef struct { uint32_t type, reserved; uint64_t timestamp; SDL_WindowID windowID; float x, y;
    const char *source, *data; } SDL_DropEvent;
typedef struct { uint32_t type, reserved; uint64_t timestamp; SDL_WindowID windowID; int32_t code;
    void *data1, *data2; } SDL_UserEvent;

typedef union SDL_Event {
    uint32_t type;
    SDL_WindowEvent window;
    SDL_KeyboardEvent key;
    SDL_TextEditingEvent edit;
    SDL_TextInputEvent text;
    SDL_MouseMotionEvent motion;
    SDL_MouseButtonEvent button;
    SDL_MouseWheelEvent wheel;
    SDL_DropEvent drop;
    SDL_UserEvent user;
    uint8_t padding[128];
} SDL_Event;

typedef struct SDL_Surface { uint32_t flags, format; int w, h, pitch; void *pixels; int refcount; void *reserved; } SDL_Surface;
typedef struct { int x, y, w, h; } SDL_Rect;
typedef struct { int x, y; } SDL_Point;
typedef struct { SDL_DisplayID displayID; uint32_t format; int w, h; float pixel_density, refresh_rate;
    int refresh_rate_numerator, refresh_rate_denominator; void *internal; } SDL_DisplayMode;

#define SDL_MESSAGEBOX_ERROR 0x10u
#define SDL_MESSAGEBOX_WARNING 0x20u
#define SDL_MESSAGEBOX_INFORMATION 0x40u
#define SDL_MESSAGEBOX_BUTTONS_LEFT_TO_RIGHT 0x80u
#define SDL_MESSAGEBOX_BUTTON_RETURNKEY_DEFAULT 0x1u
#define SDL_MESSAGEBOX_BUTTON_ESCAPEKEY_DEFAULT 0x2u
typedef struct { uint32_t flags; int buttonID; const char *text; } SDL_MessageBoxButtonData;
typedef struct { uint32_t flags; SDL_Window *window; const char *title, *message; int numbuttons;
    const SDL_MessageBoxButtonData *buttons; const void *colorScheme; } SDL_MessageBoxData;

typedef struct { const char *name, *pattern; } SDL_DialogFileFilter;
typedef void (*SDL_DialogFileCallback)(void *userdata, const char *const *filelist, int filter);

/* The SDL3 functions used, loaded from libSDL3 when pn_init runs (see load_sdl). */
#define PN_SDL_FUNCTIONS(X) \
    X(bool, SDL_Init, (uint32_t flags)) \
    X(void, SDL_Quit, (void)) \
    X(const char *, SDL_GetError, (void)) \
    X(bool, SDL_SetHint, (const char *name, const char *value)) \
    X(void, SDL_free, (void *mem)) \
    X(SDL_Window *, SDL_CreateWindow, (const char *title, int w, int h, SDL_WindowFlags flags)) \
    X(SDL_Window *, SDL_CreatePopupWindow, (SDL_Window *parent, int offset_x, int offset_y, int w, int h, SDL_WindowFlags flags)) \
    X(void, SDL_DestroyWindow, (SDL_Window *window)) \
    X(SDL_WindowID, SDL_GetWindowID, (SDL_Window *window)) \
    X(bool, SDL_SetWindowTitle, (SDL_Window *window, const char *title)) \
    X(bool, SDL_SetWindowSize, (SDL_Window *window, int w, int h)) \
    X(bool, SDL_SetWindowPosition, (SDL_Window *window, int x, int y)) \
    X(bool, SDL_GetWindowPosition, (SDL_Window *window, int *x, int *y)) \
    X(bool, SDL_GetWindowSizeInPixels, (SDL_Window *window, int *w, int *h)) \
    X(bool, SDL_GetWindowSize, (SDL_Window *window, int *w, int *h)) \
    X(float, SDL_GetWindowDisplayScale, (SDL_Window *window)) \
    X(bool, SDL_RaiseWindow, (SDL_Window *window)) \
    X(bool, SDL_ShowWindow, (SDL_Window *window)) \
    X(bool, SDL_SetWindowRelativeMouseMode, (SDL_Window *window, bool enabled)) \
    X(SDL_Surface *, SDL_GetWindowSurface, (SDL_Window *window)) \
    X(bool, SDL_UpdateWindowSurface, (SDL_Window *window)) \
    X(SDL_DisplayID, SDL_GetDisplayForWindow, (SDL_Window *window)) \
    X(SDL_DisplayID, SDL_GetDisplayForPoint, (const SDL_Point *point)) \
    X(SDL_DisplayID, SDL_GetPrimaryDisplay, (void)) \
    X(bool, SDL_GetDisplayUsableBounds, (SDL_DisplayID displayID, SDL_Rect *rect)) \
    X(const SDL_DisplayMode *, SDL_GetCurrentDisplayMode, (SDL_DisplayID displayID)) \
    X(SDL_Surface *, SDL_CreateSurfaceFrom, (int width, int height, uint32_t format, void *pixels, int pitch)) \
    X(void, SDL_DestroySurface, (SDL_Surface *surface)) \
    X(bool, SDL_BlitSurface, (SDL_Surface *src, const SDL_Rect *srcrect, SDL_Surface *dst, const SDL_Rect *dstrect)) \
    X(bool, SDL_PollEvent, (SDL_Event *event)) \
    X(bool, SDL_WaitEventTimeout, (SDL_Event *event, int32_t timeoutMS)) \
    X(bool, SDL_PushEvent, (SDL_Event *event)) \
    X(uint32_t, SDL_RegisterEvents, (int numevents)) \
    X(bool, SDL_StartTextInput, (SDL_Window *window)) \
    X(bool, SDL_StopTextInput, (SDL_Window *window)) \
    X(bool, SDL_SetTextInputArea, (SDL_Window *window, const SDL_Rect *rect, int cursor)) \
    X(SDL_Cursor *, SDL_CreateSystemCursor, (int id)) \
    X(bool, SDL_SetCursor, (SDL_Cursor *cursor)) \
    X(void, SDL_DelayPrecise, (uint64_t ns)) \
    X(uint64_t, SDL_GetTicksNS, (void)) \
    X(bool, SDL_HideCursor, (void)) \
    X(bool, SDL_ShowCursor, (void)) \
    X(bool, SDL_ShowMessageBox, (const SDL_MessageBoxData *messageboxdata, int *buttonid)) \
    X(void, SDL_ShowOpenFileDialog, (SDL_DialogFileCallback callback, void *userdata, SDL_Window *window, const SDL_DialogFileFilter *filters, int nfilters, const char *default_location, bool allow_many)) \
    X(void, SDL_ShowSaveFileDialog, (SDL_DialogFileCallback callback, void *userdata, SDL_Window *window, const SDL_DialogFileFilter *filters, int nfilters, const char *default_location)) \
    X(void, SDL_ShowOpenFolderDialog, (SDL_DialogFileCallback callback, void *userdata, SDL_Window *window, const char *default_location, bool allow_many))

#define PN_DECLARE(ret, name, args) extern ret (*name) args;
PN_SDL_FUNCTIONS(PN_DECLARE)
#undef PN_DECLARE

#endif
