/*
 * Represents one property line of a declaration in the view. It holds the property's name, text
 * value, position and syntax view, and renders the value as a WPF element. UI builds that element
 * once through NewUI and keeps it in cache. NewUI either runs the supplied generate function with
 * the context or builds a skinned Run inside a text block. An overwritten syntax view halves the
 * entry's opacity and adds a tooltip, and UIClone copies the property into another context.
 */
using System;
using Vallavan.Syntax;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Data.UnitSystems.SI.UnitNames;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.Quotations;
using Microsoft.FSharp.Reflection;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Semantics;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public partial class PropertyViewModel : DeclarationLinkableViewModel
{
        /// <summary>
        /// Leaves every field at its default and does not call Initialize.
        /// </summary>
        protected PropertyViewModel() { }

        public PropertyViewModel(ObjectContextViewModel context, Position position, string name, string @value, SyntaxView syntaxView, FSharpOption<FSharpFunc<ObjectContextViewModel, UIElement>> generate = null, FSharpOption<bool> isStringLiteral = null)
        {
            // Base setup runs first, with the Property outline kind, before the fields are stored.
            Initialize(context, OutlineNodeKind.Property);
            this.context = context;
            this.position = position;
            this.name = name;
            this.@value = @value;
            this.syntaxView = syntaxView;
            this.generate = generate;
            this.isStringLiteral = isStringLiteral;
        }

    internal string value;
    internal SyntaxView syntaxView;
    internal Position position;
    internal string name;
    /// <summary>
    /// A null option counts as false in NewUI, which then uses the default skin.
    /// </summary>
    internal FSharpOption<bool> isStringLiteral;
    /// <summary>
    /// When set, NewUI hands rendering to this function instead of building a text run; null is
    /// F#'s None and means no generator.
    /// </summary>
    internal FSharpOption<FSharpFunc<ObjectContextViewModel, UIElement>> generate;
    internal ObjectContextViewModel context;
    /// <summary>
    /// Holds the element built by the first UI read; null until then.
    /// </summary>
    internal UIElement cache;

    public override bool IsHeader => false;

    /// <summary>
    /// True only when syntaxView equals the Overwritten case under F# generic equality.
    /// </summary>
    public bool IsOverwritten => syntaxView.Equals(SyntaxView.Overwritten, LanguagePrimitives.GenericEqualityComparer);

    public double Opacity
    {
        get
        {
            PropertyViewModel propertyViewModel = this;
            if (propertyViewModel.IsOverwritten)
            {
                // Overwritten entries are drawn at half opacity; all others at full opacity.
                return 0.5;
            }
            return 1.0;
        }
    }

    public virtual UIElement UI
    {
        get
        {
            UIElement uIElement = cache;
            // The first read builds the element. Later reads return the same instance, even if
            // value or generate change afterwards.
            if (uIElement == null)
            {
                cache = NewUI();
            }
            return cache;
        }
    }

    public virtual UIElement NewUI()
    {
        FSharpOption<FSharpFunc<ObjectContextViewModel, UIElement>> fSharpOption = generate;
        // No generator, so the value is shown as a single text run.
        if (fSharpOption == null)
        {
            TextContentContainer textContentContainer = new TextContentContainer();
            FSharpOption<bool> fSharpOption2 = isStringLiteral;
            // A string literal goes through ToDisplayText and gets the string-literal skin. Any
            // other value, including when the flag is None, is shown as given with the default
            // skin.
            if (fSharpOption2 != null && fSharpOption2.Value)
            {
                var run = new Run(Vallavan.Basis.StringExtensions.ToDisplayText(value));
                SkinExtensions.ApplySkin(run, Vallavan.Services.WorkspaceQuery.CodeKind.StringLiteral);
                Run run2 = run;
                // Centering the baseline aligns the run vertically inside the text block.
                run2.BaselineAlignment = BaselineAlignment.Center;
                textContentContainer.textBlock.Inlines.Add(run2);
            }
            else
            {
                var run = new Run(value);
                SkinExtensions.ApplySkin(run, Vallavan.Services.WorkspaceQuery.CodeKind.Default);
                Run run2 = run;
                run2.BaselineAlignment = BaselineAlignment.Center;
                textContentContainer.textBlock.Inlines.Add(run2);
            }
            // Only the inner text block is returned, not its container.
            return textContentContainer.textBlock;
        }
        // The generator receives this property's own context, not a replacement one.
        return fSharpOption.Value.Invoke(context);
    }

    public string ToolTip
    {
        get
        {
            PropertyViewModel propertyViewModel = this;
            if (propertyViewModel.IsOverwritten)
            {
                // Every other entry gets null here.
                return "Property value has been overwritten by an extension declaration (see below).";
            }
            return null;
        }
    }

    public string Name => name;

    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt)
    {
        ObjectContextViewModel objectContextViewModel = context;
        // A replacement context, when given, takes the place of this property's own.
        if (replaceContextOpt != null)
        {
            objectContextViewModel = replaceContextOpt.Value;
        }
        ObjectContextViewModel cont = objectContextViewModel;
        PropertyViewModel propertyViewModel = new PropertyViewModel(cont, position, name, value, syntaxView, generate, null);
        DeclarationLinkViewModel link = base.link;
        // Link and StaticAnalysis are copied through the inherited Set helper, which takes the
        // property name. The clone starts with an empty cache, so it builds its own element.
        propertyViewModel.Set(ref propertyViewModel.link, link, "Link");
        DeclarationStaticAnalysisViewModel staticAnalysis = base.staticAnalysis;
        propertyViewModel.Set(ref propertyViewModel.staticAnalysis, staticAnalysis, "StaticAnalysis");
        return propertyViewModel;
    }

    public override void Outline(OutlineWriter writer)
    {
        // A property is a leaf in the outline: its entry is opened and closed with nothing written
        // between.
        writer.StartWriteOutline(context, ((DeclarationViewModel)this).OutlineDescriptor, this);
        writer.StopWriteOutline();
    }

    /// <summary>
    /// Always Some, since every property is constructed with a position.
    /// </summary>
    public override FSharpOption<Position> TryPosition => FSharpOption<Position>.Some(position);
}
