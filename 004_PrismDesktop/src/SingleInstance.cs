namespace Prism.Desktop;

using System.Collections.Concurrent;
using System.IO.Pipes;

/// <summary>
/// One process per user: the mutex is the claim, and a named pipe carries a later launch's arguments
/// to the process that holds it.
/// </summary>
internal static class SingleInstance
{
    private static readonly Queue<string[]> s_arrived = new();
    private static System.Threading.Mutex? s_mutex;
    private static Action? s_wake;

    /// <summary>Claim the identifier for this user; false means another process holds it and has been
    /// handed these arguments, which therefore belong to it, not to this one.</summary>
    public static bool Claim(string id, string[] args)
    {
        // The user name keeps one user's claim and pipe apart from another's.
        var name = "prism-" + id + "-" + Environment.UserName;
        // The "Local\" prefix scopes the mutex to the session. The handle is kept in a static
        // field so the claim lasts as long as the process.
        s_mutex = new System.Threading.Mutex(true, @"Local\" + name, out var own);

        if (!own)
        {
            s_mutex.Dispose();
            s_mutex = null;
            Send(name, args);
            return false;
        }

        // A background thread, so it does not keep the process alive after the app ends.
        new System.Threading.Thread(() => Listen(name)) { IsBackground = true, Name = "prism single instance" }.Start();
        return true;
    }

    /// <summary>Sets what runs when another launch's arguments arrive.</summary>
    public static void OnArrival(Action wake)
    {
        // Takes the same lock as the listener, so a wake set here is seen by the next arrival.
        lock (s_arrived) s_wake = wake;
    }

    /// <summary>What has arrived since the last check, in the order the senders spoke.</summary>
    public static List<string[]> Take()
    {
        lock (s_arrived)
        {
            var taken = new List<string[]>(s_arrived);
            s_arrived.Clear();
            return taken;
        }
    }

    private static void Send(string name, string[] args)
    {
        try
        {
            using var pipe = new NamedPipeClientStream(".", name, PipeDirection.Out);
            // Waits up to three seconds for the holder's pipe.
            pipe.Connect(3000);
            // The arguments are joined with NUL, which cannot appear in an argument, and sent
            // after a four-byte length prefix.
            var bytes = System.Text.Encoding.UTF8.GetBytes(string.Join('\0', args));
            pipe.Write(BitConverter.GetBytes(bytes.Length));
            pipe.Write(bytes);
        }
        catch (Exception exception) when (exception is IOException or TimeoutException or UnauthorizedAccessException)
        {
            // The holder is closing or unreachable; the arguments are dropped.
        }
    }

    private static void Listen(string name)
    {
        while (true)
        {
            try
            {
                // One instance at a time; each connection is served and then replaced by a new
                // pipe on the next loop.
                using var pipe = new NamedPipeServerStream(name, PipeDirection.In, 1,
                    PipeTransmissionMode.Byte, PipeOptions.CurrentUserOnly);
                pipe.WaitForConnection();

                var prefix = new byte[4];
                pipe.ReadExactly(prefix);
                var length = BitConverter.ToInt32(prefix);
                // Lengths outside 0 to 1 MiB are refused before anything is allocated.
                if (length < 0 || length > 1 << 20) continue; // a sender handed garbage; hang up on it

                var bytes = new byte[length];
                pipe.ReadExactly(bytes);

                var text = System.Text.Encoding.UTF8.GetString(bytes);
                Action? wake;
                lock (s_arrived)
                {
                    // A zero-length message means an empty argument list, not a single empty
                    // argument.
                    s_arrived.Enqueue(text.Length == 0 ? [] : text.Split('\0'));
                    wake = s_wake;
                }
                // Called outside the lock so the callback cannot deadlock against Take.
                wake?.Invoke();
            }
            catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
            {
                // A failed connection never holds the listener down — the loop takes the next one.
            }
        }
    }
}
