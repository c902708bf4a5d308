using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.Mvvm.ViewModels;

/// <summary>
/// Base of every view model: raises PropertyChanged for the names it is given. Set and SetAndThen
/// store a new value and raise its name only when the value differs from the stored one, and
/// report whether it did, so a caller can raise the properties computed from it.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public abstract class ViewModel : INotifyPropertyChanged
{
    /// <summary>The event behind PropertyChanged; subclasses trigger it for computed properties.</summary>
    internal readonly FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> propertyChanged =
        new FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>();

    public event PropertyChangedEventHandler PropertyChanged
    {
        add => this.propertyChanged.Publish.AddHandler(value);
        remove => this.propertyChanged.Publish.RemoveHandler(value);
    }

    public void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
        this.propertyChanged.Trigger(this, new PropertyChangedEventArgs(propertyName));

    public void RaisePropertyChanged([CallerMemberName] string propertyName = null) => this.OnPropertyChanged(propertyName);

    /// <summary>Raises each name in turn, in the order given.</summary>
    public void OnPropertiesChanged(params string[] propertyNames)
    {
        foreach (var name in propertyNames)
            this.OnPropertyChanged(name);
    }

    /// <summary>Raises PropertyChanged for every public instance property, so a view reads them all again.</summary>
    public void RaiseAllPublicInstancePropertiesChanged()
    {
        foreach (var property in this.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            this.OnPropertyChanged(property.Name);
    }

    /// <summary>
    /// Stores value in field and raises propertyName when it differs from what the field held.
    /// Returns whether it changed.
    /// </summary>
    public bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
            return false;
        field = value;
        this.OnPropertyChanged(propertyName);
        return true;
    }

    /// <summary>
    /// As Set; the caller then raises or runs what depends on the property when it returns true.
    /// </summary>
    public bool SetAndThen<T>(ref T field, T value, [CallerMemberName] string propertyName = null) =>
        this.Set(ref field, value, propertyName);
}
