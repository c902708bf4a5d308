/*
 * Builds the WPF text shown for parts of an object view: page field references, sort clauses,
 * calculation formulas and condition fields. It also provides small string and character helpers,
 * a copy action for code blocks, and a factory for type definition text. Each class is an F#
 * function object whose state sits in public fields, and those fields must be set before Invoke
 * runs. Most renderers follow the same path. They create a TextContentContainer, build skinned
 * Runs, resolve identifiers against the workspace symbols, and make each Run a link through
 * Globalize and then ShowInBaseObject. They centre each inline's baseline, add it to the
 * container's textBlock and return that textBlock.
 */
#pragma warning disable 215874,67
namespace h.ae
{
    internal static partial class Container
    {
        [global::System.Serializable]
        internal sealed class PageFieldReferenceUI
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::System.Windows.UIElement>
        {
            /// <summary>
            /// Hidden from debugger variable windows. It must be assigned before Invoke, because
            /// every step below reads through it.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Vallavan.Prism.ViewModel.PageFieldReferencePropertyViewModel @this;
            /// <summary>
            /// The unit argument is ignored. The result is a TextBlock that holds exactly one Run.
            /// </summary>
            public override global::System.Windows.UIElement Invoke(global::Microsoft.FSharp.Core.Unit unitVar0)
            {
                global::Vallavan.Prism.ViewModel.TextContentContainer tcc = new global::Vallavan.Prism.ViewModel.TextContentContainer();
                // The display text is the identifier's Name, whereas OrderByUI and CalcFormulaUI
                // display ToSource of the identifier.
                global::System.Windows.Documents.Run name = new global::System.Windows.Documents.Run(@this.pageField.Name);
                global::Vallavan.Semantics.NodePath item = @this.context.root_np;
                global::Vallavan.Syntax.Identifier item1 = @this.pageField;
                // Resolution starts at the context's root node path. The explicit cast of
                // rootWorkspace throws InvalidCastException if it holds any other type.
                global::Vallavan.Semantics.DeclarationReference declRef =
                global::Vallavan.Semantics.SemanticAnalysis.resolveIdentifier(item, item1, ((global::Vallavan.Prism.ViewModel.WorkspaceViewModel)@this.context.rootWorkspace).Context.Symbols);
                global::Vallavan.Prism.ViewModel.ObjectContextViewModel context = @this.context;
                // Calls apply from the inside out: a property link is made from the node's
                // identifier and the page field, then Globalize is applied, then ShowInBaseObject.
                // The cast of node throws if it is not an AbstractDeclarationIndexNode of
                // NodePath.
                global::Vallavan.Semantics.Link link =
                context.ShowInBaseObject(context.Globalize(global::Vallavan.Semantics.Link.NewPropertyLink(((global::Vallavan.Index.Snapshot.AbstractDeclarationIndexNode<global::Vallavan.Semantics.NodePath>)@this.node).Identifier, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Syntax.Identifier>.NewValueSome(@this.pageField))));
                global::Vallavan.Semantics.DeclarationReference declRef1 = declRef;
                global::Vallavan.Prism.ViewModel.WorkspaceViewModel workspace = (global::Vallavan.Prism.ViewModel.WorkspaceViewModel)context.rootWorkspace;
                // Attaches the resolved declaration and the link to the Run. Whether a left click
                // navigates comes from the context's config.
                global::Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(declRef1, workspace.Context, name, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Semantics.Link>.Some(link), null, global::Microsoft.FSharp.Core.FSharpOption<bool>.Some(context.config.leftClickToNavigate));
                global::System.Windows.Documents.Inline inline = name;
                // Centring the baseline keeps this inline vertically aligned with runs of other
                // skins in the same TextBlock.
                inline.BaselineAlignment = global::System.Windows.BaselineAlignment.Center;
                tcc.textBlock.Inlines.Add(inline);
                return tcc.textBlock;
            }
        }

        /// <summary>
        /// Renders a sort clause as a direction keyword, a space, then the field names separated by
        /// commas. For example, Descending with fields A, B and C gives "Descending A, B, C".
        /// </summary>
        [global::System.Serializable]
        internal sealed class OrderByUI
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ObjectContextViewModel, global::System.Windows.UIElement>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Vallavan.Prism.ViewModel.OrderByPropertyViewModel @this;
            /// <summary>
            /// The sort expression being shown. Its Direction and Fields are read on every Invoke.
            /// </summary>
            public global::Vallavan.Syntax.OrderByExpression obe;
            public override global::System.Windows.UIElement Invoke(
                    global::Vallavan.Prism.ViewModel.ObjectContextViewModel context)
            {
                global::Vallavan.Prism.ViewModel.TextContentContainer tcc = new global::Vallavan.Prism.ViewModel.TextContentContainer();
                // Marks the first field, so a separator is written only between names. With one
                // field, no comma appears.
                bool first = true;
                string direction;
                // Only Descending gives "Descending"; every other SortDirection value is shown as
                // "Ascending".
                if (obe.Direction == global::Vallavan.Syntax.SortDirection.Descending)
                    direction = "Descending";
                else
                    direction = "Ascending";
                global::System.Windows.Documents.Run run = new global::System.Windows.Documents.Run(direction);
                // The direction word uses the keyword skin, so it is coloured like other keywords.
                global::Vallavan.Prism.SkinExtensions.ApplySkin(run, global::Vallavan.Services.WorkspaceQuery.CodeKind.Keyword);
                global::System.Windows.Documents.Inline item = run;
                item.BaselineAlignment = global::System.Windows.BaselineAlignment.Center;
                tcc.textBlock.Inlines.Add(item);
                global::System.Windows.Documents.Run spacer = new global::System.Windows.Documents.Run();
                global::Vallavan.Prism.SkinExtensions.ApplySkin(spacer, global::Vallavan.Prism.Skin.Code.Run.SingleSpace);
                // A run in the skin's single-space style, which gives it its " ", is added after
                // the direction keyword and before the field names.
                tcc.Append(global::Vallavan.Prism.ViewModel.TextContent.NewInline(spacer));
                // Each field becomes its own linked Run. If Fields is empty, the output is just
                // the direction keyword and the trailing space.
                foreach (global::Vallavan.Syntax.Identifier fieldId in obe.Fields)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        // Runs from the second field on, so three fields produce two ", " runs.
                        global::System.Windows.Documents.Run separator = new global::System.Windows.Documents.Run(", ");
                        global::Vallavan.Prism.SkinExtensions.ApplySkin(separator, global::Vallavan.Services.WorkspaceQuery.CodeKind.Comma);
                        item = separator;
                        item.BaselineAlignment = global::System.Windows.BaselineAlignment.Center;
                        tcc.textBlock.Inlines.Add(item);
                    }
                    // The Run text is the identifier in source form.
                    global::System.Windows.Documents.Run name = new global::System.Windows.Documents.Run(global::Vallavan.Syntax.Extensions.ToSource(fieldId));
                    global::Vallavan.Prism.ViewModel.WorkspaceViewModel workspace = (global::Vallavan.Prism.ViewModel.WorkspaceViewModel)context.rootWorkspace;
                    // Each field is resolved on its own against the workspace symbols, starting
                    // from the context's root node path.
                    global::Vallavan.Semantics.DeclarationReference declRef = global::Vallavan.Semantics.SemanticAnalysis.resolveIdentifier(context.root_np, fieldId, workspace.Context.Symbols);
                    // The link pairs the property's identifier with this field, so each name
                    // navigates to its own field of the property.
                    global::Vallavan.Semantics.Link link = context.ShowInBaseObject(context.Globalize(global::Vallavan.Semantics.Link.NewPropertyLink(((global::Vallavan.Index.Snapshot.AbstractDeclarationIndexNode<global::Vallavan.Semantics.NodePath>)@this.node).Identifier, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Syntax.Identifier>.NewValueSome(fieldId))));
                    global::Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(declRef, workspace.Context, name, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Semantics.Link>.Some(link), null, global::Microsoft.FSharp.Core.FSharpOption<bool>.Some(context.config.leftClickToNavigate));
                    item = name;
                    item.BaselineAlignment = global::System.Windows.BaselineAlignment.Center;
                    tcc.textBlock.Inlines.Add(item);
                }
                return tcc.textBlock;
            }
        }

        /// <summary>
        /// A context renderer with no state that produces no element.
        /// </summary>
        [global::System.Serializable]
        internal sealed class EmptyContextUI
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.ViewModel.ObjectContextViewModel, global::System.Windows.UIElement>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal EmptyContextUI()
            {

            }
            public override global::System.Windows.UIElement Invoke(global::Vallavan.Prism.ViewModel.ObjectContextViewModel _arg1)
            {
                // Returns null for any context, so callers receive no element to display.
                return null;
            }
            /// <summary>
            /// One shared instance is enough, because the class has no fields.
            /// </summary>
            internal static readonly EmptyContextUI Instance = new EmptyContextUI();
        }

        /// <summary>
        /// Renders a calculation formula as an optional minus, the method name and a bracketed
        /// table reference with an optional field. For example, a negated formula with table T and
        /// field F gives "-Name(T.F)".
        /// </summary>
        [global::System.Serializable]
        internal sealed class CalcFormulaUI
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::System.Windows.UIElement>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Vallavan.Prism.ViewModel.CalcFormulaPropertyViewModel @this;
            public override global::System.Windows.UIElement Invoke(global::Microsoft.FSharp.Core.Unit unitVar0)
            {
                global::Vallavan.Prism.ViewModel.TextContentContainer textcontent = new global::Vallavan.Prism.ViewModel.TextContentContainer();
                global::System.Windows.Documents.Run run;
                global::System.Windows.Documents.Inline item;
                // The operator-skinned "-" is written first, and only when the formula is negated.
                if (@this.cf.Negated)
                {
                    global::System.Windows.Documents.Run run2 = new global::System.Windows.Documents.Run("-");
                    global::Vallavan.Prism.SkinExtensions.ApplySkin(run2, global::Vallavan.Services.WorkspaceQuery.CodeKind.Operator);
                    run = run2;
                    item = run;
                    item.BaselineAlignment = global::System.Windows.BaselineAlignment.Center;
                    textcontent.textBlock.Inlines.Add(item);
                }
                // The function's Name is written in keyword skin, directly before the opening
                // bracket.
                global::Vallavan.Syntax.CalcMethod function = @this.cf.Function;
                global::System.Windows.Documents.Run run3 = new global::System.Windows.Documents.Run(function.Name);
                global::Vallavan.Prism.SkinExtensions.ApplySkin(run3, global::Vallavan.Services.WorkspaceQuery.CodeKind.Keyword);
                run = run3;
                item = run;
                item.BaselineAlignment = global::System.Windows.BaselineAlignment.Center;
                textcontent.textBlock.Inlines.Add(item);
                global::System.Windows.Documents.Run run4 = new global::System.Windows.Documents.Run("(");
                global::Vallavan.Prism.SkinExtensions.ApplySkin(run4, global::Vallavan.Services.WorkspaceQuery.CodeKind.Bracket);
                run = run4;
                item = run;
                item.BaselineAlignment = global::System.Windows.BaselineAlignment.Center;
                textcontent.textBlock.Inlines.Add(item);
                // Passing ValueNone for the field makes this link point at the property itself,
                // not at a field inside it.
                global::Vallavan.Semantics.Link link = @this.context.ShowInBaseObject(@this.context.Globalize(global::Vallavan.Semantics.Link.NewPropertyLink(@this.propertyId, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Syntax.Identifier>.ValueNone)));
                // The table reference is built by the table reference view model, in a format that
                // always shows the table. It is added through Append, not through Inlines.Add.
                textcontent.Append(@this.tableOrefViewModel.ReferenceUI(global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Semantics.Link>.Some(link), global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.ObjectReferenceFormat>.Some(global::Vallavan.Syntax.ObjectReferenceFormat.TableRef_alwaysShowTable_thin), null, null));
                global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Identifier> tryField = @this.cf.TryField;
                // An F# None option is null at run time, so this branch runs only when the formula
                // names a field.
                if (tryField != null)
                {
                    global::Vallavan.Syntax.Identifier value = tryField.Value;
                    // A dot-skinned "." separates the table reference from the field name.
                    global::System.Windows.Documents.Run dot = new global::System.Windows.Documents.Run(".");
                    global::Vallavan.Prism.SkinExtensions.ApplySkin(dot, global::Vallavan.Services.WorkspaceQuery.CodeKind.Dot);
                    run = dot;
                    item = run;
                    item.BaselineAlignment = global::System.Windows.BaselineAlignment.Center;
                    textcontent.textBlock.Inlines.Add(item);
                    global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.Identifier> tryField2 = @this.cf.TryField;
                    // The Run text comes from the field in source form, and the same field is
                    // resolved and linked below.
                    run = new global::System.Windows.Documents.Run(global::Vallavan.Syntax.Extensions.ToSource(tryField2.Value));
                    global::Vallavan.Semantics.NodePath item2 = @this.context.root_np;
                    global::Vallavan.Syntax.Identifier item3 = value;
                    global::Vallavan.Semantics.DeclarationReference declRef = global::Vallavan.Semantics.SemanticAnalysis.resolveIdentifier(item2, item3, ((global::Vallavan.Prism.ViewModel.WorkspaceViewModel)@this.context.rootWorkspace).Context.Symbols);
                    global::Vallavan.Prism.ViewModel.ObjectContextViewModel context = @this.context;
                    // This link names the property and the field, so clicking the field goes to
                    // that field. The table reference link above goes to the property.
                    global::Vallavan.Semantics.Link link2 = context.ShowInBaseObject(context.Globalize(global::Vallavan.Semantics.Link.NewPropertyLink(@this.propertyId, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Syntax.Identifier>.NewValueSome(value))));
                    global::Vallavan.Semantics.DeclarationReference declRef2 = declRef;
                    global::Vallavan.Prism.ViewModel.WorkspaceViewModel workspace = (global::Vallavan.Prism.ViewModel.WorkspaceViewModel)context.rootWorkspace;
                    global::Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(declRef2, workspace.Context, run, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Semantics.Link>.Some(link2), null, global::Microsoft.FSharp.Core.FSharpOption<bool>.Some(context.config.leftClickToNavigate));
                    item = run;
                    item.BaselineAlignment = global::System.Windows.BaselineAlignment.Center;
                    textcontent.textBlock.Inlines.Add(item);
                }

                // The closing bracket is always added. A formula without a field renders as
                // "Name(T)".
                global::System.Windows.Documents.Run run5 = new global::System.Windows.Documents.Run(")");
                global::Vallavan.Prism.SkinExtensions.ApplySkin(run5, global::Vallavan.Services.WorkspaceQuery.CodeKind.Bracket);
                run = run5;
                item = run;
                item.BaselineAlignment = global::System.Windows.BaselineAlignment.Center;
                textcontent.textBlock.Inlines.Add(item);
                return textcontent.textBlock;
            }
        }

        /// <summary>
        /// Renders a condition's field as one linked name. It uses the same resolution and
        /// decoration steps as PageFieldReferenceUI.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ConditionFieldUI
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::System.Windows.UIElement>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Vallavan.Prism.ViewModel.ConditionViewModel @this;
            public override global::System.Windows.UIElement Invoke(global::Microsoft.FSharp.Core.Unit unitVar0)
            {
                global::Vallavan.Prism.ViewModel.TextContentContainer tcc = new global::Vallavan.Prism.ViewModel.TextContentContainer();
                // The display text is the field's Name.
                global::System.Windows.Documents.Run name = new global::System.Windows.Documents.Run(@this.field.Name);
                global::Vallavan.Semantics.NodePath item = @this.context.root_np;
                global::Vallavan.Syntax.Identifier item1 = @this.field; 
                global::Vallavan.Semantics.DeclarationReference declRef =
                global::Vallavan.Semantics.SemanticAnalysis.resolveIdentifier(item, item1, ((global::Vallavan.Prism.ViewModel.WorkspaceViewModel)@this.context.rootWorkspace).Context.Symbols);
                global::Vallavan.Prism.ViewModel.ObjectContextViewModel context = @this.context;
                // Unlike the property renderers, this uses a condition link built from the field
                // itself, with no second identifier.
                global::Vallavan.Semantics.Link link =
                context.ShowInBaseObject(context.Globalize(global::Vallavan.Semantics.Link.NewConditionLink(@this.field, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Syntax.Identifier>.ValueNone)));
                global::Vallavan.Semantics.DeclarationReference declRef1 = declRef;
                global::Vallavan.Prism.ViewModel.WorkspaceViewModel workspace = (global::Vallavan.Prism.ViewModel.WorkspaceViewModel)context.rootWorkspace;
                global::Vallavan.Prism.ViewModel.DeclarationReferenceExtensions.DecorateRun(declRef1, workspace.Context, name, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Semantics.Link>.Some(link), null, global::Microsoft.FSharp.Core.FSharpOption<bool>.Some(context.config.leftClickToNavigate));
                global::System.Windows.Documents.Inline inline = name;
                inline.BaselineAlignment = global::System.Windows.BaselineAlignment.Center;
                tcc.textBlock.Inlines.Add(inline);
                return tcc.textBlock;
            }
        }

        [global::System.Serializable]
        internal sealed class ConditionExpressionUI
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::System.Windows.UIElement>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Vallavan.Prism.ViewModel.ConditionViewModel @this;
            /// <summary>
            /// A reference cell that holds the view model on which GetConditionExpressionUI is
            /// called; its contents are read on each Invoke.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpRef<global::Vallavan.Prism.ViewModel.ConditionViewModel> this0;
            public override global::System.Windows.UIElement Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // CheckThis throws InvalidOperationException if the cell's contents are still
                // null. If they are set, the call proceeds with @this.value.
                return
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis(this0.contents)
                .GetConditionExpressionUI(@this.value);
            }
        }

        /// <summary>
        /// An action on a code block view model that ignores its argument of any type TArg.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CopyCodeBlockText<TArg>
          : global::Microsoft.FSharp.Core.FSharpFunc<TArg, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The code block whose lines are copied; it is set by the constructor.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.CodeBlockViewModel @_;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CopyCodeBlockText(global::Vallavan.Prism.ViewModel.CodeBlockViewModel @_)
            {
                this.@_ = @_;
            }

            public override global::Microsoft.FSharp.Core.Unit Invoke(TArg arg)
            {
                // Any is checked before First, because First throws on an empty sequence. An empty
                // codelines makes the action do nothing.
                if (global::System.Linq.Enumerable.Any(@_.codelines))
                {
                    // Only the first code line is asked to copy; the text it copies is decided by
                    // CopyAllTextAtLevelToNewWindow.
                    global::System.Linq.Enumerable.First(@_.codelines).CopyAllTextAtLevelToNewWindow();
                    // F# unit is represented as null, so both paths return null.
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Tests a character for a plain space.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IsSpace
          : global::Microsoft.FSharp.Core.FSharpFunc<char, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal IsSpace()
            {

            }

            public override bool Invoke(char c)
            {
                // Only ' ' matches. Tabs and other whitespace return false.
                return c == ' ';
            }
            /// <summary>
            /// A single shared instance, since the predicate has no state.
            /// </summary>
            internal static readonly IsSpace Instance = new IsSpace();
        }

        /// <summary>
        /// Tests a string for having at least one character.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IsNotEmpty
          : global::Microsoft.FSharp.Core.FSharpFunc<string, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal IsNotEmpty()
            {

            }

            public override bool Invoke(string s)
            {
                // A string of spaces has a nonzero length and passes. A null string throws
                // NullReferenceException.
                return s.Length != 0;
            }
            internal static readonly IsNotEmpty Instance = new IsNotEmpty();
        }

        /// <summary>
        /// Maps a string to the int that getIndent returns for it.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IndentOf
          : global::Microsoft.FSharp.Core.FSharpFunc<string, int>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal IndentOf()
            {

            }

            public override int Invoke(string s)
            {
                // Delegates entirely to getIndent in af.ae.Container.
                return global::af.ae.Container.getIndent(s);
            }
            /// <summary>
            /// A single shared instance, since the class has no state.
            /// </summary>
            internal static readonly IndentOf Instance = new IndentOf();
        }

        [global::System.Serializable]
        internal sealed partial class CodeBlockAction<TArg>
          : global::Microsoft.FSharp.Core.FSharpFunc<TArg, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The code block view model, set once by the constructor.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.CodeBlockViewModel @_;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CodeBlockAction(global::Vallavan.Prism.ViewModel.CodeBlockViewModel @_)
            {
                this.@_ = @_;
            }
        }

        /// <summary>
        /// Maps each string through removeIndent using a fixed minIndent.
        /// </summary>
        [global::System.Serializable]
        internal sealed class StripIndent
          : global::Microsoft.FSharp.Core.FSharpFunc<string, string>
        {
            /// <summary>
            /// The amount passed to removeIndent for every string. It is fixed when the object is
            /// constructed.
            /// </summary>
            public int minIndent;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal StripIndent(int minIndent)
            {
                this.minIndent = minIndent;
            }

            public override string Invoke(string s)
            {
                // Delegates entirely to removeIndent in af.ae.Container.
                return global::af.ae.Container.removeIndent(s, minIndent);
            }
        }

        /// <summary>
        /// Appends each string it receives as a line to the StringBuilder it was given.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AppendLineTo
          : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The builder is held by reference, so every Invoke adds to the caller's builder.
            /// </summary>
            public global::System.Text.StringBuilder sb;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal AppendLineTo(global::System.Text.StringBuilder sb)
            {
                this.sb = sb;
            }

            public override global::Microsoft.FSharp.Core.Unit Invoke(string s)
            {
                // AppendLine writes s followed by Environment.NewLine. The returned builder is the
                // same object, so the result is not used.
                global::System.Text.StringBuilder a = sb.AppendLine(s);
                return null;
            }
        }

        /// <summary>
        /// Turns a four-part tuple into the text sequence for a type definition. The parts are a
        /// flag, the raw type name, the already built type name text and the TypeDefinition.
        /// </summary>
        [global::System.Serializable]
        internal sealed class TypeDefinitionContent
          : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<bool, string, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.TextContent>, global::Vallavan.Syntax.TypeDefinition>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.TextContent>>
        {
            /// <summary>
            /// The type definition view model passed on to the sequence.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Vallavan.Prism.ViewModel.TypeDefinitionViewModel @this;
            /// <summary>
            /// View settings; showInferredModuleMetadata decides whether module details are
            /// omitted.
            /// </summary>
            public global::Vallavan.Prism.ViewModel.ObjectViewSettingsViewModel objectViewSettings;
            public global::Vallavan.Syntax.ObjectReferenceFormat objectRefFormatSansType;
            public global::Vallavan.Syntax.ObjectReferenceFormat objectRefFormatSansTypeAndModule;
            public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.TextContent> Invoke(
                                  global::System.Tuple<bool, string, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.TextContent>, global::Vallavan.Syntax.TypeDefinition> tupledArg)
            {
                // When Item1 is true, module details are omitted whatever the settings say.
                bool item = tupledArg.Item1;
                string item1 = tupledArg.Item2;
                global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.TextContent> item2 = tupledArg.Item3;
                global::Vallavan.Syntax.TypeDefinition item3 = tupledArg.Item4;
                // If the flag is false and showInferredModuleMetadata is true, omitModuleDetails
                // is false. If the flag is false and the setting is false, it is true.
                bool omitModuleDetails; if (item)
                    omitModuleDetails = true;
                else
                    omitModuleDetails = !this.objectViewSettings.showInferredModuleMetadata;
                bool omitModuleDetails1 = omitModuleDetails;
                global::Vallavan.Prism.ViewModel.TypeDefinitionViewModel @this = this.@this;
                global::Vallavan.Prism.ViewModel.ObjectViewSettingsViewModel objectViewSettings = this.objectViewSettings;
                global::Vallavan.Syntax.ObjectReferenceFormat objectRefFormatSansType = this.objectRefFormatSansType;
                global::Vallavan.Syntax.ObjectReferenceFormat objectRefFormatSansTypeAndModule = this.objectRefFormatSansTypeAndModule;
                string rawTypeName = item1;
                global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.TextContent> typeName = item2;
                global::Vallavan.Syntax.TypeDefinition tydef = item3;
                bool omitModuleDetails2 = omitModuleDetails1;
                // These values are not known yet, so they start as defaults. The object reference
                // and namespace name enter the sequence empty.
                global::Vallavan.Syntax.ObjectReference oref = default(global::Vallavan.Syntax.ObjectReference);
                global::Vallavan.Syntax.QualifiedName nsQname = default(global::Vallavan.Syntax.QualifiedName);
                // The sequence starts with a state of 0 and with no declaration reference,
                // enumerator or current item. The fields captured above and the tuple parts are
                // copied into it.
                return new TypeDefinitionTextSequence(@this, objectViewSettings, objectRefFormatSansType, objectRefFormatSansTypeAndModule, rawTypeName, typeName, tydef, omitModuleDetails2, oref, null, nsQname, null, 0, null);
            }
        }

        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed partial class TypeDefinitionTextSequence
          : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<global::Vallavan.Prism.ViewModel.TextContent>
        {
            // The fields and the body of this sequence are TypeDefinitionTextSequence's other piece (Vm.Container.cs);
            // this piece is its constructor.
        internal TypeDefinitionTextSequence(global::Vallavan.Prism.ViewModel.TypeDefinitionViewModel @this, global::Vallavan.Prism.ViewModel.ObjectViewSettingsViewModel objectViewSettings, global::Vallavan.Syntax.ObjectReferenceFormat objectRefFormatSansType, global::Vallavan.Syntax.ObjectReferenceFormat objectRefFormatSansTypeAndModule, string rawTypeName, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.TextContent> typeName, global::Vallavan.Syntax.TypeDefinition tydef, bool omitModuleDetails, global::Vallavan.Syntax.ObjectReference oref, global::Vallavan.Semantics.DeclarationReference declRef, global::Vallavan.Syntax.QualifiedName nsQname, global::System.Collections.Generic.IEnumerator<global::Vallavan.Syntax.Identifier> @enum, int pc, global::Vallavan.Prism.ViewModel.TextContent current) { this.@this = @this; this.objectViewSettings = objectViewSettings; this.objectRefFormatSansType = objectRefFormatSansType; this.objectRefFormatSansTypeAndModule = objectRefFormatSansTypeAndModule; this.rawTypeName = rawTypeName; this.typeName = typeName; this.tydef = tydef; this.omitModuleDetails = omitModuleDetails; this.oref = oref; this.declRef = declRef; this.nsQname = nsQname; this.@enum = @enum; this.pc = pc; this.current = current; }
        }
    }
}
#pragma warning restore 215874,67
