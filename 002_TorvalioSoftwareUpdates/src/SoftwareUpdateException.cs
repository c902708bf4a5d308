namespace Torvalio.SoftwareUpdates;

/// <summary>
/// Thrown for any failure that came from talking to the software update
/// service (HTTP, JSON, OS process launch).  Inspect
/// <see cref="StatusCode"/> for the HTTP status of the failure if it
/// originated from an unsuccessful response.
/// </summary>
public class SoftwareUpdateException : Exception
{
    /// <summary>
    /// statusCode defaults to null, so a caller that leaves it out gets the non-HTTP StatusCode;
    /// pass the response code only when the failure came from an unsuccessful response.
    /// </summary>
    public SoftwareUpdateException(string message, int? statusCode = null, Exception? inner = null)
        : base(message, inner)
    {
        StatusCode = statusCode;
    }

    /// <summary>Server status code, or <c>null</c> for non-HTTP failures.</summary>
    public int? StatusCode { get; }
}

/// <summary>
/// Thrown when the downloaded installer's SHA-256 does not match the
/// checksum advertised by the API.  Indicates tampering or a corrupted
/// transfer.
/// </summary>
public sealed class UpdateVerificationException : SoftwareUpdateException
{
    /// <summary>
    /// Always built with a null StatusCode and no inner exception, since a checksum mismatch has no
    /// HTTP status of its own.
    /// </summary>
    public UpdateVerificationException(string message) : base(message) { }
}
