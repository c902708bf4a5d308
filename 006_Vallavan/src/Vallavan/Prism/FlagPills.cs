using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Services.WorkspaceQuery.SymbolsQuery;
using Vallavan.Syntax;
using Vallavan.Syntax.VersionList;
using Unit = global::Microsoft.FSharp.Core.Unit;

namespace Vallavan.Prism;

[global::Microsoft.FSharp.Core.RequireQualifiedAccess]
public static class FlagPills
{
	// Helper to emit a pill only if text is non-empty
	internal static void addPill(List<ObjectPillViewModel> pills, string text, string toolTip, PillAccent accent)
	{
		// Null and empty text are both skipped, so callers can pass a formatted label without
		// checking it first.
		if (string.IsNullOrEmpty(text)) { return; }
		pills.Add(new ObjectPillViewModel(text, toolTip, accent));
	}

	/// <summary>
	/// Pills are appended in a fixed order: subtype, page type, the four flags, obsolete state,
	/// then one per version tag.
	/// </summary>
	internal static void addFlagPills(SymbolsQueryFlags flags, List<ObjectPillViewModel> pills, Unit unitVar)
	{
		FSharpOption<string> option;
		string value;
		FSharpOption<string> option2 = flags.SubType;
		if (option2 != null)
		{
			option = option2;
			value = option.Value;
			addPill(pills, PillLabel.formatPillLabel(value), "SubType = " + value + " — Codeunit SubType", PillAccent.Neutral);
		}
		option2 = flags.PageType;
		if (option2 != null)
		{
			option = option2;
			value = option.Value;
			addPill(pills, PillLabel.formatPillLabel(value), "PageType = " + value + " — Page type", PillAccent.Neutral);
		}
		if (flags.IsProcessingOnly) { addPill(pills, "no·print", "ProcessingOnly = Yes — Report runs without producing printed output", PillAccent.Neutral); }
		if (flags.IsGlobalTable) { addPill(pills, "global", "DataPerCompany = No — Table data is shared across all companies", PillAccent.Neutral); }
		if (flags.IsSingleInstance) { addPill(pills, "singleton", "SingleInstance = Yes — Codeunit instantiated once per session", PillAccent.Hot); }
		if (flags.HasNoRequestPage) { addPill(pills, "no·request", "UseRequestPage = No — Report runs without showing a request page", PillAccent.Neutral); }

		// The label uses invariant formatting so the text does not vary with the user's culture; a
		// null string becomes empty and no pill is shown.
		FSharpOption<ObsoleteState> option3 = flags.ObsoleteState;
		if (option3 != null)
		{
			ObsoleteState value2 = option3.Value;
			object obj = value2;
			IFormattable formattable = obj as IFormattable;
			string text;
			if (formattable != null)
			{
				IFormattable formattable2 = formattable;
				value = formattable2.ToString(null, CultureInfo.InvariantCulture);
				if (value == null) { text = ""; }
				else { text = value; }
			}
			else
			{
				ObsoleteState obsoleteState = value2;
				value = obsoleteState.ToString();
				if (value == null) { text = ""; }
				else { text = value; }
			}
			// %P() fills in the ObsoleteState value for the tooltip, while the label above uses
			// the formatted name.
			addPill(pills, PillLabel.formatPillLabel(text), PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, ObsoleteState>("ObsoleteState = %P() — Object is scheduled for removal", new object[]{
				value2
			}, null)), PillAccent.Warning);
		}

		FSharpOption<Vallavan.Syntax.VersionList.VersionList> versionListOption = flags.VersionList;
		if (versionListOption == null) { return; }
		FSharpOption<Vallavan.Syntax.VersionList.VersionList> fsharpOption = versionListOption;
		Vallavan.Syntax.VersionList.VersionList versionList = fsharpOption.Value;
		FSharpList<Vallavan.Syntax.VersionList.VersionTag> fsharpList = versionList.Tags;
		// The loop stops when the tail is null, which is the empty-list sentinel, so each pass
		// handles one real node; an empty tag list adds nothing.
		FSharpList<VersionTag> fsharpList2 = fsharpList.TailOrNull;
		while (fsharpList2 != null)
		{
			VersionTag versionTag = fsharpList.HeadOrDefault;
			// Tags that are blank after trimming produce no pill, because addPill skips empty
			// text.
			addPill(pills, versionTag.Raw.Trim(), "Version List = " + versionList.Raw, PillAccent.Neutral);
			fsharpList = fsharpList2;
			fsharpList2 = fsharpList.TailOrNull;
		}
	}
}
