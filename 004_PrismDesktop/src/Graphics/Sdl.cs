/*
 * Binds the SDL3 GPU API for managed code. A module initializer installs a native-library resolver
 * before any import runs. Constants mirror SDL's GPU enums and flag sets as raw uint values.
 * LibraryImport methods map one-to-one onto SDL_* entry points, and sequential structs mirror the
 * SDL create-info and binding structs passed by pointer. Every GPU object travels as an nint
 * handle, and handles from the Create* calls are freed through the matching Release* call. A frame
 * acquires a command buffer, opens a copy or render pass, records binds and draws, ends the pass,
 * and then submits or cancels the buffer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Prism.Desktop.Graphics;

internal static unsafe partial class Sdl
{
    /// <summary>
    /// This logical name is used by every import below and is also the name the resolver matches.
    /// The runtime's default probing expands it to platform file names such as SDL3.dll.
    /// </summary>
    private const string Library = "SDL3";

    // Register a DllImportResolver so LibraryImport P/Invokes can find libSDL3 on every
    // platform (Windows ships SDL3.dll; Linux installs libSDL3.so.0 and has no plain libSDL3.so).
    [ModuleInitializer]
    internal static void Resolve()
    {
        // The resolver covers only imports declared in this assembly. Returning IntPtr.Zero hands
        // the lookup back to the runtime's default probing, so other platforms still load through
        // the normal name search.
        NativeLibrary.SetDllImportResolver(typeof(Sdl).Assembly, static (name, assembly, path) =>
        {
            // Only the SDL3 name on Linux is redirected; any other library name falls straight
            // through to the zero return.
            if (name == Library && OperatingSystem.IsLinux())
            {
                // Passing the assembly and search path keeps the import's DllImportSearchPath
                // rules. If the versioned file is absent, control reaches the zero return and
                // default probing runs.
                if (NativeLibrary.TryLoad("libSDL3.so.0", assembly, path, out var handle))
                    return handle;
            }
            return IntPtr.Zero;
        });
    }

    // FormatFlags (GPU_SHADERFORMAT_*) - SPIR-V for the Vulkan path, DXIL for the Direct3D 12 path.
    public const uint ShaderFormatSpirv = 1 << 1;
    /// <summary>
    /// These are bit flags, so a device that accepts both formats reports their OR from
    /// GetShaderFormats. Test each format with a bitwise AND rather than equality.
    /// </summary>
    public const uint ShaderFormatDxil = 1 << 3;

    // SDL_GPUShaderStage
    public const uint StageVertex = 0;
    /// <summary>
    /// Shader stages are plain enum values, not flags, and go into ShaderCreateInfo.Stage.
    /// </summary>
    public const uint StageFragment = 1;

    // SDL_GPUBufferUsageFlags
    public const uint BufferUsageVertex = 1 << 0;
    /// <summary>
    /// Buffer usage values are ORed into BufferCreateInfo.Usage, for example Vertex|Index = 3 for a
    /// buffer holding both kinds of data.
    /// </summary>
    public const uint BufferUsageIndex = 1 << 1;
    /// <summary>
    /// A buffer created with this flag is what BindVertexStorageBuffers and
    /// BindFragmentStorageBuffers expect.
    /// </summary>
    public const uint BufferUsageGraphicsStorageRead = 1 << 3;

    // SDL_GPUTransferBufferUsage
    public const uint TransferUpload = 0;
    /// <summary>
    /// This is an enum rather than a flag set and goes in BufferCreateInfo.Usage for
    /// CreateTransferBuffer. Upload buffers feed UploadToBuffer and UploadToTexture, while download
    /// buffers receive DownloadFromTexture.
    /// </summary>
    public const uint TransferDownload = 1;

    // SDL_GPUTextureType
    public const uint TextureType2D = 0;
    /// <summary>
    /// These enum values go in TextureCreateInfo.Type and in the type argument of
    /// TextureSupportsFormat.
    /// </summary>
    public const uint TextureType2DArray = 1;
    public const uint TextureType3D = 2;
    public const uint TextureTypeCube = 3;

    // SDL_GPUTextureUsageFlags
    public const uint UsageSampler = 1 << 0;
    /// <summary>
    /// These flags are ORed into TextureCreateInfo.Usage. For example, Sampler|ColorTarget = 3
    /// gives a render target that is sampled later.
    /// </summary>
    public const uint UsageColorTarget = 1 << 1;
    public const uint UsageDepthStencilTarget = 1 << 2;
    public const uint UsageGraphicsStorageRead = 1 << 3;

    // SDL_GPULoadOp / SDL_GPUStoreOp
    public const uint LoadOpLoad = 0;
    /// <summary>
    /// Clear fills the target with ClearColor or ClearDepth, and DontCare leaves the prior contents
    /// undefined.
    /// </summary>
    public const uint LoadOpClear = 1;
    public const uint LoadOpDontCare = 2;
    public const uint StoreOpStore = 0;
    public const uint StoreOpDontCare = 1;
    /// <summary>
    /// The resolve ops write the multisampled result into ColorTargetInfo.ResolveTexture.
    /// </summary>
    public const uint StoreOpResolve = 2;
    public const uint StoreOpResolveAndStore = 3;

    /// <summary>
    /// Reads SDL's last error message, which is meaningful right after a call returns zero or
    /// false. It yields "" when SDL returns a null pointer.
    /// </summary>
    public static string Error
    {
        get
        {
            var ptr = GetErrorPointer();
            // PtrToStringUTF8 builds a managed string, so the result survives later SDL calls that
            // overwrite the native message.
            return Marshal.PtrToStringUTF8((nint)ptr) ?? "";
        }
    }

    // Name of the GPU driver backing the device (e.g. "vulkan", "direct3d12").
    public static string Driver(nint device)
    {
        // A zero device short-circuits to "" so no null handle reaches SDL.
        if (device == 0) return "";
        return Marshal.PtrToStringUTF8((nint)GetDriverPointer(device)) ?? "";
    }

    /// <summary>
    /// The returned pointer is owned by SDL and is never freed here.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_GetError")]
    private static partial byte* GetErrorPointer();

    [LibraryImport(Library, EntryPoint = "SDL_GetGPUDeviceDriver")]
    private static partial byte* GetDriverPointer(nint device);

    // SDL's bool is a single byte, so bool values are marshalled as UnmanagedType.U1.
    [LibraryImport(Library, EntryPoint = "SDL_GPUTextureSupportsFormat")]
    [return: MarshalAs(UnmanagedType.U1)]
    public static partial bool TextureSupportsFormat(nint device, uint format, uint type, uint usage);

    /// <summary>
    /// sampleCount takes the enum index from SampleCountOf, not a raw sample number. For example, 4
    /// samples must be passed as 2.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_GPUTextureSupportsSampleCount")]
    [return: MarshalAs(UnmanagedType.U1)]
    public static partial bool TextureSupportsSampleCount(nint device, uint format, uint sampleCount);

    // Textures
    [LibraryImport(Library, EntryPoint = "SDL_CreateGPUTexture")]
    public static partial nint CreateTexture(nint device, TextureCreateInfo* info);

    /// <summary>
    /// Pairs with CreateTexture. A zero handle from CreateTexture means failure, and Error then
    /// holds the reason.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_ReleaseGPUTexture")]
    public static partial void ReleaseTexture(nint device, nint texture);

    // SDL_GPUSampleCount enum: SDL_GPU_SAMPLECOUNT_1/2/4/8 = 0/1/2/3
    public static uint SampleCountOf(int samples) =>
        samples >= 8 ? 3u : samples >= 4 ? 2u : samples >= 2 ? 1u : 0u;

    // Command buffers + render passes
    [LibraryImport(Library, EntryPoint = "SDL_AcquireGPUCommandBuffer")]
    public static partial nint AcquireCommandBuffer(nint device);

    /// <summary>
    /// count is the number of ColorTargetInfo entries, and depthStencil may be null when there is
    /// no depth target. The pass handle must be closed with EndRenderPass before the command buffer
    /// is submitted.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_BeginGPURenderPass")]
    public static partial nint BeginRenderPass(nint commandBuffer, ColorTargetInfo* colorTargets, uint count, DepthStencilTargetInfo* depthStencil);

    [LibraryImport(Library, EntryPoint = "SDL_EndGPURenderPass")]
    public static partial void EndRenderPass(nint pass);

    /// <summary>
    /// The viewport is in float pixels with a depth range, and the pass must be open.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_SetGPUViewport")]
    public static partial void SetViewport(nint pass, GpuViewport* viewport);

    /// <summary>
    /// The scissor uses the integer SdlRect, measured in the target's pixels.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_SetGPUScissor")]
    public static partial void SetScissor(nint pass, SdlRect* scissor);

    /// <summary>
    /// Submitting consumes the command buffer, so the handle must not be reused afterwards.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_SubmitGPUCommandBuffer")]
    [return: MarshalAs(UnmanagedType.U1)]
    public static partial bool SubmitCommandBuffer(nint commandBuffer);

    /// <summary>
    /// Discards everything recorded on the command buffer instead of submitting it.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_CancelGPUCommandBuffer")]
    [return: MarshalAs(UnmanagedType.U1)]
    public static partial bool CancelCommandBuffer(nint commandBuffer);

    // SDL_SubmitGPUCommandBufferAndAcquireFence lets us wait for GPU work to complete before
    // reading back (downloading) texture contents.
    [LibraryImport(Library, EntryPoint = "SDL_SubmitGPUCommandBufferAndAcquireFence")]
    public static partial nint SubmitCommandBufferAndAcquireFence(nint commandBuffer);

    /// <summary>
    /// Every fence obtained from SubmitCommandBufferAndAcquireFence has to be released here once it
    /// is no longer needed.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_ReleaseGPUFence")]
    public static partial void ReleaseFence(nint device, nint fence);

    /// <summary>
    /// This is a non-blocking check that returns true once the fence's GPU work has finished.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_QueryGPUFence")]
    [return: MarshalAs(UnmanagedType.U1)]
    public static partial bool QueryFence(nint device, nint fence);

    /// <summary>
    /// With waitAll true, the call blocks until all count fences in the array signal; with false,
    /// it blocks until any one of them signals.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_WaitForGPUFences")]
    [return: MarshalAs(UnmanagedType.U1)]
    public static partial bool WaitForFences(nint device, [MarshalAs(UnmanagedType.U1)] bool waitAll, nint* fences, uint count);

    // Buffers
    [LibraryImport(Library, EntryPoint = "SDL_CreateGPUBuffer")]
    public static partial nint CreateBuffer(nint device, BufferCreateInfo* info);

    /// <summary>
    /// Pairs with CreateBuffer.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_ReleaseGPUBuffer")]
    public static partial void ReleaseBuffer(nint device, nint buffer);

    /// <summary>
    /// Transfer buffers reuse BufferCreateInfo because the native layout (usage, size, props)
    /// matches. Here Usage takes TransferUpload or TransferDownload rather than buffer flags.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_CreateGPUTransferBuffer")]
    public static partial nint CreateTransferBuffer(nint device, BufferCreateInfo* info);

    /// <summary>
    /// Pairs with CreateTransferBuffer.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_ReleaseGPUTransferBuffer")]
    public static partial void ReleaseTransferBuffer(nint device, nint transfer);

    // Maps a transfer buffer; the caller writes into the returned pointer, then unmaps it.
    [LibraryImport(Library, EntryPoint = "SDL_MapGPUTransferBuffer")]
    public static partial void* MapTransferBuffer(nint device, nint transfer, [MarshalAs(UnmanagedType.U1)] bool cycle);

    /// <summary>
    /// Unmap before the transfer buffer is used by a copy pass.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_UnmapGPUTransferBuffer")]
    public static partial void UnmapTransferBuffer(nint device, nint transfer);

    // Copy pass (texture/buffer upload, mipmap generation)
    [LibraryImport(Library, EntryPoint = "SDL_BeginGPUCopyPass")]
    public static partial nint BeginCopyPass(nint commandBuffer);

    /// <summary>
    /// A copy pass must be ended before another pass opens on the same command buffer.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_EndGPUCopyPass")]
    public static partial void EndCopyPass(nint copyPass);

    /// <summary>
    /// With cycle set, SDL may substitute fresh backing memory when the destination is still in use
    /// by the GPU instead of overwriting it.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_UploadToGPUBuffer")]
    public static partial void UploadToBuffer(nint copyPass, TransferBufferLocation* source, BufferRegion* destination, [MarshalAs(UnmanagedType.U1)] bool cycle);

    /// <summary>
    /// Zero PixelsPerRow or RowsPerLayer in the source means the rows are tightly packed.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_UploadToGPUTexture")]
    public static partial void UploadToTexture(nint copyPass, TextureTransferInfo* source, TextureRegion* destination, [MarshalAs(UnmanagedType.U1)] bool cycle);

    /// <summary>
    /// The downloaded bytes are ready only after the command buffer completes, which is why
    /// readback waits on a fence before mapping.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_DownloadFromGPUTexture")]
    public static partial void DownloadFromTexture(nint copyPass, TextureRegion* source, TextureTransferInfo* destination);

    /// <summary>
    /// w, h and d give the size of the copied region in texels, starting at each location's X, Y
    /// and Z.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_CopyGPUTextureToTexture")]
    public static partial void CopyTextureToTexture(nint copyPass, TextureLocation* source, TextureLocation* destination, uint w, uint h, uint d, [MarshalAs(UnmanagedType.U1)] bool cycle);

    /// <summary>
    /// Takes the command buffer rather than a pass, so it is recorded outside any open pass.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_GenerateMipmapsForGPUTexture")]
    public static partial void GenerateMipmaps(nint commandBuffer, nint texture);

    /// <summary>
    /// Like GenerateMipmaps, a blit is recorded on the command buffer outside any pass.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_BlitGPUTexture")]
    public static partial void BlitTexture(nint commandBuffer, BlitInfo* info);

    // Shaders, pipelines, samplers
    [LibraryImport(Library, EntryPoint = "SDL_GetGPUShaderFormats")]
    public static partial uint GetShaderFormats(nint device);

    /// <summary>
    /// Code must be bytecode in the format named by Format, and EntryPoint is a null-terminated
    /// UTF-8 function name.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_CreateGPUShader")]
    public static partial nint CreateShader(nint device, ShaderCreateInfo* info);

    [LibraryImport(Library, EntryPoint = "SDL_ReleaseGPUShader")]
    public static partial void ReleaseShader(nint device, nint shader);

    /// <summary>
    /// Both shaders and every pointer inside the create info must remain valid for the duration of
    /// the call.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_CreateGPUGraphicsPipeline")]
    public static partial nint CreateGraphicsPipeline(nint device, GraphicsPipelineCreateInfo* info);

    [LibraryImport(Library, EntryPoint = "SDL_ReleaseGPUGraphicsPipeline")]
    public static partial void ReleaseGraphicsPipeline(nint device, nint pipeline);

    /// <summary>
    /// Pairs with ReleaseSampler.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_CreateGPUSampler")]
    public static partial nint CreateSampler(nint device, SamplerCreateInfo* info);

    [LibraryImport(Library, EntryPoint = "SDL_ReleaseGPUSampler")]
    public static partial void ReleaseSampler(nint device, nint sampler);

    // Render pass binds
    [LibraryImport(Library, EntryPoint = "SDL_BindGPUGraphicsPipeline")]
    public static partial void BindGraphicsPipeline(nint pass, nint pipeline);

    /// <summary>
    /// Binds count BufferBinding entries to consecutive slots starting at firstSlot.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_BindGPUVertexBuffers")]
    public static partial void BindVertexBuffers(nint pass, uint firstSlot, BufferBinding* bindings, uint count);

    /// <summary>
    /// indexElementSize is SDL's index-element-size enum value, not a byte count.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_BindGPUIndexBuffer")]
    public static partial void BindIndexBuffer(nint pass, BufferBinding* binding, uint indexElementSize);

    /// <summary>
    /// Each TextureSamplerBinding pairs a texture with the sampler used to read it.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_BindGPUVertexSamplers")]
    public static partial void BindVertexSamplers(nint pass, uint firstSlot, TextureSamplerBinding* bindings, uint count);

    [LibraryImport(Library, EntryPoint = "SDL_BindGPUFragmentSamplers")]
    public static partial void BindFragmentSamplers(nint pass, uint firstSlot, TextureSamplerBinding* bindings, uint count);

    /// <summary>
    /// Takes raw buffer handles rather than BufferBinding entries, since storage bindings carry no
    /// offset.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_BindGPUVertexStorageBuffers")]
    public static partial void BindVertexStorageBuffers(nint pass, uint firstSlot, nint* buffers, uint count);

    [LibraryImport(Library, EntryPoint = "SDL_BindGPUFragmentStorageBuffers")]
    public static partial void BindFragmentStorageBuffers(nint pass, uint firstSlot, nint* buffers, uint count);

    /// <summary>
    /// Takes the command buffer rather than a pass, so uniforms can be pushed before or during a
    /// pass.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_PushGPUVertexUniformData")]
    public static partial void PushVertexUniformData(nint commandBuffer, uint slot, void* data, uint length);

    [LibraryImport(Library, EntryPoint = "SDL_PushGPUFragmentUniformData")]
    public static partial void PushFragmentUniformData(nint commandBuffer, uint slot, void* data, uint length);

    /// <summary>
    /// The stencil reference is compared against stencil values under
    /// DepthStencilState.CompareMask.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_SetGPUStencilReference")]
    public static partial void SetStencilReference(nint pass, byte reference);

    /// <summary>
    /// FColor is passed by value here, not by pointer.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_SetGPUBlendConstants")]
    public static partial void SetBlendConstants(nint pass, FColor constants);

    /// <summary>
    /// Draws vertices straight from the bound vertex buffers with no index buffer.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_DrawGPUPrimitives")]
    public static partial void DrawPrimitives(nint pass, uint vertices, uint instances, uint firstVertex, uint firstInstance);

    /// <summary>
    /// vertexOffset is signed and is added to each index before the vertex is fetched.
    /// </summary>
    [LibraryImport(Library, EntryPoint = "SDL_DrawGPUIndexedPrimitives")]
    public static partial void DrawIndexedPrimitives(nint pass, uint indices, uint instances, uint firstIndex, int vertexOffset, uint firstInstance);

    // Structs
    public struct TextureCreateInfo
    {
        /// <summary>
        /// Field order mirrors the native create-info struct that is passed by pointer, so it must
        /// not change. LayerCountOrDepth is 1 for a plain 2D texture, and SampleCount takes a
        /// SampleCountOf result.
        /// </summary>
        public uint Type; public uint Format; public uint Usage; public uint Width; public uint Height;
        public uint LayerCountOrDepth; public uint NumLevels; public uint SampleCount; public uint Props;
    }

    public struct BufferBinding
    {
        /// <summary>
        /// Offset is measured in bytes from the start of the buffer.
        /// </summary>
        public nint Buffer; public uint Offset;
    }

    public struct BufferCreateInfo
    {
        /// <summary>
        /// Size is measured in bytes.
        /// </summary>
        public uint Usage; public uint Size; public uint Props;
    }

    public struct TransferBufferLocation
    {
        public nint TransferBuffer; public uint Offset;
    }

    public struct BufferRegion
    {
        /// <summary>
        /// Offset and Size are byte counts inside the destination buffer.
        /// </summary>
        public nint Buffer; public uint Offset; public uint Size;
    }

    public struct TextureSamplerBinding
    {
        public nint Texture; public nint Sampler;
    }

    public struct FColor
    {
        /// <summary>
        /// The four floats are normally in the 0 to 1 range per channel.
        /// </summary>
        public float R, G, B, A;
    }

    public struct ColorTargetInfo
    {
        public nint Texture; public uint MipLevel; public uint LayerOrDepthPlane;
        public FColor ClearColor; public uint LoadOp; public uint StoreOp;
        public nint ResolveTexture; public uint ResolveMipLevel; public uint ResolveLayer;
        /// <summary>
        /// The padding bytes keep the managed size equal to the native struct, so they must stay.
        /// </summary>
        public byte Cycle; public byte CycleResolveTexture; public byte Padding1; public byte Padding2;
    }

    public struct DepthStencilTargetInfo
    {
        /// <summary>
        /// Unlike ColorTargetInfo, this struct stores MipLevel and Layer as single bytes.
        /// </summary>
        public nint Texture; public float ClearDepth; public uint LoadOp; public uint StoreOp;
        public uint StencilLoadOp; public uint StencilStoreOp;
        public byte Cycle; public byte ClearStencil; public byte MipLevel; public byte Layer;
    }

    public struct GpuViewport
    {
        /// <summary>
        /// MinDepth and MaxDepth are normally 0 and 1.
        /// </summary>
        public float X; public float Y; public float W; public float H; public float MinDepth; public float MaxDepth;
    }

    public struct SdlRect
    {
        public int X; public int Y; public int W; public int H;
    }

    public struct TextureTransferInfo
    {
        /// <summary>
        /// Zero PixelsPerRow or RowsPerLayer means the data is tightly packed to the region's width
        /// and height.
        /// </summary>
        public nint TransferBuffer; public uint Offset; public uint PixelsPerRow; public uint RowsPerLayer;
    }

    public struct TextureRegion
    {
        public nint Texture; public uint MipLevel; public uint Layer;
        /// <summary>
        /// D is 1 for a 2D texture region.
        /// </summary>
        public uint X; public uint Y; public uint Z; public uint W; public uint H; public uint D;
    }

    public struct TextureLocation
    {
        public nint Texture; public uint MipLevel; public uint Layer; public uint X; public uint Y; public uint Z;
    }

    public struct BlitRegion
    {
        public nint Texture; public uint MipLevel; public uint LayerOrDepthPlane;
        public uint X; public uint Y; public uint W; public uint H;
    }

    public struct BlitInfo
    {
        public BlitRegion Source; public BlitRegion Destination;
        public uint LoadOp; public FColor ClearColor; public uint FlipMode; public uint Filter;
        /// <summary>
        /// FlipMode and Filter hold raw SDL enum values, and LoadOp chooses whether the destination
        /// is cleared to ClearColor first.
        /// </summary>
        public byte Cycle; public byte Padding1; public byte Padding2; public byte Padding3;
    }

    public struct ShaderCreateInfo
    {
        /// <summary>
        /// CodeSize is in bytes. The four Num* counts must match the resources the shader actually
        /// declares.
        /// </summary>
        public nuint CodeSize; public byte* Code; public byte* EntryPoint; public uint Format; public uint Stage;
        public uint NumSamplers; public uint NumStorageTextures; public uint NumStorageBuffers; public uint NumUniformBuffers;
        public uint Props;
    }

    public struct VertexBufferDescription
    {
        /// <summary>
        /// Pitch is the byte stride between consecutive elements. InputRate selects per-vertex or
        /// per-instance stepping.
        /// </summary>
        public uint Slot; public uint Pitch; public uint InputRate; public uint InstanceStepRate;
    }

    public struct VertexAttribute
    {
        public uint Location; public uint BufferSlot; public uint Format; public uint Offset;
    }

    public struct VertexInputState
    {
        /// <summary>
        /// Each pointer is paired with a count, and the arrays must stay fixed in memory until
        /// CreateGraphicsPipeline returns.
        /// </summary>
        public VertexBufferDescription* VertexBufferDescriptions; public uint NumVertexBuffers;
        public VertexAttribute* VertexAttributes; public uint NumVertexAttributes;
    }

    public struct RasterizerState
    {
        public uint FillMode; public uint CullMode; public uint FrontFace;
        public float DepthBiasConstantFactor; public float DepthBiasClamp; public float DepthBiasSlopeFactor;
        /// <summary>
        /// Single-byte bools plus two padding bytes keep the native size.
        /// </summary>
        public byte EnableDepthBias; public byte EnableDepthClip; public byte Padding1; public byte Padding2;
    }

    public struct StencilOpState
    {
        public uint FailOp; public uint PassOp; public uint DepthFailOp; public uint CompareOp;
    }

    public struct MultisampleState
    {
        public uint SampleCount; public uint SampleMask;
        /// <summary>
        /// SampleMask applies only when EnableMask is nonzero.
        /// </summary>
        public byte EnableMask; public byte EnableAlphaToCoverage; public byte Padding2; public byte Padding3;
    }

    public struct DepthStencilState
    {
        public uint CompareOp; public StencilOpState BackStencilState; public StencilOpState FrontStencilState;
        public byte CompareMask; public byte WriteMask;
        /// <summary>
        /// The stencil fields take effect only when EnableStencilTest is nonzero.
        /// </summary>
        public byte EnableDepthTest; public byte EnableDepthWrite; public byte EnableStencilTest;
        public byte Padding1; public byte Padding2; public byte Padding3;
    }

    public struct ColorTargetBlendState
    {
        public uint SrcColorBlendFactor; public uint DstColorBlendFactor; public uint ColorBlendOp;
        public uint SrcAlphaBlendFactor; public uint DstAlphaBlendFactor; public uint AlphaBlendOp;
        /// <summary>
        /// ColorWriteMask is honoured only when EnableColorWriteMask is nonzero, and the blend
        /// factors only when EnableBlend is nonzero.
        /// </summary>
        public byte ColorWriteMask; public byte EnableBlend; public byte EnableColorWriteMask; public byte Padding1; public byte Padding2;
    }

    public struct ColorTargetDescription
    {
        public uint Format; public ColorTargetBlendState BlendState;
    }

    public struct GraphicsPipelineTargetInfo
    {
        public ColorTargetDescription* ColorTargetDescriptions; public uint NumColorTargets;
        /// <summary>
        /// DepthStencilFormat matters only when HasDepthStencilTarget is nonzero.
        /// </summary>
        public uint DepthStencilFormat; public byte HasDepthStencilTarget; public byte Padding1; public byte Padding2; public byte Padding3;
    }

    public struct GraphicsPipelineCreateInfo
    {
        public nint VertexShader; public nint FragmentShader; public VertexInputState VertexInputState;
        public uint PrimitiveType; public RasterizerState RasterizerState; public MultisampleState MultisampleState;
        /// <summary>
        /// This struct nests the state structs above inline, so their layouts must stay exact for
        /// the pointer passed to CreateGraphicsPipeline.
        /// </summary>
        public DepthStencilState DepthStencilState; public GraphicsPipelineTargetInfo TargetInfo; public uint Props;
    }

    public struct SamplerCreateInfo
    {
        public uint MinFilter; public uint MagFilter; public uint MipmapMode;
        public uint AddressModeU; public uint AddressModeV; public uint AddressModeW;
        /// <summary>
        /// MaxAnisotropy applies only when EnableAnisotropy is set, and CompareOp applies only when
        /// EnableCompare is set.
        /// </summary>
        public float MipLodBias; public float MaxAnisotropy; public uint CompareOp; public float MinLod; public float MaxLod;
        public byte EnableAnisotropy; public byte EnableCompare; public byte Padding1; public byte Padding2;
        public uint Props;
    }
}
