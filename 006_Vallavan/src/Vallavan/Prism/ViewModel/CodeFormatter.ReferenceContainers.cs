/*
 * Represents pieces of AL code for a formatted display as a family of container classes, each
 * holding one source position plus, for identifier-like cases, the identifier and the declaration
 * references found for it. Every container class passes a fixed tag to the base constructor, and
 * Debug and Clone both switch on that Tag to recover the concrete case, casting this to read
 * case-only fields such as the indent of text-literal continuation lines and blank runs.
 * ApplySemanticStyle looks up a declaration reference for the container and either emphasizes a
 * run or colors it by the referenced declaration. Check throws when the stored position has a zero
 * start index or a start index past its stop index.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Documents;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Provides methods for transforming an AL expression into formatted <see cref="Inline"/>
/// instances to display in a GUI.
/// </summary>
public static partial class CodeFormatter
{
    /// <summary>
    /// A container of AL code holds a piece of AL code conceptually as a single unit.
    /// </summary>
    public abstract partial class Container
    {
        /// <summary>
        /// Differentiates the concrete type of a container.
        /// </summary>
        /// <returns>String.</returns>
        public string Debug(string source)
        {
            // The description comes from DescribeContainer with the source text and a null third
            // argument; it is computed once before the switch, so every branch wraps the same text
            // in its own case name.
            string description = DescribeContainer(this, source, null);
            // Tag values match the base constructor arguments of the case classes, e.g.
            // IdentifierContainer passes 1 and TableTriggerContainer passes 5; any tag not listed
            // below, including 0, falls to the default and is reported as a keyword container.
            switch (Tag)
            {
                case 1:
                    return "IdentifierContainer-<" + description + ">";
                case 2:
                    return "SetCurrentKeyContainer-<" + description + ">";
                case 3:
                    return "TransferFieldsContainer-<" + description + ">";
                case 4:
                    return "ClearRecordContainer-<" + description + ">";
                case 5:
                    return "TableTriggerContainer-<" + description + ">";
                case 6:
                    return "ObjectReferenceContainer-<" + description + ">";
                case 7:
                    return "AssignOperatorContainer-<" + description + ">";
                case 8:
                    return "DotOperatorContainer-<" + description + ">";
                case 9:
                    return "SymbolOperatorContainer-<" + description + ">";
                case 10:
                    return "TextOperatorContainer-<" + description + ">";
                case 11:
                    return "SemicolonContainer-<" + description + ">";
                case 12:
                    return "ColonContainer-<" + description + ">";
                case 13:
                    return "CommaContainer-<" + description + ">";
                case 14:
                    return "BracketContainer-<" + description + ">";
                case 15:
                    return "NumericLiteralContainer-<" + description + ">";
                case 16:
                    return "DateTimeLiteralContainer-<" + description + ">";
                case 17:
                    return "BooleanLiteralContainer-<" + description + ">";
                case 18:
                    return "TextLiteralContainer-<" + description + ">";
                case 19:
                    // The cast relies on tag 19 belonging only to
                    // TextLiteralSubsequentLineContainer; any other class with that tag would make
                    // this line throw an InvalidCastException.
                    var subsequentLine = (TextLiteralSubsequentLineContainer)this;
                    // The indent is added after a comma and a space and wrapped in parentheses, so
                    // a description "x" gives "TextLiteralSubsequentLineContainer-<x, (" followed
                    // by the indent's string form and ")>".
                    return $"TextLiteralSubsequentLineContainer-<{description}, ({subsequentLine._indent})>";
                case 20:
                    var blanks = (BlanksContainer)this;
                    // Unlike tag 19, the indent follows the comma with no space and no
                    // parentheses, so a description "x" gives "BlanksContainer-<x," followed by
                    // the indent's string form and ">".
                    return $"BlanksContainer-<{description},{blanks._indent}>";
                case 21:
                    return "CommentContainer-<" + description + ">";
                case 22:
                    return "NewlineContainer-<" + description + ">";
                default:
                    return "KeywordContainer-<" + description + ">";
            }
        }

        /// <summary>
        /// Applies semantic styling to an inline instance.
        /// </summary>
        /// <param name="run">A run that represents the textual content of an AL expression.</param>
        /// <param name="forceTemporaryTable">ValueSome(true) emphasizes the run as a temporary table's.</param>
        public void ApplySemanticStyle(Run run, FSharpValueOption<bool> forceTemporaryTable)
        {
            // GetDeclarationReference returns an F# option, and None is represented as null, so
            // this null test is what skips containers with no known declaration and leaves their
            // run's style unchanged.
            FSharpOption<DeclarationReference> reference = GetDeclarationReference(this);
            // Only ValueSome(true) forces emphasis; ValueNone and ValueSome(false) leave the
            // choice to the reference's own IsTemporaryRecordType flag, so a non-temporary
            // reference is then colorized.
            if (reference != null)
            {
                // A temporary table, or a caller forcing one, is emphasized; any other reference is
                // colored as the kind of code it names.
                if (reference.Value.IsTemporaryRecordType || (forceTemporaryTable.IsValueSome && forceTemporaryTable.Item))
                    SkinExtensions.ApplySkin(run, Skin.Code.TextElement.Emphasized);
                else
                    DeclarationReferenceExtensions.Colorize(reference.Value, run);
            }
        }

        /// <summary>
        /// Copies this container into a new container at the given position.
        /// </summary>
        /// <param name="position">A position in AL source code.</param>
        /// <returns>A new container with the same contents as this one.</returns>
        /// <exception cref="Exception"></exception>
        public Container Clone(Position position)
        {
            // Clone keeps every case-specific field of this container and replaces only the
            // position, so the new container receives the same Identifier and DeclarationReference
            // values that this one holds.
            switch (Tag)
            {
                case 1:
                    var identifier = (IdentifierContainer)this;
                    // The old item1 position is dropped; item2 and item3 go to the factory
                    // unchanged after the new position.
                    return NewIdentifierContainer(position, identifier.item2, identifier.item3);
                case 2:
                    var setCurrentKey = (SetCurrentKeyContainer)this;
                    // The second DeclarationReference in item4 is carried over together with the
                    // identifier and the first reference, keeping the argument order of the
                    // constructor.
                    return NewSetCurrentKeyContainer(position, setCurrentKey.item2, setCurrentKey.item3, setCurrentKey.item4);
                case 3:
                    var transferFields = (TransferFieldsContainer)this;
                    // The optional QualifiedObjectReference in item4 is passed on as it is,
                    // including when it is None.
                    return NewTransferFieldsContainer(position, transferFields.item2, transferFields.item3, transferFields.item4);
                case 4:
                    var clearRecord = (ClearRecordContainer)this;
                    // Same shape as the identifier case: only the position changes, the identifier
                    // and reference stay.
                    return NewClearRecordContainer(position, clearRecord.item2, clearRecord.item3);
                case 5:
                    var tableTrigger = (TableTriggerContainer)this;
                    // Both references of the trigger case are passed on in their original order.
                    return NewTableTriggerContainer(position, tableTrigger.item2, tableTrigger.item3, tableTrigger.item4);
                case 6:
                    var objectReference = (ObjectReferenceContainer)this;
                    return NewObjectReferenceContainer(position, objectReference.item2, objectReference.item3, objectReference.item4);
                case 7:
                    // Cases 7 through 18 and 21 carry nothing but a position, so each factory here
                    // needs only the new position.
                    return NewAssignOperatorContainer(position);
                case 8:
                    return NewDotOperatorContainer(position);
                case 9:
                    return NewSymbolOperatorContainer(position);
                case 10:
                    return NewTextOperatorContainer(position);
                case 11:
                    return NewSemicolonContainer(position);
                case 12:
                    return NewColonContainer(position);
                case 13:
                    return NewCommaContainer(position);
                case 14:
                    return NewBracketContainer(position);
                case 15:
                    return NewNumericLiteralContainer(position);
                case 16:
                    return NewDateTimeLiteralContainer(position);
                case 17:
                    return NewBooleanLiteralContainer(position);
                case 18:
                    return NewTextLiteralContainer(position);
                case 19:
                    var subsequentLine = (TextLiteralSubsequentLineContainer)this;
                    // This factory takes the indent first and the position second, while
                    // NewBlanksContainer below takes the position first; keep each call's own
                    // argument order when editing.
                    return NewTextLiteralSubsequentLineContainer(subsequentLine._indent, position);
                case 20:
                    var blanks = (BlanksContainer)this;
                    return NewBlanksContainer(position, blanks._indent);
                case 21:
                    return NewCommentContainer(position);
                case 22:
                    // A newline container cannot be given a position by cloning; Clone on tag 22
                    // always throws, so callers must not pass newline containers here.
                    throw new Exception($"Cannot clone this container with a position: {this}");
                default:
                    // Tag 0 and any unlisted tag produce a fresh keyword container built from the
                    // position alone, matching Debug's default naming.
                    return NewKeywordContainer(position);
            }
        }

        /// <summary>
        /// Checks for an inherent logical inconsistency inside of the container.
        /// </summary>
        /// <remarks>
        /// This method is useful for detecting problems in the code formatter itself,
        /// so that it may be fixed before distribution.
        /// </remarks>
        /// <exception cref="Exception"></exception>
        public void Check()
        {
            // A start index of 0 is treated as an error even when the range is otherwise ordered,
            // e.g. start 0 with stop 3 throws here before the range check runs.
            if (Position.StartIndex == 0)
            {
                throw new Exception($"Container has startindex 0: {this}");
            }
            // Equal indices pass, so a container with start 7 and stop 7 is accepted, while start
            // 8 with stop 7 throws with both numbers and the container in the message.
            if (Position.StartIndex > Position.StopIndex)
            {
                throw new Exception($"Container has start index greater than stop index: {Position.StartIndex} {Position.StopIndex} {this}");
            }
        }

        /// <summary>
        /// Keyword case, tag 0: holds only its position, so Clone rebuilds it from the new position
        /// alone and Debug names it through the default branch.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Serializable]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(KeywordAccessor))]
        public class KeywordContainer : Container
        {
            /// <summary>
            /// Hidden from the debugger's field view; the Item property exposes the same value, and
            /// the KeywordAccessor proxy supplies what the debugger shows.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Position item;

            /// <summary>
            /// DynamicDependency tells the trimmer to keep Container's public and non-public fields
            /// and properties whenever this constructor is kept, so reflection over them still
            /// works in a trimmed build.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(
                DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields
                    | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                typeof(Container))
            ]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal KeywordContainer(Position item) : base(0)
            {
                // The field is readonly, so the keyword's position cannot be reassigned after
                // construction; a different position needs a new container, as Clone builds.
                this.item = item;
            }

            /// <summary>
            /// CompilationMapping marks this property as field 0 of union case 0, which lets F#
            /// code read the class as that case with a single field.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public Position Item
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item;
                }
            }
        }

        /// <summary>
        /// Identifier case, tag 1: a position, the identifier found there and the declaration
        /// reference attached to it; Clone copies the last two onto a new position.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Serializable]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(IdentifierAccessor))]
        public class IdentifierContainer : Container
        {
            /// <summary>
            /// The position that Clone replaces; the other two fields survive a clone unchanged.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Position item1;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Identifier item2;

            /// <summary>
            /// The reference attached to the identifier; Clone passes it on unchanged along with
            /// item2.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly DeclarationReference item3;

            /// <summary>
            /// Same trimming rule as the keyword case, keeping Container's fields and properties
            /// reachable by reflection.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(
                DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields
                    | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                typeof(Container))
            ]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal IdentifierContainer(Position item1, Identifier item2, DeclarationReference item3) : base(1)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
            }

            /// <summary>
            /// Field 0 of case 1; the second number counts fields in order, so Item2 and Item3
            /// carry 1 and 2.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public Position Item1
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item1;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public Identifier Item2
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item2;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public DeclarationReference Item3
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item3;
                }
            }
        }

        /// <summary>
        /// Set-current-key case, tag 2: like the identifier case but with a second
        /// DeclarationReference in item4, and Clone carries both references to the new position.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Serializable]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(SetCurrentKeyAccessor))]
        public class SetCurrentKeyContainer : Container
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Position item1;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Identifier item2;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly DeclarationReference item3;

            /// <summary>
            /// Second declaration reference of this case; Clone passes it as the last factory
            /// argument after item3.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly DeclarationReference item4;

            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(
                DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields
                    | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                typeof(Container))
            ]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SetCurrentKeyContainer(Position item1, Identifier item2, DeclarationReference item3, DeclarationReference item4) : base(2)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
                this.item4 = item4;
            }

            /// <summary>
            /// Field 0 of case 2; Item2 to Item4 follow as fields 1 to 3 of the same case.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public Position Item1
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item1;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public Identifier Item2
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item2;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 2)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public DeclarationReference Item3
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item3;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 3)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public DeclarationReference Item4
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item4;
                }
            }
        }

        /// <summary>
        /// Transfer-fields case, tag 3: the fourth field is an optional QualifiedObjectReference
        /// rather than a second declaration reference.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Serializable]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TransferFieldsAccessor))]
        public class TransferFieldsContainer : Container
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Position item1;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Identifier item2;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly DeclarationReference item3;

            /// <summary>
            /// An F# option, so an absent object reference is stored as null; code reading Item4
            /// must test for null before using Value, since reading Value through a null option
            /// throws.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<QualifiedObjectReference> item4;

            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(
                DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields
                    | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                typeof(Container))
            ]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal TransferFieldsContainer(Position item1, Identifier item2, DeclarationReference item3, FSharpOption<QualifiedObjectReference> item4) : base(3)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
                this.item4 = item4;
            }

            /// <summary>
            /// Field 0 of case 3; the optional reference in Item4 is field 3 of the same case.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public Position Item1
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item1;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public Identifier Item2
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item2;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 2)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public DeclarationReference Item3
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item3;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 3)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public FSharpOption<QualifiedObjectReference> Item4
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item4;
                }
            }
        }

        /// <summary>
        /// Clear-record case, tag 4: the same three fields as the identifier case, and Clone treats
        /// it the same way.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Serializable]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(ClearRecordAccessor))]
        public class ClearRecordContainer : Container
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Position item1;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Identifier item2;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly DeclarationReference item3;

            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(
                DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields
                    | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                typeof(Container))
            ]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ClearRecordContainer(Position item1, Identifier item2, DeclarationReference item3) : base(4)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
            }

            /// <summary>
            /// Field 0 of case 4; Item2 and Item3 follow as fields 1 and 2.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public Position Item1
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item1;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public Identifier Item2
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item2;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4, 2)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public DeclarationReference Item3
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item3;
                }
            }
        }

        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Serializable]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(TableTriggerAccessor))]
        public partial class TableTriggerContainer : Container
        {
            /// <summary>
            /// The position of the table trigger case, tag 5, which Clone replaces while keeping
            /// item2 through item4.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Position item1;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Identifier item2;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly DeclarationReference item3;

            /// <summary>
            /// Second declaration reference of the trigger case; Clone passes it after item3 in the
            /// same order.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly DeclarationReference item4;

            /// <summary>
            /// Same trimming rule as the other cases; the base argument 5 is the tag that Debug and
            /// Clone match for this class.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(
                DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields
                    | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                typeof(Container))
            ]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal TableTriggerContainer(Position item1, Identifier item2, DeclarationReference item3, DeclarationReference item4) : base(5)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
                this.item4 = item4;
            }

            /// <summary>
            /// Field 0 of case 5, giving read access to the stored position.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public Position Item1
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item1;
                }
            }
        }
    }
}
