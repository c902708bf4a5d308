/*
 * Defines two Container cases, one for comments and one for newlines, that each store only a
 * Syntax.Position, plus fourteen read-only accessor classes for other container kinds. Each
 * accessor is built around one existing container and exposes that container's internal item
 * fields as properties. It reads them through its stored reference on every get instead of keeping
 * its own copy. Every exposed value carries a CompilationMapping pair: the case number, then the
 * field's index within that case, so F# reflection can map the property back to its union case. No
 * member in this file writes a field after its constructor has run.
 */
using Vallavan.Syntax;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
    public static partial class CodeFormatter
    {
        public abstract partial class Container
        {
            /// <summary>
            /// Container case that holds only the position of a comment. Serializable allows
            /// runtime serialization. The DebuggerDisplay string calls the instance's
            /// __DebugDisplay method and shows the result without quotes (nq), and
            /// CommentContainerProxy supplies the expanded debugger view.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(CommentContainerProxy))]
            public class CommentContainer : Container
            {
                /// <summary>
                /// Hidden in the debugger's variable windows, which leaves Item as the visible way
                /// to see the value. Being readonly, it is assigned only in the constructor below.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Vallavan.Syntax.Position item;

                /// <summary>
                /// DynamicDependency tells the IL trimmer to keep Container's public and non-public
                /// fields and properties whenever this constructor survives, so members reached by
                /// reflection are not removed. Being internal, it can only be called from inside
                /// this assembly.
                /// </summary>
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                internal CommentContainer(Vallavan.Syntax.Position item)
                    : base(21)
                {
                    // The 21 passed to the base constructor equals the case number 21 in Item's
                    // CompilationMapping; keep the two equal when changing either one.
                    this.item = item;
                }

                /// <summary>
                /// The mapping (Field, 21, 0) marks this property as field 0 of case 21, the case's
                /// only field.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 21, 0)]
                public Vallavan.Syntax.Position Item
                {
                    // Returns the readonly field, so every get on one instance yields the same
                    // position.
                    [DebuggerNonUserCode] 
                    get { return item; }
                }
            }

            /// <summary>
            /// Newline counterpart of CommentContainer, with the same single-position shape and
            /// debugger setup, but case number 22 and the NewlineContainerProxy view.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(NewlineContainerProxy))]
            public class NewlineContainer : Container
            {
                /// <summary>
                /// Set once in the constructor and hidden from the debugger in favour of Item.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Vallavan.Syntax.Position item;

                /// <summary>
                /// Same trimming guard as CommentContainer's constructor: Container's fields and
                /// properties are kept whenever this constructor is.
                /// </summary>
                [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                internal NewlineContainer(Vallavan.Syntax.Position item)
                    : base(22)
                {
                    // The base receives 22, the same case number that Item's mapping attribute
                    // below uses.
                    this.item = item;
                }

                /// <summary>
                /// Field 0 of case 22; a newline case carries no data other than this position.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 22, 0)]
                public Vallavan.Syntax.Position Item
                {
                    // Plain read of the readonly position.
                    [DebuggerNonUserCode]
                    get { return item; }
                }
            }

            /// <summary>
            /// Read-only view over a KeywordContainer that exposes its single item field. Because
            /// Container and its cases are classes, the view holds a reference to the given
            /// container rather than a snapshot.
            /// </summary>
            [SpecialName]
            internal class KeywordAccessor
            {
                /// <summary>
                /// Internal and not readonly, so code elsewhere in the assembly can repoint it.
                /// Each getter reads through whatever reference it holds at that moment.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.KeywordContainer _obj;

                /// <summary>
                /// There is no null check. A null obj is stored as is and only fails, with a
                /// NullReferenceException, on the first property read.
                /// </summary>
                [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public KeywordAccessor(CodeFormatter.Container.KeywordContainer obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Case 0, field 0; the accessors that follow number their cases from 1 up to 13 in
                /// declaration order.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public Vallavan.Syntax.Position Item
                {
                    [DebuggerNonUserCode] get
                    {
                        // Reads the container's internal item field at call time.
                        return _obj.item;
                    }
                }
            }

            /// <summary>
            /// Exposes the three fields of an IdentifierContainer in field order as Item1 to Item3:
            /// a position, an Identifier and a DeclarationReference.
            /// </summary>
            [SpecialName]
            internal class IdentifierAccessor
            {
                /// <summary>
                /// The wrapped container; each of the three getters reads through it.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.IdentifierContainer _obj;

                [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public IdentifierAccessor(CodeFormatter.Container.IdentifierContainer obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Case 1, field 0: the position comes first, as in every accessor here.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public Vallavan.Syntax.Position Item1
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item1;
                    }
                }

                /// <summary>
                /// Case 1, field 1: the Identifier read from the container's item2.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                public Vallavan.Syntax.Identifier Item2
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item2;
                    }
                }

                /// <summary>
                /// Case 1, field 2: the DeclarationReference taken from item3.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
                public Vallavan.Semantics.DeclarationReference Item3
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item3;
                    }
                }
            }

            /// <summary>
            /// Exposes the four fields of a SetCurrentKeyContainer. Item3 and Item4 are both
            /// DeclarationReference, so callers can tell them apart only by index, and swapping the
            /// two at a use site still compiles.
            /// </summary>
            [SpecialName]
            internal class SetCurrentKeyAccessor
            {
                /// <summary>
                /// The wrapped SetCurrentKeyContainer; it is reassignable within the assembly, like
                /// the other accessors' _obj.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.SetCurrentKeyContainer _obj;

                [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public SetCurrentKeyAccessor(CodeFormatter.Container.SetCurrentKeyContainer obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Case 2, field 0.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                public Vallavan.Syntax.Position Item1
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item1;
                    }
                }

                /// <summary>
                /// Case 2, field 1: the Identifier.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
                public Vallavan.Syntax.Identifier Item2
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item2;
                    }
                }

                /// <summary>
                /// Case 2, field 2: the first of the two DeclarationReference fields.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 2, 2)]
                public Vallavan.Semantics.DeclarationReference Item3
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item3;
                    }
                }

                /// <summary>
                /// Case 2, field 3: the second DeclarationReference, read from item4.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 2, 3)]
                public Vallavan.Semantics.DeclarationReference Item4
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item4;
                    }
                }
            }

            /// <summary>
            /// Exposes a TransferFieldsContainer's position, Identifier and DeclarationReference,
            /// plus an optional QualifiedObjectReference.
            /// </summary>
            [SpecialName]
            internal class TransferFieldsAccessor
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.TransferFieldsContainer _obj;

                [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public TransferFieldsAccessor(CodeFormatter.Container.TransferFieldsContainer obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Case 3, field 0.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                public Vallavan.Syntax.Position Item1
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item1;
                    }
                }

                /// <summary>
                /// Case 3, field 1.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
                public Vallavan.Syntax.Identifier Item2
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item2;
                    }
                }

                /// <summary>
                /// Case 3, field 2.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 3, 2)]
                public Vallavan.Semantics.DeclarationReference Item3
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item3;
                    }
                }

                /// <summary>
                /// Case 3, field 3. FSharpOption is a reference type and FSharp.Core represents
                /// None as null, so check for null or use IsSome before reading Value.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 3, 3)]
                public FSharpOption<Vallavan.Workspace.QualifiedObjectReference> Item4
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item4;
                    }
                }
            }

            /// <summary>
            /// Exposes a ClearRecordContainer. It has the same three field types as
            /// IdentifierAccessor but maps to case 4, so the two cannot be told apart by shape
            /// alone.
            /// </summary>
            [SpecialName]
            internal class ClearRecordAccessor
            {
                /// <summary>
                /// The wrapped ClearRecordContainer.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.ClearRecordContainer _obj;

                [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public ClearRecordAccessor(CodeFormatter.Container.ClearRecordContainer obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Case 4, field 0.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
                public Vallavan.Syntax.Position Item1
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item1;
                    }
                }

                /// <summary>
                /// Case 4, field 1.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 4, 1)]
                public Vallavan.Syntax.Identifier Item2
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item2;
                    }
                }

                /// <summary>
                /// Case 4, field 2.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 4, 2)]
                public Vallavan.Semantics.DeclarationReference Item3
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item3;
                    }
                }
            }

            /// <summary>
            /// Exposes a TableTriggerContainer. It has the same four-field shape as
            /// SetCurrentKeyAccessor, including two DeclarationReference fields that are
            /// distinguished only by index, but maps to case 5.
            /// </summary>
            [SpecialName]
            internal class TableTriggerAccessor
            {
                /// <summary>
                /// The wrapped TableTriggerContainer.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.TableTriggerContainer _obj;

                [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public TableTriggerAccessor(CodeFormatter.Container.TableTriggerContainer obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Case 5, field 0.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
                public Vallavan.Syntax.Position Item1
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item1;
                    }
                }

                /// <summary>
                /// Case 5, field 1.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 5, 1)]
                public Vallavan.Syntax.Identifier Item2
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item2;
                    }
                }

                /// <summary>
                /// Case 5, field 2: the first DeclarationReference.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 5, 2)]
                public Vallavan.Semantics.DeclarationReference Item3
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item3;
                    }
                }

                /// <summary>
                /// Case 5, field 3: the second DeclarationReference, from item4.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 5, 3)]
                public Vallavan.Semantics.DeclarationReference Item4
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item4;
                    }
                }
            }

            /// <summary>
            /// Exposes an ObjectReferenceContainer: a position, a Syntax.ObjectReference and two
            /// optional values. The optional values use FSharpValueOption, a struct, instead of the
            /// reference-type FSharpOption seen in TransferFieldsAccessor.
            /// </summary>
            [SpecialName]
            internal class ObjectReferenceAccessor
            {
                /// <summary>
                /// The wrapped ObjectReferenceContainer.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.ObjectReferenceContainer _obj;

                [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public ObjectReferenceAccessor(CodeFormatter.Container.ObjectReferenceContainer obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Case 6, field 0.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
                public Vallavan.Syntax.Position Item1
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item1;
                    }
                }

                /// <summary>
                /// Case 6, field 1: the ObjectReference from item2.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 6, 1)]
                public Vallavan.Syntax.ObjectReference Item2
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item2;
                    }
                }

                /// <summary>
                /// Case 6, field 2. Being a struct, the value option is never null; test IsSome
                /// before reading Value, because the absent case holds no int.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 6, 2)]
                public FSharpValueOption<int> Item3
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item3;
                    }
                }

                /// <summary>
                /// Case 6, field 3: an optional DeclarationReference. Like Item3, it must be
                /// checked with IsSome or IsNone instead of a null test.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 6, 3)]
                public FSharpValueOption<Vallavan.Semantics.DeclarationReference> Item4
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item4;
                    }
                }
            }

            /// <summary>
            /// Exposes the single position field of an AssignOperatorContainer under case 7.
            /// </summary>
            [SpecialName]
            internal class AssignOperatorAccessor
            {
                /// <summary>
                /// The wrapped AssignOperatorContainer.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.AssignOperatorContainer _obj;

                [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public AssignOperatorAccessor(CodeFormatter.Container.AssignOperatorContainer obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Case 7, field 0.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 7, 0)]
                public Vallavan.Syntax.Position Item
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item;
                    }
                }
            }

            /// <summary>
            /// Single-position view over a DotOperatorContainer, mapped to case 8.
            /// </summary>
            [SpecialName]
            internal class DotOperatorAccessor
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.DotOperatorContainer _obj;

                [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public DotOperatorAccessor(CodeFormatter.Container.DotOperatorContainer obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Case 8, field 0.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 8, 0)]
                public Vallavan.Syntax.Position Item
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item;
                    }
                }
            }

            /// <summary>
            /// Single-position view over a SymbolOperatorContainer, mapped to case 9.
            /// </summary>
            [SpecialName]
            internal class SymbolOperatorAccessor
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.SymbolOperatorContainer _obj;

                [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public SymbolOperatorAccessor(CodeFormatter.Container.SymbolOperatorContainer obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Case 9, field 0.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 9, 0)]
                public Vallavan.Syntax.Position Item
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item;
                    }
                }
            }

            /// <summary>
            /// Single-position view over a TextOperatorContainer, mapped to case 10.
            /// </summary>
            [SpecialName]
            internal class TextOperatorAccessor
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.TextOperatorContainer _obj;

                [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public TextOperatorAccessor(CodeFormatter.Container.TextOperatorContainer obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Case 10, field 0.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 10, 0)]
                public Vallavan.Syntax.Position Item
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item;
                    }
                }
            }

            /// <summary>
            /// Single-position view over a SemicolonContainer, mapped to case 11.
            /// </summary>
            [SpecialName]
            internal class SemicolonAccessor
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.SemicolonContainer _obj;

                [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public SemicolonAccessor(CodeFormatter.Container.SemicolonContainer obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Case 11, field 0.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 11, 0)]
                public Vallavan.Syntax.Position Item
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item;
                    }
                }
            }

            /// <summary>
            /// Single-position view over a ColonContainer, mapped to case 12.
            /// </summary>
            [SpecialName]
            internal class ColonAccessor
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.ColonContainer _obj;

                [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public ColonAccessor(CodeFormatter.Container.ColonContainer obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Case 12, field 0.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 12, 0)]
                public Vallavan.Syntax.Position Item
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item;
                    }
                }
            }

            /// <summary>
            /// Single-position view over a CommaContainer, mapped to case 13, the highest case
            /// number among the accessors.
            /// </summary>
            [SpecialName]
            internal class CommaAccessor
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.CommaContainer _obj;

                [DynamicDependencyAttribute(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public CommaAccessor(CodeFormatter.Container.CommaContainer obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Case 13, field 0.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 13, 0)]
                public Vallavan.Syntax.Position Item
                {
                    [DebuggerNonUserCode] get
                    {
                        return _obj.item;
                    }
                }
            }
        }
    }
}
