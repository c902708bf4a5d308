/*
 * Defines PaletteAction, a closed two-case union holding either a line number (GoToLine) or a
 * PrismPath (CopyPath), with value equality, hashing and printf-style text, and adds two helpers
 * on WorkspaceDialogs. Values are built through NewGoToLine or NewCopyPath, and callers branch on
 * Tag, the Is properties or the nested case classes. Settings asks the page factory for the
 * app-settings page and returns its entries as an F# list. itemCommands walks a WPF menu tree
 * recursively, extending a header path at each level and yielding each runnable leaf with its
 * joined label and shortcut text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;
using Unit = Microsoft.FSharp.Core.Unit;

namespace Vallavan.Prism
{
    public static partial class WorkspaceDialogs
    {
        [Serializable]
        [RequireQualifiedAccess]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
        internal abstract class PaletteAction : IEquatable<PaletteAction>, IStructuralEquatable
        {
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(PaletteAction))]
            internal PaletteAction() { }

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            internal static PaletteAction NewGoToLine(int _line) => new PaletteAction.GoToLine(_line);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsGoToLine => this is PaletteAction.GoToLine;

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            internal static PaletteAction NewCopyPath(Vallavan.Syntax.PrismPath.PrismPath _path) => new PaletteAction.CopyPath(_path);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsCopyPath => this is PaletteAction.CopyPath;

            /// <summary>
            /// Any instance that is not a CopyPath reports 0, matching the case indexes 0 and 1 on
            /// the factory methods' CompilationMapping attributes.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int Tag => this is PaletteAction.CopyPath ? 1 : 0;

            /// <summary>
            /// The DebuggerDisplay attributes on the union and on each case call this to render the
            /// value in the debugger.
            /// </summary>
            [SpecialName]
            internal object __DebugDisplay() =>
                ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PaletteAction, string>>(new PrintfFormat<FSharpFunc<PaletteAction, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

            public override string ToString() =>
                ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PaletteAction, string>>(new PrintfFormat<FSharpFunc<PaletteAction, string>, Unit, string, string, PaletteAction>("%+A")).Invoke(this);

            /// <summary>
            /// Adds the tag mix (tag &lt;&lt; 6) + (tag &gt;&gt; 2), which is 0 for GoToLine and 64
            /// for CopyPath, and the payload hash onto a fixed seed. For example, GoToLine 10
            /// hashes to -1640531527 + 10, and CopyPath p hashes to -1640531527 + p's hash under
            /// comp + 64. The additions wrap on overflow because C# arithmetic is unchecked by
            /// default.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int tag;
                    if (this is PaletteAction.GoToLine itemA)
                    {
                        tag = 0;
                        return -1640531527 + (itemA._line + ((tag << 6) + (tag >> 2)));
                    }
                    var itemB = (PaletteAction.CopyPath)this;
                    tag = 1;
                    var _line = -1640531527;
                    var _path = itemB._path;
                    return _line + (_path.GetHashCode(comp) + ((tag << 6) + (tag >> 2)));
                }
                return 0;
            }

            /// <summary>
            /// Passes F#'s generic equality comparer to the structural overload, so the payload
            /// path is hashed the way F# structural collections would hash it.
            /// </summary>
            public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Two values are equal only when their tags match and then their payloads match: line
            /// numbers by ==, paths through the path's comparer-taking Equals. A differing tag
            /// returns false before any cast, so reaching the casts means both tags are 1.
            /// </summary>
            internal bool Equals(PaletteAction obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        var tag1 = ((PaletteAction)this).Tag;
                        var tag2 = obj.Tag;
                        if (tag1 == tag2)
                        {
                            if (this is PaletteAction.GoToLine aLine && obj is PaletteAction.GoToLine bLine)
                            {
                                return aLine._line == bLine._line;
                            }
                            var aPath = (PaletteAction.CopyPath)this;
                            var bPath = (PaletteAction.CopyPath)obj;
                            var _path1 = aPath._path;
                            var _path2 = bPath._path;
                            return _path1.Equals(_path2, comp);
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            /// <summary>
            /// An object of any other type, or null, is unequal.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) => obj is PaletteAction thisCase && Equals(thisCase, comp);

            /// <summary>
            /// Uses the same tag-then-payload comparison as the comparer overload, but compares
            /// paths with their plain Equals; IEquatable and Equals(object) both go through this
            /// method.
            /// </summary>
            public bool Equals(PaletteAction obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        var tag1 = ((PaletteAction)this).Tag;
                        var tag2 = obj.Tag;

                        if (tag1 == tag2)
                        {
                            if (this is PaletteAction.GoToLine aLine && obj is PaletteAction.GoToLine bLine)
                            {
                                return aLine._line == bLine._line;
                            }
                            var aPath = (PaletteAction.CopyPath)this;
                            var bPath = (PaletteAction.CopyPath)obj;
                            var _path1 = aPath._path;
                            return _path1.Equals(bPath._path);
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            public sealed override bool Equals(object obj) => obj is PaletteAction thisCase && Equals(thisCase);

            /// <summary>
            /// Case 0 stores the target line in a readonly field, read back through line; the
            /// debugger proxy shows that value instead of the hidden field.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(GoToLineDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            internal class GoToLine : PaletteAction
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int _line;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(PaletteAction))]
                internal GoToLine(int _line)
                {
                    this._line = _line;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                internal int line => _line;
            }

            /// <summary>
            /// Case 1 stores the PrismPath in a readonly field, read back through path; as with
            /// GoToLine, a debugger proxy shows that value.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(CopyPathDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            internal class CopyPath : PaletteAction
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Vallavan.Syntax.PrismPath.PrismPath _path;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(PaletteAction))]
                internal CopyPath(Vallavan.Syntax.PrismPath.PrismPath _path)
                {
                    this._path = _path;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                internal Vallavan.Syntax.PrismPath.PrismPath path => _path;
            }

            /// <summary>
            /// The debugger uses this proxy to display a GoToLine as just its line value.
            /// </summary>
            [SpecialName]
            internal class GoToLineDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal GoToLine _obj;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(PaletteAction))]
                public GoToLineDebugView(GoToLine obj)
                {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public int line => _obj._line;
            }

            [SpecialName]
            internal class CopyPathDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal CopyPath _obj;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(PaletteAction))]
                public CopyPathDebugView(CopyPath obj)
                {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public Vallavan.Syntax.PrismPath.PrismPath path => _obj._path;
            }
        }

        /// <summary>
        /// Calls PrismPages.createPage for the AppSettings kind each time. When that page
        /// implements ISettingsCatalog, its Settings sequence is copied into an F# list; any other
        /// page gives the empty list rather than an error.
        /// </summary>
        public static FSharpList<SettingEntry> Settings() =>
            PrismPages.createPage(PrismPageKind.AppSettings) is ISettingsCatalog sc
            ? SeqModule.ToList<SettingEntry>(sc.Settings)
            : FSharpList<SettingEntry>.Empty;

        // collect menu items into a single list, with their keyboard shortcuts
        private static IEnumerable<Tuple<string, string, MenuItem>> itemCommands(string separator, FSharpList<string> path, MenuItem item)
        {
            // The iterator runs lazily, so visibility and CanExecute are read only when the caller
            // enumerates. Because these are WPF control properties, enumeration must happen on the
            // thread that owns the menu.
            var header = menuItemHeaderText(item);
            // An item whose header is empty, or that is Hidden or Collapsed, is skipped along with
            // all of its children, so nothing under a hidden submenu is listed.
            if (!(header != null && header.Length == 0) && item.Visibility == Visibility.Visible)
            {
                // Appends the header with every underscore removed, since WPF uses underscores to
                // mark access keys. For example, path ["File"] and header "_Save As" give ["File";
                // "Save As"], which a separator of " > " later joins into "File > Save As".
                var path0 = Operators.op_Append(path, FSharpList<string>.Cons(header.Replace("_", ""), FSharpList<string>.Empty));
                var item0 = item.ItemsSource;

                // Only items that have inline children and no ItemsSource are descended into. A
                // bound submenu falls through to the leaf test below and is listed only if it has
                // an executable command of its own. Children that are not MenuItems, such as
                // separators, are passed over.
                if (item0 == null && item.Items.Count > 0)
                {
                    foreach (object child in item.Items)
                    {
                        if (child is MenuItem subItem)
                        {
                            foreach (Tuple<string, string, MenuItem> current in itemCommands(separator, path0, subItem))
                            {
                                yield return current;
                            }
                        }
                    }
                }
                else if (item.IsEnabled && item.Command is not null && item.Command.CanExecute(item.CommandParameter))
                {
                    // A leaf must be enabled and have a command whose CanExecute accepts the
                    // item's parameter. The tuple holds the joined label, the shortcut text (empty
                    // when the item has none) and the item itself, so the caller can run it later.
                    yield return new Tuple<string, string, MenuItem>(
                        string.Join(separator, path0),
                        item.InputGestureText is null ? "" : item.InputGestureText,
                        item);
                }
            }
        }
    }
}
