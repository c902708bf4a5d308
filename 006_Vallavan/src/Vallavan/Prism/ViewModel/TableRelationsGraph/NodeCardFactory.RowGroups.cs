using CommunityToolkit.Mvvm.Messaging;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.ViewModel.GraphControl;
using Vallavan.Prism.ViewModel.TableRelationsGraph;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Vallavan.Prism.ViewModel.TableRelationsGraph;

public static partial class NodeCardFactory {
    /// <summary>
    /// Orders first by case tag (Own &lt; Extension &lt; Inbound &lt; DataItem &lt; TableElement),
    /// then by the case's names with ordinal comparison. Ordinal comparison keeps the order
    /// independent of culture. Both arguments must be non-null.
    /// </summary>
    internal static int CompareRowGroups(RowGroup @this, RowGroup obj) {
        int a = @this._tag;
        int b = obj._tag;
        // Tags lie between 0 and 4, so the subtraction cannot overflow and its sign gives the
        // order.
        if (a != b)
            return a - b;
        switch (@this.Tag) {
            case 1: {
                    RowGroup.Extension thisItem = (RowGroup.Extension)@this;
                    RowGroup.Extension otherItem = (RowGroup.Extension)obj;
                    return string.CompareOrdinal(thisItem._name, otherItem._name);
                }
            case 2: {
                    RowGroup.Inbound thisItem = (RowGroup.Inbound)@this;
                    RowGroup.Inbound otherItem = (RowGroup.Inbound)obj;
                    return string.CompareOrdinal(thisItem._sourceName, otherItem._sourceName);
                }
            case 3: {
                    RowGroup.DataItem thisItem = (RowGroup.DataItem)@this;
                    RowGroup.DataItem otherItem = (RowGroup.DataItem)obj;
                    return string.CompareOrdinal(thisItem._name, otherItem._name);
                }
            case 4: {
                    // Element name is the primary key and table name breaks ties. The hash
                    // combines them the other way round, which is harmless: equal values still
                    // give equal hashes.
                    RowGroup.TableElement thisItem = (RowGroup.TableElement)@this;
                    RowGroup.TableElement otherItem = (RowGroup.TableElement)obj;
                    int num = string.CompareOrdinal(thisItem._elementName, otherItem._elementName);
                    if (num != 0)
                        return num;
                    return string.CompareOrdinal(thisItem._tableName, otherItem._tableName);
                }
            // Own carries no data, so two Own values with equal tags are equal.
            default:
                return 0;
        }
    }

    /// <summary>
    /// Same ordering as CompareRowGroups, used by IStructuralComparable. The comparer argument is
    /// not consulted. A null obj sorts this value after it.
    /// </summary>
    internal static int CompareRowGroupsWith(RowGroup @this, object obj, RowGroup objTemp) {
        if ((RowGroup)obj == null)
            return 1;
        int a = @this._tag;
        int b = objTemp._tag;
        if (a != b)
            return a - b;
        switch (@this.Tag) {
            case 1: {
                    RowGroup.Extension thisItem = (RowGroup.Extension)@this;
                    RowGroup.Extension otherItem = (RowGroup.Extension)objTemp;
                    return string.CompareOrdinal(thisItem._name, otherItem._name);
                }
            case 2: {
                    RowGroup.Inbound thisItem = (RowGroup.Inbound)@this;
                    RowGroup.Inbound otherItem = (RowGroup.Inbound)objTemp;
                    return string.CompareOrdinal(thisItem._sourceName, otherItem._sourceName);
                }
            case 3: {
                    RowGroup.DataItem thisItem = (RowGroup.DataItem)@this;
                    RowGroup.DataItem otherItem = (RowGroup.DataItem)objTemp;
                    return string.CompareOrdinal(thisItem._name, otherItem._name);
                }
            case 4: {
                    RowGroup.TableElement thisItem = (RowGroup.TableElement)@this;
                    RowGroup.TableElement otherItem = (RowGroup.TableElement)objTemp;
                    int num = string.CompareOrdinal(thisItem._elementName, otherItem._elementName);
                    if (num != 0)
                        return num;
                    return string.CompareOrdinal(thisItem._tableName, otherItem._tableName);
                }
            default:
                return 0;
        }
    }

    internal static int HashRowGroup(RowGroup @this) {
        int a = 0;
        switch (@this.Tag) {
            case 1: {
                    RowGroup.Extension item = (RowGroup.Extension)@this;
                    a = 1;
                    string text = item._name;
                    int num = (text != null) ? text.GetHashCode() : 0;
                    // Same mixing step in every case: the seed is the case tag, so two cases
                    // holding equal names still hash apart. For tag 1: (1 << 6) + (1 >> 2) = 64 +
                    // 0 = 64, so the result is the constant + name hash + 64. Overflow wraps,
                    // since the code runs unchecked.
                    a = -1640531527 + (num + ((a << 6) + (a >> 2)));
                    return a;
                }
            case 2: {
                    RowGroup.Inbound item = (RowGroup.Inbound)@this;
                    a = 2;
                    string text = item._sourceName;
                    int num = (text != null) ? text.GetHashCode() : 0;
                    a = -1640531527 + (num + ((a << 6) + (a >> 2)));
                    return a;
                }
            case 3: {
                    RowGroup.DataItem item = (RowGroup.DataItem)@this;
                    a = 3;
                    string text = item._name;
                    int num = (text != null) ? text.GetHashCode() : 0;
                    a = -1640531527 + (num + ((a << 6) + (a >> 2)));
                    return a;
                }
            // Table name is mixed in first, then element name, each through the same step as the
            // single-name cases.
            case 4: {
                    RowGroup.TableElement item = (RowGroup.TableElement)@this;
                    a = 4;
                    string tableName = item._tableName;
                    // A null name counts as hash 0, so a null name never throws here.
                    int tableHash = (tableName != null) ? tableName.GetHashCode() : 0;
                    a = -1640531527 + (tableHash + ((a << 6) + (a >> 2)));
                    string elementName = item._elementName;
                    int elementHash = (elementName != null) ? elementName.GetHashCode() : 0;
                    a = -1640531527 + (elementHash + ((a << 6) + (a >> 2)));
                    return a;
                }
            default:
                // Only Own reaches this, and it hashes to its tag, 0.
                return @this._tag;
        }
    }

    /// <summary>Key that groups the rows of a node card.</summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public partial class RowGroup : IEquatable<RowGroup>, IStructuralEquatable, IComparable<RowGroup>, IComparable, IStructuralComparable {
        /// <summary>
        /// Case discriminator, 0 to 4. Equality, ordering and hashing all branch on it, so it must
        /// match the nested case type.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        /// <summary>
        /// Own has no fields, so a single shared instance stands for every Own value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly RowGroup _unique_Own = new RowGroup(0);

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RowGroup))]
        [DebuggerNonUserCode]
        internal RowGroup(int _tag) {
            this._tag = _tag;
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static RowGroup Own {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            [DebuggerNonUserCode]
            get {
                return _unique_Own;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsOwn {
            [DebuggerNonUserCode]
            get {
                return Tag == 0;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        [DebuggerNonUserCode]
        public static RowGroup NewExtension(string _name) {
            return new RowGroup.Extension(_name);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsExtension {
            [DebuggerNonUserCode]
            get {
                return Tag == 1;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        [DebuggerNonUserCode]
        public static RowGroup NewInbound(string _sourceName) {
            return new RowGroup.Inbound(_sourceName);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsInbound {
            [DebuggerNonUserCode]
            get {
                return Tag == 2;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        [DebuggerNonUserCode]
        public static RowGroup NewDataItem(string _name) {
            return new RowGroup.DataItem(_name);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsDataItem {
            [DebuggerNonUserCode]
            get {
                return Tag == 3;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        [DebuggerNonUserCode]
        public static RowGroup NewTableElement(string _elementName, string _tableName) {
            return new RowGroup.TableElement(_elementName, _tableName);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsTableElement {
            [DebuggerNonUserCode]
            get {
                return Tag == 4;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag {
            [DebuggerNonUserCode]
            get {
                return _tag;
            }
        }

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RowGroup, string>>(new PrintfFormat<FSharpFunc<RowGroup, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RowGroup, string>>(new PrintfFormat<FSharpFunc<RowGroup, string>, Unit, string, string, RowGroup>("%+A")).Invoke(this);
        }

        /// <summary>
        /// The null checks on this mirror the structural-comparison pattern: null sorts before any
        /// value, and two nulls compare equal.
        /// </summary>
        public int CompareTo(RowGroup obj) {
            if (this != null) {
                if (obj != null)
                    return CompareRowGroups(this, obj);
                else return 1;
            }
            else if (obj != null)
                return -1;
            else
                return 0;
        }

        /// <summary>
        /// Throws InvalidCastException when obj is not a RowGroup. A null obj sorts this value
        /// after it.
        /// </summary>
        public int CompareTo(object obj) {
            return CompareTo((RowGroup)obj);
        }

        /// <summary>
        /// The cast runs before the null checks, so a non-RowGroup argument throws here, not inside
        /// the comparison.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) {
            RowGroup RowGroupTemp = (RowGroup)obj;
            if (this != null)
                return CompareRowGroupsWith(this, obj, RowGroupTemp);
            if ((RowGroup)obj != null)
                return -1;
            return 0;
        }

        /// <summary>
        /// The comparer is not consulted. Hashing depends only on the case and its names, the same
        /// parts the comparisons use.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
            if (this != null)
                return HashRowGroup(this);
            return 0;
        }
    }

    /// <summary>Navigation target for a field row: the table it refers to, the related field on that
    /// table (if identified), and whether the target is currently shown in the graph.</summary>
    [Serializable]
    [NoEquality]
    [NoComparison]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class FieldNavTarget {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string targetTable;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<string> relatedField;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool isTargetShown;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string TargetTable {
            [DebuggerNonUserCode]
            get {
                return targetTable;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpOption<string> RelatedField {
            [DebuggerNonUserCode]
            get {
                return relatedField;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public bool IsTargetShown {
            [DebuggerNonUserCode]
            get {
                return isTargetShown;
            }
        }

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FieldNavTarget))]
        public FieldNavTarget(string targetTable, FSharpOption<string> relatedField, bool isTargetShown) {
            this.targetTable = targetTable;
            this.relatedField = relatedField;
            this.isTargetShown = isTargetShown;
        }

        public override string ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FieldNavTarget, string>>(new PrintfFormat<FSharpFunc<FieldNavTarget, string>, Unit, string, string, FieldNavTarget>("%+A")).Invoke(this);
        }
    }

    /// <summary>Tooltip text for a field row: a primary-key marker, then the relation detail and/or
    /// the navigation target. Null when there is nothing to show.</summary>
    internal static string? FieldRowToolTip(FSharpOption<RelationKind> relationDetail, bool isPrimaryKey, FSharpOption<string> nav) {
        List<string> list = [];
        if (isPrimaryKey)
            list.Add("Primary key field");
        // When neither a relation detail nor a nav target is present, nothing is added, so only
        // the primary-key line (if any) remains.
        if (relationDetail == null && nav == null) {
        } else if (relationDetail is not FSharpOption<RelationKind> option || nav is not FSharpOption<string> value)
            list.Add((relationDetail != null) ? relationDetail.Value.Label : nav.Value);
        else
            list.Add($"{option.Value.Label}  {value.Value}");
        // Null, rather than an empty string, means no tooltip at all.
        if (list.Count == 0)
            return null;
        // Primary-key marker and relation text go on separate tooltip lines.
        return string.Join("\n", list);
    }

#if OTHER_VERSION // another version: reads NodeCardData as a union with a Grouped case, which the built record is not; nothing calls it
    /// <summary>The "+ N" expander pill on a capped direction group: a clickable pill with a rounded
    /// border and accent outline. Clicking it sends a ToggleClickedMessage for the node and direction.</summary>
    internal static Button CreateExpanderPill(NodeCardData data, Brush textPri, Brush accentBr, Brush pillBg, Brush pillHoverBg, string icon, int n, string toolTip, DirectionChoice direction) {
        // This border is the visible pill. The button itself only hosts it, so hover colouring is
        // applied to this border.
        Border contentBorder = new Border {
            Background = pillBg,
            BorderBrush = accentBr,
            BorderThickness = new Thickness(1.0),
            CornerRadius = new CornerRadius(10.0),
            Padding = new Thickness(8.0, 1.0, 8.0, 1.0),
            SnapsToDevicePixels = true
        };
        TextBlock child = new TextBlock {
            Text = $"{icon} {n}",
            Foreground = textPri,
            FontWeight = FontWeights.SemiBold,
            FontSize = 11.0,
            FontFamily = new FontFamily("Consolas, Cascadia Mono, Segoe UI"),
            VerticalAlignment = VerticalAlignment.Center
        };
        contentBorder.Child = child;
        // The template is a bare ContentPresenter, so the default button chrome (background, focus
        // and pressed visuals) is never drawn. All visuals come from contentBorder.
        ControlTemplate template = new ControlTemplate(typeof(Button));
        FrameworkElementFactory contentPresenter = new FrameworkElementFactory(typeof(ContentPresenter));
        contentPresenter.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
        contentPresenter.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
        template.VisualTree = contentPresenter;
        Button button = new Button {
            Template = template,
            Background = Brushes.Transparent,
            BorderBrush = null,
            BorderThickness = new Thickness(0.0),
            Padding = new Thickness(0.0),
            Margin = new Thickness(0.0, 0.0, 6.0, 0.0),
            Cursor = Cursors.Hand,
            ToolTip = toolTip,
            Focusable = false,
            Content = contentBorder
        };
        // Hover handlers swap only the border background, then restore pillBg when the pointer
        // leaves.
        MouseEventHandler eventDelegate = new((object _, MouseEventArgs _2) => {
            contentBorder.Background = pillHoverBg;
        });
        MouseEventHandler eventDelegate2 = new((object _, MouseEventArgs _2) => {
            contentBorder.Background = pillBg;
        });
        // Only grouped card data carries a node. For other data a click does nothing.
        RoutedEventHandler eventDelegate3 = new((object _, RoutedEventArgs _2) => {
            if (data is NodeCardData.Grouped {
                Node: var node
            })
                WeakReferenceMessenger.Default.Send(new ToggleClickedMessage(node.NodeId, direction));
        });
        button.MouseEnter += eventDelegate;
        button.MouseLeave += eventDelegate2;
        button.Click += eventDelegate3;
        return button;
    }
#endif

    /// <summary>
    /// With a name key, the match is decided by the field key alone. Without one, the target key
    /// must equal the source key, and an empty target key never matches.
    /// </summary>
    internal static bool IsFieldMatch(FSharpOption<string> nameKey, string srcKey, string fieldKey, string tgtKey) {
        // Uses string.Equals, an ordinal, case-sensitive comparison.
        if (nameKey != null)
            return string.Equals(fieldKey, nameKey.Value);
        // A null target key is not treated as empty. It reaches the equality below and matches
        // only a null source key.
        bool isEmptyTarget = tgtKey != null && tgtKey.Length == 0;
        if (!isEmptyTarget)
            return string.Equals(tgtKey, srcKey);
        return false;
    }

    /// <summary>True when <paramref name="d"/>, or one of its visual ancestors, is a clickable control:
    /// a Button or an element showing the hand cursor.</summary>
    internal static bool IsClickableControl(DependencyObject? d) {
        // Walks up the visual tree until it reaches a clickable element or runs past the root.
        // Both the Button check and the hand-cursor check are needed, so that anything with a hand
        // cursor is treated as clickable and not dragged.
        while (true) {
            if (d == null)
                return false;
            if (d is Button)
                break;
            // Only a Cursor set to Cursors.Hand counts. A cursor inherited from an ancestor is
            // found when the walk reaches that ancestor.
            if (d is FrameworkElement element && Equals(element.Cursor, Cursors.Hand))
                break;
            d = VisualTreeHelper.GetParent(d);
        }
        return true;
    }
}
