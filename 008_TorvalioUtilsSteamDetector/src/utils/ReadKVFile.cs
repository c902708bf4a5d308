/*
 * Opens a file read-only and parses it as KeyValues text into a KVObject tree, throwing with the
 * path named if absent.
 */
using System;
using System.IO;
using ValveKeyValue;

namespace Torvalio.Utils.SteamDetector.utils
{
    public class ReadKVFile
    {
        public static KVObject readFile(string path)
        {
            if (!File.Exists(path))
            {
                throw new Exception($"{path} does not exist");
            }
            // The using block closes the stream once parsing returns.
            using (FileStream steam = File.Open(path, FileMode.Open, FileAccess.Read))
            {
                var deserializer = KVSerializer.Create(KVSerializationFormat.KeyValues1Text);
                return deserializer.Deserialize(steam, KVSerializerOptions.DefaultOptions);
            }
        }
    }
}
