/* Stand-in for the product's native renderer/window layer (prism_native): the shapes that cross the
 * boundary to 004_PrismDesktop (PrismNative.cs, NativeEvent.cs and the Prism.Host.Native structs). */
#ifndef PRISM_NATIVE_H
#define PRISM_NATIVE_H
#include "sdl3_api.h"

#define PN_EXPORT __attribute__((visibility("default")))

/* NativeEventType */
enum {
    PN_NONE, PN_QUIT, PN_RESIZED, PN_EXPOSED, PN_SCALE, PN_MOUSE_ENTER, PN_MOUSE_MOVE, PN_MOUSE_DELTA,
    PN_MOUSE_LEAVE, PN_MOUSE_BUTTON, PN_WHEEL, PN_KEY, PN_TEXT, PN_EDITING, PN_DIALOG, PN_DROP, PN_FOCUS
};

/* NativeEvent: 256 bytes. */
typedef struct PnEvent {
    int32_t type;
    uint32_t window;
    int32_t a, b, c, d;
    float x, y;
    char text[224];
} PnEvent;

/* ScreenRect */
typedef struct PnRect { int x, y, width, height; } PnRect;

/* WindowInfo: the client size in pixels and the display scale. */
typedef struct PnWindowInfo { int width, height; float scale; } PnWindowInfo;

/* DialogKind */
enum { PN_DIALOG_OPEN, PN_DIALOG_SAVE, PN_DIALOG_FOLDER };

/* DrawRange: one window's quads in the frame's buffer. */
typedef struct PnDrawRange { int first, count; } PnDrawRange;

/* QuadInstance modes: Prism.UI's UiQuadMode. */
enum { PN_QUAD_BOX, PN_QUAD_SHADOW, PN_QUAD_INSET_SHADOW, PN_QUAD_GLYPH, PN_QUAD_BACKDROP, PN_QUAD_LAYER_BEGIN, PN_QUAD_LAYER };
#define PN_QUAD_POINT_SAMPLE 1u

/* QuadInstance: one quad of a frame, in window pixels. Colours are 0xAARRGGBB with straight alpha.
 * flags: bit 0 point sampling, bits 8-15 image repeat (1 x, 2 y), bits 16-23 border style. */
typedef struct PnQuad {
    float x, y, w, h;
    float transform[6];         /* Matrix3x2: M11 M12 M21 M22 M31 M32; all zero = none */
    uint32_t color;
    uint32_t border_color[4];   /* left, top, right, bottom */
    float radii[4];             /* top-left, top-right, bottom-right, bottom-left */
    float border[4];            /* left, top, right, bottom */
    float clip[4];              /* left, top, right, bottom; all zero = none */
    float clip_radii[4];
    float blur, spread, shadow_x, shadow_y;
    float image[4];             /* where the texture lands: x, y, width, height; zero = the rect */
    float uv[4];                /* the texture's part: u0, v0, u1, v1; all zero = the whole */
    uint32_t tint;
    int32_t texture;            /* from NativeApi.texture_create; 0 = none */
    uint32_t mode;
    uint32_t flags;
} PnQuad;

/* NativeApi: what the session calls to hand images and glyph bitmaps over. */
#define PN_API_VERSION 1
enum { PN_TEXTURE_BGRA8, PN_TEXTURE_A8 };
typedef struct PnNativeApi {
    uint32_t size, version;
    int (*texture_create)(int width, int height, int format);
    void (*texture_update)(int texture, int x, int y, int width, int height, const void *pixels, int stride);
    void (*texture_destroy)(int texture);
} PnNativeApi;

#endif
