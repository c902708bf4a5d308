/*
 * Declares the managed entry points into the prism_native library, covering startup, media, GPU,
 * web views, accessibility, windows, dialogs, popups, events, input, timing, frame submission and
 * screen capture. Every import uses LibraryImport source-generated marshalling, and every string
 * goes in as UTF-8 except the crash log folder. Five web entry points are declared twice, once
 * over raw byte pointers and once over managed strings, and both overloads bind the same export.
 * Text coming back is written into caller buffers bounded by a capacity argument, except the
 * last-error and backend strings, which are copied from native pointers.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using Prism.Host.Native;

namespace Prism.Desktop.Native;

// P/Invoke surface of the native library.
internal static partial class PrismNative
{
    /// <summary>
    /// This name is used by every import. The .NET runtime probes for it with the platform's usual
    /// prefix and extension, such as prism_native.dll or libprism_native.so.
    /// </summary>
    private const string Library = "prism_native";

    /// <summary>
    /// Because this is a const, the value 6 is copied into any assembly that reads it at compile
    /// time.
    /// </summary>
    public const uint Version = 6;

    [LibraryImport(Library, EntryPoint = "pn_init")] public static partial int Init(uint version);
    [LibraryImport(Library, EntryPoint = "pn_shutdown")] public static partial void Shutdown();
    /// <summary>
    /// This is kept private so callers only see the managed strings that LastError and Backend copy
    /// on each read.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "pn_last_error")] private static unsafe partial byte* LastErrorPointer();
    [LibraryImport(Library, EntryPoint = "pn_backend")] private static unsafe partial byte* BackendPointer();

    // Media
    [LibraryImport(Library, EntryPoint = "pn_media_frames")] public static unsafe partial ulong MediaFrames(QuadInstance* quads, int count);
    [LibraryImport(Library, EntryPoint = "pn_media_active")] public static partial int MediaActive();

    // GPU
    [LibraryImport(Library, EntryPoint = "pn_gpu_device")] public static unsafe partial void* GpuDevice();
    [LibraryImport(Library, EntryPoint = "pn_gpu_generation")] public static partial uint GpuGeneration();
    /// <summary>
    /// texture crosses as a pointer-sized nint with no marshalling, while handle and serial are
    /// plain integers.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "pn_gpu_bind")] public static partial void GpuBind(int handle, nint texture, ulong serial);
    [LibraryImport(Library, EntryPoint = "pn_gpu_unbind")] public static partial void GpuUnbind(int handle);
    [LibraryImport(Library, EntryPoint = "pn_gpu_tonemap")] public static partial int GpuTonemap(
        nint commandBuffer, nint source, nint target, int width, int height,
        float exposure, int op, float u, float v);

    [LibraryImport(Library, EntryPoint = "pn_window_relative_mouse")] public static partial void WindowRelativeMouse(uint window, int on);

    // GPU recovery
    [LibraryImport(Library, EntryPoint = "pn_gpu_recover")] public static partial int GpuRecover();

    // Web
    [LibraryImport(Library, EntryPoint = "pn_web_create")] public static partial int WebCreate(uint key);
    [LibraryImport(Library, EntryPoint = "pn_web_destroy")] public static partial void WebDestroy(uint key);
    [LibraryImport(Library, EntryPoint = "pn_web_control")] public static partial void WebControl(uint key, int op);
    [LibraryImport(Library, EntryPoint = "pn_web_set_audio")] public static partial void WebSetAudio(uint key, float volume, int muted);
    /// <summary>
    /// This is the only UTF-16 import: folder arrives as a UTF-16 pointer, while every other string
    /// parameter here is converted to UTF-8.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "pn_crash_log", StringMarshalling = StringMarshalling.Utf16)]
    public static partial void CrashLog(string folder);
    /// <summary>
    /// The raw-pointer overloads take text the caller has already encoded. A null literal for the
    /// text argument matches both the string and byte* overloads, so it will not compile without a
    /// cast. error and capacity give the native side a caller-owned buffer of that many bytes.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "pn_web_navigate")] public static unsafe partial int WebNavigate(uint key, byte* url, byte* error, int capacity);
    [LibraryImport(Library, EntryPoint = "pn_web_load_html")] public static unsafe partial int WebLoadHtml(uint key, byte* html, byte* error, int capacity);
    [LibraryImport(Library, EntryPoint = "pn_web_input")] public static unsafe partial void WebInput(uint key, int kind, int x, int y, int data,
        int sourceKey, int modifiers, int repeating, byte* text);
    // The same calls over managed strings, passed as UTF-8 for the call only.
    [LibraryImport(Library, EntryPoint = "pn_web_navigate", StringMarshalling = StringMarshalling.Utf8)] public static unsafe partial int WebNavigate(uint key, string url, byte* error, int capacity);
    /// <summary>
    /// The generated marshaller makes a NUL-terminated UTF-8 copy of each string that is freed when
    /// the call returns, so any pointer kept past the call refers to freed memory.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "pn_web_load_html", StringMarshalling = StringMarshalling.Utf8)] public static unsafe partial int WebLoadHtml(uint key, string html, byte* error, int capacity);
    [LibraryImport(Library, EntryPoint = "pn_web_run_js", StringMarshalling = StringMarshalling.Utf8)] public static unsafe partial int WebRunJs(uint key, string code, byte* error, int capacity);
    [LibraryImport(Library, EntryPoint = "pn_web_add_function", StringMarshalling = StringMarshalling.Utf8)] public static unsafe partial int WebAddFunction(uint key, string obj, string name, byte* error, int capacity);
    /// <summary>
    /// text is nullable, and a null string is passed as a null pointer.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "pn_web_input", StringMarshalling = StringMarshalling.Utf8)] public static partial void WebInput(uint key, int kind, int x, int y, int data,
        int sourceKey, int modifiers, int repeating, string? text);
    [LibraryImport(Library, EntryPoint = "pn_web_run_js")] public static unsafe partial int WebRunJs(uint key, byte* code, byte* error, int capacity);
    [LibraryImport(Library, EntryPoint = "pn_web_add_function")] public static unsafe partial int WebAddFunction(uint key, byte* obj, byte* name, byte* error, int capacity);
    [LibraryImport(Library, EntryPoint = "pn_web_info")] public static unsafe partial int WebInfo(uint key, WebInfo* info, byte* url, int urlCapacity,
        byte* title, int titleCapacity, byte* error, int errorCapacity);
    /// <summary>
    /// WebSync writes two byte counts through eventBytes and propertyBytes, which can size the
    /// buffers later passed to WebRead.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "pn_web_sync")] public static unsafe partial void WebSync(double time, WebLayout* layouts, int count,
        int* eventBytes, int* propertyBytes);
    [LibraryImport(Library, EntryPoint = "pn_web_read")] public static unsafe partial void WebRead(int which, byte* output, int capacity);

    // Accessibility
    [LibraryImport(Library, EntryPoint = "pn_access_state")] public static partial int AccessState(uint window);
    [LibraryImport(Library, EntryPoint = "pn_access_update")] public static unsafe partial void AccessUpdate(uint window, AccessNode* nodes, int count,
        ulong* children, byte* strings, AccessArrays* arrays, ulong focus, int full);
    [LibraryImport(Library, EntryPoint = "pn_access_poll")] public static unsafe partial int AccessPoll(AccessAction* actions, int capacity);
    [LibraryImport(Library, EntryPoint = "pn_access_free")] public static unsafe partial void AccessFree(byte* text);

    /// <summary>
    /// Returns a pointer to a NativeApi struct in native memory, so its fields are read in place
    /// rather than copied.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "pn_native_api")] public static unsafe partial NativeApi* Api();

    // Windows
    /// <summary>
    /// Flags: 1 borderless, 2 fixed size. Returns the window's id, or 0 with LastError set.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "pn_window_create", StringMarshalling = StringMarshalling.Utf8)]
    public static partial uint WindowCreate(string title, int width, int height, uint flags);
    [LibraryImport(Library, EntryPoint = "pn_window_destroy")] public static partial void WindowDestroy(uint window);
    [LibraryImport(Library, EntryPoint = "pn_window_set_title", StringMarshalling = StringMarshalling.Utf8)] public static partial void WindowSetTitle(uint window, string title);
    [LibraryImport(Library, EntryPoint = "pn_window_info")] public static unsafe partial int WindowInfo(uint window, WindowInfo* info);
    [LibraryImport(Library, EntryPoint = "pn_window_set_size")] public static partial void WindowSetSize(uint window, int width, int height);
    [LibraryImport(Library, EntryPoint = "pn_window_raise")] public static partial void WindowRaise(uint window);
    [LibraryImport(Library, EntryPoint = "pn_window_client")] public static unsafe partial int WindowClient(uint window, ScreenRect* rect);
    [LibraryImport(Library, EntryPoint = "pn_work_area")] public static unsafe partial int WorkArea(int x, int y, ScreenRect* rect);

    // Dialogs
    [LibraryImport(Library, EntryPoint = "pn_dialog_show", StringMarshalling = StringMarshalling.Utf8)]
    public static partial int DialogShow(DialogKind kind, uint window, string? title, string? location,
        string? filters, int many);
    /// <summary>
    /// title and buttons may be null and then arrive as null pointers, while message is always
    /// passed.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "pn_message_box", StringMarshalling = StringMarshalling.Utf8)]
    public static partial int MessageBox(uint window, int kind, string? title, string message, string? buttons);
    [LibraryImport(Library, EntryPoint = "pn_dialog_result")] public static unsafe partial int DialogResult(int request, byte* buffer, int capacity);

    // Popups
    [LibraryImport(Library, EntryPoint = "pn_popup_create")]
    public static partial uint PopupCreate(uint parent, int kind, uint flags, int x, int y, int width, int height);
    [LibraryImport(Library, EntryPoint = "pn_window_chrome")] public static partial void WindowChrome(uint window, int border, uint rgb, int dark);
    [LibraryImport(Library, EntryPoint = "pn_popup_place")]
    public static partial void PopupPlace(uint window, int x, int y, int width, int height);

    // Events
    [LibraryImport(Library, EntryPoint = "pn_wait")] public static partial int Wait(int timeoutMs);
    /// <summary>
    /// Fills up to capacity NativeEvent records in the caller's array. NativeEvent's sequential
    /// layout, including its 224-byte text field, must match the native struct, or every field
    /// after a mismatch is misread.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "pn_poll")] public static unsafe partial int Poll(NativeEvent* events, int capacity);
    [LibraryImport(Library, EntryPoint = "pn_wake")] public static partial void Wake();

    // Text input
    [LibraryImport(Library, EntryPoint = "pn_text_input")]
    public static partial void TextInput(uint window, int on, float x, float y, float height);

    // Cursor
    [LibraryImport(Library, EntryPoint = "pn_set_cursor")] public static partial void SetCursor(int code);

    // Timing
    [LibraryImport(Library, EntryPoint = "pn_delay_us")] public static partial void DelayMicroseconds(int microseconds);
    /// <summary>
    /// The two timing calls use different units: DelayMicroseconds above takes microseconds, so a
    /// 16 ms pause is 16000, while Wait takes milliseconds.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "pn_display_hz")] public static partial float DisplayHz(uint window);
    /// <summary>
    /// Takes a raw cdecl function pointer, so its target must be a static method marked
    /// UnmanagedCallersOnly with that convention, taking one uint.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "pn_set_live_resize")]
    public static unsafe partial void SetLiveResize(delegate* unmanaged[Cdecl]<uint, void> callback);

    // Frames
    [LibraryImport(Library, EntryPoint = "pn_frame_begin")]
    public static unsafe partial int FrameBegin(int wanted, QuadInstance** quads, int* capacity);
    /// <summary>
    /// FrameBegin writes a quad buffer pointer and its capacity through its out pointers and
    /// returns an int. FrameCommit, FrameDraw, FrameAbandon and FrameRelease each take an int slot.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "pn_frame_commit")]
    public static unsafe partial void FrameCommit(int slot, int count, DrawRange* ranges, int rangeCount);
    [LibraryImport(Library, EntryPoint = "pn_frame_draw")]
    public static unsafe partial int FrameDraw(uint window, int slot, int range, uint clearColor, FrameStats* stats);
    [LibraryImport(Library, EntryPoint = "pn_frame_abandon")] public static partial void FrameAbandon(int slot);

    [LibraryImport(Library, EntryPoint = "pn_frame_release")] public static partial void FrameRelease(int slot);
    [LibraryImport(Library, EntryPoint = "pn_vsync")] public static partial void VSync();

    // Screen capture
    [LibraryImport(Library, EntryPoint = "pn_capture_next")] public static partial void CaptureNext(uint window);
    /// <summary>
    /// Writes BGRA pixels into the caller's buffer up to capacity bytes, and writes the image size
    /// through width and height. At 4 bytes per pixel, a 1920 by 1080 capture needs 8,294,400
    /// bytes.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "pn_capture_take")] public static unsafe partial int CaptureTake(byte* bgra, int capacity, int* width, int* height);

    /// <summary>
    /// Marshal.PtrToStringUTF8 returns null for a null pointer, so a missing string reads as empty.
    /// Each read makes a fresh native call and copy.
    /// </summary>
    public static unsafe string LastError => Marshal.PtrToStringUTF8((nint)LastErrorPointer()) ?? "";
    public static unsafe string Backend => Marshal.PtrToStringUTF8((nint)BackendPointer()) ?? "";
}
