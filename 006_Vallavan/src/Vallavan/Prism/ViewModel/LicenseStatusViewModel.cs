/*
 * Turns a license status into the headline, tooltip, colour key, icon and visibility flags that a
 * license status display binds to. LicenseSeverity is a four-valued classification ordered by tag.
 * severity() derives it from status and the current time, and StatusBrushKey, StatusIcon and
 * StatusIsOk all branch on that one result. LicenseStatusAndTooltip walks the same status on its
 * own to build the text. Both read the clock through now(), so status and timeProvider must be
 * assigned before these properties are read.
 */
using System.Windows;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Closed set of four severities, each a shared instance made once in the static fields below.
/// Identity is carried by _tag alone, so equality, hashing and ordering all reduce to comparing
/// tags, giving Neutral &lt; Success &lt; Caution &lt; Critical.
/// </summary>
[System.Serializable]
internal sealed class LicenseSeverity : global::System.IEquatable<LicenseSeverity>, global::System.Collections.IStructuralEquatable, global::System.IComparable<LicenseSeverity>, global::System.IComparable, global::System.Collections.IStructuralComparable
{
	/// <summary>
	/// Ranges 0 to 3 for the shared instances; the constructor does not check it, and ToString
	/// reports any value above 2 as Critical.
	/// </summary>
	internal readonly int _tag;

	internal static readonly LicenseSeverity _unique_Neutral = new LicenseSeverity(0);

	internal static readonly LicenseSeverity _unique_Success = new LicenseSeverity(1);

	internal static readonly LicenseSeverity _unique_Caution = new LicenseSeverity(2);

	internal static readonly LicenseSeverity _unique_Critical = new LicenseSeverity(3);

	internal LicenseSeverity(int tag)
	{
		_tag = tag;
	}

	internal static LicenseSeverity Neutral => _unique_Neutral;

	internal bool IsNeutral => Tag == 0;

	internal static LicenseSeverity Success => _unique_Success;

	internal bool IsSuccess => Tag == 1;

	internal static LicenseSeverity Caution => _unique_Caution;

	internal bool IsCaution => Tag == 2;

	internal static LicenseSeverity Critical => _unique_Critical;

	internal bool IsCritical => Tag == 3;

	internal int Tag => _tag;

	public override string ToString()
	{
		switch (_tag)
		{
		case 0:
			return "Neutral";
		case 1:
			return "Success";
		case 2:
			return "Caution";
		default:
			return "Critical";
		}
	}

	/// <summary>
	/// Orders by tag difference, e.g. Caution (2) against Success (1) gives 1; a null argument
	/// sorts below every instance.
	/// </summary>
	public int CompareTo(LicenseSeverity obj)
	{
		if (obj == null)
		{
			return 1;
		}
		return _tag - obj._tag;
	}

	/// <summary>
	/// Both object overloads cast, so an argument of another type throws InvalidCastException, and
	/// the comparer argument is ignored.
	/// </summary>
	public int CompareTo(object obj)
	{
		return CompareTo((LicenseSeverity)obj);
	}

	public int CompareTo(object obj, global::System.Collections.IComparer comp)
	{
		return CompareTo((LicenseSeverity)obj);
	}

	/// <summary>
	/// The hash is the tag itself, matching tag-based equality; the comparer is not consulted.
	/// </summary>
	public int GetHashCode(global::System.Collections.IEqualityComparer comp)
	{
		return _tag;
	}

	public sealed override int GetHashCode()
	{
		return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
	}

	internal bool Equals(LicenseSeverity obj, global::System.Collections.IEqualityComparer comp)
	{
		if (obj == null)
		{
			return false;
		}
		return _tag == obj._tag;
	}

	/// <summary>
	/// Objects of any other type, null included, are never equal.
	/// </summary>
	public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
	{
		if (obj is LicenseSeverity other)
		{
			return Equals(other, comp);
		}
		return false;
	}

	public bool Equals(LicenseSeverity obj)
	{
		if (obj == null)
		{
			return false;
		}
		return _tag == obj._tag;
	}

	public sealed override bool Equals(object obj)
	{
		if (obj is LicenseSeverity other)
		{
			return Equals(other);
		}
		return false;
	}
}

[System.Serializable]
[Microsoft.FSharp.Core.SealedAttribute]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed partial class LicenseStatusViewModel : global::Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
	/// <summary>
	/// Clock source read by now(); a licensed status dereferences it, so it must be set before any
	/// licensed status is evaluated.
	/// </summary>
	internal global::System.TimeProvider timeProvider;

	/// <summary>
	/// Drives every derived property; any status that is neither Community nor Licensed is cast to
	/// Unlicensed.
	/// </summary>
	internal global::Vallavan.License.PrismLicenseStatus status;

	/// <summary>
	/// Returns (headline, tooltip). Branches run in order: community, unlicensed, trial checks,
	/// then full-license checks, and within each license kind validity problems are tested before
	/// remaining-time wording.
	/// </summary>
	internal global::System.Tuple<string, string> LicenseStatusAndTooltip
	{
		get
		{
			LicenseStatusViewModel @object = this;
			global::Vallavan.License.PrismLicenseStatus prismLicenseStatus = status;
			global::Vallavan.License.PrismLicenseStatus tag = prismLicenseStatus;
			if (tag.IsCommunity)
			{
				return new global::System.Tuple<string, string>("No license installed", "Prism runs with limited features. Activate a license key to use the full product.");
			}
			if (!(tag is global::Vallavan.License.PrismLicenseStatus.Licensed))
			{
				global::Vallavan.License.PrismLicenseStatus.Unlicensed unlicensed = (global::Vallavan.License.PrismLicenseStatus.Unlicensed)prismLicenseStatus;
				string reason = unlicensed.Item;
				return new global::System.Tuple<string, string>("Unlicensed", "Unlicensed: " + reason);
			}
			global::Vallavan.License.PrismLicenseStatus.Licensed licensed = (global::Vallavan.License.PrismLicenseStatus.Licensed)prismLicenseStatus;
			global::Vallavan.License.PrismLicense license = licensed.Item;
			global::System.DateTime expDate = license.ExpirationDate;
			// Invariant culture with the d MMM yyyy pattern keeps the abbreviated month in English
			// whatever the user's locale.
			string expDateStr = expDate.ToString("d MMM yyyy", global::System.Globalization.CultureInfo.InvariantCulture);
			double daysLeft;
			if (license.IsTrial)
			{
				// Expiry is tested before machine binding, so an expired trial tied to another
				// machine still reports as expired.
				if (!license.IsValid)
				{
					if (license.IsExpired)
					{
						return new global::System.Tuple<string, string>("Trial expired " + expDateStr, "Your trial license has expired; please visit vendor.example to buy a subscription.");
					}
					if (license.IsNotValidOnThisMachine)
					{
						return new global::System.Tuple<string, string>("Not valid on this machine", "This trial license can only be used on the machine from which you requested the license; please contact us.");
					}
					return new global::System.Tuple<string, string>("Invalid trial license", "Your trial license is invalid, please contact us.");
				}
				string left = "Trial expires ";
				// Fractional days: 0.4 left reads today, 1.5 reads tomorrow, and 5.6 is rounded to
				// read in 6 days; a negative value also reads today.
				daysLeft = (license.ExpirationDate - @object.now()).TotalDays;
				string leftPart = left;
				string rightPart = daysLeft <= 1.0 ? "today" : ((1.0 < daysLeft && daysLeft <= 2.0) ? "tomorrow" : ("in " + global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<global::Microsoft.FSharp.Core.FSharpFunc<double, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<double, string>, global::Microsoft.FSharp.Core.Unit, string, string, double>("%.0f")).Invoke(global::System.Math.Round(daysLeft, 0)) + " days"));
				return new global::System.Tuple<string, string>(leftPart + rightPart, "Visit vendor.example to buy a subscription.");
			}
			if (!license.IsValid)
			{
				if (license.IsExpired)
				{
					return new global::System.Tuple<string, string>("Expired " + expDateStr, "Your license has expired, please contact us.");
				}
				string str_02a6 = "Invalid";
				// An FSharpOption of None is represented as null, so a missing reason falls back
				// to the generic message.
				global::Microsoft.FSharp.Core.FSharpOption<string> fallbackOpt = license.FallbackReason;
				string detail;
				if (fallbackOpt == null)
				{
					detail = "Your license is invalid, please review log file or contact us.";
				}
				else
				{
					string fallback = fallbackOpt.Value;
					detail = fallback;
				}
				return new global::System.Tuple<string, string>(str_02a6, detail);
			}
			// The time remaining for a valid full license picks one of three bands: up to 16 days,
			// over 32 days, and the range between.
			global::System.TimeSpan timeLeft = license.ExpirationDate - @object.now();
			daysLeft = timeLeft.TotalDays;
			if (daysLeft <= 16.0)
			{
				global::Vallavan.License.LicenseUserType urgentUserType = license.UserType;
				// Tag 3 is the Unknown case, whose message replaces the expiry text under an
				// Invalid headline. Tags 0 and 1 and all others get their own renewal tooltips,
				// with the headline formatted by LicenseStatus.FormatTimeLeft.
				switch (urgentUserType.Tag)
				{
				case 0:
					return new global::System.Tuple<string, string>("Expires " + LicenseStatus.FormatTimeLeft(timeLeft, daysLeft), "Please await Vallavan to send you a new license key.");
				case 1:
					return new global::System.Tuple<string, string>("Expires " + LicenseStatus.FormatTimeLeft(timeLeft, daysLeft), "Your subscription is up for renewal and we have emailed the renewal invoice to your company's contact person.");
				case 3:
					global::Vallavan.License.LicenseUserType.Unknown unknownUserType = (global::Vallavan.License.LicenseUserType.Unknown)urgentUserType;
					return new global::System.Tuple<string, string>("Invalid", unknownUserType.message);
				default:
					return new global::System.Tuple<string, string>("Expires " + LicenseStatus.FormatTimeLeft(timeLeft, daysLeft), "Please renew by paying the invoice. Your subscription is up for renewal and we have sent " + "(or will very soon send) the renewal invoice to your invoicing email address. " + "You can also find the invoice in self-care on vendor.example.");
				}
			}
			// More than 32 days left reports plain validity without mentioning renewal.
			if (!(daysLeft <= 32.0))
			{
				return new global::System.Tuple<string, string>("Valid until " + expDateStr, "Your license is valid until " + expDateStr + ".");
			}
			// Here daysLeft is above 16 and at most 32, so e.g. 20.4 rounds to 20 and reads 20
			// more days; a rounded value of 1 would use the singular form.
			int daysLeftInt = (int)global::System.Math.Round(daysLeft, 0);
			string str3;
			switch (daysLeftInt - 1)
			{
			default:
				str3 = daysLeftInt.ToString((string)null, global::System.Globalization.CultureInfo.InvariantCulture) + " more days";
				break;
			case 0:
				str3 = "1 more day";
				break;
			}
			string str5 = str3;
			global::Vallavan.License.LicenseUserType userType = license.UserType;
			// Same user-type split as the urgent band: tag 0 still shows plain validity, and tag 3
			// reports Invalid with the Unknown message.
			switch (userType.Tag)
			{
			case 0:
				return new global::System.Tuple<string, string>("Valid until " + expDateStr, "Your license is valid until " + expDateStr + ".");
			case 1:
				return new global::System.Tuple<string, string>("Up for renewal", "Your subscription is soon up for renewal." + global::System.Environment.NewLine + "We are (or will get) in touch with your company's contact person." + global::System.Environment.NewLine + "Your license key remains valid for " + str5 + ", until " + expDateStr + ".");
			case 3:
				global::Vallavan.License.LicenseUserType.Unknown unknown = (global::Vallavan.License.LicenseUserType.Unknown)userType;
				return new global::System.Tuple<string, string>("Invalid", unknown.message);
			default:
				return new global::System.Tuple<string, string>("Up for renewal", "Your subscription is soon up for renewal." + global::System.Environment.NewLine + "On your renewal date we will email the renewal invoice to your invoicing email address." + global::System.Environment.NewLine + "Your license key remains valid for " + str5 + ", until " + expDateStr + ".");
			}
		}
	}

	/// <summary>
	/// Resource key for the status colour, one per severity; Neutral falls to the default branch.
	/// </summary>
	public string StatusBrushKey
	{
		get
		{
			LicenseStatusViewModel @object = this;
			switch (@object.severity().Tag)
			{
			default:
				return "TextFillColorSecondaryBrush";
			case 1:
				return "SystemFillColorSuccessBrush";
			case 2:
				return "SystemFillColorCautionBrush";
			case 3:
				return "SystemFillColorCriticalBrush";
			}
		}
	}

	/// <summary>
	/// Glyph per severity, chosen by the same tag mapping as StatusBrushKey.
	/// </summary>
	public string StatusIcon
	{
		get
		{
			LicenseStatusViewModel @object = this;
			switch (@object.severity().Tag)
			{
			default:
				return "\ue946";
			case 1:
				return "\ue31b";
			case 2:
				return "\ue7ba";
			case 3:
				return "\uea39";
			}
		}
	}

	/// <summary>
	/// True only for Success, so a license within 32 days of expiry already counts as not OK.
	/// </summary>
	public bool StatusIsOk
	{
		get
		{
			LicenseStatusViewModel @object = this;
			LicenseSeverity licenseSeverity = @object.severity();
			LicenseSeverity x = LicenseSeverity.Success;
			return licenseSeverity.Equals(x, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
		}
	}

	/// <summary>
	/// Shows LicenseTitle only for a licensed status and only when it differs from the literal
	/// License by ordinal comparison. Otherwise it returns empty, which collapses
	/// KindTitleVisibility.
	/// </summary>
	public string KindTitle
	{
		get
		{
			LicenseStatusViewModel @object = this;
			if (status is global::Vallavan.License.PrismLicenseStatus.Licensed && !string.Equals(@object.LicenseTitle, "License"))
			{
				return @object.LicenseTitle;
			}
			return "";
		}
	}

	public Visibility KindTitleVisibility
	{
		get
		{
			LicenseStatusViewModel @object = this;
			if (!string.IsNullOrEmpty(@object.KindTitle))
			{
				return Visibility.Visible;
			}
			return Visibility.Collapsed;
		}
	}

	/// <summary>
	/// Whitespace-only names count as absent here, whereas KindTitleVisibility treats only null or
	/// empty as absent.
	/// </summary>
	public Visibility LicensedToUserVisibility
	{
		get
		{
			LicenseStatusViewModel @object = this;
			if (!string.IsNullOrWhiteSpace(@object.LicensedToUser))
			{
				return Visibility.Visible;
			}
			return Visibility.Collapsed;
		}
	}

	public Visibility LicensedToCompanyVisibility
	{
		get
		{
			LicenseStatusViewModel @object = this;
			if (!string.IsNullOrWhiteSpace(@object.LicensedToCompany))
			{
				return Visibility.Visible;
			}
			return Visibility.Collapsed;
		}
	}

	/// <summary>
	/// Visible when either name is present, so the shared block shows if at least one of the two
	/// rows does.
	/// </summary>
	public Visibility LicensedToVisibility
	{
		get
		{
			LicenseStatusViewModel @object = this;
			if (!string.IsNullOrWhiteSpace(@object.LicensedToUser) || !string.IsNullOrWhiteSpace(@object.LicensedToCompany))
			{
				return Visibility.Visible;
			}
			return Visibility.Collapsed;
		}
	}

	/// <summary>
	/// Local wall-clock time with the offset dropped. It is compared directly with ExpirationDate,
	/// and DateTime subtraction ignores Kind.
	/// </summary>
	internal global::System.DateTime now()
	{
		System.DateTimeOffset dateTimeOffset = timeProvider.GetLocalNow();
		return dateTimeOffset.DateTime;
	}

	/// <summary>
	/// Thresholds: at most 1 day left is Critical, at most 32 is Caution, and beyond that is
	/// Success; e.g. 20 days gives Caution. Trial and full licenses share these bands here, and an
	/// invalid or expired license is Critical before any time is computed.
	/// </summary>
	internal LicenseSeverity severity()
	{
		LicenseStatusViewModel @object = this;
		global::Vallavan.License.PrismLicenseStatus prismLicenseStatus = status;
		global::Vallavan.License.PrismLicenseStatus tag = prismLicenseStatus;
		if (tag.IsCommunity)
		{
			return LicenseSeverity.Neutral;
		}
		if (!(tag is global::Vallavan.License.PrismLicenseStatus.Licensed))
		{
			return LicenseSeverity.Critical;
		}
		global::Vallavan.License.PrismLicenseStatus.Licensed licensed = (global::Vallavan.License.PrismLicenseStatus.Licensed)prismLicenseStatus;
		global::Vallavan.License.PrismLicense license = licensed.Item;
		if (!license.IsValid || license.IsExpired)
		{
			return LicenseSeverity.Critical;
		}
		double daysLeft = (license.ExpirationDate - @object.now()).TotalDays;
		if (daysLeft <= 1.0)
		{
			return LicenseSeverity.Critical;
		}
		if (daysLeft <= 32.0)
		{
			return LicenseSeverity.Caution;
		}
		return LicenseSeverity.Success;
	}
}
