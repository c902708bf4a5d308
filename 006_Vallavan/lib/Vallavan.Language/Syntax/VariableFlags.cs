using System;

namespace Vallavan.Syntax
{
    /// <summary>Whether an automation or .NET variable is declared WithEvents.</summary>
    public enum WithOrWithoutEvents
    {
        WithEvents,
        WithoutEvents,
    }

    /// <summary>Whether an automation or .NET variable is declared SuppressDispose.</summary>
    public enum SuppressDispose
    {
        SuppressDispose,
        DoNotSuppressDispose,
    }

    /// <summary>A record variable's SecurityFiltering setting (Filtered, Validated, Ignored, Disallowed).</summary>
    [Serializable]
    public sealed class SecurityFiltering : IEquatable<SecurityFiltering>
    {
        public SecurityFiltering(string item) => Item = item;

        public string Item { get; }

        public bool Equals(SecurityFiltering other) => other is not null && string.Equals(Item, other.Item, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => obj is SecurityFiltering other && Equals(other);

        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Item ?? "");

        public override string ToString() => Item;
    }
}
