using System.Collections.Immutable;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;

namespace Vallavan.Prism
{
    /// <summary>Reading the channels the code graph streams its results through.</summary>
    public static class ChannelReader
    {
        /// <summary>Every item the channel gives until it is completed, in order, as one block.</summary>
        public static FSharpAsync<ImmutableArray<T>> toBlockAsync<T>(System.Threading.Channels.ChannelReader<T> reader) =>
            FSharpAsync.AwaitTask(ReadAllAsync(reader));

        static async Task<ImmutableArray<T>> ReadAllAsync<T>(System.Threading.Channels.ChannelReader<T> reader)
        {
            var items = ImmutableArray.CreateBuilder<T>();
            await foreach (var item in reader.ReadAllAsync())
            {
                items.Add(item);
            }
            return items.ToImmutable();
        }
    }
}
