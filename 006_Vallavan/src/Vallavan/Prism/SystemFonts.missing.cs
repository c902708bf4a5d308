using System;
using System.Linq;
using System.Windows.Media;

namespace Vallavan.Prism
{
	/// <summary>A font the app's icons need from the system, and where a user gets it.</summary>
	[Serializable]
	public sealed class SystemFont
	{
		public SystemFont(string name, string location, string alternativeLocation)
		{
			this.Name = name;
			this.Location = location;
			this.AlternativeLocation = alternativeLocation;
		}

		public string Name { get; }

		public string Location { get; }

		public string AlternativeLocation { get; }

		public override string ToString() => this.Name;
	}

	// The icon font the app checks for, whether it is installed, and the readme shown when it is
	// not.
	public static partial class SystemFonts
	{
		/// <summary>Developer switches: both off, so the check runs on the real state.</summary>
		internal static bool simulateFirstCheck = false;

		internal static bool simulateNotInstalled = false;

		internal static SystemFont InitSegoeFluentIcons() =>
			new SystemFont(
				"Segoe Fluent Icons",
				"https://aka.ms/SegoeFluentIcons",
				"https://learn.microsoft.com/windows/apps/design/style/segoe-fluent-icons-font");

		/// <summary>True when a font family of that name is installed (never while simulating a missing font).</summary>
		public static bool IsInstalled(SystemFont font) =>
			!simulateNotInstalled
			&& Fonts.SystemFontFamilies.Any(family =>
				family.FamilyNames.Values.Any(name => string.Equals(name, font.Name, StringComparison.OrdinalIgnoreCase)));

		/// <summary>What the user reads when the font is missing: what it is for and where to get it.</summary>
		internal static string ReadmeText(SystemFont font) =>
			string.Join(Environment.NewLine, new[]
			{
				$"The font \"{font.Name}\" is not installed on this computer.",
				"",
				"The application uses it for its icons; without it, icons show as empty boxes.",
				"",
				$"Download and install it from {font.Location}",
				$"or from {font.AlternativeLocation},",
				"then restart the application.",
			});
	}
}
