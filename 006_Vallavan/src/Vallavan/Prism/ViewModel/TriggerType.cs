using System;

namespace Vallavan.Prism.ViewModel;

/// <summary>The kind of a trigger, told by its name; names it does not know are Other.</summary>
public enum TriggerType
{
    Other,
    OnRun,
    OnInsert,
    OnModify,
    OnDelete,
    OnRename,
    OnValidate,
    OnLookup,
    OnAfterLookup,
    OnDrillDown,
    OnAssistEdit,
    OnInit,
    OnOpenPage,
    OnClosePage,
    OnQueryClosePage,
    OnNewRecord,
    OnFindRecord,
    OnNextRecord,
    OnAfterGetRecord,
    OnAfterGetCurrRecord,
    OnInsertRecord,
    OnModifyRecord,
    OnDeleteRecord,
    OnAction,
    OnPreReport,
    OnPostReport,
    OnInitReport,
    OnPreDataItem,
    OnPostDataItem,
    OnBeforeOpen,
    OnPreXmlPort,
    OnPostXmlPort,
    OnInitXmlPort,
    OnInstallAppPerCompany,
    OnInstallAppPerDatabase,
    OnUpgradePerCompany,
    OnUpgradePerDatabase,
}

public static class TriggerTypes
{
    extension(TriggerType)
    {
        /// <summary>The kind a trigger's name tells (case does not matter).</summary>
        public static TriggerType OfName(string name) =>
            Enum.TryParse<TriggerType>(name, true, out var type) && type != TriggerType.Other ? type : TriggerType.Other;
    }
}
