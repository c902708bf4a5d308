using System.Windows.Input;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

/// <summary>A CalcFormula's method as AL writes it: Sum, Count, Exist...</summary>
public static class CalcMethods
{
	public static string Text(CalcMethod method) => method.Tag switch
	{
		CalcMethod.Tags.Average => "Average",
		CalcMethod.Tags.Count => "Count",
		CalcMethod.Tags.Exist => "Exist",
		CalcMethod.Tags.Lookup => "Lookup",
		CalcMethod.Tags.Max => "Max",
		CalcMethod.Tags.Min => "Min",
		_ => "Sum",
	};
}

/// <summary>Names in CalcFormula and TableRelation text, quoted as AL quotes them.</summary>
public static class CalQuoting
{
	/// <summary>The name in double quotes (inner quotes doubled) when it is not a plain identifier.</summary>
	public static string quotedWhenRequired(string name) => global::Vallavan.Syntax.Extensions.ToSource(Identifier.Of(name));
}

public static class KeyboardExtensions
{
	/// <summary>Whether the navigation modifier (Ctrl) is held; exclusive: and no other modifier.</summary>
	public static bool Modifier(ModifierKeys modifiers, bool exclusive) =>
		exclusive ? modifiers == ModifierKeys.Control : (modifiers & ModifierKeys.Control) != 0;
}
