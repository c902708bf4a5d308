using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>
/// Weak references to view models and windows: the view models hold their owners weakly so a closed
/// window can be collected, and read them back through these functions. Reading a target that has
/// been collected is an error, except through tryDeref and strongly, which give None.
/// </summary>
public static class MemoryManagement
{
    public static T Deref<T>(WeakReference<T> reference) where T : class =>
        reference.TryGetTarget(out var target)
            ? target
            : throw new ObjectDisposedException(typeof(T).Name, "The object the weak reference pointed to has been collected.");

    public static T deref<T>(WeakReference<T> reference) where T : class => Deref(reference);

    public static T Dereference<T>(WeakReference<T> reference) where T : class => Deref(reference);

    public static T Target<T>(WeakReference<T> reference) where T : class => Deref(reference);

    public static T target<T>(WeakReference<T> reference) where T : class => Deref(reference);

    public static T GetTarget<T>(WeakReference<T> reference) where T : class => Deref(reference);

    public static T Resolve<T>(WeakReference<T> reference) where T : class => Deref(reference);

    public static T resolve<T>(WeakReference<T> reference) where T : class => Deref(reference);

    /// <summary>The target while it is alive; None once it has been collected.</summary>
    public static FSharpOption<T> tryDeref<T>(WeakReference<T> reference) where T : class =>
        reference.TryGetTarget(out var target) ? FSharpOption<T>.Some(target) : null;

    public static FSharpOption<T> strongly<T>(WeakReference<T> reference) where T : class => tryDeref(reference);
}

/// <summary>A weak reference's target read as a property (workspace.Value), the way MemoryManagement.Deref reads it.</summary>
public static class WeakReferenceExtensions
{
    extension<T>(WeakReference<T> reference) where T : class
    {
        public T Value => MemoryManagement.Deref(reference);
    }
}
