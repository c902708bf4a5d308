using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Syntax;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.Object;

/// <summary>
/// A module's row in an object's usage tree: the module (null for usages of no known module) and
/// how many usages it holds.
/// </summary>
public sealed class DependencyModuleGroupViewModel : ViewModel
{
    internal ModuleViewModel module;
    internal int count;

    public DependencyModuleGroupViewModel(ModuleViewModel module, int count)
    {
        this.module = module;
        this.count = count;
    }

    public ModuleViewModel Module => this.module;

    public int Count
    {
        get => this.count;
        set => this.Set(ref this.count, value, nameof(this.Count));
    }
}

/// <summary>
/// An object type's row under a module in an object's usage tree: the type, its name as shown, and
/// how many usages it holds.
/// </summary>
public sealed class DependencyTypeGroupViewModel : ViewModel
{
    internal ObjectType objectType;
    internal string typeName;
    internal int count;

    public DependencyTypeGroupViewModel(ObjectType objectType, string typeName, int count)
    {
        this.objectType = objectType;
        this.typeName = typeName;
        this.count = count;
    }

    public ObjectType ObjectType => this.objectType;

    public string TypeName => this.typeName;

    public int Count
    {
        get => this.count;
        set => this.Set(ref this.count, value, nameof(this.Count));
    }
}
