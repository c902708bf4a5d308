/*
 * Pairs an integer node id with an optional declaration reference; the constructor stores both as
 * given, and Of builds a descriptor that has only an id.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Vallavan.Basis;
using Vallavan.Semantics;
using Vallavan.Workspace;
using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;

namespace Vallavan.Prism {
	[Serializable]
	[NoEquality]
	[NoComparison]
	[CompilationMapping(SourceConstructFlags.RecordType)]
	public sealed class NodeDescriptor {
		[CompilationMapping(SourceConstructFlags.Field, 0)]
		public int Id { get; }
		[CompilationMapping(SourceConstructFlags.Field, 1)]
		public FSharpOption<DeclarationReference> DeclarationReference { get; }
		[DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(NodeDescriptor))]
		public NodeDescriptor(int id, FSharpOption<DeclarationReference> declarationReference) {
			this.Id = id;
			this.DeclarationReference = declarationReference;
		}
		/// <summary>
		/// %+A prints Id and DeclarationReference with their field names, showing None where there
		/// is no reference.
		/// </summary>
		public override string ToString() {
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<NodeDescriptor, string>>(new PrintfFormat<FSharpFunc<NodeDescriptor, string>, Unit, string, string, NodeDescriptor>("%+A")).Invoke(this);
		}
		public static NodeDescriptor Of(int id) {
			// Passing null gives FSharpOption None, so DeclarationReference reads as no reference
			// rather than as Some of a value.
			return new NodeDescriptor(id, null);
		}
	}
}
