namespace Vallavan.Prism;

using System;
using Microsoft.FSharp.Core;

/// <summary>
/// Applies only to properties; when ValueHidden is true, the marked setting's value may be hidden
/// when it is reported.
/// </summary>
[Serializable]
[global::Microsoft.FSharp.Core.SealedAttribute()]
[global::System.AttributeUsage(global::System.AttributeTargets.Property)]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed class ReportedSettingAttribute : Attribute
{
    // Fields (1) //

    internal bool valueHidden;

    // Properties (1) //

    public bool ValueHidden
    {
        get
        {
            return this.valueHidden;
        }
        // Settable so it can be given as a named argument in the attribute usage; it defaults to
        // false.
        set
        {
            this.valueHidden = value;
        }
    }

    /// <summary>
    /// The setting's default, recorded when its value is first read (None until then); a reported
    /// setting counts as changed when its value does not read as this.
    /// </summary>
    public FSharpOption<object> Default { get; set; }
}
