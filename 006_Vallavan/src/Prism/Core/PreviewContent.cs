/*
 * Builds short, size-capped text previews of file bytes for display. The extension sets classify
 * files, DecodeText turns raw bytes into text or falls back to a hex dump, and Document pulls
 * readable text out of zipped office and OpenDocument files by streaming their XML. Every path
 * caps its output size and notes how much was shown. The Document path checks the cancellation
 * token inside its read loops, so a large document can be stopped between XML nodes.
 */
using System.IO.Compression;
using System.Text;
using System.Xml;

namespace Prism.Core;

/// <summary>Small, deliberately bounded local previews for text and documents.</summary>
public static class PreviewContent
{
    /// <summary>
    /// 64 KB; the note DecodeText appends when a read was truncated refers to this size.
    /// </summary>
    public const int TextLimit = 64 * 1024;
    public const int DocumentLimit = 16 * 1024 * 1024;
    public static readonly HashSet<string> Images = new(StringComparer.OrdinalIgnoreCase)
    { ".png", ".jpg", ".jpeg", ".jpe", ".jfif", ".gif", ".bmp", ".tif", ".tiff", ".ico", ".wdp", ".jxr", ".webp" };
    public static readonly HashSet<string> Documents = new(StringComparer.OrdinalIgnoreCase)
    { ".docx", ".docm", ".xlsx", ".xlsm", ".pptx", ".pptm", ".odt", ".ods", ".odp" };
    public static readonly HashSet<string> Media = new(StringComparer.OrdinalIgnoreCase)
    { ".mp3", ".wav", ".m4a", ".aac", ".wma", ".mp4", ".m4v", ".mov", ".wmv", ".avi", ".mpg", ".mpeg", ".flac", ".ogg", ".webm", ".mkv" };
    /// <summary>
    /// The empty string is in the set, so a file with no extension is classed as text.
    /// </summary>
    public static readonly HashSet<string> Text = new(StringComparer.OrdinalIgnoreCase)
    { "", ".txt", ".md", ".markdown", ".json", ".jsonc", ".mcmeta", ".xml", ".svg", ".cs", ".js", ".jsx", ".ts", ".tsx", ".css", ".scss", ".html", ".htm", ".yml", ".yaml", ".toml", ".ini", ".cfg", ".config", ".log", ".csv", ".tsv", ".java", ".properties", ".mf", ".gradle", ".sln", ".slnx", ".csproj", ".xaml", ".sh", ".ps1", ".bat", ".cmd", ".py", ".pyw", ".rb", ".go", ".rs", ".c", ".h", ".cpp", ".hpp", ".sql", ".lua", ".kt", ".kts", ".swift", ".dart", ".vue", ".svelte", ".env", ".gitignore", ".editorconfig", ".rtf" };

    public static string DecodeText(byte[] bytes, bool truncated)
    {
        // The four-byte UTF-32 little-endian mark is tested before the two-byte UTF-16 one because
        // it starts with the same two bytes; reversing the order would decode UTF-32 files as
        // UTF-16. Bytes with no mark that contain any zero byte are treated as binary and shown as
        // hex.
        string text = bytes.AsSpan().StartsWith(new byte[] { 0xFF, 0xFE, 0x00, 0x00 }) ? Encoding.UTF32.GetString(bytes)
            : bytes.AsSpan().StartsWith(new byte[] { 0x00, 0x00, 0xFE, 0xFF }) ? new UTF32Encoding(true, true).GetString(bytes)
            : bytes.AsSpan().StartsWith(new byte[] { 0xFF, 0xFE }) ? Encoding.Unicode.GetString(bytes)
            : bytes.AsSpan().StartsWith(new byte[] { 0xFE, 0xFF }) ? Encoding.BigEndianUnicode.GetString(bytes)
            : bytes.Contains((byte)0) ? Hex(bytes, truncated)
            : Encoding.UTF8.GetString(bytes);
        // Decoding can leave a leading U+FEFF character, which is trimmed here. The truncation
        // note is also added after a hex dump.
        return text.TrimStart('\uFEFF') + (truncated ? "\n\n[First 64 KB shown]" : "");
    }

    public static string Hex(byte[] bytes, bool truncated)
    {
        StringBuilder output = new("Binary preview\n\n");
        // At most 512 bytes are dumped, 32 rows of 16. For 40 bytes, rows start at 0000, 0010 and
        // 0020, and the last row holds 8 bytes.
        int count = Math.Min(bytes.Length, 512);
        for (int offset = 0; offset < count; offset += 16)
        {
            output.Append(offset.ToString("X4")).Append("  ");
            Span<byte> row = bytes.AsSpan(offset, Math.Min(16, count - offset));
            foreach (byte value in row) output.Append(value.ToString("X2")).Append(' ');
            output.AppendLine();
        }
        // The note appears when bytes beyond 512 were dropped here or the caller already cut the
        // input.
        if (bytes.Length > count || truncated) output.Append("\n[First 512 bytes shown]");
        return output.ToString();
    }

    public static string Document(byte[] bytes, string extension, CancellationToken cancellation = default)
    {
        using ZipArchive archive = new(new MemoryStream(bytes), ZipArchiveMode.Read);
        StringBuilder output = new();
        // Any extension not matched here, in practice .pptx or .pptm, falls through to the slide
        // search. Sorting by name length first puts slide2.xml before slide10.xml, and only the
        // first five slides are kept.
        string[] entries = extension is ".docx" or ".docm" ? ["word/document.xml"]
            : extension is ".odt" or ".ods" or ".odp" ? ["content.xml"]
            : extension is ".xlsx" or ".xlsm" ? ["xl/worksheets/sheet1.xml"]
            : archive.Entries.Where(x => x.FullName.StartsWith("ppt/slides/slide", StringComparison.Ordinal) && x.FullName.EndsWith(".xml", StringComparison.Ordinal))
                .OrderBy(x => x.FullName.Length).ThenBy(x => x.FullName, StringComparer.Ordinal).Take(5).Select(x => x.FullName).ToArray();
        List<string> shared = [];
        if (extension is ".xlsx" or ".xlsm")
        {
            var sharedEntry = archive.GetEntry("xl/sharedStrings.xml");
            if (sharedEntry is not null)
            {
                using XmlReader text = Reader(sharedEntry);
                StringBuilder current = new();
                // Text nodes are collected until each closing si element, so a string split across
                // several runs becomes one entry. Collection stops at 2,000 strings.
                while (text.Read() && shared.Count < 2_000)
                {
                    cancellation.ThrowIfCancellationRequested();
                    if (text.NodeType == XmlNodeType.Text) current.Append(text.Value);
                    if (text.NodeType == XmlNodeType.EndElement && text.LocalName == "si") { shared.Add(current.ToString()); current.Clear(); }
                }
            }
        }
        foreach (string name in entries)
        {
            cancellation.ThrowIfCancellationRequested();
            var entry = archive.GetEntry(name);
            if (entry is null) continue;
            // A slide header is written only when there are several entries, numbered by position
            // in the sorted list.
            if (entries.Length > 1) output.AppendLine($"— Slide {Array.IndexOf(entries, name) + 1} —");
            using XmlReader reader = Reader(entry);
            string cellType = "";
            while (output.Length < 32 * 1024 && reader.Read())
            {
                cancellation.ThrowIfCancellationRequested();
                // The t attribute of a spreadsheet c element is remembered until that cell closes,
                // so its text can be read as a shared-string index.
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "c") cellType = reader.GetAttribute("t") ?? "";
                if (reader.NodeType is XmlNodeType.Text or XmlNodeType.CDATA)
                {
                    string value = reader.Value;
                    // A value of "s" means the text is an index into the shared list. An index
                    // outside the list becomes a placeholder instead of throwing.
                    if (cellType == "s" && int.TryParse(value, out int index)) value = index >= 0 && index < shared.Count ? shared[index] : $"[Shared text {index}]";
                    output.Append(value);
                }
                // Paragraph and row ends start a new line, and cell ends add a column separator.
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName is "p" or "row" or "table-row") output.AppendLine();
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName is "c" or "table-cell") { output.Append("  |  "); cellType = ""; }
            }
            output.AppendLine();
        }
        // Each opened entry adds at least a line break, so this message is returned only when none
        // of the chosen entries exist in the archive.
        if (output.Length == 0) return "No previewable document text was found.";
        // The loop can overshoot 32 KB within a single text node, so the output is cut back to
        // exactly 32 KB.
        if (output.Length >= 32 * 1024) output.Length = 32 * 1024;
        output.Append("\n[Text preview — document formatting is omitted]");
        if (extension is ".xlsx" or ".xlsm") output.Append("\n[First worksheet; up to 2,000 shared strings]");
        if (extension is ".pptx" or ".pptm") output.Append("\n[First 5 slides]");
        return output.ToString();
    }

    /// <summary>
    /// DTDs are prohibited and no resolver is set, so no external content is fetched. CloseInput
    /// disposes the entry stream with the reader, and a part longer than 2,000,000 characters makes
    /// the reader throw.
    /// </summary>
    private static XmlReader Reader(ZipArchiveEntry entry) => XmlReader.Create(entry.Open(), new XmlReaderSettings
    { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, CloseInput = true, IgnoreWhitespace = true, MaxCharactersInDocument = 2_000_000 });
}
