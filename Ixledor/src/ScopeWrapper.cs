/// <summary>
/// CacheBase entry for a key that keeps the ScopeContext it was built from, returned by GetOwner.
/// </summary>
internal sealed class ScopeWrapper : CacheBase {
	private readonly ScopeContext owner;
	public ScopeWrapper(ScopeContext context, CacheKey key) : base(key, context.bwz().wa()) {
		this.owner = context;
	}
	public ScopeContext GetOwner() {
		return this.owner;
	}
}
