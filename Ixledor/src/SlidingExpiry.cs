/// <summary>
/// Trial counter whose use count lapses after a sliding window: each MarkUsed restarts the clock,
/// and IsAvailable clears the count once the timeout has elapsed since then, deferring to
/// TrialCounter otherwise. Save and Restore carry the base state plus the start time and timeout as
/// six ints.
/// </summary>
public sealed class SlidingExpiry : TrialCounter {
	protected System.DateTime startTime;
	protected System.TimeSpan timeout;
	public SlidingExpiry() {
		this.startTime = System.DateTime.Now;
		this.timeout = System.TimeSpan.FromTicks((long)0);
	}
	public SlidingExpiry(int limit, System.TimeSpan timeout) : base(limit) {
		this.timeout = timeout;
	}
	public override string GetPlugName() {
		return StringDecoder.GetString(-892086406);
	}
	/// <summary>
	/// With the zero timeout from the parameterless constructor, nearly every check resets the
	/// count.
	/// </summary>
	public override bool IsAvailable() {
		System.TimeSpan elapsed = System.DateTime.Now - this.startTime;
		int comparison = elapsed.CompareTo(this.timeout);
		if (comparison > 0) {
			this.used = 0;
			return true;
		}
		return base.IsAvailable();
	}
	public override void MarkUsed() {
		this.startTime = System.DateTime.Now;
		base.MarkUsed();
	}
	/// <summary>
	/// Layout is base fields in 0 and 1, then startTime binary and timeout ticks, each XORed with a
	/// fixed constant and split into a low word and a high word; Restore reverses this exactly.
	/// </summary>
	public override int[] Save() {
		int[] baseData = base.Save();
		long start = this.startTime.ToBinary() ^ 3551423971587600713L;
		int startLow = (int)(start & (long)4294967295);
		int startHigh = (int)(start >> 32);
		long span = this.timeout.Ticks ^ 2695164026943907175L;
		int spanLow = (int)(span & (long)4294967295);
		int spanHigh = (int)(span >> 32);
		int[] data = new int[6];
		data[0] = baseData[0];
		data[1] = baseData[1];
		data[2] = startLow;
		data[3] = startHigh;
		data[4] = spanLow;
		data[5] = spanHigh;
		return data;
	}
	/// <summary>
	/// Only arrays of exactly six entries are accepted; any other length throws.
	/// </summary>
	public override void Restore(int[] data) {
		if (data.Length == 6) {
			int[] baseData = new int[2];
			baseData[0] = data[0];
			baseData[1] = data[1];
			base.Restore(baseData);
			long start = (long)data[3];
			start <<= 32;
			// The uint cast stops the low word from sign-extending; a low word of -1 would
			// otherwise set all 64 bits.
			start |= (uint)data[2];
			start ^= 3551423971587600713L;
			this.startTime = System.DateTime.FromBinary(start);
			long span = (long)data[5];
			span <<= 32;
			span |= (uint)data[4];
			span ^= 2695164026943907175L;
			this.timeout = System.TimeSpan.FromTicks(span);
		} else {
			throw new System.Exception(StringDecoder.GetString(-892086513));
		}
	}
	public override string GetTypeName() {
		return base.GetTypeName();
	}
}
