/*
 * Scans a SPIR-V module's instructions once, recording image, array, pointer, variable and
 * decoration facts in lookup tables. It then turns each variable that has both a set and a binding
 * decoration into a Binding, classified by storage class and pointee type. A bad header yields an
 * empty list, and a malformed instruction stops the scan but keeps what was already found.
 */
using System.Buffers.Binary;

namespace Prism.Desktop.Graphics;

/// <summary>Reads a SPIR-V module's descriptor bindings, so the descriptor layout is built from the shader itself.</summary>
internal static class SpirvBindings
{
    private const int OpTypeImage = 25;
    private const int OpTypeSampledImage = 27;
    private const int OpTypeArray = 28;
    private const int OpTypeRuntimeArray = 29;
    private const int OpTypePointer = 32;
    private const int OpVariable = 59;
    private const int OpDecorate = 71;
    private const int OpTypeStruct = 30;

    private const uint DecorationBlock = 2;
    private const uint DecorationBufferBlock = 3;
    private const uint DecorationBinding = 33;
    private const uint DecorationDescriptorSet = 34;
    private const uint StorageUniformConstant = 0, StorageUniform = 2, StorageStorageBuffer = 12;

    public enum Kind
    {
        Sampler,
        StorageTexture,
        StorageBuffer,
        UniformBuffer,
    }

    public readonly record struct Binding(uint Set, uint Index, Kind Kind);

    /// <summary>Returns every descriptor binding in a SPIR-V module (empty when the bytes are not valid SPIR-V).</summary>
    public static List<Binding> Read(byte[] code)
    {
        // Reads the little-endian 32-bit word at a word index; every operand read stays inside the
        // module because of the length check below.
        uint W(int word) => BinaryPrimitives.ReadUInt32LittleEndian(code.AsSpan(word * 4));
        List<Binding> result = [];
        // Requires the five-word header, a whole number of words, and the SPIR-V magic number as
        // the first word.
        if (code.Length < 20 || code.Length % 4 != 0 || BinaryPrimitives.ReadUInt32LittleEndian(code) != 0x07230203)
        {
            return result;
        }

        Dictionary<uint, uint> setOf = [], indexOf = [];
        HashSet<uint> buffers = [];
        Dictionary<uint, (uint Storage, uint Pointee)> pointers = [];
        Dictionary<uint, uint> imageFormat = [], arrayElement = [];
        HashSet<uint> samplers = [];
        List<(uint type, uint pointer, uint storage)> variables = [];
        int words = code.Length / 4;
        // Each instruction's first word holds its length in words in the high 16 bits and its
        // opcode in the low 16.
        for (int p = 5; p < words;)
        {
            uint first = W(p);
            int count = (int)(first >> 16), op = (int)(first & 0xFFFF);
            // A zero length would never advance p, and an overrun would read past the end.
            if (count == 0 || p + count > words)
            {
                break;
            }

            switch (op)
            {
                case OpTypeImage when count >= 8:
                    // Word 7 of OpTypeImage is its Sampled operand, where 2 marks a storage image.
                    imageFormat[W(p + 1)] = W(p + 7);
                    break;
                case OpTypeSampledImage when count >= 3:
                    samplers.Add(W(p + 1));
                    break;
                case OpTypeArray or OpTypeRuntimeArray when count >= 3:
                    arrayElement[W(p + 1)] = W(p + 2);
                    break;
                case OpTypePointer when count >= 4:
                    pointers[W(p + 1)] = (W(p + 2), W(p + 3));
                    break;
                case OpVariable when count >= 4:
                    // Keeps the result type (a pointer type), the variable's id, and its storage
                    // class; decorations target that id.
                    variables.Add((W(p + 1), W(p + 2), W(p + 3)));
                    break;
                case OpDecorate when count >= 3:
                    uint target = W(p + 1), decoration = W(p + 2);
                    if (decoration == DecorationDescriptorSet && count >= 4) { setOf[target] = W(p + 3); }
                    else if (decoration == DecorationBinding && count >= 4) { indexOf[target] = W(p + 3); }
                    else if (decoration == DecorationBufferBlock) { buffers.Add(target); }
                    break;
            }

            p += count;
        }

        foreach ((uint type, uint pointer, uint storage) in variables)
        {
            // Only variables with both a set and a binding are descriptors.
            if (!setOf.TryGetValue(pointer, out uint set) || !indexOf.TryGetValue(pointer, out uint index))
            {
                continue;
            }

            uint pointee = pointers.TryGetValue(type, out var v) ? v.Pointee : 0;
            // Unwraps nested arrays so the binding is classified by its element type; a missing
            // pointer leaves 0, which is not a valid id and yields no binding.
            while (arrayElement.TryGetValue(pointee, out uint element))
            {
                pointee = element;
            }

            // Uniform storage counts as a storage buffer only when its struct carries BufferBlock;
            // an image counts as a sampler unless its Sampled operand is 2.
            Kind? kind = storage switch
            {
                StorageStorageBuffer => Kind.StorageBuffer,
                StorageUniform => buffers.Contains(pointee) ? Kind.StorageBuffer : Kind.UniformBuffer,
                StorageUniformConstant when samplers.Contains(pointee) => Kind.Sampler,
                StorageUniformConstant when imageFormat.TryGetValue(pointee, out uint fmt) => fmt == 2 ? Kind.StorageTexture : Kind.Sampler,
                _ => null,
            };
            if (kind is { } k)
            {
                result.Add(new Binding(set, index, k));
            }
        }

        return result;
    }
}
