/*
 * Lazily enumerates the keys of a LocalNavigationRegistry's targets collection and tests keys for
 * equality with a shared comparer. The sequence is a state machine keyed on pc: 0 before any step,
 * 1 once the enumerator is fetched, 2 after a key is yielded, and 3 when finished with the
 * enumerator disposed. For keys A and B, the first step goes 0, 1, 2 and yields A, the second
 * yields B, and the third finds MoveNext false, moves to 3 and returns 0, as does every later
 * step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Semantics;

namespace Vallavan.Prism.Internal
{
  internal static class LocalNavigationRegistryClosures
  {
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [CompilationMapping(SourceConstructFlags.Closure)]
    [SpecialName]
    internal sealed class NavigationKeySequence : GeneratedSequenceBase<NavigationKey>
    {
      /// <summary>
      /// targets.Keys is read only when the first key is requested, not when the sequence object is
      /// built.
      /// </summary>
      public LocalNavigationRegistry registry;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<NavigationKey> @enum;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int pc;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public NavigationKey current;

      public NavigationKeySequence(LocalNavigationRegistry registry, IEnumerator<NavigationKey> @enum, int pc, NavigationKey current)
      {
        this.registry = registry;
        this.@enum = @enum;
        this.pc = pc;
        this.current = current;
      }

      public override int GenerateNext(ref IEnumerable<NavigationKey> next)
      {
        if (this.pc != 3)
        {
          // advance is false only when pc is 1, which happens if an earlier MoveNext threw after
          // the enumerator was fetched; iteration then ends instead of resuming.
          bool advance = this.pc != 1;
          if (this.pc != 1 && this.pc != 2)
          {
            // Only pc 0 reaches here, so the enumerator is fetched once per enumeration.
            IEnumerable<NavigationKey> keys = this.registry.targets.Keys;
            this.@enum = keys.GetEnumerator();
            this.pc = 1;
          }
          if (advance && this.@enum.MoveNext())
          {
            NavigationKey navigationKey = this.@enum.Current;
            this.pc = 2;
            this.current = navigationKey;
            // Returning 1 means a key is ready in current; 0 means the sequence is finished.
            return 1;
          }
          this.pc = 3;
          // Disposing as soon as the keys run out frees the enumerator without waiting for Close.
          LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<NavigationKey>>(this.@enum);
          this.@enum = (IEnumerator<NavigationKey>) null;
          this.pc = 3;
        }
        // Reached on the end step and on any step after the end, so current never holds a stale
        // key once finished.
        this.current = default(NavigationKey);
        return 0;
      }

      public override void Close()
      {
        Exception ex1 = (Exception) null;
        // The loop runs at most once in practice, because pc is set to 3 before Dispose is called
        // and a throwing Dispose therefore still ends the loop.
        while (this.pc != 3)
        {
          try
          {
            // pc 0 means no enumerator was ever fetched, so there is nothing to dispose.
            if (this.pc != 0)
            {
              this.pc = 3;
              LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<NavigationKey>>(this.@enum);
            }
            this.pc = 3;
            this.current = default(NavigationKey);
          }
          catch (Exception ex2)
          {
            ex1 = ex2 is RuntimeWrappedException wrapped ? (Exception) wrapped.WrappedException : ex2;
          }
        }
        Exception ex3 = ex1;
        // A failure during Dispose is rethrown only after pc reaches 3, leaving the sequence
        // closed.
        if ((object) ex3 != null)
          throw ex3;
      }

      public override bool CheckClose
      {
        get
        {
          // Close has work only in states 1 and 2, where an enumerator may still be open.
          switch (this.pc)
          {
            case 0:
            case 3:
              return false;
            default:
              return true;
          }
        }
      }

      [DebuggerNonUserCode]
      public override NavigationKey LastGenerated
      {
        get { return this.current; }
      }

      [DebuggerNonUserCode]
      public override IEnumerator<NavigationKey> GetFreshEnumerator()
      {
        // Each fresh enumerator starts at pc 0 with no enumerator, so enumerating twice reads the
        // registry's keys anew.
        return new LocalNavigationRegistryClosures.NavigationKeySequence(this.registry, (IEnumerator<NavigationKey>) null, 0, default(NavigationKey));
      }
    }

    [Serializable]
    internal sealed class MatchesNavigationKey : FSharpFunc<NavigationKey, bool>
    {
      public NavigationKey key;

      [DebuggerNonUserCode]
      internal MatchesNavigationKey(NavigationKey key)
      {
        this.key = key;
      }

      public override bool Invoke(NavigationKey oldKey)
      {
        // Equality is decided by NavigationKeyEqualityComparer.Instance with the candidate key
        // first, not by the key's default equality.
        return NavigationKeyEqualityComparer.Instance.Equals(oldKey, this.key);
      }
    }
  }
}
