using Microsoft.FSharp.Core;

namespace Vallavan.License;

/// <summary>
/// What the licence check found: no licence that could be read (Unlicensed, with the reason), a
/// licence read from a key (Licensed, valid or not), or the community edition that runs without one.
/// Only a valid, unexpired licence makes its profile active; every other status runs the Unlicensed
/// profile.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
public abstract class PrismLicenseStatus : IEquatable<PrismLicenseStatus>
{
    internal PrismLicenseStatus()
    {
    }

    public static class Tags
    {
        public const int Unlicensed = 0;
        public const int Licensed = 1;
        public const int Community = 2;
    }

    public abstract int Tag { get; }

    public sealed class Unlicensed : PrismLicenseStatus
    {
        internal readonly string item;

        internal Unlicensed(string item) => this.item = item;

        /// <summary>Why there is no licence.</summary>
        public string Item => this.item;

        public override int Tag => Tags.Unlicensed;
    }

    public sealed class Licensed : PrismLicenseStatus
    {
        internal readonly PrismLicense item;

        internal Licensed(PrismLicense item) => this.item = item;

        public PrismLicense Item => this.item;

        public override int Tag => Tags.Licensed;
    }

    internal sealed class _Community : PrismLicenseStatus
    {
        public override int Tag => Tags.Community;
    }

    public static PrismLicenseStatus NewUnlicensed(string item) => new Unlicensed(item);

    public static PrismLicenseStatus NewLicensed(PrismLicense item) => new Licensed(item);

    public static PrismLicenseStatus Community { get; } = new _Community();

    public bool IsUnlicensed => this.Tag == Tags.Unlicensed;

    public bool IsLicensed => this.Tag == Tags.Licensed;

    public bool IsCommunity => this.Tag == Tags.Community;

    internal PrismLicense licenseOrNull => this is Licensed licensed ? licensed.item : null;

    /// <summary>A licence that holds: read from a key, valid and not expired.</summary>
    public bool HasValidLicense => this.licenseOrNull is { IsValid: true, IsExpired: false };

    /// <summary>A licence was read, but it does not hold.</summary>
    public bool HasInvalidLicense => this.licenseOrNull is { } license && (!license.IsValid || license.IsExpired);

    public bool IsTrial => this.licenseOrNull is { IsTrial: true };

    public bool IsExpired => this.licenseOrNull is { IsExpired: true };

    /// <summary>The profile this status makes active: the licence's own only when it holds.</summary>
    public PrismApplicationProfile ActiveApplicationProfile =>
        this.HasValidLicense ? this.licenseOrNull.ApplicationProfile : PrismApplicationProfile.Unlicensed;

    public FSharpOption<string> TryGetLicenseHash =>
        this.licenseOrNull is { } license ? FSharpOption<string>.Some(license.LicenseHash) : null;

    public FSharpOption<string> TryGetLicensedToUser =>
        this.licenseOrNull is { } license ? FSharpOption<string>.Some(license.LicensedToUser) : null;

    public FSharpOption<string> TryGetLicensedToCompany =>
        this.licenseOrNull is { } license ? FSharpOption<string>.Some(license.LicensedToCompany) : null;

    /// <summary>
    /// A licence that holds and ends within 32 days of the given clock's local time, the span in which
    /// the status line turns to caution.
    /// </summary>
    public bool IsExpiringSoon(TimeProvider timeProvider) =>
        this.HasValidLicense
        && (this.licenseOrNull.ExpirationDate - timeProvider.GetLocalNow().DateTime).TotalDays <= 32.0;

    public bool Equals(PrismLicenseStatus other) =>
        other is not null && other.Tag == this.Tag && this switch
        {
            Unlicensed unlicensed => unlicensed.item == ((Unlicensed)other).item,
            Licensed licensed => Equals(licensed.item.LicenseHash, ((Licensed)other).item.LicenseHash)
                && licensed.item.IsValid == ((Licensed)other).item.IsValid
                && licensed.item.IsExpired == ((Licensed)other).item.IsExpired,
            _ => true,
        };

    public override bool Equals(object obj) => obj is PrismLicenseStatus other && this.Equals(other);

    public override int GetHashCode() => this switch
    {
        Unlicensed unlicensed => HashCode.Combine(this.Tag, unlicensed.item),
        Licensed licensed => HashCode.Combine(this.Tag, licensed.item.LicenseHash),
        _ => this.Tag,
    };

    public override string ToString() => this switch
    {
        Unlicensed unlicensed => "Unlicensed \"" + unlicensed.item + "\"",
        Licensed licensed => "Licensed (" + licensed.item + ")",
        _ => "Community",
    };
}

/// <summary>How a licence key compares with the one installed, for the activation window.</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
public abstract class KeyPreview
{
    internal KeyPreview()
    {
    }

    public static class Tags
    {
        public const int Empty = 0;
        public const int Accepted = 1;
        public const int Rejected = 2;
        public const int AlreadyInstalled = 3;
    }

    public abstract int Tag { get; }

    internal sealed class _Empty : KeyPreview
    {
        public override int Tag => Tags.Empty;
    }

    internal sealed class _AlreadyInstalled : KeyPreview
    {
        public override int Tag => Tags.AlreadyInstalled;
    }

    /// <summary>A key that holds, with the ways it is a step down from the installed licence.</summary>
    public sealed class Accepted : KeyPreview
    {
        internal readonly PrismLicense _license;
        internal readonly Microsoft.FSharp.Collections.FSharpList<string> _stepDowns;

        internal Accepted(PrismLicense license, Microsoft.FSharp.Collections.FSharpList<string> stepDowns)
        {
            this._license = license;
            this._stepDowns = stepDowns;
        }

        public PrismLicense license => this._license;

        public Microsoft.FSharp.Collections.FSharpList<string> stepDowns => this._stepDowns;

        public override int Tag => Tags.Accepted;
    }

    public sealed class Rejected : KeyPreview
    {
        internal readonly string _reason;

        internal Rejected(string reason) => this._reason = reason;

        public string reason => this._reason;

        public override int Tag => Tags.Rejected;
    }

    public static KeyPreview Empty { get; } = new _Empty();

    public static KeyPreview AlreadyInstalled { get; } = new _AlreadyInstalled();

    public static KeyPreview NewAccepted(PrismLicense license, Microsoft.FSharp.Collections.FSharpList<string> stepDowns) =>
        new Accepted(license, stepDowns);

    public static KeyPreview NewRejected(string reason) => new Rejected(reason);

    public bool IsEmpty => this.Tag == Tags.Empty;

    public bool IsAccepted => this.Tag == Tags.Accepted;

    public bool IsRejected => this.Tag == Tags.Rejected;

    public bool IsAlreadyInstalled => this.Tag == Tags.AlreadyInstalled;
}
