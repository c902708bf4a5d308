/*
 * Lists the .resources sets embedded in an assembly loaded by name, and reads the keys or stream
 * entries of one named set. The other methods first find the sets through GetResourceDictionaries,
 * then open the matching set with a ResourceReader and yield its entries lazily. Each method loads
 * the assembly again, and no state is shared between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
namespace Vallavan.Prism
{
  [RequireQualifiedAccess]
  public static class Baml
  {
    public static IEnumerable<ManifestResourceDescriptor> GetResourceDictionaries(AssemblyName resourceAssemblyName)
    {
      Assembly resourceAssembly = Assembly.Load(resourceAssemblyName);
      foreach (string current in resourceAssembly.GetManifestResourceNames())
      {
        // Only names ending in .resources are resource sets; other embedded files are skipped.
        if (current.EndsWith(".resources"))
        {
          ManifestResourceInfo manifestResourceInfo = resourceAssembly.GetManifestResourceInfo(current);
          // A resource linked to another assembly has no stream in this one, so it is left out.
          if (manifestResourceInfo.ResourceLocation != ResourceLocation.ContainedInAnotherAssembly)
          {
            yield return new ManifestResourceDescriptor(current, manifestResourceInfo);
          }
        }
      }
    }

    public static IEnumerable<string> GetResourceNames(AssemblyName resourceAssemblyName, string resourceDicionaryName)
    {
      Assembly resourceAssembly = Assembly.Load(resourceAssemblyName);
      foreach (ManifestResourceDescriptor descriptor in GetResourceDictionaries(resourceAssemblyName))
      {
        // string.Equals here is ordinal and case-sensitive, so the set name must match exactly.
        if (string.Equals(descriptor.ResourceDictionaryName, resourceDicionaryName))
        {
          // The stream and reader stay open only while the caller keeps enumerating, and are
          // disposed when the loop ends or the enumerator is disposed.
          using (Stream resourceStream = resourceAssembly.GetManifestResourceStream(descriptor.ResourceDictionaryName))
          using (ResourceReader reader = new ResourceReader(resourceStream))
          {
            IDictionaryEnumerator enumerator = reader.GetEnumerator();
            while (enumerator.MoveNext())
            {
              if (enumerator.Current is DictionaryEntry dictionaryEntry)
              {
                yield return dictionaryEntry.Key.ToString();
              }
            }
          }
        }
      }
    }

    public static IEnumerable<Tuple<string, Stream>> OpenAssemblyStreamsWhere(AssemblyName resourceAssemblyName, string resourceDicionaryName, FSharpFunc<string, bool> predicate)
    {
      Assembly resourceAssembly = Assembly.Load(resourceAssemblyName);
      foreach (ManifestResourceDescriptor descriptor in GetResourceDictionaries(resourceAssemblyName))
      {
        if (string.Equals(descriptor.ResourceDictionaryName, resourceDicionaryName))
        {
          using (Stream resourceStream = resourceAssembly.GetManifestResourceStream(descriptor.ResourceDictionaryName))
          using (ResourceReader reader = new ResourceReader(resourceStream))
          {
            IDictionaryEnumerator enumerator = reader.GetEnumerator();
            while (enumerator.MoveNext())
            {
              if (enumerator.Current is DictionaryEntry dictionaryEntry)
              {
                string key = dictionaryEntry.Key.ToString();
                // An entry whose value is not a Stream is dropped even when its key passes the
                // predicate.
                if (predicate.Invoke(key) && dictionaryEntry.Value is Stream stream)
                {
                  yield return new Tuple<string, Stream>(key, stream);
                }
              }
            }
          }
        }
      }
    }

    public static Stream OpenAssemblyStream(AssemblyName resourceAssemblyName, string resourceDicionaryName, string resourceName)
    {
      FSharpFunc<string, bool> isResource = FSharpFunc<string, bool>.FromConverter(x => string.Equals(x, resourceName));
      // ExactlyOne throws unless exactly one entry both has this key and holds a Stream; for
      // example, a key whose value is a string yields zero matches and an exception.
      return SeqModule.ExactlyOne(OpenAssemblyStreamsWhere(resourceAssemblyName, resourceDicionaryName, isResource)).Item2;
    }
  }
}
