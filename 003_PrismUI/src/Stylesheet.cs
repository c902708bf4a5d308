namespace Prism.UI;

/// <summary>Adds a stylesheet, named by its source-relative resource path, to a component class.
/// Repeatable; these sheets load after the class's local <c>Name.razor.scss</c> (or <c>Name.scss</c>,
/// or <c>Name.razor.css</c>), in declaration order, and once per process.</summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public sealed class StyleSheetAttribute : Attribute
{
	public StyleSheetAttribute(string path) => Path = path;
	public string Path { get; }
}

/// <summary>
/// Path of the source tree. When it is present, sheets are read from disk and watched instead of
/// taken from resources.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class UiSourceRootAttribute : Attribute
{
	public UiSourceRootAttribute(string path) => Path = path;
	public string Path { get; }
}
