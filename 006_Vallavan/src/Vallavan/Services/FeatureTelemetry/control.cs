using Vallavan;
using Vallavan.Prism.ViewModel;
using System;
using System.Reactive.Concurrency;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Loader;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Windows.Media.TextFormatting;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Media.Media3D;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Reflection;
using Vallavan.Services;
using Vallavan.Services.WorkspaceQuery;
using System.Threading;
using System.Threading.Channels;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Vallavan.License;
using CommunityToolkit.Mvvm.Input;
using Vallavan.Services.FeatureTelemetry;
using System.Windows.Controls;

namespace Vallavan.Services.FeatureTelemetry
{
#if OTHER_VERSION // another version of FeatureInformation; the built copy is in Prism/Telemetry/Telemetry.cs
    /// <summary>
    /// Describes one feature for usage tracking. There is no Equals or GetHashCode override, so two
    /// instances compare by reference even when their fields are identical.
    /// </summary>
    [Serializable]
    [NoEquality]
    [NoComparison]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class FeatureInformation {
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FeatureEventKind eventKind;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string title;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string shortDescription;
        
        /// <summary>
        /// This holds a live WPF element, and an element can have only one logical parent. One
        /// instance therefore cannot be displayed in two places at once.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal UIElement longDescription;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<string> tags;
        
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(FeatureInformation))]
        public FeatureInformation(FeatureEventKind @event, string title, string shortDescription, UIElement longDescription, FSharpList<string> tags)
        {
            this.eventKind = @event;
            this.title = title;
            this.shortDescription = shortDescription;
            this.longDescription = longDescription;
            this.tags = tags;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        [DebuggerNonUserCode]
        public FeatureEventKind Event {
            get {
                return this.eventKind;
            }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        [DebuggerNonUserCode]
        public string Title {
            get {
                return this.title;
            }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        [DebuggerNonUserCode]
        public string ShortDescription {
            get {
                return this.shortDescription;
            }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        [DebuggerNonUserCode]
        public UIElement LongDescription {
            get {
                return this.longDescription;
            }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        [DebuggerNonUserCode]
        public FSharpList<string> Tags {
            get {
                return this.tags;
            }
        }
        
        public override string ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FeatureInformation,string>>(new PrintfFormat<FSharpFunc<FeatureInformation,string>,Unit,string,string,FeatureInformation>("%+A")).Invoke(this);
        }
    }
#endif
}
namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Content for text display, either a document Inline placed directly in text or an arbitrary
    /// UIElement. The constructor is internal, so these two subclasses are the only cases.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [NoComparison]
    [NoEquality]
    [RequireQualifiedAccess]
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public abstract class TextContent {
        
        [DebuggerNonUserCode]
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TextContent))]
        internal TextContent() {
        }
        
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [SpecialName]
        [Serializable]
        [DebuggerTypeProxy(typeof(TextContent.InlineDebugView))]
        public class Inline : TextContent {
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly System.Windows.Documents.Inline item;
            
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TextContent))]
            [DebuggerNonUserCode]
            internal Inline(System.Windows.Documents.Inline item) {
                this.item = item;
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public System.Windows.Documents.Inline Item {
                get {
                    return this.item;
                }
            }
        }
        
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [DebuggerNonUserCode]
        public static TextContent NewInline(System.Windows.Documents.Inline item) {
            return new TextContent.Inline(item);
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsInline {
            get {
                return this is Inline;
            }
        }
        
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(TextContent.UIDebugView))]
        [SpecialName]
        [Serializable]
        public class UI : TextContent {
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly UIElement item;
            
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TextContent))]
            [DebuggerNonUserCode]
            internal UI(UIElement item) {
                this.item = item;
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public UIElement Item {
                get {
                    return this.item;
                }
            }
        }
        
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        [DebuggerNonUserCode]
        public static TextContent NewUI(UIElement item) {
            return new TextContent.UI(item);
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsUI {
            get {
                return this is UI;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag {
            get {
                // Tag is 0 for Inline and 1 for UI. Anything that is not UI reports 0, which holds
                // only while there are exactly two cases.
                return this is UI ? 1 : 0;
            }
        }
        
        [DebuggerNonUserCode]
        [SpecialName]
        internal object __DebugDisplay() {
            // Backs the DebuggerDisplay attribute on the union and its cases.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TextContent,string>>(new PrintfFormat<FSharpFunc<TextContent,string>,Unit,string,string,string>("%+0.8A")).Invoke(this);
        }
        
        public override string ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TextContent,string>>(new PrintfFormat<FSharpFunc<TextContent,string>,Unit,string,string,TextContent>("%+A")).Invoke(this);
        }
        
        /// <summary>
        /// The run carries no text, and its appearance comes only from the WhiteSpace style.
        /// </summary>
        public static TextContent Space() {
            var space = new Run();
            SkinExtensions.ApplySkin(space, Skin.Code.Run.SingleSpace);
            return NewInline(space);
        }
        
        /// <summary>
        /// No style is applied, so the run takes its inheritable formatting from the containing
        /// element.
        /// </summary>
        public static TextContent Run(string text) {
            return NewInline(new Run(text));
        }
        
        public static TextContent Run(string text, CodeKind style) {
            Run next = new Run(text);
            SkinExtensions.ApplySkin(next, style);
            var run = next;
            return NewInline(run);
        }
        
        public static TextContent Run(string text, Skin.Type.TextElement style) {
            Run next = new Run(text);
            SkinExtensions.ApplySkin(next, style);
            var run = next;
            return NewInline(run);
        }
        
        public static TextContent Run(string text, CodeKind style, TextColorContext accent) {
            Run next = new Run(text);
            SkinExtensions.ApplySkin(next, style);
            var run = next;
            // The accent brush is assigned after withStyle so it ends up as the run's final local
            // Foreground. Only Tag 1 changes the colour, and every other context keeps the styled
            // foreground. The brush is looked up again on each call.
            if (accent.Tag == 1) run.Foreground = SkinResources.lookupAs<SolidColorBrush>("TextOnAccentFillColorPrimaryBrush");
            return NewInline(run);
        }
        
        public static TextContent Run(string text, Skin.Type.TextElement style, TextColorContext accent) {
            Run next = new Run(text);
            SkinExtensions.ApplySkin(next, style);
            var run = next;
            // Same accent override as the CodeKind overload.
            if (accent.Tag == 1) run.Foreground = SkinResources.lookupAs<SolidColorBrush>("TextOnAccentFillColorPrimaryBrush");
            return NewInline(run);
        }
        
        [SpecialName]
        internal class InlineDebugView {
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TextContent.Inline _obj;
            
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TextContent))]
            [DebuggerNonUserCode]
            public InlineDebugView(TextContent.Inline obj) {
                this._obj = obj;
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public System.Windows.Documents.Inline Item {
                get {
                    return this._obj.item;
                }
            }
        }
        
        [SpecialName]
        internal class UIDebugView {
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TextContent.UI _obj;
            
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TextContent))]
            [DebuggerNonUserCode]
            public UIDebugView(TextContent.UI obj) {
                this._obj = obj;
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public UIElement Item {
                get {
                    return this._obj.item;
                }
            }
        }
    }
}
namespace Vallavan.Prism
{
    [AllowNullLiteral]
    [Sealed]
    [AbstractClass]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public static partial class Command {
        
        /// <summary>
        /// Whether developer mode is on; set by Configure, which the startup calls with the
        /// PrismService's licence once it is made (PrismStartup.RunAsync).
        /// </summary>
        internal static FSharpFunc<Unit,bool> isDeveloperMode;
        
        public static void Configure(ILicenseService service) {
            // Existing commands read this field on every check rather than capturing it, so
            // calling Configure again changes their behaviour too.
            isDeveloperMode = new Command.DeveloperModeCheck(service);
        }
        
        public static IRelayCommand<T> Sync<T>(FSharpFunc<T,Unit> execute, [OptionalArgument] FSharpOption<FSharpFunc<T,bool>> canExecute) {
            // An F# None option is represented as null. Null therefore means no predicate, and the
            // command is always executable.
            if (canExecute == null)
                return new RelayCommand<T>(new Action<T>(x => execute.Invoke(x)));
            else {
                var canExecuteFunc = canExecute.Value;
                return new RelayCommand<T>(new Action<T>(x => execute.Invoke(x)), new Predicate<T>(canExecuteFunc.Invoke));
            }
        }
        
        public static IAsyncRelayCommand<T> Async<T>(FSharpFunc<T,FSharpAsync<Unit>> execute, [OptionalArgument] FSharpOption<FSharpFunc<T,bool>> canExecute) {
            if (canExecute == null)
                return new AsyncRelayCommand<T>(new Func<T,CancellationToken,Task>((x, token) => FSharpAsync.StartAsTask(execute.Invoke(x), null, FSharpOption<CancellationToken>.Some(token))));
            else {
                var canExecuteFunc = canExecute.Value;
                return new AsyncRelayCommand<T>(new Func<T,CancellationToken,Task>((x, token) => FSharpAsync.StartAsTask(execute.Invoke(x), null, FSharpOption<CancellationToken>.Some(token))), new Predicate<T>(canExecuteFunc.Invoke));
            }
        }
        
        public static IRelayCommand<T> Developer<T>(FSharpFunc<T,Unit> execute, [OptionalArgument] FSharpOption<FSharpFunc<T,bool>> canExecute) {
            // Developer mode is checked first. The caller's predicate runs only when developer
            // mode is on, and with no predicate developer mode alone decides. The mode is read
            // each time CanExecute is evaluated, but RelayCommand does not raise CanExecuteChanged
            // by itself. Bound controls reflect a mode change only after NotifyCanExecuteChanged
            // is called.
            FSharpFunc<T,bool> developerCanExecute = FuncConvert.FromFunc<T,bool>(x => whenDeveloper(x) && (canExecute == null || canExecute.Value.Invoke(x)));
            FSharpOption<FSharpFunc<T,bool>> canExecuteOption = FSharpOption<FSharpFunc<T,bool>>.Some(developerCanExecute);
            return Command.Sync<T>(execute, canExecuteOption);
        }
        
        public static IAsyncRelayCommand<T> DeveloperAsync<T>(FSharpFunc<T,FSharpAsync<Unit>> execute, [OptionalArgument] FSharpOption<FSharpFunc<T,bool>> canExecute) {
            // Same gating as Developer, applied to an async command.
            FSharpFunc<T,bool> developerCanExecute = FuncConvert.FromFunc<T,bool>(x => whenDeveloper(x) && (canExecute == null || canExecute.Value.Invoke(x)));
            FSharpOption<FSharpFunc<T,bool>> canExecuteOption = FSharpOption<FSharpFunc<T,bool>>.Some(developerCanExecute);
            return Command.Async<T>(execute, canExecuteOption);
        }
        
        internal static bool whenDeveloper<T>(T _arg1) {
            // The command parameter is ignored, and null is passed as the F# unit value.
            return Command.isDeveloperMode.Invoke(null);
        }
    }
}
