namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The record's fields under the names its callers read them by: the F# field names (type, name, group,
/// kinds, icon) and the compiled closures' names (iwr to iww, in field order). The scope label is the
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
  internal OutlineFilterType iwr => _type;
  internal string iws => _name;
  internal OutlineTypeGroup iwt => _group;
  internal OutlineNodeKind iwu => _kinds;
  internal string iwv => _iconKey;
  internal string iww => _automationId;
}
