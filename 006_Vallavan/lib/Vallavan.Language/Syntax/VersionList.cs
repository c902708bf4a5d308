using Microsoft.FSharp.Collections;

namespace Vallavan.Syntax.VersionList
{
    /// <summary>One tag of an object's Version List (NAVW114.00), as written.</summary>
    [Serializable]
    public sealed record VersionTag(string Raw);

    /// <summary>
    /// A C/AL object's Version List property as written (NAVW114.00,NAVDACH14.00) and its tags,
    /// the parts between its commas.
    /// </summary>
    [Serializable]
    public sealed class VersionList
    {
        public VersionList(string raw)
        {
            this.Raw = raw ?? "";
            this.Tags = ListModule.OfSeq(this.Raw.Split(',').Where(tag => tag.Trim().Length > 0).Select(tag => new VersionTag(tag)));
        }

        public string Raw { get; }

        public FSharpList<VersionTag> Tags { get; }

        public override string ToString() => this.Raw;
    }
}
