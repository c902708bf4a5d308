/*
 * Tests SoftwareUpdateClient and UpdateDownloader against an HttpListener on a free loopback port.
 * Serve answers the updates endpoint for torvalio-game-utils with a release whose size and SHA-256
 * come from the random file. It serves that file and honours an open-ended Range header, and
 * answers 404 for any other path. Each request's path and Range header are recorded in requests.
 * Every test gets its own listener, temporary folder and HttpClient, all released in Dispose.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Torvalio.SoftwareUpdates;

namespace Torvalio.SoftwareUpdates.Tests;

/// <summary>The release API and a download, answered by a listener on 127.0.0.1 that the test starts.</summary>
public sealed class UpdateServiceTests : IDisposable
{
    private readonly HttpListener listener = new();
    private readonly string root;
    /// <summary>
    /// The 300,000 random bytes differ on every run, and the catalogue's checksum is computed from
    /// them.
    /// </summary>
    private readonly byte[] file = RandomNumberGenerator.GetBytes(300_000);
    /// <summary>
    /// Serve adds to this list under a lock from its background task.
    /// </summary>
    private readonly List<string> requests = [];
    private readonly string dir = Directory.CreateTempSubdirectory("updates-").FullName;
    private readonly HttpClient http = new();

    public UpdateServiceTests()
    {
        // Binding to port 0 lets the OS pick a free port. The probe then stops so HttpListener can
        // take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        root = $"http://127.0.0.1:{port}/";
        listener.Prefixes.Add(root);
        listener.Start();
        // Serve runs unawaited for as long as the listener is open.
        _ = Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            // Once Dispose closes the listener, GetContextAsync throws and the loop returns.
            try { context = await listener.GetContextAsync(); } catch { return; }
            var request = context.Request;
            var response = context.Response;
            lock (requests) requests.Add($"{request.Url!.PathAndQuery} range={request.Headers["Range"]}");
            if (request.Url.AbsolutePath == "/api/software/app/torvalio-game-utils/updates")
            {
                // download_url points back at this server, so the downloader fetches the file from
                // it.
                var json = $$"""{"code":200,"message":null,"has_errors":false,"data":{"update_available":true,"latest_version":{"version":"2.0.0","channel":"stable","is_mandatory":false,"version_sort":2,"platform":"linux","architecture":"x64","file_name":"app.bin","file_size":{{file.Length}},"checksum_sha256":"{{Convert.ToHexStringLower(SHA256.HashData(file))}}","download_url":"{{root}}files/app.bin"} } }""";
                await Write(response, 200, Encoding.UTF8.GetBytes(json));
            }
            else if (request.Url.AbsolutePath == "/files/app.bin")
            {
                // Only the start of a "bytes=N-" range is read. For "bytes=100000-", from is
                // 100000, and the reply is a 206 carrying file[100000..] (200,000 bytes) with
                // Content-Range "bytes 100000-299999/300000".
                var from = request.Headers["Range"] is { } range ? int.Parse(range["bytes=".Length..].TrimEnd('-')) : 0;
                if (from > 0) response.Headers["Content-Range"] = $"bytes {from}-{file.Length - 1}/{file.Length}";
                await Write(response, from > 0 ? 206 : 200, file[from..]);
            }
            else
            {
                await Write(response, 404, """{"code":404,"message":"No such app.","has_errors":true}"""u8.ToArray());
            }
        }
    }

    /// <summary>
    /// The content length is set before the body is written, and Close ends the response.
    /// </summary>
    private static async Task Write(HttpListenerResponse response, int status, byte[] body)
    {
        response.StatusCode = status;
        response.ContentLength64 = body.Length;
        await response.OutputStream.WriteAsync(body);
        response.Close();
    }

    private SoftwareUpdateClient Client(string code) => new(http, new SoftwareUpdateOptions
    {
        BaseUrl = new Uri(root),
        UniqueCode = code,
        CurrentVersion = "1.0.0",
        Platform = "linux",
        Architecture = "x64",
    });

    [Fact]
    public async Task CheckAsync_reads_the_newer_release_for_this_platform_and_channel()
    {
        var check = await Client("torvalio-game-utils").CheckAsync();

        Assert.True(check.HasUpdate);
        Assert.Equal("2.0.0", check.Latest!.Version);
        Assert.Equal(file.Length, check.Latest.FileSize);
        // requests[0] is this test's only request, and its query string carries platform,
        // architecture, channel and current version.
        Assert.Contains("platform=linux&architecture=x64&channel=stable&current_version=1.0.0", requests[0]);
    }

    [Fact]
    public async Task CheckAsync_takes_404_as_no_update()
    {
        var check = await Client("unknown-app").CheckAsync();

        // A 404 yields the shared UpdateCheck.None instance instead of an exception.
        Assert.Same(UpdateCheck.None, check);
    }

    [Fact]
    public async Task DownloadAsync_resumes_a_partial_file_and_checks_its_hash()
    {
        var release = (await Client("torvalio-game-utils").CheckAsync()).Latest!;
        // The .partial file holds the first 100,000 bytes under the release's file name, so the
        // downloader asks for the rest from that offset.
        File.WriteAllBytes(Path.Combine(dir, "app.bin.partial"), file[..100_000]);
        var reports = new List<DownloadProgress>();

        var path = await new UpdateDownloader(http).DownloadAsync(release, dir, new Progress<DownloadProgress>(reports.Add));

        Assert.Equal(file, File.ReadAllBytes(path));
        Assert.Contains(requests, r => r.StartsWith("/files/app.bin range=bytes=100000-"));
        Assert.False(File.Exists(path + ".partial"));
    }

    [Fact]
    public async Task DownloadAsync_deletes_a_file_whose_hash_is_not_the_catalogue_one()
    {
        // The checksum is replaced so that it differs from the file's real hash.
        var release = (await Client("torvalio-game-utils").CheckAsync()).Latest! with { ChecksumSha256 = new string('0', 64) };

        await Assert.ThrowsAsync<UpdateVerificationException>(() => new UpdateDownloader(http).DownloadAsync(release, dir));

        // After the failed check no file is left in dir, partial or complete.
        Assert.Empty(Directory.GetFiles(dir));
    }

    public void Dispose()
    {
        // Closing the listener ends Serve's loop.
        listener.Close();
        http.Dispose();
        Directory.Delete(dir, true);
    }
}
