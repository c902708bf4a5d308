/*
 * Debugger views for nine container cases of CodeFormatter. Each one wraps a single case instance
 * and shows that instance's stored fields as read-only properties, so the debugger lists those
 * properties instead of the raw object. A view keeps only a reference to the case it was built
 * with and reads the field again each time a property is evaluated. Seven views show a single
 * position. The subsequent-line and blanks views also show an indent, each in its own case's field
 * order.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
    public static partial class CodeFormatter
    {
        // The debugger views of the container cases that hold a position (and an indent), named by
        // the cases' DebuggerTypeProxy attributes; they show the case's fields as the other
        // accessors do.
        public abstract partial class Container
        {
            /// <summary>
            /// Shows a bracket case's position. The debugger builds it through this one-argument
            /// constructor, passing the case being inspected.
            /// </summary>
            internal class BracketItem
            {
                /// <summary>
                /// Hidden from the debugger, so the inspected case appears only through Item and is
                /// not listed a second time.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.BracketContainer _obj;

                /// <summary>
                /// Keeps Container's public and non-public fields and properties through trimming,
                /// so the fields this view reads are still there when it is built.
                /// </summary>
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public BracketItem(CodeFormatter.Container.BracketContainer obj) => _obj = obj;

                /// <summary>
                /// FSharp.Core's mapping attribute marks this property as field 0 of union case 14.
                /// The value is read from the wrapped case on every evaluation.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 14, 0)]
                public Position Item => _obj.item;
            }

            /// <summary>
            /// Same shape as BracketItem, for the numeric literal case, mapped to case 15.
            /// </summary>
            internal class NumericLiteralItem
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.NumericLiteralContainer _obj;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public NumericLiteralItem(CodeFormatter.Container.NumericLiteralContainer obj) => _obj = obj;

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 15, 0)]
                public Position Item => _obj.item;
            }

            /// <summary>
            /// Same shape, for the date-time literal case (case 16). The constructor stores
            /// whatever it is given, so a view built with null throws when Item is read.
            /// </summary>
            internal class DateTimeLiteralItem
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.DateTimeLiteralContainer _obj;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public DateTimeLiteralItem(CodeFormatter.Container.DateTimeLiteralContainer obj) => _obj = obj;

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 16, 0)]
                public Position Item => _obj.item;
            }

            /// <summary>
            /// Same shape, for the boolean literal case, mapped to case 17.
            /// </summary>
            internal class BooleanLiteralItem
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.BooleanLiteralContainer _obj;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public BooleanLiteralItem(CodeFormatter.Container.BooleanLiteralContainer obj) => _obj = obj;

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 17, 0)]
                public Position Item => _obj.item;
            }

            /// <summary>
            /// Same shape, for the text literal case, mapped to case 18.
            /// </summary>
            internal class TextLiteralItem
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.TextLiteralContainer _obj;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public TextLiteralItem(CodeFormatter.Container.TextLiteralContainer obj) => _obj = obj;

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 18, 0)]
                public Position Item => _obj.item;
            }

            /// <summary>
            /// Works like the other single-position views even though its name ends in Proxy; it is
            /// mapped to case 21.
            /// </summary>
            internal class CommentContainerProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.CommentContainer _obj;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public CommentContainerProxy(CodeFormatter.Container.CommentContainer obj) => _obj = obj;

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 21, 0)]
                public Position Item => _obj.item;
            }

            /// <summary>
            /// Same shape, for the newline case, mapped to case 22.
            /// </summary>
            internal class NewlineContainerProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.NewlineContainer _obj;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public NewlineContainerProxy(CodeFormatter.Container.NewlineContainer obj) => _obj = obj;

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 22, 0)]
                public Position Item => _obj.item;
            }

            /// <summary>
            /// Shows both fields of the case for a text literal's later line, mapped to case 19.
            /// The indent comes first and the position second, matching that case's field order.
            /// </summary>
            internal class TextLiteralSubsequentLineItem
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.TextLiteralSubsequentLineContainer _obj;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public TextLiteralSubsequentLineItem(CodeFormatter.Container.TextLiteralSubsequentLineContainer obj) => _obj = obj;

                /// <summary>
                /// Field 0 is a plain int, so this case always has an indent, unlike the blanks
                /// case, where the indent is optional.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 19, 0)]
                public int indent => _obj._indent;

                /// <summary>
                /// Field 1 is named Item2 because it is the case's second field, after the indent.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 19, 1)]
                public Position Item2 => _obj.item2;
            }

            /// <summary>
            /// Blanks case, mapped to case 20. Its field order is the reverse of the
            /// subsequent-line case: the position first, then the indent.
            /// </summary>
            internal class BlanksItem
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CodeFormatter.Container.BlanksContainer _obj;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Container))]
                [DebuggerNonUserCode]
                public BlanksItem(CodeFormatter.Container.BlanksContainer obj) => _obj = obj;

                /// <summary>
                /// Field 0 is the blanks' position.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 20, 0)]
                public Position Item1 => _obj.item1;

                /// <summary>
                /// Field 1 is an optional indent. It shows ValueNone when the blanks carry no
                /// indent, rather than a number.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 20, 1)]
                public FSharpValueOption<int> indent => _obj._indent;
            }
        }
    }
}
