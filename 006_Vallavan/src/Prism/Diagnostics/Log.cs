namespace Prism.Diagnostics;

/// <summary>
/// The process log of the Prism libraries. Callers end their own lines ("...\n"), so the text is
/// written as given: messages to standard output, warnings to standard error.
/// </summary>
public static class Log
{
    static readonly object s_lock = new();

    public static void Msg( string text )
    {
        lock ( s_lock )
        {
            Console.Out.Write( text );
            Console.Out.Flush();
        }
    }

    public static void Warning( string text )
    {
        lock ( s_lock )
        {
            Console.Error.Write( text );
            Console.Error.Flush();
        }
    }
}
