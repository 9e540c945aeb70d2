/*
 * Builds an encodable envelope for a key. The constructor stores the key material, checksum
 * source, modulus, exponent and payload, and it derives a KeyInfo from the key's concrete type.
 * ToEncodedValue puts these values into an ordered Sequence and wraps it in an EncodedEnvelope.
 * ChecksumEncoder and LengthPrefixedInteger each turn a single value into an octet string.
 * LengthPrefixedInteger uses IntegerEncoding to left-pad a number's bytes to the width its bit
 * length needs.
 */
using System;

internal sealed class LicenseEnvelope : Encodable {

    private readonly KeyMaterial keyMaterial;
    private readonly KeyInfo keyInfo;
    private readonly ChecksumSource checksumSource;
    private readonly BigNumber exponent;
    private readonly BigNumber modulus;
    private readonly byte[] payload;

    public LicenseEnvelope(KeyMaterial key, ChecksumSource checksum, BigNumber modulusValue, BigNumber exponentValue, byte[] payloadData)
    {
        keyMaterial = key;
        checksumSource = checksum;
        modulus = modulusValue;
        exponent = exponentValue;
        payload = payloadData;
        // keyInfo is set only for RsaKeyMaterial and CertificateKeyMaterial. For any other key
        // type it stays null, and that null becomes the second item of the encoded sequence.
        if (key is RsaKeyMaterial)
        {
            keyInfo = new KeyInfo(((RsaKeyMaterial)key).GetParameters());
        }
        else if (key is CertificateKeyMaterial)
        {
            CertificateKeyMaterial certificateKey = (CertificateKeyMaterial)key;
            keyInfo = new KeyInfo(certificateKey.GetAlgorithm(), certificateKey.GetParameter1(), certificateKey.GetParameter2(), certificateKey.GetParameter3());
        }
    }

    public KeyMaterial GetKeyMaterial() {
        return keyMaterial;
    }

    public ChecksumSource GetChecksumSource()
    {
        return checksumSource;
    }

    public BigNumber GetExponent()
    {
        return exponent;
    }

    public BigNumber GetModulus()
    {
        return modulus;
    }

    public byte[] GetPayload()
    {
        return payload;
    }

    public override EncodedValue ToEncodedValue()
    {
        Sequence sequence;
        // The item order is fixed: version 1, key info, key material with payload, checksum octet
        // string, then modulus.
        Encodable[] items = new Encodable[5];
        items[0] = new IntegerValue(1);
        items[1] = keyInfo;
        items[2] = new KeyMaterialEncoding(keyMaterial, payload);
        items[3] = new ChecksumEncoder(checksumSource);
        items[4] = new IntegerValue(modulus);
        sequence = new Sequence(items);
        // The exponent is added as a sixth item only when it is non-zero, so a zero exponent
        // produces a five-item sequence.
        if (!exponent.Equals(BigNumber.Zero))
        {
            Encodable[] extra = new Encodable[1];
            extra[0] = new IntegerValue(exponent);
            sequence.AddRange(extra);
        }
        return new EncodedEnvelope(sequence);
    }

}

internal sealed class ChecksumEncoder : Encodable
{

    private readonly ChecksumSource checksumSource;
    public ChecksumEncoder(ChecksumSource source)
    {
        checksumSource = source;
    }

    public override EncodedValue ToEncodedValue()
    {
        return new OctetString(checksumSource.GetBytes());
    }

}

internal sealed class LengthPrefixedInteger : Encodable
{

    private readonly SizedNumber number;

    public LengthPrefixedInteger(SizedNumber value) {

        number = value;

    }

    public override EncodedValue ToEncodedValue()
    {
        int length = IntegerEncoding.GetByteLength(number);
        return new OctetString(IntegerEncoding.PadToLength(number.GetValue(), length));
    }

}

internal sealed class IntegerEncoding
{
    public IntegerEncoding() {

    }

    public static int GetByteLength(SizedNumber number) {

        // Rounds the bit length up to whole bytes. For example, 9 bits gives (9 + 7) / 8 = 2, 16
        // bits gives 23 / 8 = 2, and 0 bits gives 0.
        return (number.GetBitLength() + 7) / 8;

    }

    public static byte[] PadToLength(BigNumber value, int length)
    {
        byte[] bytes = value.ToByteArray();

        // A value whose bytes are wider than the target length cannot be narrowed, so it is
        // rejected with ArgumentException. When the widths are equal, the array from ToByteArray
        // is returned unchanged.
        if (bytes.Length > length)
        {
            throw new ArgumentException(StringDecoder.GetString(-892116615), StringDecoder.GetString(-892116697));
        }
        else if (length > bytes.Length)
        {
            byte[] padded = new byte[length];

            // Copies the bytes into the end of the zero-filled buffer, so the padding goes in
            // front. For example, one byte copied into a width of 2 lands at index 1 and index 0
            // stays 0.
            System.Array.Copy(bytes, 0, padded, padded.Length - bytes.Length, bytes.Length);

            return padded;
        }

        return bytes;
    }

}
