/*
 * Pairs a qualified object reference with a syntax position in an immutable struct. The
 * constructor sets both fields once, and the two properties only read them back. It defines no
 * equality or comparison members of its own, since it carries the F# NoEquality and NoComparison
 * markers, and its text form comes from F# structured printing.
 */
namespace Vallavan.Prism
{
	/// <summary>
	/// The debugger shows the pair as the object followed by "at" and the position, while ToString
	/// prints the full record form.
	/// </summary>
	[global::System.Diagnostics.DebuggerDisplayAttribute("{Object} at {Position}")]
	[global::System.Serializable]
	[global::Microsoft.FSharp.Core.StructAttribute]
	[global::Microsoft.FSharp.Core.NoEqualityAttribute]
	[global::Microsoft.FSharp.Core.NoComparisonAttribute]
	[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
	public readonly struct SourceLocation
	{
		internal readonly global::Vallavan.Workspace.QualifiedObjectReference objectReference;
		
		internal readonly global::Vallavan.Syntax.Position position;
		
		public readonly global::Vallavan.Workspace.QualifiedObjectReference Object
		{
			[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
			get
			{
				return (this.objectReference);
			}
		}
		
		public readonly global::Vallavan.Syntax.Position Position
		{
			[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
			get
			{
				return (this.position);
			}
		}
		
		public SourceLocation(global::Vallavan.Workspace.QualifiedObjectReference @object, global::Vallavan.Syntax.Position position)
		{
			this.objectReference = @object;
			this.position = position;
		}
		
		public override global::System.String ToString()
		{
			// The "%+A" format prints the record through F# structured printing, so the result
			// follows how Position and the object reference themselves print.
			return (global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.SourceLocation, global::System.String>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.SourceLocation, global::System.String>, global::Microsoft.FSharp.Core.Unit, global::System.String, global::System.String, global::Vallavan.Prism.SourceLocation>("%+A")).Invoke(this));
		}
	}
}
