using System.Buffers.Binary;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace Prism.Core;

/// <summary>
/// The NTFS change journal of the volume that holds a folder. Capture notes where the journal
/// stands; Replay lists the items below the folder that changed since, so FolderSizeIndex can trust
/// saved totals again after Prism was closed. The journal exists only on Windows NTFS volumes and
/// needs administrator rights to read: everywhere else Capture returns null and Replay reports an
/// incomplete replay, so the saved totals stay stale until they are rescanned.
/// </summary>
public static class NtfsJournal
{
    private const uint QueryUsnJournal = 0x000900F4, ReadUsnJournal = 0x000900BB;
    private const string Fallback = "; saved sizes are verified by rescanning.";

    public static JournalCheckpoint? Capture(string root)
    {
        if (!OperatingSystem.IsWindows()) return null;
        root = ScanLocations.Normalize(root);
        try
        {
            using SafeFileHandle volume = OpenVolume(root);
            var (journalId, _, nextUsn) = Query(volume);
            return new JournalCheckpoint(root, journalId, nextUsn);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or Win32Exception) { return null; }
    }

    /// <summary>
    /// Complete only when every record from the checkpoint up to the journal's present end was read
    /// from the same journal. Paths hold each changed item below the root once, with renamed items
    /// under both their old and new names.
    /// </summary>
    public static JournalReplay Replay(JournalCheckpoint marker, CancellationToken cancellation = default)
    {
        if (!OperatingSystem.IsWindows()) return new(false, [], "No NTFS change journal on this system" + Fallback);
        try
        {
            using SafeFileHandle volume = OpenVolume(marker.Root);
            var (journalId, lowestUsn, endUsn) = Query(volume);
            if (journalId != marker.JournalId) return new(false, [], "The change journal was recreated" + Fallback);
            if (marker.NextUsn < lowestUsn) return new(false, [], "The change journal no longer reaches back to the saved sizes" + Fallback);
            var folders = new Dictionary<ulong, string?>();
            var paths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            byte[] input = new byte[40], output = new byte[64 * 1024];
            for (long next = marker.NextUsn; next < endUsn;)
            {
                cancellation.ThrowIfCancellationRequested();
                // READ_USN_JOURNAL_DATA_V0: start, reason mask (all), return only on close (no),
                // timeout and bytes to wait for (none: return at once), journal id.
                Array.Clear(input);
                BinaryPrimitives.WriteInt64LittleEndian(input.AsSpan(0), next);
                BinaryPrimitives.WriteUInt32LittleEndian(input.AsSpan(8), uint.MaxValue);
                BinaryPrimitives.WriteUInt64LittleEndian(input.AsSpan(32), marker.JournalId);
                if (!DeviceIoControl(volume, ReadUsnJournal, input, input.Length, output, output.Length, out int returned, 0))
                    return new(false, [], "The change journal could not be read (" + new Win32Exception(Marshal.GetLastPInvokeError()).Message + ")" + Fallback);
                // The output starts with the USN to continue from, followed by USN_RECORD_V2 records.
                long following = BinaryPrimitives.ReadInt64LittleEndian(output);
                for (int offset = 8; offset + 60 <= returned;)
                {
                    int length = (int)BinaryPrimitives.ReadUInt32LittleEndian(output.AsSpan(offset));
                    if (length < 60 || offset + length > returned || BinaryPrimitives.ReadUInt16LittleEndian(output.AsSpan(offset + 4)) != 2)
                        return new(false, [], "The change journal holds records Prism cannot read" + Fallback);
                    ulong parent = BinaryPrimitives.ReadUInt64LittleEndian(output.AsSpan(offset + 16));
                    int nameLength = BinaryPrimitives.ReadUInt16LittleEndian(output.AsSpan(offset + 56)), nameOffset = BinaryPrimitives.ReadUInt16LittleEndian(output.AsSpan(offset + 58));
                    if (!folders.TryGetValue(parent, out string? folder)) folders[parent] = folder = FolderPath(volume, parent);
                    // A folder that no longer exists has its own removal record, under a parent
                    // that still resolves, so its contents need no path of their own.
                    if (folder is not null)
                    {
                        string path = Path.Combine(folder, Encoding.Unicode.GetString(output, offset + nameOffset, nameLength));
                        if (ScanLocations.Contains(marker.Root, path)) paths.Add(path);
                    }
                    offset += length;
                }
                if (returned <= 8 || following <= next) break;
                next = following;
            }
            return new(true, [.. paths], $"Changes made while Prism was closed were read from the change journal ({paths.Count:N0} items).");
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or Win32Exception)
        {
            return new(false, [], "The change journal is unavailable (" + ex.Message + ")" + Fallback);
        }
    }

    private static SafeFileHandle OpenVolume(string root)
    {
        string volume = Path.GetPathRoot(Path.GetFullPath(root)) ?? "";
        if (volume.Length < 2 || volume[1] != ':' || !char.IsAsciiLetter(volume[0])) throw new IOException("Only drive-letter volumes have a readable change journal.");
        SafeFileHandle handle = CreateFileW(@"\\.\" + volume[..2], 0x80000000, FileShare.ReadWrite, 0, FileMode.Open, 0, 0);
        if (handle.IsInvalid) { int error = Marshal.GetLastPInvokeError(); handle.Dispose(); throw new Win32Exception(error); }
        return handle;
    }

    /// <summary>USN_JOURNAL_DATA: the journal id, its lowest valid USN and the USN it writes next.</summary>
    private static (ulong JournalId, long LowestUsn, long NextUsn) Query(SafeFileHandle volume)
    {
        byte[] data = new byte[80];
        if (!DeviceIoControl(volume, QueryUsnJournal, null, 0, data, data.Length, out _, 0)) throw new Win32Exception(Marshal.GetLastPInvokeError());
        return (BinaryPrimitives.ReadUInt64LittleEndian(data), BinaryPrimitives.ReadInt64LittleEndian(data.AsSpan(24)), BinaryPrimitives.ReadInt64LittleEndian(data.AsSpan(16)));
    }

    /// <summary>The present path of a folder given its file reference number, or null when it is gone.</summary>
    private static string? FolderPath(SafeFileHandle volume, ulong reference)
    {
        var id = new FileIdDescriptor { Size = 24, Type = 0, FileId = (long)reference };
        using SafeFileHandle folder = OpenFileById(volume, ref id, 0, FileShare.ReadWrite | FileShare.Delete, 0, 0x02000000);
        if (folder.IsInvalid) return null;
        char[] buffer = new char[32768];
        int length = (int)GetFinalPathNameByHandleW(folder, buffer, (uint)buffer.Length, 0);
        if (length <= 0 || length >= buffer.Length) return null;
        string path = new(buffer, 0, length);
        return path.StartsWith(@"\\?\", StringComparison.Ordinal) ? path[4..] : path;
    }

    [StructLayout(LayoutKind.Explicit, Size = 24)]
    private struct FileIdDescriptor
    {
        [FieldOffset(0)] public int Size;
        [FieldOffset(4)] public int Type;
        [FieldOffset(8)] public long FileId;
    }

    [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern SafeFileHandle CreateFileW(string name, uint access, FileShare share, nint security, FileMode mode, uint flags, nint template);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool DeviceIoControl(SafeFileHandle device, uint code, byte[]? input, int inputSize, byte[] output, int outputSize, out int returned, nint overlapped);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern SafeFileHandle OpenFileById(SafeFileHandle volumeHint, ref FileIdDescriptor id, uint access, FileShare share, nint security, uint flags);

    [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern uint GetFinalPathNameByHandleW(SafeFileHandle file, char[] buffer, uint length, uint flags);
}
