/*
 * Checks and fetches signed update information and the installer it names. Verify takes a
 * size-capped envelope, checks its RSA SHA-256 PKCS#1 signature over the Base64-decoded payload
 * bytes, and only then parses and range-checks the release fields. ReadBounded fetches any HTTPS
 * resource up to a caller-given byte limit. Download streams the installer into a randomly named
 * ".partial" file, checks its length and SHA-256 against the release, and renames it to ".exe"
 * only when both match.
 */
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.Json;

namespace RenteVan.Updates;

/// <summary>Signed, pinned release information. No installer is launched here.</summary>
public sealed record ReleaseInfo(string App,string Version,string InstallerUrl,string Sha256,long Bytes,string Notes,string Highlights="",int UpdateProtocol=0)
{
    public const int CurrentProtocol=1;
    /// <summary>
    /// A payload that omits UpdateProtocol gets 0 and reports false here.
    /// </summary>
    public bool InstallerVerified=>UpdateProtocol>0;
}
public static class ReleaseUpdates
{
    public const int MaximumManifestBytes=128*1024;public const long MaximumInstallerBytes=1024L*1024*1024;
    sealed record Envelope(string Payload,string Signature);
    public static ReleaseInfo Verify(byte[] envelopeBytes,RSA publicKey,string app)
    {
        if(envelopeBytes.Length>MaximumManifestBytes) throw new InvalidDataException("Update information is too large.");
        var e=JsonSerializer.Deserialize<Envelope>(envelopeBytes)??throw new InvalidDataException("Missing update information.");
        if(string.IsNullOrEmpty(e.Payload)||string.IsNullOrEmpty(e.Signature)) throw new InvalidDataException("Missing update signature.");
        byte[] payload=Convert.FromBase64String(e.Payload),signature=Convert.FromBase64String(e.Signature);
        // The release fields are parsed only from bytes that passed the signature check.
        if(!publicKey.VerifyData(payload,signature,HashAlgorithmName.SHA256,RSASignaturePadding.Pkcs1)) throw new InvalidDataException("The update signature is invalid.");
        var r=JsonSerializer.Deserialize<ReleaseInfo>(payload)??throw new InvalidDataException("Missing release information.");
        if(r.UpdateProtocol<0||r.UpdateProtocol>ReleaseInfo.CurrentProtocol||r.Highlights is null||r.Highlights.Length>8200||r.Notes is null||r.Notes.Length>16000||r.App!=app||!Version.TryParse(r.Version,out var v)||v.Build<0||v.Revision>0||!IsHttps(r.InstallerUrl)||!new Uri(r.InstallerUrl).AbsolutePath.EndsWith(".exe",StringComparison.OrdinalIgnoreCase)||r.Bytes<=0||r.Bytes>MaximumInstallerBytes||r.Sha256?.Length!=64||!r.Sha256.All(Uri.IsHexDigit)) throw new InvalidDataException("Invalid release information.");
        return r;
    }
    /// <summary>
    /// Revision is ignored and a missing build counts as 0, so "2.1" is not newer than an installed
    /// 2.1.0; an unparsable string gives false.
    /// </summary>
    public static bool IsNewer(string release,Version installed)=>Version.TryParse(release,out var r)&&new Version(r.Major,r.Minor,Math.Max(0,r.Build))>new Version(installed.Major,installed.Minor,Math.Max(0,installed.Build));
    /// <summary>
    /// URLs carrying user info are rejected even over HTTPS.
    /// </summary>
    public static bool IsHttps(string? value)=>Uri.TryCreate(value,UriKind.Absolute,out var u)&&u.Scheme==Uri.UriSchemeHttps&&u.UserInfo.Length==0;
    public static async Task<byte[]> ReadBounded(HttpClient client,string url,int limit,CancellationToken cancellation)
    {
        if(!IsHttps(url)) throw new InvalidDataException("Updates require HTTPS.");
        using var response=await client.GetAsync(url,HttpCompletionOption.ResponseHeadersRead,cancellation); response.EnsureSuccessStatusCode();
        // The final request URI, which differs from url when redirects were followed, must still
        // be HTTPS.
        if(!IsHttps(response.RequestMessage?.RequestUri?.AbsoluteUri)) throw new InvalidDataException("Insecure update redirect.");
        // A missing Content-Length compares false here, so only the streaming check below applies.
        if(response.Content.Headers.ContentLength>limit) throw new InvalidDataException("Update information is too large.");
        await using var source=await response.Content.ReadAsStreamAsync(cancellation); using var output=new MemoryStream();
        var buffer=new byte[8192]; int n;
        while((n=await source.ReadAsync(buffer,cancellation))>0)
        {
            // Checked before writing, so the buffer never holds more than the limit.
            if(output.Length+n>limit) throw new InvalidDataException("Update information is too large.");
            await output.WriteAsync(buffer.AsMemory(0,n),cancellation);
        }
        return output.ToArray();
    }
    public static async Task<string> Download(HttpClient client,ReleaseInfo release,string directory,CancellationToken cancellation,IProgress<double>? progress=null)
    {
        if(!IsHttps(release.InstallerUrl)||release.Bytes<=0||release.Bytes>MaximumInstallerBytes) throw new InvalidDataException("Invalid installer.");
        Directory.CreateDirectory(directory);
        string temporary=Path.Combine(directory,Guid.NewGuid().ToString("N")+".partial"),target=Path.ChangeExtension(temporary,".exe");
        try
        {
            using var response=await client.GetAsync(release.InstallerUrl,HttpCompletionOption.ResponseHeadersRead,cancellation); response.EnsureSuccessStatusCode();
            if(!IsHttps(response.RequestMessage?.RequestUri?.AbsoluteUri)) throw new InvalidDataException("Insecure installer redirect.");
            // An absent length header is allowed; the byte count and hash are checked after
            // streaming.
            if(response.Content.Headers.ContentLength is long reported&&reported!=release.Bytes) throw new InvalidDataException("Installer size does not match the release.");
            await using var source=await response.Content.ReadAsStreamAsync(cancellation);
            using var hash=IncrementalHash.CreateHash(HashAlgorithmName.SHA256);
            long bytes=0; byte[] buffer=new byte[131072];
            // CreateNew fails rather than overwrite an existing file of that name.
            await using(var destination=new FileStream(temporary,FileMode.CreateNew,FileAccess.Write,FileShare.None,131072,true))
            {
                long lastProgress=Environment.TickCount64;
                int n;
                while((n=await source.ReadAsync(buffer,cancellation))>0)
                {
                    bytes+=n;
                    if(bytes>release.Bytes) throw new InvalidDataException("Installer exceeds the expected size.");
                    hash.AppendData(buffer,0,n); await destination.WriteAsync(buffer.AsMemory(0,n),cancellation);
                    // Progress is reported at most about every 100 ms, plus once on the last byte
                    // so a full download reports 1.0.
                    if(Environment.TickCount64-lastProgress>=100||bytes==release.Bytes) {lastProgress=Environment.TickCount64;progress?.Report((double)bytes/release.Bytes);}
                }
            }
            // The file stream is closed before this point; ToHexString yields uppercase, so the
            // hash comparison ignores case.
            if(bytes!=release.Bytes||!Convert.ToHexString(hash.GetHashAndReset()).Equals(release.Sha256,StringComparison.OrdinalIgnoreCase)) throw new InvalidDataException("Installer verification failed.");
            cancellation.ThrowIfCancellationRequested();
            // After the move the temporary path is gone, so the cleanup below keeps the verified
            // file and deletes only failed or cancelled downloads.
            File.Move(temporary,target);
            return target;
        }
        finally {if(File.Exists(temporary)) File.Delete(temporary);}
    }
}
