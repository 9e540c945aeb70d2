/// <summary>
/// Transforms data in place and returns that same array, XORing each byte with header[1], the
/// previous input byte plus 3, and a mask byte from a linear congruential state seeded from
/// header[0], header[2] and the length.
/// </summary>
internal static class ByteStreamCipher {
	public static byte[] Scramble(byte[] header, byte[] data) {
		byte key = header[1];
		int length = data.Length;
		byte previous = (byte)(length + 11 ^ key + 7);
		uint state = (uint)((uint)header[0] | (uint)header[2] << 8) + (uint)((uint)previous << 3);
		ushort bits = 0;
		for (int i = 0; i < length; i++) {
			if ((i & 1) == 0) {
				// The state steps once per two bytes, and its high 16 bits supply both mask bytes,
				// low byte first.
				state = state * 214013u + 2531011u;
				bits = (ushort)(state >> 16);
			}
			byte mask = (byte)bits;
			bits >>= 8;
			byte current = data[i];
			data[i] = (byte)(current ^ key ^ previous + 3 ^ mask);
			previous = current;
		}
		return data;
	}
}
