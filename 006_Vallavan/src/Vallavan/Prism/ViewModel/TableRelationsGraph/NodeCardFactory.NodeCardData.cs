/*
 * Holds the data a graph node card is built from, as plain values plus callbacks, with no drawing
 * code. RelationKind is a tagged value: an integer Tag picks the case, and case 2 also carries a
 * branch count. Its Label gives display text, and its equality, ordering and hashing all look at
 * the tag first and at the branch count only when both sides are case 2. RelatedFieldRow is one
 * row of a card and can carry a RelationKind as optional detail. NodeCardData bundles a card's
 * text, colour, counters and flags with its list of rows and the functions the card calls back
 * into.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel.GraphControl;

namespace Vallavan.Prism.ViewModel.TableRelationsGraph {

    public static partial class NodeCardFactory {

        public partial class RelationKind :
            System.IEquatable<RelationKind>,
            System.Collections.IStructuralEquatable,
            System.IComparable<RelationKind>,
            System.IComparable,
            System.Collections.IStructuralComparable {

            /// <summary>
            /// Cases 8 and 9 have no payload, so each is exposed as one shared instance. Code can
            /// compare them by Tag, or by reference against these properties.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public static NodeCardFactory.RelationKind XmlPortFieldElement {
                // Returns the same stored instance on every read, so repeated reads never
                // allocate.
                [global::System.Diagnostics.DebuggerNonUserCode, Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 8)] get => _unique_XmlPortFieldElement;
            }

            /// <summary>
            /// Checks the tag only, so it is true for any RelationKind whose Tag is 8, not just the
            /// shared instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public bool IsXmlPortFieldElement { get => this.Tag == 8; }

            /// <summary>
            /// Same pattern as XmlPortFieldElement, for tag 9.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public static NodeCardFactory.RelationKind XmlPortFieldAttribute {
                [global::System.Diagnostics.DebuggerNonUserCode, Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 9)] get => _unique_XmlPortFieldAttribute;
            }

            /// <summary>
            /// True whenever Tag equals 9.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public bool IsXmlPortFieldAttribute { get => this.Tag == 9; }

            /// <summary>
            /// Every method below switches on this value. Any new case needs its own number here
            /// and in Label, Equals, CompareTo and GetHashCode.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public int Tag { get => this._tag; }

            /// <summary>
            /// The debugger uses __DebugDisplay for the one-line text and the proxy below for the
            /// expanded view, so the branch count shows even though its field is hidden.
            /// </summary>
            [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
            [global::System.Diagnostics.DebuggerTypeProxy(typeof(NodeCardFactory.RelationKind.ConditionalTableRelationDebugTypeProxy))]
            [global::System.Serializable]
            [global::System.Runtime.CompilerServices.SpecialName]
            public class ConditionalTableRelation : NodeCardFactory.RelationKind {
                /// <summary>
                /// The only payload any case carries. It is readonly, so a
                /// ConditionalTableRelation's branch count cannot change after construction, which
                /// keeps its hash stable.
                /// </summary>
                [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal readonly int _branches;

                /// <summary>
                /// The internal constructor passes tag 2 to the base, so only code in this assembly
                /// can create the case. That is also why any instance with Tag 2 can safely be cast
                /// to ConditionalTableRelation.
                /// </summary>
                [global::System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(NodeCardFactory.RelationKind))]
                [global::System.Diagnostics.DebuggerNonUserCode]
                internal ConditionalTableRelation(int _branches) : base(2) { this._branches = _branches; }

                /// <summary>
                /// Public read access to the branch count. Label, Equals, CompareTo and GetHashCode
                /// read the field directly rather than this property.
                /// </summary>
                [global::System.Diagnostics.DebuggerNonUserCode, Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)] public int branches { get => this._branches; }
            }

            /// <summary>
            /// Wraps one ConditionalTableRelation so the debugger's expanded view lists branches as
            /// a plain member.
            /// </summary>
            [global::System.Runtime.CompilerServices.SpecialName]
            internal class ConditionalTableRelationDebugTypeProxy {
                /// <summary>
                /// The instance being shown. It is set once by the constructor and only read
                /// afterwards.
                /// </summary>
                [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal NodeCardFactory.RelationKind.ConditionalTableRelation _obj;
                /// <summary>
                /// The DynamicDependency attribute tells trimming tools to keep RelationKind's
                /// fields and properties, so debugger inspection still finds them.
                /// </summary>
                [global::System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(NodeCardFactory.RelationKind))]
                [global::System.Diagnostics.DebuggerNonUserCode]
                public ConditionalTableRelationDebugTypeProxy(NodeCardFactory.RelationKind.ConditionalTableRelation obj) { this._obj = obj; }

                /// <summary>
                /// Reads the wrapped instance's field directly, giving the same value as its
                /// branches property.
                /// </summary>
                [global::System.Diagnostics.DebuggerNonUserCode, Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)] public int branches { get => this._obj._branches; }
            }

            /// <summary>
            /// Maps the tag to display text; any tag not listed, such as 0, falls to "Table
            /// relation". Only case 2 is formatted: with branches = 3 the F# printf call gives
            /// "Conditional table relation (3 branches)". The cast there is valid because tag 2 is
            /// only ever set by ConditionalTableRelation.
            /// </summary>
            public string Label => this.Tag switch {
                1 => "Table relation (filtered)",
                2 => Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<int, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<int, string>, Microsoft.FSharp.Core.Unit, string, string, int>("Conditional table relation (%d branches)")).Invoke(((NodeCardFactory.RelationKind.ConditionalTableRelation)this).branches),
                3 => "Inbound table relation",
                4 => "Source table field",
                5 => "Report data item",
                6 => "Query column",
                7 => "Query filter",
                8 => "Field element",
                9 => "Field attribute",
                _ => "Table relation",
            };

            /// <summary>
            /// Structural equality: null equals only null, different tags are never equal, and same
            /// tags are equal except for case 2. There the branch counts must also match, so
            /// ConditionalTableRelation(2) differs from ConditionalTableRelation(3).
            /// </summary>
            public bool Equals(NodeCardFactory.RelationKind obj) {
                if ((object) this == null) {
                    return (object) obj == null;
                } else {
                    bool flag;
                    if ((object) obj != null) {
                        int tag = this._tag;
                        int b = obj._tag;
                        if (tag == b) {
                            // Both tags are already known to be equal here, so casting both sides
                            // to the case-2 type cannot fail.
                            if (this.Tag == 2) {
                                NodeCardFactory.RelationKind.ConditionalTableRelation tableRelation = (NodeCardFactory.RelationKind.ConditionalTableRelation) this;
                                NodeCardFactory.RelationKind.ConditionalTableRelation other = (NodeCardFactory.RelationKind.ConditionalTableRelation) obj;
                                return tableRelation._branches == other._branches;
                            } else {
                                return true;
                            }
                        } else {
                            flag = false;
                        }
                    } else {
                        flag = false;
                    }
                    return flag;
                }
            }

            /// <summary>
            /// The `as` cast turns any object that is not a RelationKind into null, and the typed
            /// overload then returns false for it rather than throwing.
            /// </summary>
            public sealed override bool Equals(object obj) {
                return this.Equals(obj as NodeCardFactory.RelationKind);
            }

            /// <summary>
            /// Gives the same result as Equals(RelationKind). The comparer argument is never
            /// consulted, because the only payload is an int compared with ==.
            /// </summary>
            public bool Equals(NodeCardFactory.RelationKind obj, System.Collections.IEqualityComparer comp) {
                if ((object) this == null) {
                    return (object) obj == null;
                }
                if ((object) obj == null || this._tag != obj._tag) {
                    return false;
                }
                if (this.Tag == 2) {
                    NodeCardFactory.RelationKind.ConditionalTableRelation tableRelation = (NodeCardFactory.RelationKind.ConditionalTableRelation) this;
                    NodeCardFactory.RelationKind.ConditionalTableRelation other = (NodeCardFactory.RelationKind.ConditionalTableRelation) obj;
                    return tableRelation._branches == other._branches;
                }
                return true;
            }

            /// <summary>
            /// Returns false for null or any foreign type before delegating, so a non-RelationKind
            /// argument never throws.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
                NodeCardFactory.RelationKind other = obj as NodeCardFactory.RelationKind;
                if ((object) other != null) {
                    return this.Equals(other, comp);
                }
                return false;
            }

            /// <summary>
            /// Orders by tag first, then by branch count within case 2; null sorts before any
            /// instance. A tag difference is returned raw, so tag 8 against tag 2 gives 6 and tag 2
            /// against tag 8 gives -6. Callers should test only the sign.
            /// </summary>
            public int CompareTo(NodeCardFactory.RelationKind obj) {
                if ((object) this == null) {
                    return (object) obj == null ? 0 : -1;
                } else if ((object) obj != null) {
                    int num = this._tag;
                    int b = obj._tag;
                    if (num == b) {
                        if (this.Tag == 2) {
                            NodeCardFactory.RelationKind.ConditionalTableRelation tableRelation = (NodeCardFactory.RelationKind.ConditionalTableRelation) this;
                            NodeCardFactory.RelationKind.ConditionalTableRelation tableRelation2 = (NodeCardFactory.RelationKind.ConditionalTableRelation) obj;
                            global::System.Collections.IComparer genericComparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                            int branches = tableRelation._branches;
                            int other = tableRelation2._branches;
                            // Turns the branch comparison into -1, 0 or 1 without subtraction, so
                            // extreme counts cannot overflow. For 5 against 3 this is (1) - (0) =
                            // 1; for 3 against 5 it is 0 - 1 = -1.
                            return (branches > other ? 1 : 0) - (branches < other ? 1 : 0);
                        } else {
                            return 0;
                        }
                    } else {
                        // Tags are small non-negative case numbers here, so this subtraction gives
                        // the correct sign.
                        return num - b;
                    }
                } else {
                    return 1;
                }
            }

            /// <summary>
            /// Uses a direct cast, so passing an object of another type throws
            /// InvalidCastException. A null argument becomes a null RelationKind, and the result is
            /// 1.
            /// </summary>
            public int CompareTo(object obj) {
                return this.CompareTo((NodeCardFactory.RelationKind) obj);
            }

            /// <summary>
            /// Follows the same logic as CompareTo(RelationKind) and never uses the comparer
            /// argument. Like the overload above, it throws InvalidCastException for a
            /// non-RelationKind argument.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp) {
                NodeCardFactory.RelationKind tableRelationKind = (NodeCardFactory.RelationKind) obj;
                if ((object) this == null) {
                    return (object) tableRelationKind == null ? 0 : -1;
                } else if ((object) tableRelationKind != null) {
                    int tag = this._tag;
                    int b = tableRelationKind._tag;
                    if (tag == b) {
                        if (this.Tag == 2) {
                            NodeCardFactory.RelationKind.ConditionalTableRelation tableRelation = (NodeCardFactory.RelationKind.ConditionalTableRelation) this;
                            NodeCardFactory.RelationKind.ConditionalTableRelation tableRelation2 = (NodeCardFactory.RelationKind.ConditionalTableRelation) tableRelationKind;
                            int branches = tableRelation._branches;
                            int other = tableRelation2._branches;
                            return (branches > other ? 1 : 0) - (branches < other ? 1 : 0);
                        } else {
                            return 0;
                        }
                    } else {
                        return tag - b;
                    }
                } else {
                    return 1;
                }
            }

            /// <summary>
            /// Uses the F# generic equality comparer, which the comparer overload ignores anyway.
            /// The hash therefore depends only on the tag and, for case 2, the branch count.
            /// </summary>
            public sealed override int GetHashCode() {
                return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Must agree with Equals: equal values give equal hashes. Payload-free cases hash to
            /// their tag, so tag 8 gives 8.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp) {
                if ((object) this == null) {
                    return 0;
                }
                int num;
                if (this.Tag == 2) {
                    NodeCardFactory.RelationKind.ConditionalTableRelation tableRelation = (NodeCardFactory.RelationKind.ConditionalTableRelation) this;
                    num = 2;
                    // Mixes the fixed case number 2 with the branch count: (2 << 6) = 128 and (2
                    // >> 2) = 0. So branches = 3 gives -1640531527 + 131 = -1640531396, and
                    // different counts land on different hashes.
                    num = -1640531527 + ((tableRelation._branches + (num << 6)) + (num >> 2));
                } else {
                    num = this._tag;
                }
                return num;
            }

            /// <summary>
            /// Uses F# structured formatting with "%+A", which prints the case name and any
            /// payload; this is not the same text as Label.
            /// </summary>
            public override string ToString() {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<NodeCardFactory.RelationKind, string>, Microsoft.FSharp.Core.Unit, string, string, NodeCardFactory.RelationKind>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Called through the DebuggerDisplay attribute rather than by program code. The
            /// "%+0.8A" format keeps the debugger line short.
            /// </summary>
            [global::System.Runtime.CompilerServices.SpecialName, global::System.Diagnostics.DebuggerNonUserCode]
            internal object __DebugDisplay() {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<NodeCardFactory.RelationKind, string>, Microsoft.FSharp.Core.Unit, string, string>("%+0.8A")).Invoke(this);
            }
        }

        /// <summary>
        /// One row inside the "related fields" section of a node card.
        /// </summary>
        [global::System.Serializable]
        [Microsoft.FSharp.Core.NoEquality]
        [Microsoft.FSharp.Core.NoComparison]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class RelatedFieldRow {
            /// <summary>
            /// Which group the row belongs to. The record type gives it no default, so whatever the
            /// constructor receives is stored as is.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal NodeCardFactory.RowGroup group;

            /// <summary>
            /// The row's main text.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal string name;

            /// <summary>
            /// Text shown for the field's type, stored as given without checks.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal string typeDescriptor;

            /// <summary>
            /// An F# option: None means the row offers nothing to navigate to, and Some holds the
            /// target.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal Microsoft.FSharp.Core.FSharpOption<NodeCardFactory.FieldNavTarget> navTarget;

            /// <summary>
            /// Optional relation detail. When present, the RelationKind's Label gives the text that
            /// describes the row's relation.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal Microsoft.FSharp.Core.FSharpOption<NodeCardFactory.RelationKind> relationDetail;

            /// <summary>
            /// A per-row flag, set only through the constructor.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal bool isPrimaryKey;

            /// <summary>
            /// Read-only accessors follow. All six properties return the backing fields directly,
            /// and the numbers in CompilationMapping match the constructor's parameter order.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public NodeCardFactory.RowGroup Group => this.group;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public string Name => this.name;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public string TypeDescriptor => this.typeDescriptor;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public Microsoft.FSharp.Core.FSharpOption<NodeCardFactory.FieldNavTarget> NavTarget => this.navTarget;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            public Microsoft.FSharp.Core.FSharpOption<NodeCardFactory.RelationKind> RelationDetail => this.relationDetail;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            public bool IsPrimaryKey => this.isPrimaryKey;


            /// <summary>
            /// Stores each argument as given, with no null, empty or range checks. Because of
            /// NoEquality and NoComparison, F# code cannot use = or compare on rows, and C# Equals
            /// on a row falls back to reference identity.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(NodeCardFactory.RelatedFieldRow))]
            public RelatedFieldRow(NodeCardFactory.RowGroup group, string name, string typeDescriptor, Microsoft.FSharp.Core.FSharpOption<NodeCardFactory.FieldNavTarget> navTarget, Microsoft.FSharp.Core.FSharpOption<NodeCardFactory.RelationKind> relationDetail, bool isPrimaryKey) {
                this.group = group;
                this.name = name;
                this.typeDescriptor = typeDescriptor;
                this.navTarget = navTarget;
                this.relationDetail = relationDetail;
                this.isPrimaryKey = isPrimaryKey;
            }

            /// <summary>
            /// Prints every field with F# "%+A" formatting, which helps when logging or debugging
            /// rows.
            /// </summary>
            public override string ToString() => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<NodeCardFactory.RelatedFieldRow, string>, Microsoft.FSharp.Core.Unit, string, string, NodeCardFactory.RelatedFieldRow>("%+A")).Invoke(this);

        }

        /// <summary>
        /// Pure data shell for a node card.
        /// </summary>
        [global::System.Serializable]
        [Microsoft.FSharp.Core.NoEquality]
        [Microsoft.FSharp.Core.NoComparison]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed partial class NodeCardData {
            /// <summary>
            /// The card's identifier, kept apart from the display name in the next field.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal string id;

            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal string name;

            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal string kindLabel;

            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal string subtitle;

            /// <summary>
            /// The colour used as the card's accent, stored as a WPF Color value.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal System.Windows.Media.Color kindAccent;

            /// <summary>
            /// Two integer counters, one for each direction, stored as given. ShowCounters is a
            /// separate flag that controls whether they appear.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal int inUnexplored;

            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal int outUnexplored;

            /// <summary>
            /// The flags isOrigin, isContext and isHistoric are separate booleans, so more than one
            /// can be true at once.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal bool isOrigin;

            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal bool isContext;

            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal bool isHistoric;

            /// <summary>
            /// Display switches for the counters and the kind chip, independent of the counter
            /// values themselves.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal bool showCounters;

            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal bool showKindChip;

            /// <summary>
            /// Called with a DirectionChoice when an explore action fires. It returns unit, so any
            /// result must come back through other state.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.GraphControl.DirectionChoice, Microsoft.FSharp.Core.Unit> onExplore;

            /// <summary>
            /// Whether the card is selected is read through a function each time, so a change takes effect
            /// without rebuilding the card.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, bool> isSelected;

            /// <summary>
            /// Called with the new selection value. Together with isSelected, this lets the card
            /// read and change selection without owning that state.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> toggleSelection;

            /// <summary>
            /// Optional INotifyPropertyChanged source. When it is present, a subscriber can re-read
            /// isSelected after a change is raised.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal Microsoft.FSharp.Core.FSharpOption<global::System.ComponentModel.INotifyPropertyChanged> selectionNotifier;

            /// <summary>
            /// The card's rows as an immutable F# list. An empty list means there are no
            /// related-field rows.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal Microsoft.FSharp.Collections.FSharpList<NodeCardFactory.RelatedFieldRow> relatedFields;

            /// <summary>
            /// Navigation callback taking two strings and an optional third string, packed into one
            /// tuple argument.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, string, Microsoft.FSharp.Core.FSharpOption<string>>, Microsoft.FSharp.Core.Unit> onNavigateToNode;

            /// <summary>
            /// Optional F# event whose arguments are a string and an optional string. When None,
            /// the card has nothing to subscribe to for back-edge highlighting.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.IEvent<Microsoft.FSharp.Control.FSharpHandler<global::System.Tuple<string, Microsoft.FSharp.Core.FSharpOption<string>>>, global::System.Tuple<string, Microsoft.FSharp.Core.FSharpOption<string>>>> highlightBackEdgesNotifier;

            /// <summary>
            /// The collapsed state is stored as a plain value. Changing it goes through
            /// onToggleCollapsed, so the data itself never flips the flag.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal bool isCollapsed;

            /// <summary>
            /// Takes and returns unit, so the owner of this callback must apply and store any
            /// change to the collapsed state.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] internal Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> onToggleCollapsed;

            /// <summary>
            /// Read-only accessors follow, each returning its backing field. The CompilationMapping
            /// index records each field's position in the record.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public string Id => this.id;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public string Name => this.name;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public string KindLabel => this.kindLabel;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public string Subtitle => this.subtitle;

            /// <summary>
            /// Color is a struct, so callers receive a copy, and changing that copy does not touch
            /// the card's stored accent.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            public System.Windows.Media.Color KindAccent => this.kindAccent;

            /// <summary>
            /// Returned unchanged, with no clamping, so any value the field was given, including a
            /// negative one, reaches the caller.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            public int InUnexplored => this.inUnexplored;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
            public int OutUnexplored => this.outUnexplored;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
            public bool IsOrigin => this.isOrigin;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
            public bool IsContext => this.isContext;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
            public bool IsHistoric => this.isHistoric;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 10)]
            public bool ShowCounters => this.showCounters;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 11)]
            public bool ShowKindChip => this.showKindChip;

            /// <summary>
            /// Returns the stored callback itself, so invoking it runs the owner's explore logic
            /// directly.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 12)]
            public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.ViewModel.GraphControl.DirectionChoice, Microsoft.FSharp.Core.Unit> OnExplore => this.onExplore;

        }
    }
}
