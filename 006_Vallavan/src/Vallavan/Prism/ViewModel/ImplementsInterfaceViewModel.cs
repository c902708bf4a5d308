/*
 * Nine sealed declaration view models each pair an object context with one target: seven hold an
 * object reference and two hold a namespace name. They all derive from
 * DeclarationLinkableViewModel and override UIClone the same way. UIClone builds a fresh instance
 * from the context and target, then carries over the link and static-analysis state that the
 * constructor does not take. The file ends with a settings view model that holds a single grouping
 * flag.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Site.SharedNavigation;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The primary-constructor parameters are stored in internal fields, so UIClone and other code in
/// the assembly can read the context and the interface reference.
/// </summary>
[Serializable]
public sealed class ImplementsInterfaceViewModel(
    ObjectContextViewModel context,
    ObjectReferenceViewModel interfaceRef
    ) : DeclarationLinkableViewModel()
{
    internal ObjectReferenceViewModel interfaceRef = interfaceRef;
    internal ObjectContextViewModel context = context;

    // The clone keeps the link and the static-analysis state and may take another context.
    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) 
    {
        // An F# None option arrives here as null, so an omitted argument keeps this instance's
        // context and Some(c) switches to c. This local hides the field, so the constructor call
        // below receives whichever context was chosen.
        var context = replaceContextOpt != null ? replaceContextOpt.Value : this.context;

        // Only the context can differ between original and clone; the interface reference is
        // passed on unchanged.
        var clone = new ImplementsInterfaceViewModel(context, interfaceRef); 
        // The link and static analysis are not constructor parameters. These two Set calls are the
        // only way the clone gets the source's values; without them the clone keeps whatever the
        // base class initialises those fields to.
        clone.Set(ref clone.link, this.link, "Link");
        clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
        return clone;
    }
}

/// <summary>
/// ExtendsObjectViewModel has the same shape as the class above, with the extended object as its
/// target.
/// </summary>
[Serializable]
public sealed class ExtendsObjectViewModel(
    ObjectContextViewModel context,
    ObjectReferenceViewModel objectRef
    ) : DeclarationLinkableViewModel()
{
    internal ObjectReferenceViewModel objectRef = objectRef;
    internal ObjectContextViewModel context = context;

    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) 
    {
        var context = replaceContextOpt != null ? replaceContextOpt.Value : this.context;

        var clone = new ExtendsObjectViewModel(context, objectRef); 
        clone.Set(ref clone.link, this.link, "Link");
        clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
        return clone;
    }
}

/// <summary>
/// CustomizesObjectViewModel has the same shape, with the base object as its target.
/// </summary>
[Serializable]
public sealed class CustomizesObjectViewModel(
    ObjectContextViewModel context,
    ObjectReferenceViewModel baseObjectRef
    ) : DeclarationLinkableViewModel()
{
    internal ObjectContextViewModel context = context;
    internal ObjectReferenceViewModel baseObjectRef = baseObjectRef;

    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) 
    {
        var context = replaceContextOpt != null ? replaceContextOpt.Value : this.context;

        var clone = new CustomizesObjectViewModel(context, baseObjectRef); 
        clone.Set(ref clone.link, this.link, "Link");
        clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
        return clone;
    }
}

/// <summary>
/// InterfaceImplementationViewModel has the same shape, with the concrete object as its target.
/// </summary>
[Serializable]
public sealed class InterfaceImplementationViewModel(
    ObjectContextViewModel context,
    ObjectReferenceViewModel concreteObjectRef
    ) : DeclarationLinkableViewModel()
{
    internal ObjectContextViewModel context = context;
    internal ObjectReferenceViewModel concreteObjectRef = concreteObjectRef;

    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) 
    {
        var context = replaceContextOpt != null ? replaceContextOpt.Value : this.context;

        var clone = new InterfaceImplementationViewModel(context, concreteObjectRef); 
        clone.Set(ref clone.link, this.link, "Link");
        clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
        return clone;
    }
}

/// <summary>
/// InterfaceExtendedByViewModel has the same shape, with the extending interface as its target.
/// </summary>
[Serializable]
public sealed class InterfaceExtendedByViewModel(
    ObjectContextViewModel context,
    ObjectReferenceViewModel extendingInterfaceRef
    ) : DeclarationLinkableViewModel()
{
    internal ObjectReferenceViewModel extendingInterfaceRef = extendingInterfaceRef;
    internal ObjectContextViewModel context = context;

    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) 
    {
        var context = replaceContextOpt != null ? replaceContextOpt.Value : this.context;

        var clone = new InterfaceExtendedByViewModel(context, extendingInterfaceRef); 
        clone.Set(ref clone.link, this.link, "Link");
        clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
        return clone;
    }
}

/// <summary>
/// ExtensionViewModel has the same shape, with the extension as its target.
/// </summary>
[Serializable]
public sealed class ExtensionViewModel(
    ObjectContextViewModel context,
    ObjectReferenceViewModel extensionRef
    ) : DeclarationLinkableViewModel()
{
    internal ObjectReferenceViewModel extensionRef = extensionRef;
    internal ObjectContextViewModel context = context;

    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) 
    {
        var context = replaceContextOpt != null ? replaceContextOpt.Value : this.context;

        var clone = new ExtensionViewModel(context, extensionRef); 
        clone.Set(ref clone.link, this.link, "Link");
        clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
        return clone;
    }
}

/// <summary>
/// CustomizationViewModel has the same shape, with the customization as its target.
/// </summary>
[Serializable]
public sealed class CustomizationViewModel(
    ObjectContextViewModel context,
    ObjectReferenceViewModel customizationRef
    ) : DeclarationLinkableViewModel()
{
    internal ObjectReferenceViewModel customizationRef = customizationRef;
    internal ObjectContextViewModel context = context;

    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) 
    {
        var context = replaceContextOpt != null ? replaceContextOpt.Value : this.context;

        var clone = new CustomizationViewModel(context, customizationRef); 
        clone.Set(ref clone.link, this.link, "Link");
        clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
        return clone;
    }
}

/// <summary>
/// UsingDirectiveViewModel holds a namespace name instead of an object reference; its cloning
/// follows the same rule as the classes above.
/// </summary>
[Serializable]
public sealed class UsingDirectiveViewModel(
    ObjectContextViewModel context,
    NamespaceNameViewModel namesp
    ) : DeclarationLinkableViewModel()
{
    internal NamespaceNameViewModel namesp = namesp;
    internal ObjectContextViewModel context = context;

    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) 
    {
        var context = replaceContextOpt != null ? replaceContextOpt.Value : this.context;

        var clone = new UsingDirectiveViewModel(context, namesp); 
        clone.Set(ref clone.link, this.link, "Link");
        clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
        return clone;
    }
}

/// <summary>
/// NamespaceDeclarationViewModel holds a namespace name, and its UIClone works the same way as
/// UsingDirectiveViewModel's.
/// </summary>
[Serializable]
public sealed class NamespaceDeclarationViewModel(
    ObjectContextViewModel context,
    NamespaceNameViewModel namesp
    ) : DeclarationLinkableViewModel()
{
    internal NamespaceNameViewModel namesp = namesp;
    internal ObjectContextViewModel context = context;

    public override DeclarationViewModel UIClone([OptionalArgument] FSharpOption<ObjectContextViewModel> replaceContextOpt) 
    {
        var context = replaceContextOpt != null ? replaceContextOpt.Value : this.context;

        var clone = new NamespaceDeclarationViewModel(context, namesp); 
        clone.Set(ref clone.link, this.link, "Link");
        clone.Set(ref clone.staticAnalysis, this.staticAnalysis, "StaticAnalysis");
        return clone;
    }
}

/// <summary>
/// DependencyListSettingsViewModel derives from the plain ViewModel rather than the linkable
/// declaration base, so it has no UIClone.
/// </summary>
[Serializable]
public sealed class DependencyListSettingsViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
    internal bool groupsByType;

    /// <summary>
    /// The property has no getter, so code in the assembly reads the groupsByType field directly.
    /// Writes go through Set under the name "GroupsByType".
    /// </summary>
    public bool GroupsByType
    {
        set => this.Set(ref groupsByType, value, "GroupsByType");
    }
}
