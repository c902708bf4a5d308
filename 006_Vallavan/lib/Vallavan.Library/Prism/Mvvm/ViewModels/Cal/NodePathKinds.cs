/*
 * Members are numbered in declaration order, so inserting or reordering one renumbers every later
 * member. Five of the six enums have an Unknown member.
 */
namespace Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath;

// The kinds of the steps of a C/AL node path as its view models show them.

public enum FormControlKind
{
    CommandButton,
    StaticText,
    MultilineText,
    Combobox,
    RadioButton,
    Checkbox,
    Color,
    Picture,
    ActiveX,
    FramedOleObject,
    Image,
    TabCaption,
    Unknown,
}

public enum ReportSectionKind
{
    ReportHeader,
    ReportFooter,
    Header,
    Detail,
    Footer,
    DetailHeader,
    DetailFooter,
    PageHeader,
    PageFooter,
}

public enum SectionControlKind
{
    CommandButton,
    StaticText,
    Combobox,
    Checkbox,
    RulerLine,
    Image,
    ActiveX,
    Unknown,
}

/// <summary>
/// FieldSource and Field, and TextSource and Text, are distinct values, so a comparison must name
/// the one it means.
/// </summary>
public enum XmlPortSourceKind
{
    FieldSource,
    TextSource,
    VariableSource,
    None,
    Table,
    Field,
    Unknown,
    Text,
}

public enum XmlPortElementKind
{
    Attribute,
    Unknown,
    ElementWrapper,
    Element,
}

public enum QueryColumnKind
{
    Filter,
    Unknown,
    Column,
}
