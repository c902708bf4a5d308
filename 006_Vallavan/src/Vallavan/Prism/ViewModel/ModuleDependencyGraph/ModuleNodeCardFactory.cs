/*
 * Builds the WPF visual card for one node of a module dependency graph. create takes a
 * ModuleNodeCardData record and looks up theme brushes through brushOr, which falls back to fixed
 * colors. It derives accent, border and health colors from statusInfo, healthColor and roleInfo,
 * then lays out a rounded Border around a three-column Grid holding the name, optional detail rows
 * and a role badge. UseSimpleCard suppresses most detail rows, while IsHighlighted and IsDimmed
 * change border width, shadow and opacity. The finished Border is passed to
 * CardVisuals.finalizeForMsagl, and its result is what callers receive.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Microsoft.FSharp.Core;
using LP1 = Microsoft.FSharp.Core.LanguagePrimitives;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;

namespace Vallavan.Prism.ViewModel.ModuleDependencyGraph {
  public static class ModuleNodeCardFactory {
    /// <summary>
    /// Maps a status tag to an accent color and an optional label. Tags 1 to 6 each get their own
    /// color and label. Any other tag gets blue (66,139,202) and a null option, and create then
    /// leaves the Status line out of the tooltip. The color is also reused as the tint for the
    /// target and degree badges.
    /// </summary>
    public static Tuple<Color, FSharpOption<string>> statusInfo(ModuleNodeStatus s) {
      switch (s.Tag) {
        case 1:
          return new Tuple<Color, FSharpOption<string>>(Color.FromRgb(201, 115, 28), FSharpOption<string>.Some("unresolved"));
        case 2:
          return new Tuple<Color, FSharpOption<string>>(Color.FromRgb(208, 58, 58), FSharpOption<string>.Some("unknown"));
        case 3:
          return new Tuple<Color, FSharpOption<string>>(Color.FromRgb(201, 163, 28), FSharpOption<string>.Some("unused"));
        case 4:
          return new Tuple<Color, FSharpOption<string>>(Color.FromRgb(112, 112, 130), FSharpOption<string>.Some("artificial"));
        case 5:
          return new Tuple<Color, FSharpOption<string>>(Color.FromRgb(139, 92, 196), FSharpOption<string>.Some("propagator"));
        case 6:
          return new Tuple<Color, FSharpOption<string>>(Color.FromRgb(96, 96, 112), FSharpOption<string>.Some("system"));
        default:
          return new Tuple<Color, FSharpOption<string>>(Color.FromRgb(66, 139, 202), null);
      }
    }

    /// <summary>
    /// Maps a role to its badge color and upper-case badge text. Any value not listed, including a
    /// new enum member, falls through to violet "EXT".
    /// </summary>
    public static Tuple<Color, string> roleInfo(ModuleRoleKind r) {
      switch (r) {
        case ModuleRoleKind.Platform:
          return new Tuple<Color, string>(Color.FromRgb(139, 92, 246), "PLATFORM");
        case ModuleRoleKind.System:
          return new Tuple<Color, string>(Color.FromRgb(14, 165, 233), "SYSTEM");
        case ModuleRoleKind.Base:
          return new Tuple<Color, string>(Color.FromRgb(20, 184, 166), "BASE");
        case ModuleRoleKind.App:
          return new Tuple<Color, string>(Color.FromRgb(34, 197, 94), "APP");
        case ModuleRoleKind.Test:
          return new Tuple<Color, string>(Color.FromRgb(245, 158, 11), "TEST");
        default:
          return new Tuple<Color, string>(Color.FromRgb(124, 92, 255), "EXT");
      }
    }

    /// <summary>
    /// Three-level health color: tag 2 is red, tags 1, 3 and 5 are amber, and everything else is
    /// green. create uses this color only when showsHealth holds, for tags 1, 2, 3 and 5, so the
    /// green branch never reaches a card border from there.
    /// </summary>
    public static Color healthColor(ModuleNodeStatus s) => s.Tag switch {
      2 => Color.FromRgb(239, 68, 68),
      1 or 3 or 5 => Color.FromRgb(245, 158, 11),
      _ => Color.FromRgb(34, 197, 94)
    };

    /// <summary>
    /// Looks the key up in the application resources so the card follows the active theme. If the
    /// resource is missing, is not a Brush, or the lookup throws, a new SolidColorBrush of the
    /// fallback color is returned instead.
    /// </summary>
    internal static Brush brushOr(string key, Color fallback) {
      try {
        return Application.Current.TryFindResource(key) is Brush brush ? brush : new SolidColorBrush(fallback);
      }
      catch (Exception) {
        return new SolidColorBrush(fallback);
      }
    }

    public static FrameworkElement create(ModuleNodeCardData data) {
      var borderBg = brushOr("SolidBackgroundFillColorBaseBrush", Color.FromRgb(43, 43, 50));
      var primaryText = brushOr("TextFillColorPrimaryBrush", Colors.White);
      // The fallback secondary text color is white at alpha 176 of 255, roughly 69 percent opaque.
      var textSecondary = brushOr("TextFillColorSecondaryBrush", Color.FromArgb(176, Colors.White.R, Colors.White.G, Colors.White.B));

      var statusInfoPair = statusInfo(data.Status);
      var sc = statusInfoPair.Item1;
      var statusLabel = statusInfoPair.Item2;
      var healthCol = healthColor(data.Status);
      Brush healthBr = new SolidColorBrush(healthCol);
      // True for exactly the tags that healthColor paints red or amber.
      var showsHealth = data.Status.Tag switch {
        1 or 2 or 3 or 5 => true,
        _ => false
      };
      Brush borderClr;
      // Border color precedence: Artificial gets the theme card stroke (fallback white at alpha
      // 96), then problem statuses use the health color, and otherwise the role color is used. For
      // example, an App module with a default status gets a green (34,197,94) border from
      // roleInfo.
      if (data.Status.Equals(ModuleNodeStatus.Artificial, LP1.GenericEqualityComparer)) borderClr = brushOr("CardStrokeColorDefaultBrush", Color.FromArgb(96, Colors.White.R, Colors.White.G, Colors.White.B));
      else if (showsHealth) borderClr = healthBr;
      else { var roleColor = roleInfo(data.Role).Item1; borderClr = new SolidColorBrush(roleColor); }
      // Highlighting wins over everything else: a highlighted Artificial node gets 2.5, not 1.0.
      // Other nodes get 1.5.
      double borderW = data.IsHighlighted ? 2.5 : data.Status.Equals(ModuleNodeStatus.Artificial, LP1.GenericEqualityComparer) ? 1.0 : 1.5;

      DropShadowEffect shadowEffect = null;
      // Shadows are created only when SystemParameters.ClientAreaAnimation is true; otherwise
      // Effect stays null and the card is flat. A highlighted card gets a zero-depth accent glow.
      // The accent color is read from the theme brush only when that brush is a SolidColorBrush,
      // and otherwise falls back to light blue.
      if (SystemParameters.ClientAreaAnimation) {
        if (data.IsHighlighted) {
          Brush accentBrush = brushOr("AccentFillColorDefaultBrush", Color.FromRgb(96, 205, 255));
          var accentColor = accentBrush is SolidColorBrush scb ? scb.Color : Color.FromRgb(96, 205, 255);
          shadowEffect = new DropShadowEffect { Color = accentColor, BlurRadius = 22, ShadowDepth = 0, Opacity = 0.85, RenderingBias = RenderingBias.Performance };
        }
        else
          shadowEffect = new DropShadowEffect { Color = Colors.Black, BlurRadius = 10, ShadowDepth = 1.5, Opacity = 0.22, RenderingBias = RenderingBias.Performance };
      }
      DropShadowEffect shadow = shadowEffect;

      var card = new Border {
        Background = borderBg, BorderBrush = borderClr, BorderThickness = new Thickness(borderW),
        CornerRadius = new CornerRadius(10), Padding = new Thickness(12, 8, 12, 8),
        SnapsToDevicePixels = true, Effect = shadow
      };
      // Dimming is applied after this line, so IsDimmed overrides the 0.9 given to
      // UnusedDiscovery. An unused, dimmed card ends at 0.22.
      if (data.Status.Equals(ModuleNodeStatus.UnusedDiscovery, LP1.GenericEqualityComparer)) card.Opacity = 0.9;
      if (data.IsDimmed) card.Opacity = 0.22;

      // Column 0 holds the auto-sized text stack and column 1 is a star spacer. The spacer pushes
      // the role badge in column 2 to the right edge.
      var row = new Grid();
      row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
      row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) });
      row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

      var textPanel = new StackPanel { Orientation = Orientation.Vertical, VerticalAlignment = VerticalAlignment.Center };
      Grid.SetColumn(textPanel, 0);
      row.Children.Add(textPanel);

      // The publisher row appears when there is a publisher, a symbol-source marker, or both. The
      // marker is a star with its own tooltip.
      if (!string.IsNullOrEmpty(data.Publisher) || data.IsSymbolSource) {
        var pubRow = new StackPanel { Orientation = Orientation.Horizontal };
        if (!string.IsNullOrEmpty(data.Publisher))
          pubRow.Children.Add(new TextBlock { Text = data.Publisher, Foreground = textSecondary, FontSize = 10, VerticalAlignment = VerticalAlignment.Center });
        if (data.IsSymbolSource) pubRow.Children.Add(new TextBlock { Text = "✱", Foreground = textSecondary, FontSize = 10, Margin = new Thickness(4, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, ToolTip = "Symbol-only source (no .app available)" });
        textPanel.Children.Add(pubRow);
      }

      // A null or empty name shows "(unknown)", the same fallback the tooltip uses.
      var nameText = new TextBlock {
        Text = string.IsNullOrEmpty(data.Name) ? "(unknown)" : data.Name,
        Foreground = primaryText, FontWeight = System.Windows.FontWeights.SemiBold, FontSize = 14,
        Margin = new Thickness(0, 1, 0, 1)
      };
      textPanel.Children.Add(nameText);

      // The version is prefixed with "v", so "1.2.0" becomes "v1.2.0". It is hidden on simple
      // cards.
      if (!data.UseSimpleCard && !string.IsNullOrEmpty(data.Version)) {
        var versionText = new TextBlock { Text = $"v{data.Version}", Foreground = textSecondary, FontSize = 11 };
        textPanel.Children.Add(versionText);
      }
      // Artificial nodes get no role badge. Every other node shows the roleInfo text on its role
      // color.
      if (!data.Status.Equals(ModuleNodeStatus.Artificial, LP1.GenericEqualityComparer)) {
        var roleBadgeInfo = roleInfo(data.Role); Color roleClr = roleBadgeInfo.Item1; var roleText = roleBadgeInfo.Item2;
        var rb = new Border {
          Background = new SolidColorBrush(roleClr), CornerRadius = new CornerRadius(4),
          Padding = new Thickness(6, 1, 6, 1), Margin = new Thickness(12, 0, 0, 0),
          VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Right,
          Child = new TextBlock { Text = roleText, Foreground = new SolidColorBrush(Colors.White), FontSize = 10, FontWeight = System.Windows.FontWeights.Bold }
        };
        Grid.SetColumn(rb, 2);
        row.Children.Add(rb);
      }

      // A None option is a null reference and fails the property pattern. The badge appears only
      // for a non-empty target other than "Internal". It is tinted with the status color sc, using
      // alpha 34 for the fill and 102 for the stroke.
      if (data.Target is { Value: var tgt } && !string.Equals(tgt, "Internal") && !string.IsNullOrEmpty(tgt) && !data.UseSimpleCard) {
        var tgtBadge = new Border {
          Background = new SolidColorBrush(Color.FromArgb(34, sc.R, sc.G, sc.B)),
          BorderBrush = new SolidColorBrush(Color.FromArgb(102, sc.R, sc.G, sc.B)), BorderThickness = new Thickness(1),
          CornerRadius = new CornerRadius(7), Padding = new Thickness(5, 0, 5, 0),
          Margin = new Thickness(0, 4, 0, 0), HorizontalAlignment = HorizontalAlignment.Left,
          Child = new TextBlock { Text = tgt, Foreground = textSecondary, FontSize = 10 }
        };
        textPanel.Children.Add(tgtBadge);
      }
      // The version constraint is drawn in a monospace font stack. It turns red (208,58,58) when
      // VersionMismatch is set.
      if (data.VersionConstraint is { Value: var vc } && !data.UseSimpleCard) {
        Brush vcBrush = data.VersionMismatch ? (Brush)new SolidColorBrush(Color.FromRgb(208, 58, 58)) : textSecondary;
        var vcText = new TextBlock { Text = vc, Foreground = vcBrush, FontFamily = new System.Windows.Media.FontFamily("Consolas, Cascadia Mono, Segoe UI"), FontSize = 10, Margin = new Thickness(0, 2, 0, 0) };
        textPanel.Children.Add(vcText);
      }
      // The degree row needs ShowDegrees and at least one nonzero count, and each badge appears
      // only for a positive count. For example, InCount 3 with OutCount 0 yields a single "← 3"
      // badge.
      if (!data.UseSimpleCard && data.ShowDegrees && (data.InCount > 0 || data.OutCount > 0)) {
        var degPanel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 4, 0, 0) };
        if (data.InCount > 0) degPanel.Children.Add(degreeBadge(textSecondary, sc, $"← {data.InCount}"));
        if (data.OutCount > 0) degPanel.Children.Add(degreeBadge(textSecondary, sc, $"→ {data.OutCount}"));
        textPanel.Children.Add(degPanel);
      }
      // Long locations are cut with an ellipsis at a width of 360.
      if (data.Location is { Value: var loc } && !data.UseSimpleCard) {
        var locText = new TextBlock { Text = loc, Foreground = textSecondary, FontSize = 10, Margin = new Thickness(0, 2, 0, 0), TextTrimming = TextTrimming.CharacterEllipsis, MaxWidth = 360.0 };
        textPanel.Children.Add(locText);
      }

      card.Child = row;

      // Builds a multi-line tooltip. For example, name "Base", publisher "P", version "1.0" and
      // tag 3 give "Base\nPublisher: P\nVersion: 1.0\nStatus: unused". The Status line is dropped
      // when statusInfo returned a null label. Unlike the card body, the tooltip shows the version
      // even on simple cards.
      var tip = (string.IsNullOrEmpty(data.Name) ? "(unknown)" : data.Name)
        + (string.IsNullOrEmpty(data.Publisher) ? "" : "\nPublisher: " + data.Publisher)
        + (string.IsNullOrEmpty(data.Version) ? "" : "\nVersion: " + data.Version)
        + ((statusLabel switch { { } sl0 => "\nStatus: " + sl0.Value, null => "" }));
      card.ToolTip = tip;

      // The value returned is whatever CardVisuals.finalizeForMsagl produces from the card.
      return CardVisuals.finalizeForMsagl(card);
    }

    /// <summary>
    /// Small pill used for the degree counts. Its fill is the accent color at alpha 34 and its text
    /// is monospace. The right margin of 4 separates adjacent badges.
    /// </summary>
    internal static Border degreeBadge(Brush textSec, Color accent, string text) => new Border {
      Background = new SolidColorBrush(Color.FromArgb(34, accent.R, accent.G, accent.B)),
      CornerRadius = new CornerRadius(7), Padding = new Thickness(6, 0, 6, 0),
      Margin = new Thickness(0, 0, 4, 0),
      Child = new TextBlock { Text = text, Foreground = textSec, FontSize = 10, FontFamily = new System.Windows.Media.FontFamily("Consolas, Cascadia Mono, Segoe UI") }
    };

    /// <summary>
    /// Immutable record of everything create reads. Each field is set once in the constructor and
    /// exposed through read-only properties. NoEquality and NoComparison mark it as having no
    /// structural equality or ordering.
    /// </summary>
    [Serializable]
    [NoEquality]
    [NoComparison]
    [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ModuleNodeCardData {
      internal string _name;
      internal string _publisher;
      internal string _version;
      internal FSharpOption<string> _target;
      internal ModuleNodeStatus _status;
      internal bool _isSymbolSource;
      internal int _inCount;
      internal int _outCount;
      internal bool _showDegrees;
      internal FSharpOption<string> _versionConstraint;
      internal bool _versionMismatch;
      internal bool _isHighlighted;
      internal bool _isConnectedToSelected;
      internal bool _isDimmed;
      internal FSharpOption<string> _location;
      internal ModuleRoleKind _role;
      internal bool _useSimpleCard;

      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 0)]
      public string Name => _name;
      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 1)]
      public string Publisher => _publisher;
      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 2)]
      public string Version => _version;
      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 3)]
      public FSharpOption<string> Target => _target;
      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 4)]
      public ModuleNodeStatus Status => _status;
      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 5)]
      public bool IsSymbolSource => _isSymbolSource;
      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 6)]
      public int InCount => _inCount;
      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 7)]
      public int OutCount => _outCount;
      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 8)]
      public bool ShowDegrees => _showDegrees;
      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 9)]
      public FSharpOption<string> VersionConstraint => _versionConstraint;
      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 10)]
      public bool VersionMismatch => _versionMismatch;
      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 11)]
      public bool IsHighlighted => _isHighlighted;
      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 12)]
      public bool IsConnectedToSelected => _isConnectedToSelected;
      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 13)]
      public bool IsDimmed => _isDimmed;
      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 14)]
      public FSharpOption<string> Location => _location;
      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 15)]
      public ModuleRoleKind Role => _role;
      [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Field, 16)]
      public bool UseSimpleCard => _useSimpleCard;

      /// <summary>
      /// Stores each argument as given, with no validation. Null or empty strings are handled later
      /// by create's IsNullOrEmpty checks, and null options count as absent.
      /// </summary>
      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ModuleNodeCardData))]
      public ModuleNodeCardData(
        string name, string publisher, string version, FSharpOption<string> target,
        ModuleNodeStatus status,
        bool isSymbolSource, int inCount, int outCount, bool showDegrees,
        FSharpOption<string> versionConstraint, bool versionMismatch,
        bool isHighlighted, bool isConnectedToSelected, bool isDimmed,
        FSharpOption<string> location,
        ModuleRoleKind role,
        bool useSimpleCard) {
        _name = name; _publisher = publisher; _version = version; _target = target; _status = status;
        _isSymbolSource = isSymbolSource; _inCount = inCount; _outCount = outCount; _showDegrees = showDegrees;
        _versionConstraint = versionConstraint; _versionMismatch = versionMismatch; _isHighlighted = isHighlighted; _isConnectedToSelected = isConnectedToSelected; _isDimmed = isDimmed;
        _location = location; _role = role; _useSimpleCard = useSimpleCard;
      }

      /// <summary>
      /// Formats the record with the F# "%+A" specifier, which prints its field names and values.
      /// </summary>
      public override string ToString() => ExtraTopLevelOperators.PrintFormatToString(
        new PrintfFormat<FSharpFunc<ModuleNodeCardData, string>, Unit, string, string, ModuleNodeCardData>("%+A")).Invoke(this);
    }
  }
}
