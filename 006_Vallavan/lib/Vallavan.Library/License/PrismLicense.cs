/*
 * Models a licence read from a key. LicenseUserType says whom the licence is issued to, as a set
 * of cases told apart by an integer tag. The data-less cases are shared instances built once,
 * while Unknown is created per message through NewUnknown. Equality and hashing compare the tag
 * and, for Unknown, also the message. PrismLicense is an immutable record whose values are all set
 * in its constructor.
 */
using Microsoft.FSharp.Core;

namespace Vallavan.License;

/// <summary>Whom a licence is issued to; Unknown carries the message shown instead.</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
public abstract class LicenseUserType
{
    /// <summary>
    /// Internal, so only this assembly can add cases; callers get instances from the static
    /// properties and NewUnknown.
    /// </summary>
    internal LicenseUserType()
    {
    }

    /// <summary>
    /// Every case's Tag is one of these numbers, and the Is tests and ToString switch on them
    /// rather than on the runtime type.
    /// </summary>
    public static class Tags
    {
        public const int Prospect = 0;
        public const int PowerUser = 1;
        public const int UserName = 2;
        public const int Unknown = 3;
        public const int CompanyName = 4;
        public const int MVP = 5;
    }

    public abstract int Tag { get; }

    /// <summary>
    /// One class serves every data-less case, telling them apart only by the stored tag.
    /// </summary>
    internal sealed class Nullary : LicenseUserType
    {
        internal readonly int tag;

        internal Nullary(int tag) => this.tag = tag;

        public override int Tag => this.tag;
    }

    public sealed class Unknown : LicenseUserType
    {
        internal readonly string _message;

        internal Unknown(string message) => this._message = message;

        public string message => this._message;

        public override int Tag => Tags.Unknown;
    }

    /// <summary>
    /// Each of these is built once when the class is first used, so every caller shares the same
    /// instance.
    /// </summary>
    public static LicenseUserType Prospect { get; } = new Nullary(Tags.Prospect);

    public static LicenseUserType PowerUser { get; } = new Nullary(Tags.PowerUser);

    public static LicenseUserType UserName { get; } = new Nullary(Tags.UserName);

    public static LicenseUserType CompanyName { get; } = new Nullary(Tags.CompanyName);

    public static LicenseUserType MVP { get; } = new Nullary(Tags.MVP);

    public static LicenseUserType NewUnknown(string message) => new Unknown(message);

    public bool IsProspect => this.Tag == Tags.Prospect;

    public bool IsPowerUser => this.Tag == Tags.PowerUser;

    public bool IsUserName => this.Tag == Tags.UserName;

    public bool IsUnknown => this.Tag == Tags.Unknown;

    public bool IsCompanyName => this.Tag == Tags.CompanyName;

    public bool IsMVP => this.Tag == Tags.MVP;

    /// <summary>
    /// Tags are compared first, so the cast to Unknown is reached only when both tags are
    /// Unknown's; two NewUnknown("x") values are equal, while NewUnknown("x") and NewUnknown("y")
    /// are not.
    /// </summary>
    public override bool Equals(object obj) =>
        obj is LicenseUserType other && other.Tag == this.Tag
        && (this is not Unknown unknown || unknown._message == ((Unknown)other)._message);

    /// <summary>
    /// Agrees with Equals: data-less cases hash to their tag, so MVP hashes to 5, and Unknown mixes
    /// in its message.
    /// </summary>
    public override int GetHashCode() => this is Unknown unknown ? HashCode.Combine(this.Tag, unknown._message) : this.Tag;

    /// <summary>
    /// Any tag not named falls to the default arm and is read as Unknown, so NewUnknown("bad key")
    /// prints as "Unknown bad key".
    /// </summary>
    public override string ToString() => this.Tag switch
    {
        Tags.Prospect => "Prospect",
        Tags.PowerUser => "PowerUser",
        Tags.UserName => "UserName",
        Tags.CompanyName => "CompanyName",
        Tags.MVP => "MVP",
        _ => "Unknown " + ((Unknown)this)._message,
    };
}

/// <summary>The sentences a licence check gives as its FallbackReason.</summary>
public static class LicenseFallbackReason
{
    public const string SignatureInvalid = "The license key signature is not valid.";
}

/// <summary>A licence read from a licence key: whom it is for, its edition and how long it holds.</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class PrismLicense
{
    /// <summary>
    /// Stores each value as given with no checks, so the flags are independent of one another and
    /// of ExpirationDate.
    /// </summary>
    public PrismLicense(string licensedToUser, string licensedToCompany, string userEmailAddress, LicenseUserType userType,
        PrismApplicationProfile applicationProfile, DateTime expirationDate, bool isTrial, bool isValid, bool isExpired,
        bool isNotValidOnThisMachine, FSharpOption<string> fallbackReason, string licenseHash)
    {
        this.LicensedToUser = licensedToUser;
        this.LicensedToCompany = licensedToCompany;
        this.UserEmailAddress = userEmailAddress;
        this.UserType = userType;
        this.ApplicationProfile = applicationProfile;
        this.ExpirationDate = expirationDate;
        this.IsTrial = isTrial;
        this.IsValid = isValid;
        this.IsExpired = isExpired;
        this.IsNotValidOnThisMachine = isNotValidOnThisMachine;
        this.FallbackReason = fallbackReason;
        this.LicenseHash = licenseHash;
    }

    public string LicensedToUser { get; }

    public string LicensedToCompany { get; }

    public string UserEmailAddress { get; }

    public LicenseUserType UserType { get; }

    public PrismApplicationProfile ApplicationProfile { get; }

    public DateTime ExpirationDate { get; }

    public bool IsTrial { get; }

    public bool IsValid { get; }

    public bool IsExpired { get; }

    public bool IsNotValidOnThisMachine { get; }

    /// <summary>Why the licence does not hold, when it does not; None for a valid one.</summary>
    public FSharpOption<string> FallbackReason { get; }

    /// <summary>Identifies the key the licence was read from.</summary>
    public string LicenseHash { get; }

    /// <summary>
    /// The expiry is written as year-month-day, so the time of day is dropped.
    /// </summary>
    public override string ToString() =>
        $"{this.ApplicationProfile.Name} licence for {this.LicensedToUser} ({this.LicensedToCompany}) until {this.ExpirationDate:yyyy-MM-dd}";
}
