/*
 * Provides arbitrary-size numbers, points on a prime-field elliptic curve with addition, doubling
 * and a byte encoding, and a small DER-style encoder. BigNumber wraps BigInteger and supplies the
 * unsigned big-endian byte form that both the point encoding and long-form lengths reuse.
 * ChecksumCurve holds p, a and b. Each ChecksumSource keeps its curve and does all arithmetic
 * modulo p, taking inverses by exponentiation. Encodables become EncodedValues, which Sequence,
 * KeyInfo and EncodedEnvelope nest by concatenating their encodings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

/// <summary>
/// A non-negative integer of any size. wa() is its bit length, bxs(i) tests bit i.
/// </summary>
internal sealed class BigNumber
{
    /// <summary>
    /// Value is readonly and BigInteger is immutable, so this one instance can serve every caller.
    /// </summary>
    public static readonly BigNumber Zero = new BigNumber(0);
    internal readonly BigInteger Value;

    public BigNumber(long value) : this(new BigInteger(value))
    {
    }

    private BigNumber(BigInteger value)
    {
        Value = value;
    }

    public int wa()
    {
        return BitLength(Value);
    }

    /// <summary>
    /// Counts right shifts until the value reaches zero: 5 (101) gives 3 and 256 gives 9. Zero or
    /// any negative value gives 0 because the loop never runs. GetBytes also uses this to size
    /// field elements.
    /// </summary>
    internal static int BitLength(BigInteger value)
    {
        int bits = 0;
        for (; value > 0; value >>= 1)
        {
            bits++;
        }
        return bits;
    }

    public bool bxs(int index)
    {
        // Shifts bit index down to position 0 and masks it: for Value 6 (110), index 1 gives true
        // and index 0 gives false.
        return !((Value >> index) & 1).IsZero;
    }

    /// <summary>
    /// Big-endian, without a sign byte.
    /// </summary>
    public byte[] ToByteArray()
    {
        return ToUnsigned(Value);
    }

    /// <summary>
    /// BigInteger.ToByteArray is little-endian two's complement, so the bytes are reversed and a
    /// leading zero sign byte is dropped. For example, 255 comes out as FF 00, reverses to 00 FF
    /// and is trimmed to FF. Zero stays a single 00 byte.
    /// </summary>
    internal static byte[] ToUnsigned(BigInteger value)
    {
        byte[] bytes = value.ToByteArray();
        Array.Reverse(bytes);
        if (bytes.Length > 1 && bytes[0] == 0)
        {
            byte[] trimmed = new byte[bytes.Length - 1];
            Array.Copy(bytes, 1, trimmed, 0, trimmed.Length);
            return trimmed;
        }
        return bytes;
    }

    public override bool Equals(object obj)
    {
        BigNumber other = obj as BigNumber;
        // Equality compares the numeric value, so two instances of the same number are equal, and
        // GetHashCode follows Value so they also hash alike.
        return other != null && other.Value == Value;
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }
}

/// <summary>
/// The curve y^2 = x^3 + ax + b over the prime field p that ChecksumSource points lie on.
/// </summary>
internal sealed class ChecksumCurve
{
    internal readonly BigInteger P;
    internal readonly BigInteger A;
    internal readonly BigInteger B;

    public ChecksumCurve(BigNumber p, BigNumber a, BigNumber b)
    {
        P = p.Value;
        A = a.Value;
        B = b.Value;
    }

    /// <summary>
    /// The point at infinity, the neutral element of point addition.
    /// </summary>
    public ChecksumSource __n2545341b52af42362e9eb306()
    {
        return new ChecksumSource(this);
    }

    public override bool Equals(object obj)
    {
        ChecksumCurve other = obj as ChecksumCurve;
        return other != null && other.P == P && other.A == A && other.B == B;
    }

    public override int GetHashCode()
    {
        return P.GetHashCode() ^ A.GetHashCode() ^ B.GetHashCode();
    }
}

/// <summary>
/// A point on a ChecksumCurve in affine coordinates: __nc0ec... adds two points, __ndd27... doubles
/// one, afh() is the curve.
/// </summary>
internal sealed class ChecksumSource
{
    private readonly ChecksumCurve curve;
    /// <summary>
    /// True only for the point at infinity; its x and y stay zero and are never read, because every
    /// method checks this flag first.
    /// </summary>
    private readonly bool infinity;
    private readonly BigInteger x;
    private readonly BigInteger y;

    internal ChecksumSource(ChecksumCurve curve)
    {
        this.curve = curve;
        infinity = true;
    }

    public ChecksumSource(ChecksumCurve curve, BigNumber x, BigNumber y) : this(curve, x.Value, y.Value)
    {
    }

    private ChecksumSource(ChecksumCurve curve, BigInteger x, BigInteger y)
    {
        this.curve = curve;
        this.x = x;
        this.y = y;
    }

    public ChecksumCurve afh()
    {
        return curve;
    }

    public ChecksumSource __nc0ec3174abf89f31a532c2ec(ChecksumSource other)
    {
        // Adding the point at infinity returns the other operand object itself.
        if (infinity)
        {
            return other;
        }
        if (other.infinity)
        {
            return this;
        }
        // Equal x means the points are either mirror images, whose y values sum to 0 mod p and
        // give infinity, or the same point. The same point needs the tangent slope of doubling,
        // because a chord would divide by zero.
        if (x == other.x)
        {
            return Mod(y + other.y).IsZero ? new ChecksumSource(curve) : __ndd27b1d8bc3463431770ed5a();
        }
        return Through(Mod((other.y - y) * Inverse(other.x - x)), other.x);
    }

    public ChecksumSource __ndd27b1d8bc3463431770ed5a()
    {
        // A point with y = 0 has a vertical tangent, so doubling it gives infinity.
        if (infinity || y.IsZero)
        {
            return new ChecksumSource(curve);
        }
        return Through(Mod((3 * x * x + curve.A) * Inverse(2 * y)), x);
    }

    /// <summary>
    /// The third point on the line of the given slope through this point and a point with x
    /// coordinate otherX, mirrored.
    /// </summary>
    private ChecksumSource Through(BigInteger slope, BigInteger otherX)
    {
        // x3 = s^2 - x1 - x2 and y3 = s(x1 - x3) - y1, both reduced mod p. When doubling, otherX
        // equals x, so x3 = s^2 - 2x.
        BigInteger x3 = Mod(slope * slope - x - otherX);
        return new ChecksumSource(curve, x3, Mod(slope * (x - x3) - y));
    }

    private BigInteger Mod(BigInteger value)
    {
        // The C# % operator keeps the dividend's sign, so a negative remainder is lifted into
        // 0..p-1: with p = 7, -3 % 7 is -3, which becomes 4.
        BigInteger r = value % curve.P;
        return r.Sign < 0 ? r + curve.P : r;
    }

    private BigInteger Inverse(BigInteger value)
    {
        // For prime p and nonzero a, a^(p-2) mod p is a's inverse. For example, with p = 7 and a =
        // 3, 3^5 = 243 ≡ 5, and 3·5 = 15 ≡ 1. Callers never pass zero, because equal x and zero y
        // are handled before this is reached.
        return BigInteger.ModPow(Mod(value), curve.P - 2, curve.P);
    }

    /// <summary>
    /// The uncompressed encoding: 04, then x and y at the field's byte length. Infinity is 00.
    /// </summary>
    public byte[] GetBytes()
    {
        if (infinity)
        {
            return new byte[1];
        }
        // The field byte length is ceil(bits of p / 8): a 256-bit p gives 32 bytes, so a point
        // encodes as 1 + 32 + 32 = 65 bytes.
        int length = (BigNumber.BitLength(curve.P) + 7) / 8;
        MemoryStream stream = new MemoryStream();
        stream.WriteByte(4);
        foreach (BigInteger v in new BigInteger[] { x, y })
        {
            byte[] bytes = BigNumber.ToUnsigned(v);
            // Left-pads with zero bytes so a short coordinate such as 01 still fills the full
            // field width.
            stream.Write(new byte[length - bytes.Length], 0, length - bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }
        return stream.ToArray();
    }
}

/// <summary>
/// A tag and its contents, written DER-style: tag, length, contents.
/// </summary>
internal class EncodedValue
{
    private readonly byte tag;
    private readonly byte[] contents;

    public EncodedValue(byte tag, byte[] contents)
    {
        this.tag = tag;
        this.contents = contents;
    }

    public byte[] GetEncoded()
    {
        MemoryStream stream = new MemoryStream();
        stream.WriteByte(tag);
        if (contents.Length < 128)
        {
            stream.WriteByte((byte)contents.Length);
        }
        else
        {
            // Long form: 0x80 ORed with the count of length bytes, followed by the length in
            // big-endian; 300 contents bytes give 82 01 2C.
            byte[] length = BigNumber.ToUnsigned(contents.Length);
            stream.WriteByte((byte)(0x80 | length.Length));
            stream.Write(length, 0, length.Length);
        }
        stream.Write(contents, 0, contents.Length);
        return stream.ToArray();
    }

    internal static byte[] Concat(IEnumerable<EncodedValue> values)
    {
        MemoryStream stream = new MemoryStream();
        foreach (EncodedValue value in values)
        {
            byte[] bytes = value.GetEncoded();
            stream.Write(bytes, 0, bytes.Length);
        }
        return stream.ToArray();
    }
}

internal sealed class OctetString : EncodedValue
{
    public OctetString(byte[] data) : base(0x04, data)
    {
    }
}

/// <summary>
/// 0x30 is the DER SEQUENCE tag, wrapped around the concatenated full encodings of the sequence's
/// items.
/// </summary>
internal sealed class EncodedEnvelope : EncodedValue
{
    public EncodedEnvelope(Sequence sequence) : base(0x30, sequence.GetContents())
    {
    }
}

internal abstract class Encodable
{
    public abstract EncodedValue ToEncodedValue();
}

internal sealed class IntegerValue : Encodable
{
    private readonly BigInteger value;

    public IntegerValue(int value)
    {
        this.value = value;
    }

    public IntegerValue(BigNumber value)
    {
        this.value = value.Value;
    }

    /// <summary>
    /// ToByteArray gives minimal little-endian two's complement, and reversing makes it big-endian.
    /// This keeps the sign byte that a DER INTEGER needs: 128 encodes as 02 02 00 80, and 0 as 02
    /// 01 00.
    /// </summary>
    public override EncodedValue ToEncodedValue()
    {
        byte[] bytes = value.ToByteArray();
        Array.Reverse(bytes);
        return new EncodedValue(0x02, bytes);
    }
}

internal sealed class Sequence
{
    private readonly List<Encodable> items;

    public Sequence(Encodable[] items)
    {
        // Copies the array, so later changes to it do not reach the sequence. Items are encoded on
        // each GetContents call, so anything added through AddRange before then is included.
        this.items = new List<Encodable>(items);
    }

    public void AddRange(Encodable[] more)
    {
        items.AddRange(more);
    }

    internal byte[] GetContents()
    {
        return EncodedValue.Concat(items.ConvertAll(item => item.ToEncodedValue()));
    }
}

/// <summary>
/// A sequence of the key's algorithm and parameters; each part is an Encodable or an EncodedValue.
/// </summary>
internal sealed class KeyInfo : Encodable
{
    private readonly object[] parts;

    public KeyInfo(object parameters)
    {
        parts = new object[] { parameters };
    }

    public KeyInfo(object algorithm, object parameter1, object parameter2, object parameter3)
    {
        parts = new object[] { algorithm, parameter1, parameter2, parameter3 };
    }

    public override EncodedValue ToEncodedValue()
    {
        List<EncodedValue> values = new List<EncodedValue>();
        foreach (object part in parts)
        {
            // An EncodedValue part is used as is; any other part is cast to Encodable, and a part
            // of another type throws InvalidCastException.
            values.Add(part as EncodedValue ?? ((Encodable)part).ToEncodedValue());
        }
        return new EncodedValue(0x30, EncodedValue.Concat(values));
    }
}

internal abstract class KeyMaterial
{
}

internal sealed class RsaKeyMaterial : KeyMaterial
{
    private readonly BigNumber modulus;
    private readonly BigNumber exponent;

    public RsaKeyMaterial(BigNumber modulus, BigNumber exponent)
    {
        this.modulus = modulus;
        this.exponent = exponent;
    }

    public object GetParameters()
    {
        // Modulus then exponent, as two INTEGERs inside a 0x30 envelope. The result is already an
        // EncodedValue, so it can be a KeyInfo part directly.
        return new EncodedEnvelope(new Sequence(new Encodable[] { new IntegerValue(modulus), new IntegerValue(exponent) }));
    }
}

internal sealed class CertificateKeyMaterial : KeyMaterial
{
    private readonly object algorithm;
    private readonly object parameter1;
    private readonly object parameter2;
    private readonly object parameter3;

    public CertificateKeyMaterial(object algorithm, object parameter1, object parameter2, object parameter3)
    {
        this.algorithm = algorithm;
        this.parameter1 = parameter1;
        this.parameter2 = parameter2;
        this.parameter3 = parameter3;
    }

    public object GetAlgorithm()
    {
        return algorithm;
    }

    public object GetParameter1()
    {
        return parameter1;
    }

    public object GetParameter2()
    {
        return parameter2;
    }

    public object GetParameter3()
    {
        return parameter3;
    }
}

/// <summary>
/// The payload sealed with a key, as an octet string; the key itself is described by KeyInfo.
/// </summary>
internal sealed class KeyMaterialEncoding : Encodable
{
    private readonly byte[] payload;

    public KeyMaterialEncoding(KeyMaterial key, byte[] payload)
    {
        this.payload = payload;
    }

    public override EncodedValue ToEncodedValue()
    {
        return new OctetString(payload);
    }
}

internal sealed class SizedNumber
{
    private readonly BigNumber value;
    private readonly int bitLength;

    public SizedNumber(BigNumber value, int bitLength)
    {
        this.value = value;
        this.bitLength = bitLength;
    }

    public BigNumber GetValue()
    {
        return value;
    }

    public int GetBitLength()
    {
        return bitLength;
    }
}

internal sealed class CacheKey
{
}

internal class CacheBase
{
    protected readonly CacheKey key;
    protected readonly object value;

    public CacheBase(CacheKey key, object value)
    {
        this.key = key;
        this.value = value;
    }
}

/// <summary>
/// A scope of the given order; bwz() is that order.
/// </summary>
internal sealed class ScopeContext
{
    private readonly BigNumber order;

    public ScopeContext(BigNumber order)
    {
        this.order = order;
    }

    public BigNumber bwz()
    {
        return order;
    }
}

internal sealed class TransformContext
{
}

internal sealed class ChangeEventArgs : EventArgs
{
}

public sealed class NotifyEventArgs : EventArgs
{
}
