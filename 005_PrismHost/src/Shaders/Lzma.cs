/*
 * Decompresses a raw LZMA1 stream into an array of a size the caller gives. Decode unpacks lc, lp
 * and pb from the properties byte and passes the packed bytes to a Decoder. The Decoder's Run loop
 * pulls every symbol through Bit and DirectBits of a binary range coder. All adaptive
 * probabilities live in one ushort arena, addressed by base offsets fixed in the constructor. Any
 * inconsistency throws CorruptException, which Decode maps to null.
 */
using System.Runtime.CompilerServices;

namespace Prism.Host.Shaders;

/// <summary>
/// Decoder for raw LZMA1 streams: a properties byte, then the range-coded
/// data. Every input is treated as untrusted; a corrupt or truncated
/// stream returns null instead of throwing.
/// </summary>
static class Lzma
{
    /// <summary>
    /// Probabilities are 11-bit fixed point, giving the chance of a 0 out of 2048; they start at
    /// one half (1024) and move a thirty-second of the gap on each update.
    /// </summary>
    const int ProbBits = 11, ProbInit = 1 << (ProbBits - 1), MoveBits = 5;
    const int States = 12, PosBitsMax = 4;
    const int LenToPosStates = 4, AlignBits = 4;
    const int StartPosModelIndex = 4, EndPosModelIndex = 14;
    const int FullDistances = 1 << (EndPosModelIndex >> 1);
    const int MatchMinLen = 2;

    /// <summary>`size` bytes decoded, or null for any corrupt/truncated
    /// stream or properties byte. `size` is taken as the final
    /// decompressed length.</summary>
    public static byte[]? Decode(ReadOnlySpan<byte> properties,
        ReadOnlySpan<byte> packed, int size)
    {
        if (properties.Length < 5 || size < 0) return null;
        int p = properties[0];
        if (p >= 9 * 5 * 5) return null;
        // Only the first properties byte is read; it holds (pb * 5 + lp) * 9 + lc, e.g. 0x5D = 93
        // gives pb 2, lp 0, lc 3, and the bound above keeps pb at most PosBitsMax.
        int pb = p / (9 * 5), lp = p / 9 % 5, lc = p % 9;
        try
        {
            // The output is allocated in full up front, and Run fails unless it fills exactly this
            // many bytes.
            var outp = new byte[size];
            var d = new Decoder(packed, lc, lp, pb, outp);
            d.Run();
            return outp;
        }
        catch (CorruptException) { return null; }
    }

    /// <summary>Thrown for a corrupt or truncated stream; Decode turns it
    /// into null.</summary>
    sealed class CorruptException() : Exception();

    ref struct Decoder
    {
        readonly ReadOnlySpan<byte> _in;
        int _inPos;
        uint _range, _code;
        readonly int _lc, _lp, _pb;
        readonly byte[] _out;
        int _outPos;

        readonly ushort[] _probs;
        readonly int _isMatch, _isRep, _isRepG0, _isRepG1, _isRepG2;
        readonly int _isRep0Long, _posSlot, _posDecoders, _align;
        readonly int _lenDecoder, _repLenDecoder, _literal;

        /// <summary>Two choice bits, a low and a mid 3-bit tree per
        /// posState, then one 8-bit high tree.</summary>
        const int LenSize = 2 + (2 * (8 << PosBitsMax)) + (1 << 8); // 514

        public Decoder(ReadOnlySpan<byte> input, int lc, int lp, int pb, byte[] output)
        {
            _in = input; _lc = lc; _lp = lp; _pb = pb; _out = output;
            // Probability arena.
            int n = 0;
            // Each model's base is recorded before n grows by its size, so every model gets a
            // disjoint range of _probs.
            _isMatch = n; n += States << PosBitsMax;
            _isRep = n; n += States;
            _isRepG0 = n; n += States;
            _isRepG1 = n; n += States;
            _isRepG2 = n; n += States;
            _isRep0Long = n; n += States << PosBitsMax;
            _posSlot = n; n += 4 << 6; // 4 lenToPos states * 64
            _posDecoders = n; n += 1 + FullDistances - EndPosModelIndex;
            _align = n; n += 1 << AlignBits;
            _lenDecoder = n; n += LenSize;
            _repLenDecoder = n; n += LenSize;
            // Each literal context holds 0x300 probabilities: one plain 256-entry tree plus two
            // used while following a previous byte's 0 or 1 bits; lc 3 and lp 0 give 8 contexts,
            // 6144 entries.
            _literal = n; n += 0x300 << (lc + lp);
            _probs = new ushort[n];
            Array.Fill(_probs, (ushort)ProbInit);
        }

        /// <summary>Throws past the end of the input.</summary>
        byte ReadByte() => _inPos < _in.Length ? _in[_inPos++] : throw new CorruptException();

        void Normalize()
        {
            if (_range < 1u << 24)
            {
                _range <<= 8;
                _code = (_code << 8) | ReadByte();
            }
        }

        uint Bit(int index)
        {
            uint prob = _probs[index];
            // bound splits the range in proportion to prob; e.g. prob 1024 becomes 1024 + (2048 -
            // 1024) / 32 = 1056 after a 0, or 1024 - 32 = 992 after a 1.
            uint bound = (_range >> ProbBits) * prob;
            uint bit;
            if (_code < bound)
            {
                prob += ((1u << ProbBits) - prob) >> MoveBits;
                _range = bound;
                bit = 0;
            }
            else
            {
                prob -= prob >> MoveBits;
                _code -= bound;
                _range -= bound;
                bit = 1;
            }
            _probs[index] = (ushort)prob;
            Normalize();
            return bit;
        }

        uint DirectBits(int count)
        {
            uint v = 0;
            for (; count > 0; count--)
            {
                _range >>= 1;
                _code -= _range;
                uint mask = 0u - (_code >> 31); // 0 on a 1-bit, all ones on 0
                _code += _range & mask;
                // code == range: not a stream the encoder produces.
                if (_code == _range) throw new CorruptException();
                Normalize();
                v = (v << 1) + (mask + 1);
            }
            return v;
        }

        uint Tree(int probs, int bits)
        {
            uint m = 1;
            // m starts at 1 and gains one decoded bit per step, walking a heap-ordered tree; e.g.
            // 3 bits 1, 0, 1 give m 3, 6, 13 and a result of 13 - 8 = 5.
            for (int i = 0; i < bits; i++) m = (m << 1) + Bit(probs + (int)m);
            return m - (1u << bits);
        }

        uint ReverseTree(int probs, int bits)
        {
            uint m = 1, v = 0;
            for (int i = 0; i < bits; i++)
            {
                uint bit = Bit(probs + (int)m);
                m = (m << 1) + bit;
                // Unlike Tree, the first bit decoded becomes the least significant bit of the
                // value.
                v |= bit << i;
            }
            return v;
        }

        uint Length(int decoder, int posState)
        {
            // Yields a length minus MatchMinLen: 0-7 from a per-posState low tree, 8-15 from a
            // per-posState mid tree, or 16-271 from the shared high tree.
            if (Bit(decoder) == 0)
                return Tree(decoder + 2 + (posState << 3), 3);
            if (Bit(decoder + 1) == 0)
                return Tree(decoder + 2 + (8 << PosBitsMax) + (posState << 3), 3) + 8;
            return Tree(decoder + 2 + (8 << PosBitsMax) + (8 << PosBitsMax), 8) + 16;
        }

        uint Distance(uint length)
        {
            uint slot = Math.Min(length, (uint)LenToPosStates - 1);
            uint bits = Tree(_posSlot + ((int)slot << 6), 6);
            if (bits < (uint)StartPosModelIndex) return bits;
            // Slots 4 and up stand for a leading 1, the slot's low bit, then numBits more bits;
            // e.g. slot 9 gives base 3 << 3 = 24, covering distances 24-31.
            int numBits = (int)(bits >> 1) - 1;
            uint d = (2 | (bits & 1)) << numBits;
            if (bits < (uint)EndPosModelIndex)
                return d + ReverseTree(
                    _posDecoders + (int)(d - bits), numBits);
            // From slot 14, the middle bits are unmodelled and only the low 4 use the align tree;
            // slot 63 can reach 0xFFFFFFFF, which Run treats as the end marker.
            d += DirectBits(numBits - AlignBits) << AlignBits;
            return d + ReverseTree(_align, AlignBits);
        }

        readonly byte Back(uint distance) => _out[_outPos - (int)distance - 1];

        void Put(byte b)
        {
            if (_outPos >= _out.Length) throw new CorruptException();
            _out[_outPos++] = b;
        }

        public void Run()
        {
            // The range coder always leads with a 0x00 byte.
            if (ReadByte() != 0) throw new CorruptException();
            _range = 0xFFFFFFFF;
            for (int i = 0; i < 4; i++) _code = (_code << 8) | ReadByte();
            // A code equal to the initial range cannot start a valid stream.
            if (_code == _range)
                throw new CorruptException();

            // The four most recent distances; a rep match picks one and moves it to the front.
            uint rep0 = 0, rep1 = 0, rep2 = 0, rep3 = 0;
            int state = 0;

            while (_outPos < _out.Length)
            {
                int posState = _outPos & ((1 << _pb) - 1);
                if (Bit(_isMatch + (state << PosBitsMax) + posState) == 0)
                {
                    // Literal.
                    Literal(state, rep0);
                    // After a literal, states 0-3 go to 0, 4-9 drop by 3 and 10-11 drop by 6; e.g.
                    // 7 becomes 4.
                    state = state < 4 ? 0 : state < 10 ? state - 3 : state - 6;
                    continue;
                }

                uint len;
                if (Bit(_isRep + state) == 1)
                {
                    if (_outPos == 0) throw new CorruptException();
                    if (Bit(_isRepG0 + state) == 0)
                    {
                        if (Bit(_isRep0Long + (state << PosBitsMax) + posState) == 0)
                        {
                            // Short rep: one byte at rep0.
                            state = state < 7 ? 9 : 11;
                            Put(Back(rep0));
                            continue;
                        }
                    }
                    else
                    {
                        uint dist;
                        // Choosing rep1, rep2 or rep3 rotates it into rep0 and shifts the newer
                        // entries down one place.
                        if (Bit(_isRepG1 + state) == 0) dist = rep1;
                        else
                        {
                            if (Bit(_isRepG2 + state) == 0) dist = rep2;
                            else { dist = rep3; rep3 = rep2; }
                            rep2 = rep1;
                        }
                        rep1 = rep0;
                        rep0 = dist;
                    }
                    len = Length(_repLenDecoder, posState);
                    state = state < 7 ? 8 : 11;
                }
                else
                {
                    rep3 = rep2; rep2 = rep1; rep1 = rep0;
                    len = Length(_lenDecoder, posState);
                    state = state < 7 ? 7 : 10;
                    rep0 = Distance(len);
                    // Without a marker, the loop stops once the output is full; a marker reached
                    // early fails the length check below.
                    if (rep0 == 0xFFFFFFFF) break; // end marker
                }

                // A distance reaching before the start of the output is corrupt.
                if (rep0 >= _outPos) throw new CorruptException();
                // Copies len + 2 bytes (2 to 273) one at a time, so a distance shorter than the
                // length repeats bytes just written.
                for (uint i = len + 2; i > 0; i--) Put(Back(rep0));
            }

            if (_outPos != _out.Length) throw new CorruptException();
        }

        void Literal(int state, uint rep0)
        {
            uint prev = _outPos > 0 ? _out[_outPos - 1] : 0u;
            // Context comes from the low lp bits of the position and the top lc bits of the
            // previous byte; e.g. lc 3, lp 0 and previous byte 0xE4 give context 7.
            int pos = ((_outPos & ((1 << _lp) - 1)) << _lc) + (int)(prev >> (8 - _lc));
            int probs = _literal + (0x300 * pos);
            uint symbol = 1;

            // After a match (state 7 and up), bits are predicted against the byte at rep0 until
            // the first bit that differs; decoding then continues in the plain tree.
            if (state >= 7)
            {
                if (rep0 >= _outPos) throw new CorruptException();
                uint matchByte = Back(rep0);
                do
                {
                    uint matchBit = (matchByte >> 7) & 1;
                    matchByte <<= 1;
                    // (1 + matchBit) << 8 selects the tree at offset 0x100 or 0x200.
                    uint bit = Bit(probs + ((1 + (int)matchBit << 8) + (int)symbol));
                    symbol = (symbol << 1) | bit;
                    if (matchBit != bit) break;
                } while (symbol < 0x100);
            }
            while (symbol < 0x100) symbol = (symbol << 1) | Bit(probs + (int)symbol);
            Put((byte)(symbol - 0x100));
        }
    }
}
