using System.Reflection;

namespace Prism.UI;

/// <summary>Creates panels by element name (case-insensitive):
/// - Built-ins (label/image/textentry/button + text/img/input aliases), always registered up front.
/// - Typed registration (Register&lt;T&gt;): a tag mapped to a panel type the caller references.
/// - Attribute scanning (RegisterAssembly): [UiElement] classes with a parameterless constructor;
///   each assembly is scanned at most once.
/// Unknown tags yield a base Panel with the tag as ElementName.</summary>
public static class PanelFactory
{
	/// <summary>
	/// Keys match case-insensitively, and a later registration replaces an earlier one.
	/// </summary>
	private static readonly Dictionary<string, Func<Panel>> s_factories = new(StringComparer.OrdinalIgnoreCase)
	{
		["label"] = () => new Label(),
		["text"] = () => new Label { ElementName = "text" },
		["image"] = () => new Image(),
		["img"] = () => new Image { ElementName = "img" },
		["textentry"] = () => new TextEntry(),
		["input"] = () => new TextEntry { ElementName = "input" },
		["button"] = () => new PrismButton(),
	};
	private static readonly HashSet<Assembly> s_scanned = new(); // touched under s_lock only
	private static readonly Lock s_lock = new();

	/// <summary>Register a creation delegate for a tag, replacing any prior factory for the same
	/// name.</summary>
	public static void Register<T>(string tagName) where T : Panel, new()
	{
		using (s_lock.EnterScope())
		{
			s_factories[tagName] = () =>
			{
				T panel = new();
				panel.ElementName = tagName;
				return panel;
			};
		}
	}

	/// <summary>Make [UiElement] tags from this assembly creatable; each assembly is scanned once.
	/// Types that fail to load are skipped.</summary>
	public static void RegisterAssembly(Assembly assembly)
	{
		using (s_lock.EnterScope())
		{
			// Marked scanned before GetTypes, so a failing scan is never retried.
			if (!s_scanned.Add(assembly))
				return;
			Type[] types;
			try
			{
				types = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				types = e.Types.Where(t => t != null).ToArray();
			}
			foreach (Type type in types)
			{
				if (!typeof(Panel).IsAssignableFrom(type) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
					continue;
				foreach (UiElementAttribute attr in type.GetCustomAttributes<UiElementAttribute>())
				{
					// Copied into locals so that each factory captures its own type and tag.
					Type panelType = type;
					string tag = attr.TagName;
					s_factories[tag] = () =>
					{
						Panel panel = (Panel)Activator.CreateInstance(panelType);
						panel.ElementName = tag;
						return panel;
					};
				}
			}
		}
	}

	/// <summary>Create a panel for a tag from the registered factories; an unknown tag falls back to a
	/// plain <see cref="Panel" /> with that name.</summary>
	public static Panel Create(string tagName)
	{
		Func<Panel> factory;
		// Only the lookup is locked; the factory runs outside the lock.
		using (s_lock.EnterScope())
			_ = s_factories.TryGetValue(tagName, out factory);
		return factory != null ? factory() : new Panel { ElementName = tagName };
	}
}

/// <summary>Registers a panel class under an element name (stored lower-case) for
/// <see cref="PanelFactory.RegisterAssembly"/>.</summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class UiElementAttribute : Attribute
{
	/// <summary>
	/// Lower-cased here, though the factory also matches case-insensitively.
	/// </summary>
	public UiElementAttribute(string tagName) => TagName = tagName.ToLowerInvariant();
	public string TagName { get; }
}
