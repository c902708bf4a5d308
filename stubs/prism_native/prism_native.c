/* Stand-in for the product's native renderer/window layer (prism_native), which is not part of this
 * repository. It exports the pn_* functions that 004_PrismDesktop/src/Native/PrismNative.cs calls and
 * does their work plainly over SDL3 (the libSDL3.so of the ppy.SDL3-CS package): real windows and
 * popups, input, waiting and waking, message boxes and file dialogs, and each frame's quads drawn in
 * software into the window (colours, rounded corners, borders, images, and glyphs filled from the
 * outlines the session hands over through pn_native_api). Web views, accessibility, media and GPU sharing answer that they are
 * unavailable, so the managed code's own fallbacks take over. */
#define _GNU_SOURCE
#include "prism_native.h"

#include <dlfcn.h>
#include <math.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* ------------------------------------------------------------------ errors */

static __thread char s_error[512];

static int fail(const char *format, ...)
{
    va_list args;
    va_start(args, format);
    vsnprintf(s_error, sizeof s_error, format, args);
    va_end(args);
    return -1;
}

PN_EXPORT const char *pn_last_error(void) { return s_error; }
PN_EXPORT const char *pn_backend(void) { return "software (prism_native stand-in over SDL3)"; }

/* ------------------------------------------------------------------ SDL */

#define PN_DEFINE(ret, name, args) ret (*name) args;
PN_SDL_FUNCTIONS(PN_DEFINE)
#undef PN_DEFINE

/* libSDL3 is the one the process already has (the package's file carries the soname libSDL3.so.0),
 * else the package's file beside this library or under runtimes/linux-x64/native, else the system's. */
static int load_sdl(void)
{
    static void *s_sdl;
    if (s_sdl) return 0;
    Dl_info self;
    char here[4096] = "", path[4200];
    if (dladdr((void *)load_sdl, &self) && self.dli_fname)
    {
        strncpy(here, self.dli_fname, sizeof here - 1);
        char *slash = strrchr(here, '/');
        if (slash) slash[1] = 0; else here[0] = 0;
    }
    const char *candidates[] = { "libSDL3.so.0", "%slibSDL3.so", "%sruntimes/linux-x64/native/libSDL3.so", "libSDL3.so" };
    for (int i = 0; i < 4 && !s_sdl; i++)
    {
        snprintf(path, sizeof path, candidates[i], here);
        s_sdl = dlopen(path, RTLD_NOW | RTLD_GLOBAL);
    }
    if (!s_sdl) return fail("libSDL3 was not found beside %s: %s", here, dlerror());
#define PN_LOAD(ret, name, args) if (!(*(void **)&name = dlsym(s_sdl, #name))) return fail("libSDL3 lacks " #name);
    PN_SDL_FUNCTIONS(PN_LOAD)
#undef PN_LOAD
    return 0;
}

/* ------------------------------------------------------------------ windows */

typedef struct Win {
    SDL_Window *sdl;
    uint32_t id, parent;
    int popup, relative, drawn;
    uint32_t *pixels;            /* the last drawn frame, 0xAARRGGBB */
    int width, height;
} Win;

#define MAX_WINDOWS 256
static Win s_windows[MAX_WINDOWS];
static int s_ready;
static uint32_t s_wake_event, s_dialog_event;
static void (*s_live_resize)(uint32_t);
static SDL_Cursor *s_cursors[64];
static int s_cursor = -1;

static Win *find(uint32_t id)
{
    if (id == 0) return NULL;
    for (int i = 0; i < MAX_WINDOWS; i++)
        if (s_windows[i].sdl && s_windows[i].id == id) return &s_windows[i];
    return NULL;
}

static float density(Win *w)
{
    int pw = 0, lw = 0, ph, lh;
    if (!w || !SDL_GetWindowSizeInPixels(w->sdl, &pw, &ph) || !SDL_GetWindowSize(w->sdl, &lw, &lh) || lw <= 0) return 1;
    return (float)pw / (float)lw;
}

static Win *add(SDL_Window *sdl, uint32_t parent, int popup)
{
    for (int i = 0; i < MAX_WINDOWS; i++)
        if (!s_windows[i].sdl)
        {
            memset(&s_windows[i], 0, sizeof s_windows[i]);
            s_windows[i].sdl = sdl;
            s_windows[i].id = SDL_GetWindowID(sdl);
            s_windows[i].parent = parent;
            s_windows[i].popup = popup;
            return &s_windows[i];
        }
    SDL_DestroyWindow(sdl);
    fail("too many windows");
    return NULL;
}

PN_EXPORT int pn_init(uint32_t version)
{
    if (s_ready) return 0;
    (void)version;
    if (load_sdl() != 0) return -1;
    SDL_SetHint("SDL_QUIT_ON_LAST_WINDOW_CLOSE", "0");
    if (!SDL_Init(SDL_INIT_VIDEO | SDL_INIT_EVENTS)) return fail("SDL_Init: %s", SDL_GetError());
    s_wake_event = SDL_RegisterEvents(2);
    s_dialog_event = s_wake_event + 1;
    s_ready = 1;
    return 0;
}

PN_EXPORT void pn_shutdown(void)
{
    if (!s_ready) return;
    for (int i = MAX_WINDOWS - 1; i >= 0; i--)
        if (s_windows[i].sdl)
        {
            SDL_DestroyWindow(s_windows[i].sdl);
            free(s_windows[i].pixels);
            memset(&s_windows[i], 0, sizeof s_windows[i]);
        }
    SDL_Quit();
    s_ready = 0;
}

PN_EXPORT uint32_t pn_window_create(const char *title, int width, int height, uint32_t flags)
{
    if (!s_ready && pn_init(0) != 0) return 0;
    SDL_WindowFlags f = SDL_WINDOW_HIGH_PIXEL_DENSITY;
    if (flags & 1) f |= SDL_WINDOW_BORDERLESS;
    if (!(flags & 2)) f |= SDL_WINDOW_RESIZABLE;
    SDL_Window *sdl = SDL_CreateWindow(title ? title : "", width, height, f);
    if (!sdl) { fail("SDL_CreateWindow: %s", SDL_GetError()); return 0; }
    Win *w = add(sdl, 0, 0);
    return w ? w->id : 0;
}

PN_EXPORT uint32_t pn_popup_create(uint32_t parent, int kind, uint32_t flags, int x, int y, int width, int height)
{
    (void)flags;
    Win *p = find(parent);
    if (!p) { fail("no parent window %u", parent); return 0; }
    float d = density(p);
    SDL_Window *sdl = SDL_CreatePopupWindow(p->sdl, (int)(x / d), (int)(y / d), width > 0 ? width : 1,
        height > 0 ? height : 1, kind == 1 ? SDL_WINDOW_TOOLTIP : SDL_WINDOW_POPUP_MENU);
    if (!sdl) { fail("SDL_CreatePopupWindow: %s", SDL_GetError()); return 0; }
    Win *w = add(sdl, parent, 1);
    return w ? w->id : 0;
}

PN_EXPORT void pn_popup_place(uint32_t window, int x, int y, int width, int height)
{
    Win *w = find(window);
    if (!w) return;
    float d = density(find(w->parent));
    SDL_SetWindowPosition(w->sdl, (int)(x / d), (int)(y / d));
    SDL_SetWindowSize(w->sdl, (int)ceilf(width / d), (int)ceilf(height / d));
}

PN_EXPORT void pn_window_destroy(uint32_t window)
{
    Win *w = find(window);
    if (!w) return;
    /* Popups of this window go with it, as SDL destroys them too. */
    for (int i = 0; i < MAX_WINDOWS; i++)
        if (s_windows[i].sdl && s_windows[i].parent == window) pn_window_destroy(s_windows[i].id);
    SDL_DestroyWindow(w->sdl);
    free(w->pixels);
    memset(w, 0, sizeof *w);
}

PN_EXPORT void pn_window_set_title(uint32_t window, const char *title)
{
    Win *w = find(window);
    if (w) SDL_SetWindowTitle(w->sdl, title ? title : "");
}

PN_EXPORT int pn_window_info(uint32_t window, PnWindowInfo *info)
{
    Win *w = find(window);
    if (!w) return fail("no window %u", window);
    memset(info, 0, sizeof *info);
    SDL_GetWindowSizeInPixels(w->sdl, &info->width, &info->height);
    float scale = SDL_GetWindowDisplayScale(w->sdl);
    info->scale = scale > 0 ? scale : 1;
    return 0;
}

PN_EXPORT void pn_window_set_size(uint32_t window, int width, int height)
{
    Win *w = find(window);
    if (w) SDL_SetWindowSize(w->sdl, width, height);
}

PN_EXPORT void pn_window_raise(uint32_t window)
{
    Win *w = find(window);
    if (w) { SDL_ShowWindow(w->sdl); SDL_RaiseWindow(w->sdl); }
}

/* The client area on the virtual desktop: position in screen units, size in pixels. A popup's own
 * position is relative to its parent, so the parents' positions are added. */
PN_EXPORT int pn_window_client(uint32_t window, PnRect *rect)
{
    Win *w = find(window);
    if (!w) return fail("no window %u", window);
    int x = 0, y = 0;
    for (Win *at = w; at; at = at->popup ? find(at->parent) : NULL)
    {
        int ax = 0, ay = 0;
        SDL_GetWindowPosition(at->sdl, &ax, &ay);
        x += ax;
        y += ay;
    }
    rect->x = x;
    rect->y = y;
    SDL_GetWindowSizeInPixels(w->sdl, &rect->width, &rect->height);
    return 0;
}

PN_EXPORT int pn_work_area(int x, int y, PnRect *rect)
{
    SDL_Point point = { x, y };
    SDL_DisplayID display = SDL_GetDisplayForPoint(&point);
    if (!display) display = SDL_GetPrimaryDisplay();
    SDL_Rect r;
    if (!display || !SDL_GetDisplayUsableBounds(display, &r)) return fail("no display: %s", SDL_GetError());
    rect->x = r.x;
    rect->y = r.y;
    rect->width = r.w;
    rect->height = r.h;
    return 0;
}

/* A plain window keeps the platform's frame: there is no border colour or dark frame to apply. */
PN_EXPORT void pn_window_chrome(uint32_t window, int border, uint32_t rgb, int dark)
{
    (void)window; (void)border; (void)rgb; (void)dark;
}

PN_EXPORT void pn_window_relative_mouse(uint32_t window, int on)
{
    Win *w = find(window);
    if (!w) return;
    w->relative = on != 0;
    SDL_SetWindowRelativeMouseMode(w->sdl, on != 0);
}

PN_EXPORT void pn_text_input(uint32_t window, int on, float x, float y, float height)
{
    Win *w = find(window);
    if (!w) return;
    if (!on) { SDL_StopTextInput(w->sdl); return; }
    float d = density(w);
    SDL_Rect area = { (int)(x / d), (int)(y / d), 1, (int)(height / d) };
    SDL_SetTextInputArea(w->sdl, &area, 0);
    SDL_StartTextInput(w->sdl);
}

/* The code is an SDL system cursor number (CursorKind), -1 hides the pointer; anything else shows
 * the default arrow. */
PN_EXPORT void pn_set_cursor(int code)
{
    if (code < -1 || code >= 34) code = 0;
    if (code == s_cursor || !s_ready) return;
    if (code == -1) { SDL_HideCursor(); s_cursor = code; return; }
    if (s_cursor == -1) SDL_ShowCursor();
    if (!s_cursors[code]) s_cursors[code] = SDL_CreateSystemCursor(code);
    if (s_cursors[code]) SDL_SetCursor(s_cursors[code]);
    s_cursor = code;
}

PN_EXPORT void pn_delay_us(int microseconds)
{
    if (microseconds > 0) SDL_DelayPrecise((uint64_t)microseconds * 1000u);
}

PN_EXPORT float pn_display_hz(uint32_t window)
{
    Win *w = find(window);
    const SDL_DisplayMode *mode = w ? SDL_GetCurrentDisplayMode(SDL_GetDisplayForWindow(w->sdl)) : NULL;
    return mode && mode->refresh_rate > 0 ? mode->refresh_rate : 60;
}

/* Kept for the platforms with a modal resize loop; SDL on X11 has none, so it is never called. */
PN_EXPORT void pn_set_live_resize(void (*callback)(uint32_t)) { s_live_resize = callback; }

PN_EXPORT void pn_crash_log(const uint16_t *folder) { (void)folder; }

/* ------------------------------------------------------------------ events */

#define QUEUE 1024
static PnEvent s_queue[QUEUE];
static int s_head, s_count;

static PnEvent *push(int type, uint32_t window)
{
    if (s_count == QUEUE) return NULL;
    PnEvent *e = &s_queue[(s_head + s_count++) % QUEUE];
    memset(e, 0, sizeof *e);
    e->type = type;
    e->window = window;
    return e;
}

/* Text longer than one event holds is split at character boundaries; later pieces carry c = 1. */
static void push_text(int type, uint32_t window, int a, const char *text)
{
    size_t length = text ? strlen(text) : 0, at = 0;
    int piece = 0;
    do
    {
        size_t n = length - at;
        if (n > sizeof s_queue[0].text - 1)
        {
            n = sizeof s_queue[0].text - 1;
            while (n > 0 && ((unsigned char)text[at + n] & 0xC0) == 0x80) n--;
        }
        PnEvent *e = push(type, window);
        if (!e) return;
        e->a = a;
        e->c = piece++ > 0;
        if (n) memcpy(e->text, text + at, n);
        at += n;
    } while (at < length);
}

static void translate(const SDL_Event *e)
{
    PnEvent *p;
    Win *w;
    float d;
    switch (e->type)
    {
    case SDL_EVENT_QUIT:
        push(PN_QUIT, 0);
        break;
    case SDL_EVENT_WINDOW_CLOSE_REQUESTED:
        push(PN_QUIT, e->window.windowID);
        break;
    case SDL_EVENT_WINDOW_RESIZED:
    case SDL_EVENT_WINDOW_PIXEL_SIZE_CHANGED:
        push(PN_RESIZED, e->window.windowID);
        break;
    case SDL_EVENT_WINDOW_SHOWN:
    case SDL_EVENT_WINDOW_EXPOSED:
        push(PN_EXPOSED, e->window.windowID);
        if ((w = find(e->window.windowID)) && w->drawn)
        {
            /* The last frame is shown again without a new one from the caller. */
            SDL_Surface *target = SDL_GetWindowSurface(w->sdl);
            SDL_Surface *source = target ? SDL_CreateSurfaceFrom(w->width, w->height, SDL_PIXELFORMAT_ARGB8888,
                w->pixels, w->width * 4) : NULL;
            if (source) { SDL_BlitSurface(source, NULL, target, NULL); SDL_DestroySurface(source); SDL_UpdateWindowSurface(w->sdl); }
        }
        break;
    case SDL_EVENT_WINDOW_DISPLAY_SCALE_CHANGED:
        if ((w = find(e->window.windowID)) && (p = push(PN_SCALE, w->id))) p->x = SDL_GetWindowDisplayScale(w->sdl);
        break;
    case SDL_EVENT_WINDOW_MOUSE_ENTER:
        push(PN_MOUSE_ENTER, e->window.windowID);
        break;
    case SDL_EVENT_WINDOW_MOUSE_LEAVE:
        push(PN_MOUSE_LEAVE, e->window.windowID);
        break;
    case SDL_EVENT_WINDOW_FOCUS_GAINED:
    case SDL_EVENT_WINDOW_FOCUS_LOST:
        if ((p = push(PN_FOCUS, e->window.windowID))) p->a = e->type == SDL_EVENT_WINDOW_FOCUS_GAINED;
        break;
    case SDL_EVENT_MOUSE_MOTION:
        w = find(e->motion.windowID);
        d = density(w);
        if (w && w->relative)
        {
            if ((p = push(PN_MOUSE_DELTA, w->id))) { p->x = e->motion.xrel * d; p->y = e->motion.yrel * d; }
        }
        else if ((p = push(PN_MOUSE_MOVE, e->motion.windowID))) { p->x = e->motion.x * d; p->y = e->motion.y * d; }
        break;
    case SDL_EVENT_MOUSE_BUTTON_DOWN:
    case SDL_EVENT_MOUSE_BUTTON_UP:
        d = density(find(e->button.windowID));
        if ((p = push(PN_MOUSE_BUTTON, e->button.windowID)))
        {
            p->a = e->button.button;   /* 1 left, 2 middle, 3 right, 4 back, 5 forward */
            p->b = e->button.down;
            p->c = e->button.clicks;
            p->x = e->button.x * d;
            p->y = e->button.y * d;
        }
        break;
    case SDL_EVENT_MOUSE_WHEEL:
        if ((p = push(PN_WHEEL, e->wheel.windowID)))
        {
            float flip = e->wheel.direction == 1 ? -1.0f : 1.0f;
            p->x = e->wheel.x * flip;
            p->y = e->wheel.y * flip;
        }
        break;
    case SDL_EVENT_KEY_DOWN:
    case SDL_EVENT_KEY_UP:
        if ((p = push(PN_KEY, e->key.windowID)))
        {
            p->a = (int)e->key.scancode;
            p->b = e->key.down;
            p->c = e->key.repeat;
            p->d = (int)e->key.key;
        }
        break;
    case SDL_EVENT_TEXT_INPUT:
        push_text(PN_TEXT, e->text.windowID, 0, e->text.text);
        break;
    case SDL_EVENT_TEXT_EDITING:
        push_text(PN_EDITING, e->edit.windowID, e->edit.start, e->edit.text);
        break;
    case SDL_EVENT_DROP_BEGIN:
        if ((p = push(PN_DROP, e->drop.windowID))) p->a = 1;
        break;
    case SDL_EVENT_DROP_FILE:
        push_text(PN_DROP, e->drop.windowID, 2, e->drop.data);
        break;
    case SDL_EVENT_DROP_TEXT:
        push_text(PN_DROP, e->drop.windowID, 3, e->drop.data);
        break;
    case SDL_EVENT_DROP_COMPLETE:
        d = density(find(e->drop.windowID));
        if ((p = push(PN_DROP, e->drop.windowID))) { p->a = 4; p->x = e->drop.x * d; p->y = e->drop.y * d; }
        break;
    default:
        if (e->type == s_dialog_event && (p = push(PN_DIALOG, 0))) p->a = e->user.code;
        break;
    }
}

PN_EXPORT int pn_wait(int timeout_ms)
{
    if (s_count > 0) return 1;
    return SDL_WaitEventTimeout(NULL, timeout_ms < 0 ? -1 : timeout_ms) ? 1 : 0;
}

PN_EXPORT int pn_poll(PnEvent *events, int capacity)
{
    SDL_Event e;
    while (s_count < QUEUE - 64 && SDL_PollEvent(&e)) translate(&e);
    int n = 0;
    for (; n < capacity && s_count > 0; n++)
    {
        events[n] = s_queue[s_head];
        s_head = (s_head + 1) % QUEUE;
        s_count--;
    }
    return n;
}

/* Any thread: ends a pn_wait without an input event. */
PN_EXPORT void pn_wake(void)
{
    if (!s_ready) return;
    SDL_Event e;
    memset(&e, 0, sizeof e);
    e.type = s_wake_event;
    SDL_PushEvent(&e);
}

/* ------------------------------------------------------------------ message box and dialogs */

/* Buttons come as one newline-separated string; the answer is the chosen index, or -1 for closed. */
PN_EXPORT int pn_message_box(uint32_t window, int kind, const char *title, const char *message, const char *buttons)
{
    char *copy = strdup(buttons && *buttons ? buttons : "OK");
    SDL_MessageBoxButtonData list[16];
    int count = 0;
    for (char *line = strtok(copy, "\n"); line && count < 16; line = strtok(NULL, "\n"))
    {
        list[count].flags = count == 0 ? SDL_MESSAGEBOX_BUTTON_RETURNKEY_DEFAULT : 0;
        list[count].buttonID = count;
        list[count].text = line;
        count++;
    }
    SDL_MessageBoxData data = { 0 };
    data.flags = (kind == 2 ? SDL_MESSAGEBOX_ERROR : kind == 1 ? SDL_MESSAGEBOX_WARNING : SDL_MESSAGEBOX_INFORMATION)
        | SDL_MESSAGEBOX_BUTTONS_LEFT_TO_RIGHT;
    Win *w = find(window);
    data.window = w ? w->sdl : NULL;
    data.title = title ? title : "";
    data.message = message ? message : "";
    data.numbuttons = count;
    data.buttons = list;
    int chosen = -1;
    if (!SDL_ShowMessageBox(&data, &chosen)) { fail("SDL_ShowMessageBox: %s", SDL_GetError()); chosen = -1; }
    free(copy);
    return chosen;
}

typedef struct Request {
    int id, state;       /* state: 0 waiting, 1 answered, -1 cancelled, -2 failed */
    char *paths;
    SDL_DialogFileFilter filters[32];
    char *filter_text;
} Request;

static pthread_mutex_t s_lock = PTHREAD_MUTEX_INITIALIZER;
static Request *s_requests[64];
static int s_next_request = 1;

static void answered(void *user, const char *const *files, int filter)
{
    (void)filter;
    Request *r = user;
    pthread_mutex_lock(&s_lock);
    if (!files) { r->state = -2; fail("file dialog: %s", SDL_GetError()); }
    else if (!files[0]) r->state = -1;
    else
    {
        size_t length = 0;
        for (int i = 0; files[i]; i++) length += strlen(files[i]) + 1;
        r->paths = calloc(length + 1, 1);
        for (int i = 0; files[i]; i++) { strcat(r->paths, files[i]); strcat(r->paths, "\n"); }
        r->state = 1;
    }
    int id = r->id;
    pthread_mutex_unlock(&s_lock);
    SDL_Event e;
    memset(&e, 0, sizeof e);
    e.type = s_dialog_event;
    e.user.code = id;
    SDL_PushEvent(&e);
}

/* Filters come as lines of "name|pattern", the pattern as SDL takes it ("png;jpg" or "*"). The answer
 * arrives as a PN_DIALOG event carrying the request id; pn_dialog_result then reads it. */
PN_EXPORT int pn_dialog_show(int kind, uint32_t window, const char *title, const char *location, const char *filters, int many)
{
    (void)title;
    pthread_mutex_lock(&s_lock);
    int slot = -1;
    for (int i = 0; i < 64; i++) if (!s_requests[i]) { slot = i; break; }
    if (slot < 0) { pthread_mutex_unlock(&s_lock); return fail("too many open dialogs"); }
    Request *r = calloc(1, sizeof *r);
    r->id = s_next_request++;
    s_requests[slot] = r;
    pthread_mutex_unlock(&s_lock);
    int count = 0;
    if (filters && *filters)
    {
        r->filter_text = strdup(filters);
        for (char *line = strtok(r->filter_text, "\n"); line && count < 32; line = strtok(NULL, "\n"))
        {
            char *bar = strchr(line, '|');
            if (!bar) continue;
            *bar = 0;
            r->filters[count].name = line;
            r->filters[count].pattern = bar + 1;
            count++;
        }
    }
    Win *w = find(window);
    SDL_Window *parent = w ? w->sdl : NULL;
    if (kind == PN_DIALOG_SAVE) SDL_ShowSaveFileDialog(answered, r, parent, count ? r->filters : NULL, count, location);
    else if (kind == PN_DIALOG_FOLDER) SDL_ShowOpenFolderDialog(answered, r, parent, location, many != 0);
    else SDL_ShowOpenFileDialog(answered, r, parent, count ? r->filters : NULL, count, location, many != 0);
    return r->id;
}

/* The answer's size in bytes, or -3 while the dialog is open, -1 when it was cancelled and -2 when it
 * failed. With a buffer large enough the newline-separated paths are copied and the request ends. */
PN_EXPORT int pn_dialog_result(int request, uint8_t *buffer, int capacity)
{
    pthread_mutex_lock(&s_lock);
    int slot = -1;
    for (int i = 0; i < 64; i++) if (s_requests[i] && s_requests[i]->id == request) { slot = i; break; }
    if (slot < 0) { pthread_mutex_unlock(&s_lock); return -2; }
    Request *r = s_requests[slot];
    int result = r->state == 0 ? -3 : r->state < 0 ? r->state : (int)strlen(r->paths);
    int done = r->state < 0 || (r->state == 1 && buffer && capacity >= result);
    if (r->state == 1 && buffer && capacity >= result) memcpy(buffer, r->paths, (size_t)result);
    if (done)
    {
        s_requests[slot] = NULL;
        free(r->paths);
        free(r->filter_text);
        free(r);
    }
    pthread_mutex_unlock(&s_lock);
    return result;
}

/* ------------------------------------------------------------------ images and glyph outlines */

_Static_assert(sizeof(PnQuad) == 208, "QuadInstance is 208 bytes");

typedef struct Image { uint32_t id; int width, height; uint8_t *rgba; } Image;
static Image *s_images;
static int s_image_count, s_image_capacity;

static Image *image(uint32_t id)
{
    for (int i = 0; i < s_image_count; i++) if (s_images[i].id == id) return &s_images[i];
    return NULL;
}

static void image_release(uint32_t id)
{
    Image *found = image(id);
    if (!found) return;
    free(found->rgba);
    *found = s_images[--s_image_count];
}

static int image_upload(uint32_t id, int width, int height, const uint8_t *rgba)
{
    if (id == 0 || width <= 0 || height <= 0 || !rgba) return fail("image %u: nothing to upload", id);
    image_release(id);
    if (s_image_count == s_image_capacity)
    {
        s_image_capacity = s_image_capacity ? s_image_capacity * 2 : 64;
        s_images = realloc(s_images, sizeof *s_images * (size_t)s_image_capacity);
    }
    size_t bytes = (size_t)width * height * 4;
    Image *added = &s_images[s_image_count++];
    added->id = id;
    added->width = width;
    added->height = height;
    added->rgba = malloc(bytes);
    memcpy(added->rgba, rgba, bytes);
    return 0;
}

/* The glyph cache's two arrays, mirrored as the session sends what it appended. */
static float *s_curves;
static uint32_t *s_bands;
static int s_curve_floats, s_band_words;
static uint32_t s_generation;

static void grow(void **array, int *held, int needed, size_t size)
{
    if (needed <= *held) return;
    int count = *held ? *held : 4096;
    while (count < needed) count *= 2;
    *array = realloc(*array, size * (size_t)count);
    *held = count;
}

static void glyph_upload(uint32_t generation, const float *curves, int curve_from, int curve_count,
    const uint32_t *bands, int band_from, int band_count)
{
    static int s_curve_capacity, s_band_capacity;
    if (generation != s_generation) { s_generation = generation; s_curve_floats = s_band_words = 0; }
    if (curves && curve_count > 0 && curve_from >= 0)
    {
        grow((void **)&s_curves, &s_curve_capacity, curve_from + curve_count, sizeof *s_curves);
        memcpy(s_curves + curve_from, curves, sizeof *s_curves * (size_t)curve_count);
        if (curve_from + curve_count > s_curve_floats) s_curve_floats = curve_from + curve_count;
    }
    if (bands && band_count > 0 && band_from >= 0)
    {
        grow((void **)&s_bands, &s_band_capacity, band_from + band_count, sizeof *s_bands);
        memcpy(s_bands + band_from, bands, sizeof *s_bands * (size_t)band_count);
        if (band_from + band_count > s_band_words) s_band_words = band_from + band_count;
    }
}

static PnNativeApi s_api = { sizeof(PnNativeApi), PN_API_VERSION, image_upload, image_release, glyph_upload };

PN_EXPORT PnNativeApi *pn_native_api(void) { return &s_api; }

/* ------------------------------------------------------------------ drawing */

typedef struct { float r, g, b, a; } Rgba;

static Rgba rgba(uint32_t c)
{
    Rgba o = { ((c >> 16) & 255) / 255.0f, ((c >> 8) & 255) / 255.0f, (c & 255) / 255.0f, (c >> 24) / 255.0f };
    return o;
}

static float clampf(float v, float lo, float hi) { return v < lo ? lo : v > hi ? hi : v; }

/* Signed distance from a point to a rounded box; radii run top-left, top-right, bottom-right,
 * bottom-left. */
static float box_distance(float px, float py, float x, float y, float w, float h, const float radii[4])
{
    float hx = w * 0.5f, hy = h * 0.5f;
    float qx = px - (x + hx), qy = py - (y + hy);
    float r = qx < 0 ? (qy < 0 ? radii[0] : radii[3]) : (qy < 0 ? radii[1] : radii[2]);
    r = clampf(r, 0, fminf(hx, hy));
    float ax = fabsf(qx) - hx + r, ay = fabsf(qy) - hy + r;
    float outside = sqrtf(fmaxf(ax, 0) * fmaxf(ax, 0) + fmaxf(ay, 0) * fmaxf(ay, 0));
    return outside + fminf(fmaxf(ax, ay), 0) - r;
}

static Rgba sample(const Image *t, float u, float v, int nearest)
{
    Rgba o = { 0, 0, 0, 0 };
    float fx = u * t->width - 0.5f, fy = v * t->height - 0.5f;
    int x0 = (int)floorf(fx), y0 = (int)floorf(fy);
    float tx = fx - x0, ty = fy - y0;
    if (nearest) { x0 = (int)floorf(u * t->width); y0 = (int)floorf(v * t->height); tx = ty = 0; }
    for (int k = 0; k < 4; k++)
    {
        int sx = x0 + (k & 1), sy = y0 + (k >> 1);
        float weight = ((k & 1) ? tx : 1 - tx) * ((k >> 1) ? ty : 1 - ty);
        if (weight <= 0) continue;
        sx = sx < 0 ? 0 : sx >= t->width ? t->width - 1 : sx;
        sy = sy < 0 ? 0 : sy >= t->height ? t->height - 1 : sy;
        const uint8_t *p = t->rgba + ((size_t)sy * t->width + sx) * 4;   /* R, G, B, A */
        float a = p[3] / 255.0f;
        /* Colours are weighted by their alpha so a transparent neighbour does not darken the edge. */
        o.r += p[0] / 255.0f * a * weight; o.g += p[1] / 255.0f * a * weight;
        o.b += p[2] / 255.0f * a * weight; o.a += a * weight;
    }
    if (o.a > 0) { o.r /= o.a; o.g /= o.a; o.b /= o.a; }
    return o;
}

static void blend(uint32_t *dst, Rgba c, float coverage)
{
    float a = c.a * coverage;
    if (a <= 0.002f) return;
    Rgba d = rgba(*dst);
    float out = a + d.a * (1 - a);
    float r = c.r * a + d.r * (1 - a), g = c.g * a + d.g * (1 - a), b = c.b * a + d.b * (1 - a);
    *dst = ((uint32_t)(clampf(out, 0, 1) * 255 + 0.5f) << 24) | ((uint32_t)(clampf(r, 0, 1) * 255 + 0.5f) << 16)
        | ((uint32_t)(clampf(g, 0, 1) * 255 + 0.5f) << 8) | (uint32_t)(clampf(b, 0, 1) * 255 + 0.5f);
}

static Rgba over(Rgba top, Rgba bottom)
{
    float a = top.a + bottom.a * (1 - top.a);
    Rgba o = { 0, 0, 0, a };
    if (a <= 0) return o;
    o.r = (top.r * top.a + bottom.r * bottom.a * (1 - top.a)) / a;
    o.g = (top.g * top.a + bottom.g * bottom.a * (1 - top.a)) / a;
    o.b = (top.b * top.a + bottom.b * bottom.a * (1 - top.a)) / a;
    return o;
}

/* The winding number of an em-space point against the curves of its band: each crossing of the ray
 * toward +x counts +1 where the curve runs down (y growing) and -1 where it runs up; a curve counts
 * the point it starts at and not the one it ends at, and a ray that only touches it is no crossing. */
static int winding(const PnQuad *q, float ex, float ey)
{
    float top = q->image[1], bottom = q->image[3];
    int count = (int)q->glyph_band_count;
    if (count <= 0 || bottom <= top || ey < top || ey >= bottom) return 0;
    int band = (int)((ey - top) / (bottom - top) * count);
    band = band < 0 ? 0 : band >= count ? count - 1 : band;
    uint32_t at = q->glyph_bands + 2u * (uint32_t)band;
    if ((int)at + 1 >= s_band_words) return 0;
    uint32_t first = s_bands[at], n = s_bands[at + 1];
    int wind = 0;
    for (uint32_t i = 0; i < n && (int)(first + i) < s_band_words; i++)
    {
        uint32_t curve = s_bands[first + i];
        if ((int)(6 * curve + 6) > s_curve_floats) continue;
        const float *c = s_curves + 6 * curve;
        float a = c[1] - 2 * c[3] + c[5], b = 2 * (c[3] - c[1]), k = c[1] - ey;
        float roots[2];
        int found = 0;
        if (fabsf(a) < 1e-9f)
        {
            if (fabsf(b) > 1e-12f) roots[found++] = -k / b;
        }
        else
        {
            float disc = b * b - 4 * a * k;
            if (disc > 0)
            {
                float s = sqrtf(disc);
                roots[found++] = (-b - s) / (2 * a);
                roots[found++] = (-b + s) / (2 * a);
            }
        }
        for (int r = 0; r < found; r++)
        {
            float t = roots[r];
            if (t < 0 || t >= 1) continue;
            float slope = 2 * a * t + b;
            if (slope == 0) continue;
            float u = 1 - t, x = u * u * c[0] + 2 * u * t * c[2] + t * t * c[4];
            if (x > ex) wind += slope > 0 ? 1 : -1;
        }
    }
    return wind;
}

static void draw_quad(Win *w, const PnQuad *q)
{
    if (q->mode == PN_QUAD_BACKDROP || q->mode == PN_QUAD_LAYER_BEGIN || q->mode == PN_QUAD_LAYER
        || q->mode == PN_QUAD_INSET_SHADOW) return;
    /* The transform maps the quad's own points onto the window; a zero matrix counts as none. */
    float m11 = q->transform[0], m12 = q->transform[1], m21 = q->transform[2], m22 = q->transform[3];
    float m31 = q->translation[0], m32 = q->translation[1];
    if (m11 == 0 && m12 == 0 && m21 == 0 && m22 == 0) { m11 = m22 = 1; m12 = m21 = m31 = m32 = 0; }
    float det = m11 * m22 - m12 * m21;
    if (fabsf(det) < 1e-8f) return;
    float i11 = m22 / det, i12 = -m12 / det, i21 = -m21 / det, i22 = m11 / det;
    float i31 = -(m31 * i11 + m32 * i21), i32 = -(m31 * i12 + m32 * i22);

    float x = q->rect[0], y = q->rect[1], width = q->rect[2], height = q->rect[3];
    if (width <= 0 || height <= 0) return;
    float soft = q->mode == PN_QUAD_SHADOW ? q->blur : 0;

    /* The pixels the quad can touch: its transformed corners, grown by the blur, then clipped. */
    float left = 1e30f, top = 1e30f, right = -1e30f, bottom = -1e30f;
    for (int k = 0; k < 4; k++)
    {
        float cx = (k & 1) ? x + width + soft : x - soft, cy = (k >> 1) ? y + height + soft : y - soft;
        float tx = cx * m11 + cy * m21 + m31, ty = cx * m12 + cy * m22 + m32;
        left = fminf(left, tx); right = fmaxf(right, tx); top = fminf(top, ty); bottom = fmaxf(bottom, ty);
    }
    const float *clip = q->clip;
    int clipped = clip[2] > clip[0] && clip[3] > clip[1];
    if (clipped)
    {
        left = fmaxf(left, clip[0]); top = fmaxf(top, clip[1]);
        right = fminf(right, clip[2]); bottom = fminf(bottom, clip[3]);
    }
    int x0 = (int)floorf(fmaxf(left, 0)), y0 = (int)floorf(fmaxf(top, 0));
    int x1 = (int)ceilf(fminf(right, (float)w->width)), y1 = (int)ceilf(fminf(bottom, (float)w->height));
    if (x0 >= x1 || y0 >= y1) return;
    int rounded_clip = clipped && (q->clip_radii[0] > 0 || q->clip_radii[1] > 0 || q->clip_radii[2] > 0 || q->clip_radii[3] > 0);

    const Image *texture = q->mode == PN_QUAD_BOX && q->texture && !(q->texture & PN_ENGINE_TEXTURE) ? image(q->texture) : NULL;
    Rgba fill = rgba(q->color), tint = rgba(q->tint);
    Rgba edge[4] = { rgba(q->border_color[0]), rgba(q->border_color[1]), rgba(q->border_color[2]), rgba(q->border_color[3]) };
    const float *b = q->border;   /* left, top, right, bottom */
    int bordered = q->mode == PN_QUAD_BOX && (b[0] > 0 || b[1] > 0 || b[2] > 0 || b[3] > 0);
    float inner_radii[4] = { fmaxf(q->radii[0] - fmaxf(b[0], b[1]), 0), fmaxf(q->radii[1] - fmaxf(b[2], b[1]), 0),
        fmaxf(q->radii[2] - fmaxf(b[2], b[3]), 0), fmaxf(q->radii[3] - fmaxf(b[0], b[3]), 0) };
    float u0 = q->uv[0], v0 = q->uv[1], u1 = q->uv[2], v1 = q->uv[3];
    if (u0 == 0 && v0 == 0 && u1 == 0 && v1 == 0) { u1 = v1 = 1; }
    float ix = x + q->image[0], iy = y + q->image[1], iw = q->image[2], ih = q->image[3];
    if (iw <= 0 || ih <= 0) { ix = x; iy = y; iw = width; ih = height; }
    int repeat = q->flags & (PN_REPEAT_X | PN_REPEAT_Y), nearest = (q->flags & PN_POINT_SAMPLE) != 0;
    /* A glyph's em box: em = image.xy + (p - rect.xy) / rect.wh * (image.zw - image.xy). */
    float em_x = (q->image[2] - q->image[0]) / width, em_y = (q->image[3] - q->image[1]) / height;

    for (int py = y0; py < y1; py++)
    {
        uint32_t *row = w->pixels + (size_t)py * w->width;
        for (int px = x0; px < x1; px++)
        {
            float sx = px + 0.5f, sy = py + 0.5f;
            float clip_coverage = 1;
            if (rounded_clip)
            {
                clip_coverage = clampf(0.5f - box_distance(sx, sy, clip[0], clip[1], clip[2] - clip[0], clip[3] - clip[1], q->clip_radii), 0, 1);
                if (clip_coverage <= 0) continue;
            }
            float lx = sx * i11 + sy * i21 + i31, ly = sx * i12 + sy * i22 + i32;
            Rgba color = fill;
            float coverage;
            if (q->mode == PN_QUAD_GLYPH)
            {
                /* Four by four samples of the pixel, each inside when its winding is not zero. */
                int inside = 0;
                for (int j = 0; j < 4; j++)
                    for (int i = 0; i < 4; i++)
                    {
                        float ax = sx + (i - 1.5f) * 0.25f, ay = sy + (j - 1.5f) * 0.25f;
                        float ox = ax * i11 + ay * i21 + i31, oy = ax * i12 + ay * i22 + i32;
                        inside += winding(q, q->image[0] + (ox - x) * em_x, q->image[1] + (oy - y) * em_y) != 0;
                    }
                coverage = inside / 16.0f;
            }
            else
            {
                float distance = box_distance(lx, ly, x, y, width, height, q->radii);
                coverage = soft > 0 ? clampf(0.5f - distance / soft, 0, 1) : clampf(0.5f - distance, 0, 1);
            }
            if (coverage <= 0) continue;
            if (texture)
            {
                float fu = (lx - ix) / iw, fv = (ly - iy) / ih;
                if (repeat & PN_REPEAT_X) fu -= floorf(fu);
                if (repeat & PN_REPEAT_Y) fv -= floorf(fv);
                if (fu >= 0 && fu <= 1 && fv >= 0 && fv <= 1)
                {
                    Rgba s = sample(texture, u0 + fu * (u1 - u0), v0 + fv * (v1 - v0), nearest);
                    s.r *= tint.r; s.g *= tint.g; s.b *= tint.b; s.a *= tint.a;
                    color = over(s, fill);
                }
            }
            if (bordered)
            {
                float inside = clampf(0.5f - box_distance(lx, ly, x + b[0], y + b[1], width - b[0] - b[2],
                    height - b[1] - b[3], inner_radii), 0, 1);
                if (inside < 1)
                {
                    /* The side whose band the point is deepest in gives the colour. */
                    float best = 1e30f;
                    int side = 0;
                    float depth[4] = { lx - x, ly - y, x + width - lx, y + height - ly };
                    for (int k = 0; k < 4; k++)
                        if (b[k] > 0 && depth[k] / b[k] < best) { best = depth[k] / b[k]; side = k; }
                    Rgba e = edge[side];
                    color = (Rgba){ color.r * inside + e.r * (1 - inside), color.g * inside + e.g * (1 - inside),
                        color.b * inside + e.b * (1 - inside), color.a * inside + e.a * (1 - inside) };
                }
            }
            blend(&row[px], color, coverage * clip_coverage);
        }
    }
}

static PnQuad *s_quads;
static int s_quad_capacity, s_quad_count;
static PnDrawRange *s_ranges;
static int s_range_count, s_range_capacity;

/* Hands out the one quad buffer, grown to at least the count asked for. */
PN_EXPORT int pn_frame_begin(int wanted, PnQuad **quads, int *capacity)
{
    if (wanted > s_quad_capacity)
    {
        PnQuad *grown = realloc(s_quads, sizeof *grown * (size_t)wanted);
        if (!grown) { *quads = s_quads; *capacity = s_quad_capacity; return fail("out of memory for %d quads", wanted); }
        s_quads = grown;
        s_quad_capacity = wanted;
    }
    *quads = s_quads;
    *capacity = s_quad_capacity;
    s_quad_count = 0;
    return 0;
}

PN_EXPORT void pn_frame_commit(int slot, int count, const PnDrawRange *ranges, int range_count)
{
    (void)slot;
    s_quad_count = count < s_quad_capacity ? count : s_quad_capacity;
    if (range_count > s_range_capacity)
    {
        s_ranges = realloc(s_ranges, sizeof *s_ranges * (size_t)range_count);
        s_range_capacity = range_count;
    }
    memcpy(s_ranges, ranges, sizeof *s_ranges * (size_t)range_count);
    s_range_count = range_count;
}

PN_EXPORT int pn_frame_draw(uint32_t window, int slot, int range, uint32_t clear, PnFrameStats *stats)
{
    (void)slot;
    uint64_t started = SDL_GetTicksNS();
    if (stats) memset(stats, 0, sizeof *stats);
    Win *w = find(window);
    if (!w) return fail("no window %u", window);
    int width = 0, height = 0;
    SDL_GetWindowSizeInPixels(w->sdl, &width, &height);
    if (width <= 0 || height <= 0) return 0;
    if (width != w->width || height != w->height || !w->pixels)
    {
        free(w->pixels);
        w->pixels = malloc((size_t)width * height * 4);
        w->width = width;
        w->height = height;
    }
    for (size_t i = 0; i < (size_t)width * height; i++) w->pixels[i] = clear;
    if (range >= 0 && range < s_range_count)
    {
        int first = s_ranges[range].first, count = s_ranges[range].count;
        for (int i = first; i < first + count && i < s_quad_count; i++) if (i >= 0) draw_quad(w, &s_quads[i]);
        if (stats) { stats->quads = count; stats->draw_calls = count > 0; }
    }
    uint64_t drawn = SDL_GetTicksNS();
    w->drawn = 1;
    SDL_Surface *target = SDL_GetWindowSurface(w->sdl);
    if (!target) return fail("SDL_GetWindowSurface: %s", SDL_GetError());
    SDL_Surface *source = SDL_CreateSurfaceFrom(width, height, SDL_PIXELFORMAT_ARGB8888, w->pixels, width * 4);
    if (!source) return fail("SDL_CreateSurfaceFrom: %s", SDL_GetError());
    SDL_BlitSurface(source, NULL, target, NULL);
    SDL_DestroySurface(source);
    if (!SDL_UpdateWindowSurface(w->sdl)) return fail("SDL_UpdateWindowSurface: %s", SDL_GetError());
    if (stats)
    {
        stats->width = width;
        stats->height = height;
        stats->draw_ms = (float)(drawn - started) / 1e6f;
        stats->present_ms = (float)(SDL_GetTicksNS() - drawn) / 1e6f;
    }
    return 0;
}

PN_EXPORT void pn_frame_abandon(int slot) { (void)slot; s_quad_count = 0; }
PN_EXPORT void pn_frame_release(int slot) { (void)slot; }
/* Presenting a window surface does not wait for the display, so there is nothing to wait on. */
PN_EXPORT void pn_vsync(void) {}

/* ------------------------------------------------------------------ capture */

static uint32_t s_capture;

PN_EXPORT void pn_capture_next(uint32_t window) { s_capture = window; }

/* The last frame drawn into the window that pn_capture_next named, as BGRA bytes: returns the byte
 * count (copied when the buffer holds it) or 0 when nothing was drawn there yet. */
PN_EXPORT int pn_capture_take(uint8_t *bgra, int capacity, int *width, int *height)
{
    Win *w = find(s_capture);
    if (!w || !w->drawn) { *width = *height = 0; return 0; }
    *width = w->width;
    *height = w->height;
    int bytes = w->width * w->height * 4;
    if (bgra && capacity >= bytes) memcpy(bgra, w->pixels, (size_t)bytes);
    return bytes;
}

/* ------------------------------------------------------------------ unavailable here */

PN_EXPORT uint64_t pn_media_frames(const PnQuad *quads, int count) { (void)quads; (void)count; return 0; }
PN_EXPORT int pn_media_active(void) { return 0; }

PN_EXPORT void *pn_gpu_device(void) { return NULL; }
PN_EXPORT uint32_t pn_gpu_generation(void) { return 0; }
PN_EXPORT void pn_gpu_bind(int handle, void *texture, uint64_t serial) { (void)handle; (void)texture; (void)serial; }
PN_EXPORT void pn_gpu_unbind(int handle) { (void)handle; }
PN_EXPORT int pn_gpu_tonemap(void *commands, void *source, void *target, int width, int height, float exposure,
    int op, float u, float v)
{
    (void)commands; (void)source; (void)target; (void)width; (void)height; (void)exposure; (void)op; (void)u; (void)v;
    return fail("no GPU device in the software stand-in");
}
PN_EXPORT int pn_gpu_recover(void) { return fail("no GPU device in the software stand-in"); }

static int no_web(uint8_t *error, int capacity)
{
    const char *text = "web views are not available in the prism_native stand-in";
    if (error && capacity > 0) { strncpy((char *)error, text, (size_t)capacity - 1); error[capacity - 1] = 0; }
    return fail("%s", text);
}

PN_EXPORT int pn_web_create(uint32_t key) { (void)key; return no_web(NULL, 0); }
PN_EXPORT void pn_web_destroy(uint32_t key) { (void)key; }
PN_EXPORT void pn_web_control(uint32_t key, int op) { (void)key; (void)op; }
PN_EXPORT void pn_web_set_audio(uint32_t key, float volume, int muted) { (void)key; (void)volume; (void)muted; }
PN_EXPORT int pn_web_navigate(uint32_t key, const uint8_t *url, uint8_t *error, int capacity)
{ (void)key; (void)url; return no_web(error, capacity); }
PN_EXPORT int pn_web_load_html(uint32_t key, const uint8_t *html, uint8_t *error, int capacity)
{ (void)key; (void)html; return no_web(error, capacity); }
PN_EXPORT void pn_web_input(uint32_t key, int kind, int x, int y, int data, int source, int modifiers, int repeating,
    const uint8_t *text)
{ (void)key; (void)kind; (void)x; (void)y; (void)data; (void)source; (void)modifiers; (void)repeating; (void)text; }
PN_EXPORT int pn_web_run_js(uint32_t key, const uint8_t *code, uint8_t *error, int capacity)
{ (void)key; (void)code; return no_web(error, capacity); }
PN_EXPORT int pn_web_add_function(uint32_t key, const uint8_t *object, const uint8_t *name, uint8_t *error, int capacity)
{ (void)key; (void)object; (void)name; return no_web(error, capacity); }
PN_EXPORT int pn_web_info(uint32_t key, void *info, uint8_t *url, int url_capacity, uint8_t *title, int title_capacity,
    uint8_t *error, int error_capacity)
{
    (void)key; (void)info;
    if (url && url_capacity > 0) url[0] = 0;
    if (title && title_capacity > 0) title[0] = 0;
    return no_web(error, error_capacity);
}
PN_EXPORT void pn_web_sync(double time, const void *layouts, int count, int *event_bytes, int *property_bytes)
{
    (void)time; (void)layouts; (void)count;
    *event_bytes = 0;
    *property_bytes = 0;
}
PN_EXPORT void pn_web_read(int which, uint8_t *output, int capacity) { (void)which; (void)output; (void)capacity; }

/* A negative state tells the caller that no assistive technology can attach here. */
PN_EXPORT int pn_access_state(uint32_t window) { (void)window; return -1; }
PN_EXPORT void pn_access_update(uint32_t window, const void *nodes, int count, const uint64_t *children,
    const uint8_t *strings, const void *arrays, uint64_t focus, int full)
{ (void)window; (void)nodes; (void)count; (void)children; (void)strings; (void)arrays; (void)focus; (void)full; }
PN_EXPORT int pn_access_poll(void *actions, int capacity) { (void)actions; (void)capacity; return 0; }
PN_EXPORT void pn_access_free(uint8_t *text) { free(text); }
