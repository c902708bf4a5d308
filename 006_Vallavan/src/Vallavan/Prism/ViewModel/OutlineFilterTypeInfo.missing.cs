namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The record's fields under the names its callers read them by: the F# field names (type, name, group,
/// kinds, icon). The scope label is the
/// name, as running text shows it.
/// </summary>
public sealed partial class OutlineFilterTypeInfo
{
  internal OutlineFilterType type => _type;
  internal string name => _name;
  internal OutlineTypeGroup group => _group;
  internal OutlineNodeKind kinds => _kinds;
  internal string icon => _iconKey;
  internal string scopeLabel => _name;
}
