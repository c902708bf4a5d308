/*
 * Converts semantic form-control, section-control and report-section kinds into the matching enums
 * of the node-path view model. It also adjusts display text by dropping accelerator ampersands or,
 * when the developer feature is on, adding a bracketed suffix. Each mapping tests the source
 * value's flags one after another and returns at the first match.
 */
namespace Vallavan.Prism;

using Microsoft.FSharp.Core;

internal static class NodePathMappings
{
    /// <summary>
    /// Null or empty input is returned as is; otherwise every ampersand is removed, so &amp;File
    /// becomes File.
    /// </summary>
    internal static string stripAccelerator(string s) =>
        string.IsNullOrEmpty(s) ? s : s.Replace("&", "");

    /// <summary>
    /// With extra 42 and orig Customer this gives Customer [42] when the developer feature is on,
    /// and Customer otherwise.
    /// </summary>
    internal static string appendDeveloperSuffix(string extra, IMemorySafeWorkspaceService context, string orig) =>
        context.Application.HasDeveloperFeature ? orig + " [" + extra + "]" : orig;

    /// <summary>
    /// Twelve kinds map across. The first true test decides, and a kind that matches none of them
    /// becomes Unknown.
    /// </summary>
    internal static Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.FormControlKind
    mapFormControlKind(Vallavan.Semantics.FormControlKind k)
    {
        if (k.IsCommand) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.FormControlKind.CommandButton;
        if (k.IsStatic) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.FormControlKind.StaticText;
        if (k.IsMultiline) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.FormControlKind.MultilineText;
        if (k.IsCombobox) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.FormControlKind.Combobox;
        if (k.IsRadioButton) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.FormControlKind.RadioButton;
        if (k.IsCheckbox) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.FormControlKind.Checkbox;
        if (k.IsColorField) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.FormControlKind.Color;
        if (k.IsPicture) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.FormControlKind.Picture;
        if (k.IsActiveX) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.FormControlKind.ActiveX;
        if (k.IsFramedOleObjectField) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.FormControlKind.FramedOleObject;
        if (k.IsImage) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.FormControlKind.Image;
        if (k.IsTabCaption) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.FormControlKind.TabCaption;
        return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.FormControlKind.Unknown;
    }

    /// <summary>
    /// Seven kinds map across in the same first-match way, with Unknown as the fallback.
    /// </summary>
    internal static Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.SectionControlKind
    mapSectionControlKind(Vallavan.Semantics.SectionControlKind k)
    {
        if (k.IsCommand) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.SectionControlKind.CommandButton;
        if (k.IsStatic) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.SectionControlKind.StaticText;
        if (k.IsCombobox) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.SectionControlKind.Combobox;
        if (k.IsCheckbox) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.SectionControlKind.Checkbox;
        if (k.IsRulerLine) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.SectionControlKind.RulerLine;
        if (k.IsImage) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.SectionControlKind.Image;
        if (k.IsActiveX) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.SectionControlKind.ActiveX;
        return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.SectionControlKind.Unknown;
    }

    /// <summary>
    /// A missing section type maps to a null result, since an F# None option is a null reference.
    /// </summary>
    internal static Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.ReportSectionKind?
    mapSectionType(FSharpOption<Vallavan.Semantics.ReportSectionType> st)
    {
        if (st is null) return null;
        var rst = st.Value;
        if (rst.IsReportHeader) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.ReportSectionKind.ReportHeader;
        if (rst.IsReportFooter) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.ReportSectionKind.ReportFooter;
        if (rst.IsHeaderSection) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.ReportSectionKind.Header;
        if (rst.IsDetailSection) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.ReportSectionKind.Detail;
        if (rst.IsFooterSection) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.ReportSectionKind.Footer;
        if (rst.IsDetailHeaderSection) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.ReportSectionKind.DetailHeader;
        if (rst.IsDetailFooterSection) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.ReportSectionKind.DetailFooter;
        if (rst.IsPageHeaderSection) return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.ReportSectionKind.PageHeader;
        // There is no Unknown case here: any type not matched above, page footer included, becomes
        // PageFooter.
        return Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath.ReportSectionKind.PageFooter;
    }
}
