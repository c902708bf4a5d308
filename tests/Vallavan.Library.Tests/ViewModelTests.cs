/*
 * Tests the ViewModel base through a small Counter subclass that uses Set in a property and
 * SetAndThen in a method, recording every PropertyChanged name raised, and tests FuncCommand's
 * condition and execute delegates.
 */
using System.ComponentModel;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Library.Tests;

public sealed class ViewModelTests
{
    /// <summary>
    /// The base helpers take the backing field by ref so they can compare it with the new value and
    /// overwrite it.
    /// </summary>
    private sealed class Counter : ViewModel
    {
        internal int count;
        internal string name;

        public int Count
        {
            get => this.count;
            set => this.Set(ref this.count, value);
        }

        /// <summary>
        /// The event name is passed as a string here; the raised list shows it arriving as Name.
        /// </summary>
        public bool SetName(string value) => this.SetAndThen(ref this.name, value, "Name");
    }

    [Fact]
    public void SetRaisesTheChangedPropertyOnlyWhenTheValueChanges()
    {
        var counter = new Counter();
        var raised = new List<string>();
        counter.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        counter.Count = 3;
        // Assigning the same value again raises nothing, so three assignments yield two entries.
        counter.Count = 3;
        counter.Count = 4;

        Assert.Equal(new[] { "Count", "Count" }, raised);
        Assert.Equal(4, counter.Count);
    }

    [Fact]
    public void SetAndThenReportsWhetherTheValueChanged()
    {
        var counter = new Counter();
        var raised = new List<string>();
        counter.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        Assert.True(counter.SetName("a"));
        Assert.False(counter.SetName("a"));
        // Setting null after "a" counts as a change and raises the event, so null is compared like
        // any other value.
        Assert.True(counter.SetName(null));

        Assert.Equal(new[] { "Name", "Name" }, raised);
    }

    [Fact]
    public void OnPropertiesChangedRaisesEachNameInOrder()
    {
        var counter = new Counter();
        var raised = new List<string>();
        counter.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        counter.OnPropertiesChanged("A", "B", "C");

        Assert.Equal(new[] { "A", "B", "C" }, raised);
    }

    [Fact]
    public void AFuncCommandsCanExecuteFollowsItsCondition()
    {
        bool allowed = false;
        object executedWith = null;
        var command = new FuncCommand(
            FuncConvert.FromFunc<object, bool>(_ => allowed),
            FuncConvert.FromAction<object>(parameter => executedWith = parameter));

        Assert.False(command.CanExecute(null));
        allowed = true;
        Assert.True(command.CanExecute(null));

        command.Execute("go");
        Assert.Equal("go", executedWith);

        // A command made with New has no condition, as the activation command is built.
        Assert.True(FuncCommand.New(FuncConvert.FromAction<object>(_ => { })).CanExecute(null));
    }
}
