using System.Globalization;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Xliff;

namespace h.ae
{
    // Bodies of closures of h.ae.Container whose other piece (fields, constructor) stands in the
    // group's files: the character's text for string joins, and the developer dump of a translation
    // unit's file and unit scopes.
    internal static partial class Container
    {
        internal sealed partial class CharToString
        {
            public override string Invoke(char c) => c.ToString();
        }

        internal sealed partial class DumpTranslationUnitFile
        {
            /// <summary>The file the unit was read from, and the file its trans-unit names.</summary>
            public override Unit Invoke(Unit unitVar0)
            {
                this.sb.AppendLine("Path = " + ctu.FilePath.Value);
                this.sb.AppendLine("TranslationUnitFile = " + ctu.TranslationUnit.File.Value);
                return null;
            }
        }

        /// <summary>
        /// The trans-unit itself: its id, source, target (with its state) and notes, one line each.
        /// </summary>
        [System.Serializable]
        internal sealed class DumpTranslationUnit : FSharpFunc<Unit, Unit>
        {
            public PrettyTextBuilder sb;

            public ContextualizedXliffTranslationUnit ctu;

            internal DumpTranslationUnit(PrettyTextBuilder sb, ContextualizedXliffTranslationUnit ctu)
            {
                this.sb = sb;
                this.ctu = ctu;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                XliffTranslationUnit unit = ctu.TranslationUnit;
                this.sb.AppendLine("Id = " + unit.Id);
                this.sb.AppendLine("Source = " + unit.Source);
                if (unit.Target != null)
                {
                    this.sb.AppendLine("Target = " + unit.Target.Value.Text);
                    if (unit.Target.Value.State != null)
                    {
                        this.sb.AppendLine("State = " + unit.Target.Value.State.Value);
                    }
                }

                int index = 0;
                foreach (XliffNote note in unit.Notes)
                {
                    string from = note.From.IsSome ? note.From.Value : "";
                    this.sb.AppendLine("Note" + index.ToString(CultureInfo.InvariantCulture) + " = " + from + ": " + note.Text);
                    index++;
                }

                return null;
            }
        }
    }
}

namespace h.ae
{
    internal static partial class FreeTextSearch
    {
        // The view model's refresh as a callback (the body RefreshResults has).
        internal sealed partial class ViewModelCallback
        {
            public override Unit Invoke(Unit _)
            {
                this.viewModel.Refresh();
                return null;
            }
        }
    }
}

namespace h.ae
{
    internal static partial class Container
    {
        // The system part control's header (the body Vallavan.Prism.Container.SystemPartContent
        // has): its name, with the declaration's context menu, then the system part's type.
        internal sealed partial class SystemPartControlContent
        {
            public override System.Windows.UIElement Invoke(Unit unitVar0)
            {
                Vallavan.Prism.ViewModel.SystemPartControlViewModel control = LanguagePrimitives.IntrinsicFunctions.CheckThis(this.this0.contents);
                Vallavan.Prism.ViewModel.TextContentContainer container = new Vallavan.Prism.ViewModel.TextContentContainer();
                System.Windows.Documents.Run nameRun = new System.Windows.Documents.Run(control.Name);
                Vallavan.Prism.SkinExtensions.ApplySkin(nameRun, Vallavan.Prism.Skin.Header.TextElement.Name);
                control.AddDeclarationReferenceContextMenu(Vallavan.Graph.NodeLabel.SystemPartControl, this.@this.globalDeclRef, nameRun);
                nameRun.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                container.textBlock.Inlines.Add(nameRun);
                System.Windows.Documents.Run separator = Vallavan.Prism.ViewModel.UIHelper.DeclarationHeaderSeparator();
                separator.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                container.textBlock.Inlines.Add(separator);
                System.Windows.Documents.Run typeRun = new System.Windows.Documents.Run(this.@this.systemPartType.Name);
                Vallavan.Prism.SkinExtensions.ApplySkin(typeRun, Vallavan.Services.WorkspaceQuery.CodeKind.ObjectType);
                typeRun.ToolTip = "System part";
                typeRun.BaselineAlignment = System.Windows.BaselineAlignment.Center;
                container.textBlock.Inlines.Add(typeRun);
                return container.textBlock;
            }
        }

        // The deferred developer command's body is not in this version: its closure stands without
        // it (RunDeferredAsync, which would start it, is not used). It completes without effect.
        internal sealed partial class DeferredAction
        {
            internal static readonly DeferredAction Instance = new DeferredAction();

            public override FSharpAsync<Unit> Invoke(Unit unitVar) => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }
}

namespace h.ae
{
    internal static partial class Container
    {
        /// <summary>Every case of the object index's sort property, in the order of their tags.</summary>
        internal static Vallavan.Prism.ViewModel.ObjectIndexProperty[] AllObjectIndexProperties() => new[]
        {
            Vallavan.Prism.ViewModel.ObjectIndexProperty.Module_Publisher,
            Vallavan.Prism.ViewModel.ObjectIndexProperty.Module_Name,
            Vallavan.Prism.ViewModel.ObjectIndexProperty.Module_TopologicalSortOrder,
            Vallavan.Prism.ViewModel.ObjectIndexProperty.ObjectType_SortOrder,
            Vallavan.Prism.ViewModel.ObjectIndexProperty.Object_Name,
            Vallavan.Prism.ViewModel.ObjectIndexProperty.Object_Id,
            Vallavan.Prism.ViewModel.ObjectIndexProperty.Object_Type,
            Vallavan.Prism.ViewModel.ObjectIndexProperty.Object_Module,
            Vallavan.Prism.ViewModel.ObjectIndexProperty.Object_TopologicalSortOrder,
        };
    }
}

namespace h.ae
{
    internal static partial class Container
    {
        /// <summary>A count map's update: one more (a missing count is zero).</summary>
        [System.Serializable]
        internal sealed class IncrementCountUpdate : FSharpFunc<FSharpOption<int>, FSharpOption<int>>
        {
            internal static readonly IncrementCountUpdate Instance = new IncrementCountUpdate();

            public override FSharpOption<int> Invoke(FSharpOption<int> count) => Container.IncrementCount(count);
        }

        /// <summary>The indentation test of a code line's leading characters.</summary>
        [System.Serializable]
        internal sealed class IsIndentChar : FSharpFunc<char, bool>
        {
            internal static readonly IsIndentChar Instance = new IsIndentChar();

            public override bool Invoke(char c) => char.IsWhiteSpace(c);
        }

        /// <summary>
        /// The object usage list's filter: the text is read once as an id or name filter (substrings
        /// with wildcards), which each row is then tested against.
        /// </summary>
        [System.Serializable]
        internal sealed class ObjectUsageTextFilter<T> : FSharpFunc<string, FSharpFunc<T, bool>>
        {
            internal static readonly ObjectUsageTextFilter<T> Instance = new ObjectUsageTextFilter<T>();

            public override FSharpFunc<T, bool> Invoke(string text)
            {
                Vallavan.Syntax.IdNameFilter filter = Vallavan.Syntax.IdNameFilter.Parse(text, Vallavan.Basis.TextSearchKind.SubstringWithWildcards, null, null);
                return FuncConvert.FromFunc<T, bool>(candidate => af.ae.Container.ObjectUsageMatches(filter, candidate));
            }
        }
    }
}

namespace h.ae
{
    internal static partial class CodeFragment
    {
        /// <summary>The code fragment's source text, as the copy puts it on the clipboard.</summary>
        internal static string GetText(Vallavan.Prism.ViewModel.CodeFragmentViewModel @this, Unit unitVar0) => @this.source;
    }
}
