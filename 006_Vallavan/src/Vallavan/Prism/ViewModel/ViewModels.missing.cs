using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

// The constructors the package cache's "in use" dialog calls (PackageCacheAgentViewModel, ViewModels.cs)
// and the other piece leaves out.
public sealed partial class PackageHolderViewModel
{
    /// <param name="key">Tells holders apart ("local|…" for a workspace of this Prism, "foreign|…" for another process).</param>
    /// <param name="title">The holder as the dialog names it.</param>
    /// <param name="glyph">The holder's icon glyph.</param>
    /// <param name="isThisPrism">True when the holder is this Prism process.</param>
    /// <param name="details">The label and value rows shown under the holder.</param>
    public PackageHolderViewModel(string key, string title, string glyph, bool isThisPrism, FSharpList<PackageHolderDetailViewModel> details)
    {
        this.key = key;
        this.title = title;
        this.glyph = glyph;
        this.isThisPrism = isThisPrism;
        this.details = details;
    }
}

public sealed partial class BlockedPackageViewModel
{
    internal string glyph;
    internal bool isPackage = true;

    /// <summary>
    /// Something other than one package that holders keep from being deleted (the whole package cache):
    /// its name, the key it is known by, its glyph, and whether it is a package.
    /// </summary>
    public BlockedPackageViewModel(string displayName, string cacheKey, string glyph, bool isPackage, FSharpList<PackageHolderViewModel> holders)
        : this(displayName, "", cacheKey, holders)
    {
        this.glyph = glyph;
        this.isPackage = isPackage;
    }

    /// <summary>A package row of the package cache that the given holders keep from being deleted.</summary>
    public static BlockedPackageViewModel OfPackage(PackageCacheModuleAgentViewModel package, FSharpList<PackageHolderViewModel> holders) =>
        new BlockedPackageViewModel($"{package.Module.Name} {package.Module.Version}", package.Module.Publisher, package.Descriptor, holders);
}

public sealed partial class TextSearchViewModel
{
    /// <summary>
    /// A text search whose filter the generator makes from each new text (an empty text accepts
    /// everything). Filter errors are logged to this view model's logger.
    /// </summary>
    public TextSearchViewModel(FSharpFunc<string, FSharpFunc<object, bool>> filterGenerator)
    {
        this.logger = Serilog.Log.ForContext<TextSearchViewModel>();
        this.filterGenerator = filterGenerator;
        this.filterUpdated = new FSharpEvent<TextSearchViewModel>();
        this.filterText = "";
        this.filterTorvalio = FSharpFunc<object, bool>.FromConverter(accept);
        this.filterPredicate = Filter;
        this.filterEventHandler = FilterEvent;
    }
}
