/*
 * Holds one usage row of six strings that CsvHelper maps to columns 0 to 5, with value equality,
 * hashing and ordering over all six fields. The constructor is the only place fields are set.
 * Comparison, equality and hashing read the fields in the same order. Two records that compare as
 * zero are also equal and hash alike.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed class UsageCsvRecord : IEquatable<UsageCsvRecord>, IStructuralEquatable, IComparable<UsageCsvRecord>, IComparable, IStructuralComparable
{
    /// <summary>
    /// Readonly fields keep a record's hash code and sort position fixed once it is in a set or
    /// sorted list.
    /// </summary>
    private readonly string modulePublisher;
    private readonly string moduleName;
    private readonly string objectType;
    private readonly string objectName;
    private readonly string context;
    private readonly string code;

    /// <summary>
    /// CsvHelper places each property by these Index values rather than by name, so columns 0 to 5
    /// follow the constructor's parameter order.
    /// </summary>
    [CsvHelper.Configuration.Attributes.Index(0)]
    public string ModulePublisher =>
        this.modulePublisher;

    [CsvHelper.Configuration.Attributes.Index(1)]
    public string ModuleName =>
        this.moduleName;

    [CsvHelper.Configuration.Attributes.Index(2)]
    public string ObjectType =>
        this.objectType;

    [CsvHelper.Configuration.Attributes.Index(3)]
    public string ObjectName =>
        this.objectName;

    [CsvHelper.Configuration.Attributes.Index(4)]
    public string Context =>
        this.context;

    [CsvHelper.Configuration.Attributes.Index(5)]
    public string Code =>
        this.code;

    /// <summary>
    /// Keeps the fields and properties of this type from being trimmed, so reflection-based mapping
    /// can still find them.
    /// </summary>
    [DynamicDependency(
        DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields |
        DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
        typeof(UsageCsvRecord))]
    public UsageCsvRecord(string modulePublisher, string moduleName, string objectType, string objectName, string context, string code)
    {
        this.modulePublisher = modulePublisher;
        this.moduleName = moduleName;
        this.objectType = objectType;
        this.objectName = objectName;
        this.context = context;
        this.code = code;
    }

    /// <summary>
    /// A null field is concatenated as empty text, so it looks the same as an empty string here.
    /// </summary>
    public override string ToString() => "UsageCsvRecord { ModulePublisher = " + ModulePublisher
        + "; ModuleName = " + ModuleName
        + "; ObjectType = " + ObjectType
        + "; ObjectName = " + ObjectName
        + "; Context = " + Context
        + "; Code = " + Code + " }";

    /// <summary>
    /// Compares fields one by one with ordinal, case-sensitive rules and returns the first nonzero
    /// result. For example, with equal publishers, ModuleName "Core" against "core" compares 'C'
    /// (67) with 'c' (99) and returns a negative value, so uppercase sorts first. A null field
    /// sorts before any string.
    /// </summary>
    private int CompareFields(UsageCsvRecord other)
    {
        int result = string.CompareOrdinal(this.modulePublisher, other.modulePublisher);
        if (result != 0)
        {
            return result;
        }

        result = string.CompareOrdinal(this.moduleName, other.moduleName);
        if (result != 0)
        {
            return result;
        }

        result = string.CompareOrdinal(this.objectType, other.objectType);
        if (result != 0)
        {
            return result;
        }

        result = string.CompareOrdinal(this.objectName, other.objectName);
        if (result != 0)
        {
            return result;
        }

        result = string.CompareOrdinal(this.context, other.context);
        if (result != 0)
        {
            return result;
        }

        return string.CompareOrdinal(this.code, other.code);
    }

    /// <summary>
    /// A null argument gives 1, so every record sorts after null.
    /// </summary>
    public int CompareTo(UsageCsvRecord obj) =>
        obj is null ? 1 : this.CompareFields(obj);

    /// <summary>
    /// An argument that is not a UsageCsvRecord throws InvalidCastException from the cast.
    /// </summary>
    public int CompareTo(object obj) =>
        this.CompareTo((UsageCsvRecord)obj);

    /// <summary>
    /// The comparer is not consulted, so the order is the same as CompareTo(UsageCsvRecord).
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
        var other = (UsageCsvRecord)obj;
        return other is null ? 1 : this.CompareFields(other);
    }

    /// <summary>
    /// Hashes the six fields in order, so records that are equal by Equals always get the same
    /// value whatever comparer is passed.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) =>
        HashCode.Combine(this.modulePublisher, this.moduleName, this.objectType, this.objectName, this.context, this.code);

    public override int GetHashCode() =>
        this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

    public bool Equals(UsageCsvRecord obj, IEqualityComparer comp) =>
        this.Equals(obj);

    public bool Equals(object obj, IEqualityComparer comp) =>
        obj is UsageCsvRecord other && this.Equals(other, comp);

    /// <summary>
    /// Fields are matched ordinally and case-sensitively. A null field is equal only to another
    /// null.
    /// </summary>
    public bool Equals(UsageCsvRecord obj) =>
        obj is not null
        && string.Equals(this.modulePublisher, obj.modulePublisher)
        && string.Equals(this.moduleName, obj.moduleName)
        && string.Equals(this.objectType, obj.objectType)
        && string.Equals(this.objectName, obj.objectName)
        && string.Equals(this.context, obj.context)
        && string.Equals(this.code, obj.code);

    public override bool Equals(object obj) =>
        obj is UsageCsvRecord other && this.Equals(other);
}
