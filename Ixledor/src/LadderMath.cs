/// <summary>
/// Combines inputs p and q with scalars a and b in one pass over the scalars' bits from high to
/// low, as an interleaved double-and-add: each step transforms the running result, then adds p+q, p
/// or q according to the two bits.
/// </summary>
internal sealed class LadderMath {
	public LadderMath() {
	}
	private static ChecksumSource MultiplyInterleaved(ChecksumSource p, BigNumber a, ChecksumSource q, BigNumber b) {
		int bitLength = System.Math.Max((int)a.wa(), (int)b.wa());
		ChecksumSource sum = p.__nc0ec3174abf89f31a532c2ec(q);
		ChecksumSource result = p.afh().__n2545341b52af42362e9eb306();
		for (int i = bitLength - 1; i >= 0; i--) {
			result = result.__ndd27b1d8bc3463431770ed5a();
			if (a.bxs(i)) {
				if (b.bxs(i)) {
					result = result.__nc0ec3174abf89f31a532c2ec(sum);
				} else {
					result = result.__nc0ec3174abf89f31a532c2ec(p);
				}
			} else {
				if (b.bxs(i)) {
					result = result.__nc0ec3174abf89f31a532c2ec(q);
				}
			}
		}
		return result;
	}
	public static ChecksumSource Multiply(ChecksumSource p, BigNumber a, ChecksumSource q, BigNumber b) {
		// Both inputs must give equal afh() results, or ArgumentException is thrown.
		if (!p.afh().Equals((object)q.afh())) {
			throw new System.ArgumentException(StringDecoder.GetString(-892115063));
		}
		return MultiplyInterleaved(p, a, q, b);
	}
}
