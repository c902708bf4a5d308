/*
 * Builds the WPF visual for one node in a procedural flow graph from an immutable NodeCardData
 * record. create is the entry point: it resolves brushes through skinBrush using a resource key
 * and an RGB triple, then stacks an optional module row, a name row with a kind badge, an optional
 * object row and optional expand chips inside a rounded Border. The Border goes through
 * CardVisuals.finalizeForMsagl before it is returned. strokeBrushForCard and kindStripeColorBrush
 * share the same switch on VisualKind.Tag, so border and badge agree for cards that are neither
 * matched nor dimmed. kindLabel and kindAccent map an ObjectType to a short code and a colour on
 * their own, without reading any card.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using PrismThickness = System.Windows.Thickness;
using PrismVerticalAlignment = System.Windows.VerticalAlignment;

namespace Vallavan.Prism.ViewModel {
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class ProceduralNodeCardFactory {
    /// <summary>
    /// Maps each listed ObjectType to a fixed three-letter upper-case code. No two listed cases
    /// share a code.
    /// </summary>
    public static string kindLabel(ObjectType objType) {
      switch (objType) {
        case ObjectType.Table:
        return "TBL";
        case ObjectType.TableExtension:
        return "TBX";
        case ObjectType.Page:
        return "PAG";
        case ObjectType.PageExtension:
        return "PGX";
        case ObjectType.Report:
        return "RPT";
        case ObjectType.ReportExtension:
        return "RPX";
        case ObjectType.Codeunit:
        return "COD";
        case ObjectType.XmlPort:
        return "XPT";
        case ObjectType.Query:
        return "QRY";
        case ObjectType.ControlAddIn:
        return "CAI";
        case ObjectType.Enum:
        return "ENM";
        case ObjectType.EnumExtension:
        return "ENX";
        case ObjectType.PageCustomization:
        return "PGC";
        case ObjectType.Profile:
        return "PRO";
        case ObjectType.ProfileExtension:
        return "PRX";
        case ObjectType.DotNet:
        return "NET";
        case ObjectType.Interface:
        return "ITF";
        case ObjectType.PermissionSet:
        return "PRM";
        case ObjectType.PermissionSetExtension:
        return "PMX";
        case ObjectType.Entitlement:
        return "ENT";
        // Any ObjectType value not listed above, including values added to the enum later, gets
        // the generic code rather than an exception.
        default:
        return "OBJ";
      }
    }

    /// <summary>
    /// Returns an opaque colour per object family. A base type and its extensions share one colour
    /// (Table and TableExtension, for example), and PageCustomization is grouped with the page
    /// family.
    /// </summary>
    public static System.Windows.Media.Color kindAccent(ObjectType objType) {
      switch (objType) {
        case ObjectType.Table:
        case ObjectType.TableExtension:
        return System.Windows.Media.Color.FromRgb(66, 139, 202);
        case ObjectType.Page:
        case ObjectType.PageExtension:
        case ObjectType.PageCustomization:
        return System.Windows.Media.Color.FromRgb(71, 156, 107);
        case ObjectType.Report:
        case ObjectType.ReportExtension:
        return System.Windows.Media.Color.FromRgb(139, 92, 196);
        case ObjectType.Codeunit:
        return System.Windows.Media.Color.FromRgb(201, 115, 28);
        case ObjectType.XmlPort:
        return System.Windows.Media.Color.FromRgb(22, 149, 154);
        case ObjectType.Query:
        return System.Windows.Media.Color.FromRgb(139, 87, 42);
        case ObjectType.Enum:
        case ObjectType.EnumExtension:
        return System.Windows.Media.Color.FromRgb(112, 112, 130);
        case ObjectType.Interface:
        return System.Windows.Media.Color.FromRgb(96, 96, 112);
        // Every type without its own case, such as Profile, DotNet or PermissionSet, shares this
        // one colour.
        default:
        return System.Windows.Media.Color.FromRgb(128, 112, 64);
      }
    }

    /// <summary>
    /// Picks the card border brush in a fixed order. Search-match state wins first, then dimming,
    /// then the node kind. Each branch passes skinBrush a skin resource key together with an RGB
    /// triple.
    /// </summary>
    internal static Brush strokeBrushForCard(NodeCardData data) {
      // IsMatch is tested before IsDimmed, so a card that is both matched and dimmed gets the
      // match stroke. create still lowers its opacity later.
      if (data.IsMatch) {
        Vallavan.Prism.Skin.Graph.Procedural.Color matchStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.MatchNodeStrokeColor;
        return ProceduralNodeCardFactory.skinBrush(matchStroke.ResourceKey, 34, 197, 94);
      }
      else if (data.IsDimmed) {
        return ProceduralNodeCardFactory.skinBrush("TextFillColorTertiaryBrush", 114, 114, 120);
      }
      else {
        // Branches on the raw union tag. Tags 2 through 9 each have a case, and 1 and any other
        // tag fall to the procedure stroke in the default branch.
        switch (data.VisualKind.Tag) {
          case 2:
          Vallavan.Prism.Skin.Graph.Procedural.Color triggerStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.TriggerStrokeColor;
          return ProceduralNodeCardFactory.skinBrush(triggerStroke.ResourceKey, 66, 200, 180);
          case 3:
          // Exact, case-sensitive comparison, so only a node named exactly "Commit" gets the
          // commit colour. "commit" or "Commit()" take the plain static-method colour.
          if (data.NameText == "Commit") {
            Vallavan.Prism.Skin.Graph.Procedural.Color commitStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.CommitStaticMethodStrokeColor;
            return ProceduralNodeCardFactory.skinBrush(commitStroke.ResourceKey, 245, 158, 11);
          }
          else {
            Vallavan.Prism.Skin.Graph.Procedural.Color staticStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.StaticMethodStrokeColor;
            return ProceduralNodeCardFactory.skinBrush(staticStroke.ResourceKey, 139, 255, 139);
          }
          case 7:
          // Matches "Delete" and any name starting with "Delete(", such as "Delete(true)".
          // "DeleteAll" does not match and gets the ordinary dispatch stroke.
          if (data.NameText == "Delete" || data.NameText.StartsWith("Delete(")) {
            Vallavan.Prism.Skin.Graph.Procedural.Color deleteStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.DeleteDispatchStrokeColor;
            return ProceduralNodeCardFactory.skinBrush(deleteStroke.ResourceKey, 208, 58, 58);
          }
          else {
            Vallavan.Prism.Skin.Graph.Procedural.Color dispatchStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.DispatchStrokeColor;
            return ProceduralNodeCardFactory.skinBrush(dispatchStroke.ResourceKey, 112, 112, 130);
          }
          case 8:
          Vallavan.Prism.Skin.Graph.Procedural.Color eventStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.DispatchIsEventPublisherStrokeColor;
          return ProceduralNodeCardFactory.skinBrush(eventStroke.ResourceKey, 245, 158, 11);
          case 4:
          Vallavan.Prism.Skin.Graph.Procedural.Color queryStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.QueryDataItemStrokeColor;
          return ProceduralNodeCardFactory.skinBrush(queryStroke.ResourceKey, 20, 184, 166);
          case 5:
          Vallavan.Prism.Skin.Graph.Procedural.Color pageStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.PagePartControlStrokeColor;
          return ProceduralNodeCardFactory.skinBrush(pageStroke.ResourceKey, 96, 205, 255);
          case 6:
          Vallavan.Prism.Skin.Graph.Procedural.Color propStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.PropertyStrokeColor;
          return ProceduralNodeCardFactory.skinBrush(propStroke.ResourceKey, 200, 144, 64);
          case 9:
          Vallavan.Prism.Skin.Graph.Procedural.Color unknownStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.UnknownStrokeColor;
          return ProceduralNodeCardFactory.skinBrush(unknownStroke.ResourceKey, 112, 112, 130);
          // Covers tag 1 and any tag not listed, using the same RGB triple as the page-part case.
          default:
          Vallavan.Prism.Skin.Graph.Procedural.Color procStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.ProcedureStrokeColor;
          return ProceduralNodeCardFactory.skinBrush(procStroke.ResourceKey, 96, 205, 255);
        }
      }
    }

    /// <summary>
    /// Same kind switch as in strokeBrushForCard, but without the match and dimmed overrides. The
    /// badge and expand chips therefore keep the kind colour while the border shows match or dim
    /// state. Editing one switch without the other makes the two disagree for plain cards.
    /// </summary>
    internal static Brush kindStripeColorBrush(NodeCardData data) {
      switch (data.VisualKind.Tag) {
        case 2:
        Vallavan.Prism.Skin.Graph.Procedural.Color triggerStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.TriggerStrokeColor;
        return ProceduralNodeCardFactory.skinBrush(triggerStroke.ResourceKey, 66, 200, 180);
        case 3:
        if (data.NameText == "Commit") {
          Vallavan.Prism.Skin.Graph.Procedural.Color commitStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.CommitStaticMethodStrokeColor;
          return ProceduralNodeCardFactory.skinBrush(commitStroke.ResourceKey, 245, 158, 11);
        }
        else {
          Vallavan.Prism.Skin.Graph.Procedural.Color staticStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.StaticMethodStrokeColor;
          return ProceduralNodeCardFactory.skinBrush(staticStroke.ResourceKey, 139, 255, 139);
        }
        case 7:
        if (data.NameText == "Delete" || data.NameText.StartsWith("Delete(")) {
          Vallavan.Prism.Skin.Graph.Procedural.Color deleteStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.DeleteDispatchStrokeColor;
          return ProceduralNodeCardFactory.skinBrush(deleteStroke.ResourceKey, 208, 58, 58);
        }
        else {
          Vallavan.Prism.Skin.Graph.Procedural.Color dispatchStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.DispatchStrokeColor;
          return ProceduralNodeCardFactory.skinBrush(dispatchStroke.ResourceKey, 112, 112, 130);
        }
        case 8:
        Vallavan.Prism.Skin.Graph.Procedural.Color eventStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.DispatchIsEventPublisherStrokeColor;
        return ProceduralNodeCardFactory.skinBrush(eventStroke.ResourceKey, 245, 158, 11);
        case 4:
        Vallavan.Prism.Skin.Graph.Procedural.Color queryStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.QueryDataItemStrokeColor;
        return ProceduralNodeCardFactory.skinBrush(queryStroke.ResourceKey, 20, 184, 166);
        case 5:
        Vallavan.Prism.Skin.Graph.Procedural.Color pageStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.PagePartControlStrokeColor;
        return ProceduralNodeCardFactory.skinBrush(pageStroke.ResourceKey, 96, 205, 255);
        case 6:
        Vallavan.Prism.Skin.Graph.Procedural.Color propStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.PropertyStrokeColor;
        return ProceduralNodeCardFactory.skinBrush(propStroke.ResourceKey, 200, 144, 64);
        case 9:
        Vallavan.Prism.Skin.Graph.Procedural.Color unknownStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.UnknownStrokeColor;
        return ProceduralNodeCardFactory.skinBrush(unknownStroke.ResourceKey, 112, 112, 130);
        default:
        Vallavan.Prism.Skin.Graph.Procedural.Color procStroke = Vallavan.Prism.Skin.Graph.Procedural.Color.ProcedureStrokeColor;
        return ProceduralNodeCardFactory.skinBrush(procStroke.ResourceKey, 96, 205, 255);
      }
    }

    /// <summary>
    /// Assembles the card top to bottom: optional module row, name row, optional object row,
    /// optional expand row. Dimming is applied last, and the result goes through finalizeForMsagl.
    /// Each call builds new elements and brush objects, apart from whatever skinBrush returns, so
    /// cards do not share element instances.
    /// </summary>
    public static FrameworkElement create(NodeCardData data) {
      Brush cardBg = ProceduralNodeCardFactory.skinBrush("CardBackgroundFillColorDefaultBrush", 59, 59, 66);
      Brush valueFg = ProceduralNodeCardFactory.skinBrush("TextFillColorPrimaryBrush", 255, 255, 255);
      Brush textSec = ProceduralNodeCardFactory.skinBrush("TextFillColorSecondaryBrush", 176, 176, 176);
      Brush strokeBrush = ProceduralNodeCardFactory.strokeBrushForCard(data);
      // A matched card gets a thicker border, 2.5 against 1.5, so it stands out even when the
      // stroke colour alone is hard to see.
      double strokeThickness;
      if (data.IsMatch) {
        strokeThickness = 2.5;
      }
      else {
        strokeThickness = 1.5;
      }

      DropShadowEffect shadow;
      // When the system reports client-area animations as off, the card gets no shadow at all. The
      // origin or selected glow then disappears too, leaving only border colour and thickness to
      // show state.
      if (SystemParameters.ClientAreaAnimation) {
        if (data.IsOrigin || data.IsSelected) {
          Brush accentBrush = ProceduralNodeCardFactory.skinBrush("AccentFillColorDefaultBrush", 96, 205, 255);
          System.Windows.Media.Color accentColor;
          // The glow needs a Color, not a Brush. If the accent resource is not a SolidColorBrush,
          // for example a gradient, the same RGB triple that was passed to skinBrush is used
          // directly.
          SolidColorBrush accentSolid = accentBrush as SolidColorBrush;
          if (accentSolid != null) {
            SolidColorBrush sb = accentSolid;
            accentColor = sb.Color;
          }
          else {
            accentColor = System.Windows.Media.Color.FromRgb(96, 205, 255);
          }

          DropShadowEffect highlightShadow = new DropShadowEffect();
          highlightShadow.Color = accentColor;
          highlightShadow.BlurRadius = 22;
          // Depth 0 centres the blur around the card, so it reads as a glow on all sides rather
          // than a drop shadow. The default shadow below uses depth 1.5 and a low opacity instead.
          highlightShadow.ShadowDepth = 0;
          highlightShadow.Opacity = 0.85;
          highlightShadow.RenderingBias = RenderingBias.Performance;
          shadow = highlightShadow;
        }
        else {
          DropShadowEffect defaultShadow = new DropShadowEffect();
          defaultShadow.Color = System.Windows.Media.Colors.Black;
          defaultShadow.BlurRadius = 10;
          defaultShadow.ShadowDepth = 1.5;
          defaultShadow.Opacity = 0.22;
          defaultShadow.RenderingBias = RenderingBias.Performance;
          shadow = defaultShadow;
        }
      }
      else {
        shadow = null;
      }

      Effect? cardEffect = shadow;
      Border card = new Border();
      card.Background = cardBg;
      card.BorderBrush = strokeBrush;
      card.BorderThickness = new PrismThickness(strokeThickness);
      card.CornerRadius = new System.Windows.CornerRadius(10);
      card.Padding = new PrismThickness(12, 8, 12, 8);
      card.SnapsToDevicePixels = true;
      card.Effect = cardEffect;
      Border border = card;
      Brush stripeBrush = ProceduralNodeCardFactory.kindStripeColorBrush(data);
      Brush labelFg;
      // Dispatch badges always use white text. Every other kind picks black or white from the
      // perceived brightness of the stripe colour, so the badge text stays readable.
      if (Equals(data.VisualKind, VisualFlowNodeKind.Dispatch)) {
        labelFg = System.Windows.Media.Brushes.White;
      }
      else {
        // This cast requires kindStripeColorBrush to return a SolidColorBrush. The same
        // requirement applies wherever stripeBrush is cast below, for the name suffix and the
        // expand chips.
        System.Windows.Media.Color sc = ((System.Windows.Media.SolidColorBrush)stripeBrush).Color;
        // Weighted luma scaled to 0 to 1. For a stripe of (66,200,180): 19.73 + 117.4 + 20.52 =
        // 157.65, divided by 255 gives 0.62, above 0.5, so the text is black. For (208,58,58) the
        // value is 0.40, so the text is white.
        double lum = (0.299 * (double)sc.R + 0.587 * (double)sc.G + 0.114 * (double)sc.B) / 255.0;
        if (lum > 0.5) {
          labelFg = System.Windows.Media.Brushes.Black;
        }
        else {
          labelFg = System.Windows.Media.Brushes.White;
        }
      }

      StackPanel stack = new StackPanel();
      stack.Orientation = System.Windows.Controls.Orientation.Vertical;
      // Each part of the module row needs both its PrismSettings toggle on and a non-empty value.
      // A null or empty value hides its part even when the setting is enabled.
      bool showTopPubRow;
      if (PrismSettings.Instance.ShowProceduralNodePublisher) {
        showTopPubRow = !string.IsNullOrEmpty(data.ModulePublisher);
      }
      else {
        showTopPubRow = false;
      }

      bool showTopNameRow;
      if (PrismSettings.Instance.ShowProceduralNodeName) {
        showTopNameRow = !string.IsNullOrEmpty(data.ModuleName);
      }
      else {
        showTopNameRow = false;
      }

      bool showTopVerRow;
      if (PrismSettings.Instance.ShowProceduralNodeVersion) {
        showTopVerRow = !string.IsNullOrEmpty(data.ModuleVersion);
      }
      else {
        showTopVerRow = false;
      }

      if (showTopPubRow || showTopNameRow || showTopVerRow) {
        // Parts are added in a fixed order: publisher, name, then version with a "v" prefix. The
        // joined label always lists them in that order.
        ListCollector<string> topParts = new ListCollector<string>();
        if (showTopPubRow) {
          topParts.Add(data.ModulePublisher);
        }

        if (showTopNameRow) {
          topParts.Add(data.ModuleName);
        }

        if (showTopVerRow) {
          topParts.Add("v" + data.ModuleVersion);
        }

        FSharpList<string> topList = topParts.Close();
        // Joins the chosen parts with a spaced middle dot. With publisher "P" and version "2.1"
        // shown and name hidden, the label is "P · v2.1".
        string topLabel = StringModule.Concat(" · ", ((System.Collections.Generic.IEnumerable<string>)topList));
        if (!string.IsNullOrEmpty(topLabel)) {
          stack.Children.Add(
              new TextBlock
              {
                Text = topLabel,
                Foreground = textSec,
                FontSize = 9.5,
                Margin = new PrismThickness(0, 0, 0, 1),
                TextTrimming = TextTrimming.CharacterEllipsis,
                MaxWidth = 280,
              });
        }
      }

      StackPanel nameRow = new StackPanel();
      nameRow.Orientation = System.Windows.Controls.Orientation.Horizontal;
      // Static-method nodes get no kind badge, so their name row holds only the name text.
      if (!Equals(data.VisualKind, VisualFlowNodeKind.StaticMethod)) {
        string kindBadgeLabel;
        // Short lower-case badge text per tag. Tags 1 and 8 both read "pub", tag 9 shows "?", and
        // the default, which also covers tag 3 if it reaches here, shows "proc".
        switch (data.VisualKind.Tag) {
          case 1:
          kindBadgeLabel = "pub";
          break;
          case 2:
          kindBadgeLabel = "trig";
          break;
          case 4:
          kindBadgeLabel = "qry";
          break;
          case 5:
          kindBadgeLabel = "page";
          break;
          case 6:
          kindBadgeLabel = "prop";
          break;
          case 7:
          kindBadgeLabel = "run";
          break;
          case 8:
          kindBadgeLabel = "pub";
          break;
          case 9:
          kindBadgeLabel = "?";
          break;
          default:
          kindBadgeLabel = "proc";
          break;
        }

        nameRow.Children.Add(
            new Border
            {
              Background = stripeBrush,
              CornerRadius = new System.Windows.CornerRadius(4),
              Padding = new PrismThickness(5, 1, 5, 1),
              Margin = new PrismThickness(0, 0, 8, 0),
              VerticalAlignment = PrismVerticalAlignment.Center,
              Child = new TextBlock
              {
                Text = kindBadgeLabel,
                Foreground = labelFg,
                FontWeight = FontWeights.Bold,
                FontSize = 9.5,
                FontFamily = new System.Windows.Media.FontFamily("Consolas, Cascadia Mono, Segoe UI"),
              },
            });
      }

      // The name is capped at 280 device-independent pixels and cut with an ellipsis, so long
      // names cannot widen the card past the width used by the other rows.
      TextBlock nameText = new TextBlock();
      nameText.Foreground = valueFg;
      nameText.FontWeight = FontWeights.SemiBold;
      nameText.FontSize = 14;
      nameText.VerticalAlignment = PrismVerticalAlignment.Center;
      nameText.TextTrimming = TextTrimming.CharacterEllipsis;
      nameText.MaxWidth = 280;
      TextBlock nameLabel = nameText;
      nameLabel.Inlines.Add(
          new Run
          {
            Text = data.NameText,
            BaselineAlignment = BaselineAlignment.Center,
          });
      // An optional suffix is appended to the same TextBlock as a second Run. It is trimmed
      // together with the name and tinted with the kind colour.
      if (!string.IsNullOrEmpty(data.NameSuffix)) {
        System.Windows.Media.Color stripeColor = ((System.Windows.Media.SolidColorBrush)stripeBrush).Color;
        // Alpha 187 of 255 is about 73% opacity, so the suffix looks lighter than the stripe
        // colour and reads as secondary to the name.
        System.Windows.Media.Color suffixColor = System.Windows.Media.Color.FromArgb(187, stripeColor.R, stripeColor.G, stripeColor.B);
        // The leading non-breaking space keeps the suffix on the same visual line as the name and
        // separated from it.
        nameLabel.Inlines.Add(
            new Run
            {
              Text = "\u00A0" + data.NameSuffix,
              BaselineAlignment = BaselineAlignment.Center,
              Foreground = new System.Windows.Media.SolidColorBrush(suffixColor),
              FontSize = 12,
              FontStyle = FontStyles.Italic,
              FontWeight = FontWeights.Normal,
              FontFamily = new System.Windows.Media.FontFamily("Consolas, Cascadia Mono, Segoe UI"),
            });
      }

      nameRow.Children.Add(nameLabel);
      stack.Children.Add(nameRow);
      // The object row appears only when at least one of ObjectName and ObjectTypeMnemonic is
      // non-empty and the node is not a static method.
      bool showNameName;
      if (!string.IsNullOrEmpty(data.ObjectName) || !string.IsNullOrEmpty(data.ObjectTypeMnemonic)) {
        showNameName = !Equals(data.VisualKind, VisualFlowNodeKind.StaticMethod);
      }
      else {
        showNameName = false;
      }

      if (showNameName) {
        string nameBottomLabel;
        // Uses whichever part is present. With both present the row reads mnemonic, a spaced
        // middle dot, then the name, for example "TBL · Customer" when given those values.
        if (string.IsNullOrEmpty(data.ObjectName)) {
          nameBottomLabel = data.ObjectTypeMnemonic;
        }
        else if (string.IsNullOrEmpty(data.ObjectTypeMnemonic)) {
          nameBottomLabel = data.ObjectName;
        }
        else {
          nameBottomLabel = data.ObjectTypeMnemonic + " · " + data.ObjectName;
        }

        stack.Children.Add(
            new TextBlock
            {
              Text = nameBottomLabel,
              Foreground = textSec,
              FontSize = 10,
              Margin = new PrismThickness(0, 2, 0, 0),
              TextTrimming = TextTrimming.CharacterEllipsis,
              MaxWidth = 280,
            });
      }

      // The expand row is needed if there are hidden inbound nodes, hidden outbound nodes, or a
      // positive count of unexplored outbound nodes.
      bool hasExpand;
      if (!data.HasHiddenInFlow) {
        hasExpand = data.HasHiddenOutFlow;
      }
      else {
        hasExpand = true;
      }

      // A zero or negative UnexploredOutFlowCount adds nothing here; only a value above zero turns
      // the row on by itself.
      hasExpand = hasExpand || data.UnexploredOutFlowCount > 0;
      if (hasExpand) {
        StackPanel expandRow = new StackPanel();
        expandRow.Orientation = System.Windows.Controls.Orientation.Horizontal;
        expandRow.Margin = new PrismThickness(0, 3, 0, 0);
        System.Windows.Media.Color kindColor = ((System.Windows.Media.SolidColorBrush)stripeBrush).Color;
        if (data.HasHiddenInFlow) {
          expandRow.Children.Add(ProceduralNodeCardFactory.expandChip(textSec, kindColor, "←"));
        }

        // A positive count produces a chip with the number, for example "→ +3" for 3. Without a
        // count, a hidden outbound flow gets a chip with no number. At most one outbound chip is
        // shown.
        if (data.UnexploredOutFlowCount > 0) {
          expandRow.Children.Add(
              ProceduralNodeCardFactory.expandChip(
                  textSec, kindColor, Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("→ +%d")).Invoke(data.UnexploredOutFlowCount)));
        }
        else if (data.HasHiddenOutFlow) {
          expandRow.Children.Add(ProceduralNodeCardFactory.expandChip(textSec, kindColor, "→ +"));
        }

        stack.Children.Add(expandRow);
      }

      border.Child = stack;
      // Dimming lowers the opacity of the whole border, so text, badge and shadow fade together.
      // This is set after all children are added.
      if (data.IsDimmed) {
        border.Opacity = 0.22;
      }

      // The finished Border is passed to CardVisuals.finalizeForMsagl, and whatever that returns
      // becomes the card element.
      return CardVisuals.finalizeForMsagl(border);
    }

    /// <summary>
    /// Builds a small rounded chip tinted from the kind colour, used for the expand indicators. Its
    /// text uses the secondary text brush rather than the kind colour.
    /// </summary>
    internal static Border expandChip(Brush textSec, System.Windows.Media.Color kindColor, string text) {
      Border border = new Border();
      // The fill uses alpha 34 (about 13%) and the outline alpha 102 (40%) of the same RGB, so the
      // chip stays faint over the card background while its edge remains visible.
      border.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(34, kindColor.R, kindColor.G, kindColor.B));
      border.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(102, kindColor.R, kindColor.G, kindColor.B));
      border.BorderThickness = new PrismThickness(1);
      border.CornerRadius = new System.Windows.CornerRadius(7);
      border.Padding = new PrismThickness(5, 0, 5, 0);
      border.Margin = new PrismThickness(0, 0, 4, 0);
      Border chip = border;
      chip.Child = new TextBlock
      {
        Text = text,
        Foreground = textSec,
        FontSize = 10,
        FontFamily = new System.Windows.Media.FontFamily("Consolas, Cascadia Mono, Segoe UI"),
      };
      return chip;
    }

    /// <summary>
    /// Immutable input record for create. Every value is set once by the constructor and exposed
    /// through read-only properties. It is marked with F#'s NoEquality and NoComparison attributes,
    /// so F# code cannot compare two instances with = or ordering operators.
    /// </summary>
    [Serializable]
    [NoEquality]
    [NoComparison]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class NodeCardData {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string nameText;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string nameSuffix;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string objectTypeMnemonic;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal System.Windows.Media.Color objectTypeAccent;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string objectName;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string modulePublisher;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string moduleVersion;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string moduleName;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal bool hasHiddenInFlow;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal bool hasHiddenOutFlow;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int unexploredOutFlowCount;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal VisualFlowNodeKind visualKind;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal bool isOrigin;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal bool isSelected;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal bool isMatch;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal bool useSimple;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal bool isDimmed;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public string NameText { [DebuggerNonUserCode] get {
      return this.nameText;
    } }

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public string NameSuffix { [DebuggerNonUserCode] get {
      return this.nameSuffix;
    } }

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public string ObjectTypeMnemonic { [DebuggerNonUserCode] get {
      return this.objectTypeMnemonic;
    } }

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public System.Windows.Media.Color ObjectTypeAccent { [DebuggerNonUserCode] get {
      return this.objectTypeAccent;
    } }

      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public string ObjectName { [DebuggerNonUserCode] get {
      return this.objectName;
    } }

      [CompilationMapping(SourceConstructFlags.Field, 5)]
      public string ModulePublisher { [DebuggerNonUserCode] get {
      return this.modulePublisher;
    } }

      [CompilationMapping(SourceConstructFlags.Field, 6)]
      public string ModuleVersion { [DebuggerNonUserCode] get {
      return this.moduleVersion;
    } }

      [CompilationMapping(SourceConstructFlags.Field, 7)]
      public string ModuleName { [DebuggerNonUserCode] get {
      return this.moduleName;
    } }

      [CompilationMapping(SourceConstructFlags.Field, 8)]
      public bool HasHiddenInFlow { [DebuggerNonUserCode] get {
      return this.hasHiddenInFlow;
    } }

      [CompilationMapping(SourceConstructFlags.Field, 9)]
      public bool HasHiddenOutFlow { [DebuggerNonUserCode] get {
      return this.hasHiddenOutFlow;
    } }

      /// <summary>
      /// create shows a numbered outbound chip only when this is above zero. At zero or below,
      /// HasHiddenOutFlow alone decides whether an outbound chip without a number appears.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 10)]
      public int UnexploredOutFlowCount { [DebuggerNonUserCode] get {
      return this.unexploredOutFlowCount;
    } }

      /// <summary>
      /// Read both through its Tag number in the kind switches and through Equals against the
      /// Dispatch and StaticMethod cases in create.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 11)]
      public VisualFlowNodeKind VisualKind { [DebuggerNonUserCode] get {
      return this.visualKind;
    } }

      [CompilationMapping(SourceConstructFlags.Field, 12)]
      public bool IsOrigin { [DebuggerNonUserCode] get {
      return this.isOrigin;
    } }

      [CompilationMapping(SourceConstructFlags.Field, 13)]
      public bool IsSelected { [DebuggerNonUserCode] get {
      return this.isSelected;
    } }

      [CompilationMapping(SourceConstructFlags.Field, 14)]
      public bool IsMatch { [DebuggerNonUserCode] get {
      return this.isMatch;
    } }

      [CompilationMapping(SourceConstructFlags.Field, 15)]
      public bool UseSimple { [DebuggerNonUserCode] get {
      return this.useSimple;
    } }

      /// <summary>
      /// When true, create sets the card opacity to 0.22 and, unless IsMatch is also true, gives it
      /// the tertiary text stroke.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 16)]
      public bool IsDimmed { [DebuggerNonUserCode] get {
      return this.isDimmed;
    } }

      /// <summary>
      /// DynamicDependency tells the .NET trimmer to keep every field and property of this type.
      /// This keeps reflection-based formatting, such as the one in ToString, able to see all
      /// members.
      /// </summary>
      [DynamicDependency(
          DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields |
          DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
          typeof(ProceduralNodeCardFactory.NodeCardData))]
      public NodeCardData(
          string nameText,
          string nameSuffix,
          string objectTypeMnemonic,
          System.Windows.Media.Color objectTypeAccent,
          string objectName,
          string modulePublisher,
          string moduleVersion,
          string moduleName,
          bool hasHiddenInFlow,
          bool hasHiddenOutFlow,
          int unexploredOutFlowCount,
          VisualFlowNodeKind visualKind,
          bool isOrigin,
          bool isSelected,
          bool isMatch,
          bool useSimple,
          bool isDimmed) {
        this.nameText = nameText;
        this.nameSuffix = nameSuffix;
        this.objectTypeMnemonic = objectTypeMnemonic;
        this.objectTypeAccent = objectTypeAccent;
        this.objectName = objectName;
        this.modulePublisher = modulePublisher;
        this.moduleVersion = moduleVersion;
        this.moduleName = moduleName;
        this.hasHiddenInFlow = hasHiddenInFlow;
        this.hasHiddenOutFlow = hasHiddenOutFlow;
        this.unexploredOutFlowCount = unexploredOutFlowCount;
        this.visualKind = visualKind;
        this.isOrigin = isOrigin;
        this.isSelected = isSelected;
        this.isMatch = isMatch;
        this.useSimple = useSimple;
        this.isDimmed = isDimmed;
      }

      /// <summary>
      /// Formats the record with F#'s "%+A" structured printing, listing every field by name, which
      /// is useful when inspecting card inputs in logs or the debugger.
      /// </summary>
      public override string ToString() {
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<NodeCardData, string>, Unit, string, string, NodeCardData>("%+A")).Invoke(
            this);
      }
    }
  }
}
