/*
 * Connects a navigator view model to the navigator in its context. History entries become link
 * view models, and the navigator's collection and property changes are forwarded to the view
 * model. The back, forward and current commands call the navigator directly. _subscribe returns
 * the two handlers it attached, and _unsubscribe must get those same handlers to detach them. Each
 * history link navigates by its own id.
 */
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace h.ab
{
    static class Navigator
    {
        public static IEnumerable<HistoryLinkViewModel> _links(this NavigatorViewModel @this)
        {
            // The method is an iterator, so each enumeration builds new link view models for every
            // history entry instead of reusing earlier ones.
            foreach (var link in @this.context.Navigator.History)
            {
                yield return new(@this.context, link);
            }
        }

        public static (NotifyCollectionChangedEventHandler, PropertyChangedEventHandler) _subscribe(this NavigatorViewModel @this)
        {
            // Handlers are kept in variables so the same delegate instances can be passed back to
            // _unsubscribe; removing a new torvalio would detach nothing.
            var collectionChanged = new NotifyCollectionChangedEventHandler((sender, x) => @this.CollectionAction<object>(sender, x));
            ((INotifyCollectionChanged)@this.context.Navigator).CollectionChanged += collectionChanged;
            var propertyChanged = new PropertyChangedEventHandler((sender, x) => @this.PropertyAction<object>(sender, x));
            ((INotifyPropertyChanged)@this.context.Navigator).PropertyChanged += propertyChanged;
            return (collectionChanged, propertyChanged);
        }

        public static void _unsubscribe(this NavigatorViewModel @this, NotifyCollectionChangedEventHandler collectionChanged, PropertyChangedEventHandler propertyChanged)
        {
            ((INotifyCollectionChanged)@this.context.Navigator).CollectionChanged -= collectionChanged;
            ((INotifyPropertyChanged)@this.context.Navigator).PropertyChanged -= propertyChanged;
        }

        public static void _command(this NavigatorViewModel @this)
        {
            // Each command's can-execute check reads the matching navigator flag, so whether a
            // command is enabled follows CanGoBack, CanGoForward or CanGoCurrent.
            @this.commandBack = new RelayCommand(FuncConvert.FromAction<object>(_ => @this.context.Navigator.GoBack()), FuncConvert.FromFunc<object, bool>(_ => @this.context.Navigator.CanGoBack));
            @this.commandForward = new RelayCommand(FuncConvert.FromAction<object>(_ => @this.context.Navigator.GoForward()), FuncConvert.FromFunc<object, bool>(_ => @this.context.Navigator.CanGoForward));
            @this.commandCurrent = new RelayCommand(FuncConvert.FromAction<object>(_ => @this.context.Navigator.GoToId(@this.context.Current.identity)), FuncConvert.FromFunc<object, bool>(_ => @this.context.Navigator.CanGoCurrent));
        }

        public static FSharpFunc<object, Unit> _navigate(this HistoryLinkViewModel @this)
        {
            // The returned function ignores its argument and goes to the history entry with this
            // link's id.
            return FuncConvert.FromAction<object>(_ => @this.context.Navigator.GoToId(@this.id));
        }
    }
}
