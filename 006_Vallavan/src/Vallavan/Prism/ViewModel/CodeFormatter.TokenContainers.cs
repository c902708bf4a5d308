/*
 * Defines immutable cases of the Container union, one nested class per token kind. Each case holds
 * a source Position, and some cases also hold an object reference, declaration references or an
 * indent. Each constructor passes a fixed integer tag to the Container base, and
 * CompilationMapping attributes tie every property to that same tag and to a field index, so
 * F#-aware code sees one union case with ordered fields. All constructors are internal, and every
 * field is readonly, so values are set once inside the assembly and only read afterwards through
 * the properties.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq;
using Vallavan;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel {
    public static partial class CodeFormatter {
        public abstract partial class Container {
            public partial class TableTriggerContainer : Container {
                /// <summary>
                /// Exposes field index 1 of case tag 5 (TableTriggerContainer). Field indexes 1, 2
                /// and 3 map to Item2, Item3 and Item4 in that order, so renumbering one of them
                /// changes how F# pattern matching and reflection line up the fields.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 5, 1)]
                [DebuggerNonUserCode]
                public Identifier Item2 {
                    [DebuggerNonUserCode]
                    get {
                        return item2;
                    }
                }
                /// <summary>
                /// Field index 2 of tag 5 is a declaration reference, returned exactly as stored in
                /// item3.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 5, 2)]
                [DebuggerNonUserCode]
                public DeclarationReference Item3 {
                    [DebuggerNonUserCode]
                    get {
                        return item3;
                    }
                }
                /// <summary>
                /// Field index 3 of tag 5 is a second declaration reference, kept apart from Item3
                /// by its position in the case.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 5, 3)]
                [DebuggerNonUserCode]
                public DeclarationReference Item4 {
                    [DebuggerNonUserCode]
                    get {
                        return item4;
                    }
                }
            }
            /// <summary>
            /// Case for a reference to an object, tag 6, with four fields. The debugger shows the
            /// text returned by __DebugDisplay without quotes (nq) and shows members through
            /// ObjectReferenceAccessor instead of these raw fields.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(ObjectReferenceAccessor))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class ObjectReferenceContainer : Container {
                /// <summary>
                /// Fields are hidden from the debugger's variable view, so the proxy type is the
                /// only place their values appear while debugging.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Position item1;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly ObjectReference item2;
                /// <summary>
                /// Optional integer held as an F# value option, a struct, so ValueNone marks
                /// absence without a null check and without a heap allocation.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpValueOption<int> item3;
                /// <summary>
                /// Optional declaration reference, also ValueNone when there is none. Callers must
                /// check it before reading the value.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpValueOption<DeclarationReference> item4;
                /// <summary>
                /// DynamicDependency keeps the public and non-public fields and properties of
                /// Container whenever this constructor is kept. Without it, trimming could drop the
                /// base members that tag-based code reads.
                /// </summary>
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                internal ObjectReferenceContainer(Position item1, ObjectReference item2, FSharpValueOption<int> item3, FSharpValueOption<DeclarationReference> item4) : base(6) {
                    // Arguments are stored as given with no checks, so a null ObjectReference is
                    // kept as null and only shows up when a caller reads Item2.
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                    this.item4 = item4;
                }
                /// <summary>
                /// Field 0 of tag 6: the source position of the reference.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
                [DebuggerNonUserCode]
                public Position Item1 {
                    [DebuggerNonUserCode]
                    get {
                        return item1;
                    }
                }
                /// <summary>
                /// Field 1 of tag 6 returns the stored ObjectReference unchanged.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 6, 1)]
                [DebuggerNonUserCode]
                public ObjectReference Item2 {
                    [DebuggerNonUserCode]
                    get {
                        return item2;
                    }
                }
                /// <summary>
                /// Field 2 of tag 6. A caller reading Item3 gets ValueSome with the integer, or
                /// ValueNone if the constructor was given none.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 6, 2)]
                [DebuggerNonUserCode]
                public FSharpValueOption<int> Item3 {
                    [DebuggerNonUserCode]
                    get {
                        return item3;
                    }
                }
                /// <summary>
                /// Field 3 of tag 6 follows the same ValueSome or ValueNone rule as Item3.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 6, 3)]
                [DebuggerNonUserCode]
                public FSharpValueOption<DeclarationReference> Item4 {
                    [DebuggerNonUserCode]
                    get {
                        return item4;
                    }
                }
            }
            /// <summary>
            /// The assignment operator token carries only its position, so the case has one field.
            /// The single-Position cases that follow share this layout and differ only in tag and
            /// debugger proxy.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(AssignOperatorAccessor))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class AssignOperatorContainer : Container {
                /// <summary>
                /// Sole payload: where the operator sits in the source.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Position item;
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                internal AssignOperatorContainer(Position item) : base(7) {
                    this.item = item;
                }
                /// <summary>
                /// Field 0 of tag 7. Because a single-field case names its property Item, not
                /// Item1, code that reads fields by name must use Item here.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 7, 0)]
                [DebuggerNonUserCode]
                public Position Item {
                    [DebuggerNonUserCode]
                    get {
                        return item;
                    }
                }
            }
            /// <summary>
            /// Case for the dot operator, tag 8, holding one Position.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(DotOperatorAccessor))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class DotOperatorContainer : Container {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Position item;
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                internal DotOperatorContainer(Position item) : base(8) {
                    this.item = item;
                }
                /// <summary>
                /// Field 0 of tag 8 returns the stored position.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 8, 0)]
                [DebuggerNonUserCode]
                public Position Item {
                    [DebuggerNonUserCode]
                    get {
                        return item;
                    }
                }
            }
            /// <summary>
            /// Case for a symbolic operator, tag 9, with one Position field.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(SymbolOperatorAccessor))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class SymbolOperatorContainer : Container {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Position item;
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                internal SymbolOperatorContainer(Position item) : base(9) {
                    this.item = item;
                }
                /// <summary>
                /// Field 0 of tag 9.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 9, 0)]
                [DebuggerNonUserCode]
                public Position Item {
                    [DebuggerNonUserCode]
                    get {
                        return item;
                    }
                }
            }
            /// <summary>
            /// Case for an operator written as text, tag 10. It stays separate from the symbol case
            /// so each can take its own form when formatted.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(TextOperatorAccessor))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class TextOperatorContainer : Container {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Position item;
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                internal TextOperatorContainer(Position item) : base(10) {
                    this.item = item;
                }
                /// <summary>
                /// Field 0 of tag 10.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 10, 0)]
                [DebuggerNonUserCode]
                public Position Item {
                    [DebuggerNonUserCode]
                    get {
                        return item;
                    }
                }
            }
            /// <summary>
            /// Case for a semicolon, tag 11, with its position as the only payload.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(SemicolonAccessor))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class SemicolonContainer : Container {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Position item;
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                internal SemicolonContainer(Position item) : base(11) {
                    this.item = item;
                }
                /// <summary>
                /// Field 0 of tag 11.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 11, 0)]
                [DebuggerNonUserCode]
                public Position Item {
                    [DebuggerNonUserCode]
                    get {
                        return item;
                    }
                }
            }
            /// <summary>
            /// Case for a colon, tag 12.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(ColonAccessor))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class ColonContainer : Container {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Position item;
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                internal ColonContainer(Position item) : base(12) {
                    this.item = item;
                }
                /// <summary>
                /// Field 0 of tag 12.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 12, 0)]
                [DebuggerNonUserCode]
                public Position Item {
                    [DebuggerNonUserCode]
                    get {
                        return item;
                    }
                }
            }
            /// <summary>
            /// Case for a comma, tag 13.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(CommaAccessor))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class CommaContainer : Container {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Position item;
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                internal CommaContainer(Position item) : base(13) {
                    this.item = item;
                }
                /// <summary>
                /// Field 0 of tag 13.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 13, 0)]
                [DebuggerNonUserCode]
                public Position Item {
                    [DebuggerNonUserCode]
                    get {
                        return item;
                    }
                }
            }
            /// <summary>
            /// Case for a bracket, tag 14. Its debugger proxy is BracketItem, unlike the Accessor
            /// proxies above, so its debug view comes from that type.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(BracketItem))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class BracketContainer : Container {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Position item;
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                internal BracketContainer(Position item) : base(14) {
                    this.item = item;
                }
                /// <summary>
                /// Field 0 of tag 14.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 14, 0)]
                [DebuggerNonUserCode]
                public Position Item {
                    [DebuggerNonUserCode]
                    get {
                        return item;
                    }
                }
            }
            /// <summary>
            /// Case for a numeric literal, tag 15. It records only the position, not the value.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(NumericLiteralItem))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class NumericLiteralContainer : Container {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Position item;
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                internal NumericLiteralContainer(Position item) : base(15) {
                    this.item = item;
                }
                /// <summary>
                /// Field 0 of tag 15.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 15, 0)]
                [DebuggerNonUserCode]
                public Position Item {
                    [DebuggerNonUserCode]
                    get {
                        return item;
                    }
                }
            }
            /// <summary>
            /// Case for a date-time literal, tag 16, shown in the debugger through
            /// DateTimeLiteralItem.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(DateTimeLiteralItem))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class DateTimeLiteralContainer : Container {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Position item;
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                internal DateTimeLiteralContainer(Position item) : base(16) {
                    this.item = item;
                }
                /// <summary>
                /// Field 0 of tag 16.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 16, 0)]
                [DebuggerNonUserCode]
                public Position Item {
                    [DebuggerNonUserCode]
                    get {
                        return item;
                    }
                }
            }
            /// <summary>
            /// Case for a boolean literal, tag 17.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(BooleanLiteralItem))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class BooleanLiteralContainer : Container {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Position item;
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                internal BooleanLiteralContainer(Position item) : base(17) {
                    this.item = item;
                }
                /// <summary>
                /// Field 0 of tag 17.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 17, 0)]
                [DebuggerNonUserCode]
                public Position Item {
                    [DebuggerNonUserCode]
                    get {
                        return item;
                    }
                }
            }
            /// <summary>
            /// Case for a text literal, tag 18, keeping only where the literal is.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(TextLiteralItem))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class TextLiteralContainer : Container {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Position item;
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                internal TextLiteralContainer(Position item) : base(18) {
                    this.item = item;
                }
                /// <summary>
                /// Field 0 of tag 18.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 18, 0)]
                [DebuggerNonUserCode]
                public Position Item {
                    [DebuggerNonUserCode]
                    get {
                        return item;
                    }
                }
            }
            /// <summary>
            /// Case for a later line of a text literal, tag 19. It needs a plain int indent, so an
            /// indent is always present, unlike the optional one on BlanksContainer.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(TextLiteralSubsequentLineItem))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class TextLiteralSubsequentLineContainer : Container {
                /// <summary>
                /// Backing field for the lowercase indent property. The leading underscore keeps it
                /// apart from that property name.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int _indent;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Position item2;
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                internal TextLiteralSubsequentLineContainer(int _indent, Position item2) : base(19) {
                    this._indent = _indent;
                    this.item2 = item2;
                }
                /// <summary>
                /// Field 0 of tag 19 is named indent instead of Item1, so name-based field access
                /// must use indent. The position comes second as Item2.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 19, 0)]
                [DebuggerNonUserCode]
                public int indent {
                    [DebuggerNonUserCode]
                    get {
                        return _indent;
                    }
                }
                /// <summary>
                /// Field 1 of tag 19, the position of that line.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 19, 1)]
                [DebuggerNonUserCode]
                public Position Item2 {
                    [DebuggerNonUserCode]
                    get {
                        return item2;
                    }
                }
            }
            /// <summary>
            /// Case for a run of blanks, tag 20. Its indent is optional, so it can be left out when
            /// it does not apply.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(BlanksItem))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class BlanksContainer : Container {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Position item1;
                /// <summary>
                /// ValueNone means no indent was given, which is not the same as ValueSome 0, an
                /// explicit indent of zero.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpValueOption<int> _indent;
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                internal BlanksContainer(Position item1, FSharpValueOption<int> _indent) : base(20) {
                    this.item1 = item1;
                    this._indent = _indent;
                }
                /// <summary>
                /// Field 0 of tag 20, the position where the blanks start.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 20, 0)]
                [DebuggerNonUserCode]
                public Position Item1 {
                    [DebuggerNonUserCode]
                    get {
                        return item1;
                    }
                }
                /// <summary>
                /// Field 1 of tag 20. Callers must handle ValueNone before using the integer.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 20, 1)]
                [DebuggerNonUserCode]
                public FSharpValueOption<int> indent {
                    [DebuggerNonUserCode]
                    get {
                        return _indent;
                    }
                }
            }
        }
    }
}
