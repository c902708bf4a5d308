using System;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Node view model for a dispatch node; when its label carries a trigger certainty, the name,
/// symbol and formatted name all depend on that certainty.
/// </summary>
[Serializable]
[Sealed]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class DispatchProceduralGraphNodeViewModel : ProceduralGraphNodeViewModel
{
    internal NodeLabel label;
    internal string baseName;

    public override NodeLabel Label { get => label; }

    /// <summary>
    /// Strips a trailing suffix from baseName whose length depends on the certainty: 4 characters
    /// for Possible, 5 for every other case. A baseName shorter than that throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public override string Name {
        get {
            var triggerCertainty = Vallavan.Graph.Typex_NodeLabel_Classification.__n1a04659cde58e8bbf54f9f50(label);
            if (triggerCertainty.IsValueSome) {
                var certainty = triggerCertainty.Item;
                switch (certainty.Tag) {
                    case Certainty.Tags.Always:
                        return baseName.Substring(0, baseName.Length - 5);
                    case Certainty.Tags.Maybe:
                        return baseName.Substring(0, baseName.Length - 5);
                    case Certainty.Tags.Possible:
                        return baseName.Substring(0, baseName.Length - 4);
                    default:
                        return baseName.Substring(0, baseName.Length - 5);
                }
            } else {
                // With no certainty, baseName is returned whole.
                return baseName;
            }
        }
    }

    /// <summary>
    /// Null when the label has no trigger certainty; the text follows the current
    /// CertaintyStringKind setting, so it can change when that setting does.
    /// </summary>
    public string? Symbol {
        get {
            var triggerCertainty = Vallavan.Graph.Typex_NodeLabel_Classification.__n1a04659cde58e8bbf54f9f50(label);
            if (triggerCertainty.IsValueSome) {
                var certainty = triggerCertainty.Item;
                return certainty.ToString(PrismSettings.Instance.CertaintyStringKind);
            } else {
                return null;
            }
        }
    }

    /// <summary>
    /// Example: Name "Foo" with a certainty rendered as "?" gives "Foo(?)"; with no certainty it is
    /// just Name.
    /// </summary>
    public string FormattedName {
        get {
            var triggerCertainty = Vallavan.Graph.Typex_NodeLabel_Classification.__n1a04659cde58e8bbf54f9f50(label);
            if (triggerCertainty.IsValueSome) {
                var certainty = triggerCertainty.Item;
                return Name + "(" + certainty.ToString(PrismSettings.Instance.CertaintyStringKind) + ")";
            } else {
                return Name;
            }
        }
    }

    public bool IsRimd {
        get =>  Vallavan.Graph.Typex_NodeLabel_Classification.__n2c8b5faa7a5df530cf3f416d(label);
    }

    public bool IsRimdPlus {
        get => Vallavan.Graph.Typex_NodeLabel_Classification.__n0a4345420c83d9b2de99692b(label);
    }

    /// <summary>
    /// Same lookup as Symbol, but returns the raw certainty, or null when there is none.
    /// </summary>
    public System.Nullable<Vallavan.Graph.Certainty> RimdPlusTriggerCertainty {
        get {
            var triggerCertainty = Vallavan.Graph.Typex_NodeLabel_Classification.__n1a04659cde58e8bbf54f9f50(label);
            if (triggerCertainty.IsValueSome) {
                var certainty = triggerCertainty.Item;
                return new System.Nullable<Vallavan.Graph.Certainty>(certainty);
            } else {
                return null;
            }
        }
    }

    public bool IsEventPublisherDispatch
    {
        get => Vallavan.Graph.Typex_NodeLabel_Classification.__n6e632f9d8dd2bce0b7d78fd4(label);
    }

}
