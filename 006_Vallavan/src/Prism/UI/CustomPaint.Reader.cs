namespace Prism.UI;

public sealed partial class CustomPaint
{
    private ref partial struct Reader
    {
        public bool End => _pos >= _data.Length;

        // The next count bytes; data that runs out (or a negative count) is malformed.
        private System.ReadOnlySpan<byte> Take(int count)
        {
            if (count < 0 || count > _data.Length - _pos)
                throw new System.FormatException("truncated paint data");
            var span = _data.Slice(_pos, count);
            _pos += count;
            return span;
        }
    }
}
