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

/* FrameStats */
typedef struct PnFrameStats { int quads, draw_calls, width, height; float draw_ms, present_ms; } PnFrameStats;

/* QuadInstance modes: Prism.UI's UiQuadMode. */
enum { PN_QUAD_BOX, PN_QUAD_SHADOW, PN_QUAD_INSET_SHADOW, PN_QUAD_GLYPH, PN_QUAD_BACKDROP, PN_QUAD_LAYER_BEGIN, PN_QUAD_LAYER };
/* QuadFlags, in the low byte of flags. */
enum { PN_REPEAT_X = 1, PN_REPEAT_Y = 2, PN_POINT_SAMPLE = 4 };
#define PN_ENGINE_TEXTURE 0x80000000u

/* QuadInstance (Prism.Host.Native): 208 bytes, in the window's physical pixels; colours 0xAARRGGBB
 * with straight alpha. */
typedef struct PnQuad {
    float rect[4];              /* x, y, width, height */
    float transform[4];         /* M11, M12, M21, M22 */
    float translation[2];       /* M31, M32 */
    uint32_t mode, flags;
    float radii[4];             /* top-left, top-right, bottom-right, bottom-left */
    float border[4];            /* left, top, right, bottom */
    float clip[4];              /* left, top, right, bottom */
    float clip_radii[4];
    float image[4];             /* box: x, y, width, height from the rect's corner; glyph: its box in ems */
    float uv[4];                /* u0, v0, u1, v1; all zero = the whole image */
    uint32_t color;
    uint32_t border_color[4];   /* left, top, right, bottom */
    uint32_t tint;
    uint32_t texture;
    uint32_t glyph_bands, glyph_band_count;
    float blur, spread;
    float shadow_offset[2];
    uint32_t pad[3];
} PnQuad;

/* NativeApi (Prism.Host.Native): what the session calls to hand images and glyph outlines over. */
#define PN_API_VERSION 1
typedef struct PnNativeApi {
    uint32_t size, version;
    int (*image_upload)(uint32_t id, int width, int height, const uint8_t *rgba);
    void (*image_release)(uint32_t id);
    void (*glyph_upload)(uint32_t generation, const float *curves, int curve_from, int curve_count,
        const uint32_t *bands, int band_from, int band_count);
} PnNativeApi;

#endif
