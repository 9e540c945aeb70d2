/*
 * Tests the licence manager, the trial licence, saved feature limits, and the curve-point,
 * big-number, envelope and scramble types used in licence checking. The static constructor
 * redirects the registry store once, before any test runs; the instance constructor sets HOME and
 * XDG_CONFIG_HOME for each test. Tests build objects directly, set private fields or call private
 * methods by reflection, and compare the results with fixed expected values. Preferences is a
 * shared singleton, so the feature tests clear its RunningFeatures first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;
using Ixledor.Library;
using Xunit;

// Licence, trial and feature limits. HOME and XDG_CONFIG_HOME point at a temporary folder. Mono reads
// HOME once at start-up, so its registry emulation (the trial's personal store) is pointed at that
// folder too, and the user's own registry is never written.
public class LicenceTests
{
	/// <summary>
	/// One folder for the whole run, shared by the registry redirection and HOME.
	/// </summary>
	static readonly string Home = Path.Combine(Path.GetTempPath(), "ixledor-licence-" + Guid.NewGuid().ToString("N"));

	static LicenceTests()
	{
		// This internal type exists only on Mono. On other runtimes it is null, and nothing is
		// redirected.
		Type handler = typeof(Microsoft.Win32.RegistryKey).Assembly.GetType("Microsoft.Win32.KeyHandler");
		if (handler != null)
		{
			// Set in the static constructor, so the redirection is in place before any test first
			// touches the registry.
			handler.GetField("user_store", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Path.Combine(Home, ".mono", "registry"));
		}
	}

	public LicenceTests()
	{
		Environment.SetEnvironmentVariable("HOME", Home);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
	}

	// The revocation cache as LicenseManager reads it: count and entries as 8-byte longs, deflated,
	// each byte XORed with 152, Base64.
	static string EncodeCache(params long[] ids)
	{
		MemoryStream raw = new MemoryStream();
		// leaveOpen is true so raw stays readable after the deflate stream is closed. Closing it
		// flushes the compressed bytes.
		using (DeflateStream zip = new DeflateStream(raw, CompressionMode.Compress, true))
		{
			// The count comes before the entries. BitConverter writes in the machine's byte order.
			zip.Write(BitConverter.GetBytes((long)ids.Length), 0, 8);
			foreach (long id in ids) zip.Write(BitConverter.GetBytes(id), 0, 8);
		}
		byte[] bytes = raw.ToArray();
		for (int i = 0; i < bytes.Length; i++) bytes[i] ^= 152;
		return Convert.ToBase64String(bytes);
	}

	[Fact]
	public void AnEmptyCodeIsAnErrorAndARefusedCodeLeavesTheUnlicensedEdition()
	{
		LicenseManager manager = new LicenseManager();
		// A code that is only whitespace counts as empty and gives ERROR. The Message values are
		// compared as given.
		LicenseManager.LicenseCheckResult empty = manager.ValidateLicense("  ", "pid");
		Assert.Equal(LicenseState.ERROR, empty.Status);
		Assert.False(empty.Granted);
		Assert.Equal("-892133050", empty.Message);

		LicenseManager.LicenseCheckResult refused = manager.ActivateLicense("4711-ABCD", "pid");
		Assert.Equal(LicenseState.ERROR, refused.Status);
		Assert.False(refused.Granted);
		Assert.Equal("-892132028", refused.Message);
		// After a refused activation the licence type is still 1, under which edition 2 is not
		// allowed.
		Assert.Equal(1, manager.GetLicenseType());
		Assert.False(manager.IsEditionAllowed(2));
	}

	[Fact]
	public void ACodeOnTheCachedRevocationListIsListed()
	{
		// The cache lists 17 and 4711, so "4711-ABCD" comes back LISTED and "4712-ABCD" comes back
		// ERROR.
		File.WriteAllText(Directories.Cache + "-892132243", EncodeCache(17, 4711));
		LicenseManager manager = new LicenseManager();
		LicenseManager.LicenseCheckResult result = manager.ValidateLicense("4711-ABCD", "pid");
		Assert.Equal(LicenseState.LISTED, result.Status);
		Assert.False(result.Granted);
		Assert.Equal("-892132721", result.Message);
		Assert.Equal(LicenseState.ERROR, manager.ValidateLicense("4712-ABCD", "pid").Status);
		File.Delete(Directories.Cache + "-892132243");
	}

	[Fact]
	public void ParseLicenseCacheInfoReadsTheCountedEntriesAndIgnoresGarbage()
	{
		MethodInfo parse = typeof(LicenseManager).GetMethod("ParseLicenseCacheInfo", BindingFlags.NonPublic | BindingFlags.Static);
		// The count and entries round-trip, including -1 and long.MaxValue. Input that is not
		// Base64 gives an empty list rather than an exception.
		Assert.Equal(new List<long> { 5, -1, long.MaxValue }, (List<long>)parse.Invoke(null, new object[] { EncodeCache(5, -1, long.MaxValue) }));
		Assert.Empty((List<long>)parse.Invoke(null, new object[] { "not base64!" }));
	}

	[Theory]
	[InlineData(1, new int[0])]
	[InlineData(2, new[] { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 })]
	[InlineData(3, new[] { 2, 3, 4, 5, 6, 7, 8, 9, 10 })]
	public void IsEditionAllowedFollowsTheLicenceType(int licenseType, int[] allowed)
	{
		LicenseManager manager = new LicenseManager();
		// Sets the private licence type directly, then checks editions 0 to 12 against the allowed
		// list. Under type 1 every one is refused.
		typeof(LicenseManager).GetField("currentLicenseType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, licenseType);
		for (int edition = 0; edition <= 12; edition++)
		{
			Assert.Equal(Array.IndexOf(allowed, edition) >= 0, manager.IsEditionAllowed(edition));
		}
	}

	[Theory]
	[InlineData(-2, 5, -0.1, LicenseState2.Running, 5)]
	[InlineData(-10, -3, -4, LicenseState2.Unknown, 0)]
	[InlineData(-2, 5, 1, LicenseState2.ExpiredNotValid, 0)]
	[InlineData(0, 10, -0.1, LicenseState2.ExpiredNotValid, 0)]
	[InlineData(3, 10, -0.1, LicenseState2.ExpiredNotValid, 0)]
	public void EvaluateLicenseBranches(double install, double expiry, double lastCheck, object state, int remaining)
	{
		DateTime now = DateTime.Now;
		TrialLicense trial = new TrialLicense { TrialDays = 7, InstallDate = now.AddDays(install), ExpiryDate = now.AddDays(expiry), LastCheckDate = now.AddDays(lastCheck) };
		trial.EvaluateLicense();
		Assert.Equal(state, trial.CurrentState);
		Assert.Equal(remaining, trial.RemainingDays);
		// IsLicensed is true only for Running, and ClockTampered only for ExpiredNotValid.
		Assert.Equal(LicenseState2.Running.Equals(state), trial.IsLicensed);
		Assert.Equal(LicenseState2.ExpiredNotValid.Equals(state), trial.ClockTampered);
	}

	[Fact]
	public void TrialStateSurvivesSaveAndLoadAndATamperMarkStays()
	{
		DateTime now = DateTime.Now;
		TrialLicense saved = new TrialLicense { TrialDays = 7, InstallDate = now.AddDays(-1), ExpiryDate = now.AddDays(6), ClockTampered = true };
		// The store is the redirected registry, so the user's own registry is not touched.
		saved.SaveState();

		TrialLicense loaded = new TrialLicense { TrialDays = 7 };
		loaded.LoadState();
		Assert.Equal(saved.InstallDate, loaded.InstallDate);
		Assert.Equal(saved.ExpiryDate, loaded.ExpiryDate);
		Assert.False(loaded.IsExpired);
		Assert.True(loaded.ClockTampered);
		// LoadState sets LastCheckDate to the time of loading, between now and the assertion.
		Assert.InRange(loaded.LastCheckDate, now, DateTime.Now);
		loaded.EvaluateLicense();
		// The stored tamper mark alone makes the evaluation ExpiredNotValid, although the dates
		// are still valid.
		Assert.Equal(LicenseState2.ExpiredNotValid, loaded.CurrentState);
	}

	[Fact]
	public void SlidingExpiryRoundTripsThroughItsTypeName()
	{
		// At most 3 uses in a 5-minute window. After one MarkUsed, element 1 of the serialized
		// form is 1.
		SlidingExpiry counter = new SlidingExpiry(3, TimeSpan.FromMinutes(5));
		counter.MarkUsed();
		ISavedFeature restored = Preferences.CreateFeature(counter.GetTypeName());
		Assert.IsType<SlidingExpiry>(restored);
		restored.Restore(counter.Serialize());
		Assert.Equal(counter.Serialize(), restored.Serialize());
		Assert.Equal(1, restored.Serialize()[1]);
		// Restoring from a two-element array throws.
		Assert.ThrowsAny<Exception>(() => restored.Restore(new[] { 3, 1 }));
		// An unknown type name gives null rather than an exception.
		Assert.Null(Preferences.CreateFeature("Unknown"));
	}

	[Fact]
	public void SlidingExpiryClearsTheCountOnceTheWindowHasPassed()
	{
		SlidingExpiry open = new SlidingExpiry(1, TimeSpan.FromMinutes(5));
		open.MarkUsed();
		Assert.False(open.IsAvailable());

		// The 20 ms sleep outlasts the 1 ms window, so the use count drops back to 0.
		SlidingExpiry shortWindow = new SlidingExpiry(1, TimeSpan.FromMilliseconds(1));
		shortWindow.MarkUsed();
		Thread.Sleep(20);
		Assert.True(shortWindow.IsAvailable());
		Assert.Equal(0, shortWindow.Save()[1]);
	}

	static void AddFeatures()
	{
		// Preferences is a singleton, so the feature list is cleared before the known "a" and "b"
		// entries are added.
		Preferences preferences = Preferences.GetInstance();
		preferences.RunningFeatures.Clear();
		SlidingExpiry sliding = new SlidingExpiry(2, TimeSpan.FromHours(1));
		sliding.MarkUsed();
		preferences.RunningFeatures.Add("a", sliding);
		preferences.RunningFeatures.Add("b", new TrialCounter(4));
	}

	static void AssertReloaded(Dictionary<string, int[]> expected)
	{
		Dictionary<string, ISavedFeature> running = Preferences.GetInstance().RunningFeatures;
		running.Clear();
		// OpenSettings refills the same dictionary that was just cleared, so the check reads what
		// was loaded from disk.
		FeatureLimits.SaveFile.OpenSettings();
		Assert.Equal(expected.Keys, running.Keys);
		foreach (KeyValuePair<string, int[]> e in expected) Assert.Equal(e.Value, running[e.Key].Serialize());
	}

	static Dictionary<string, int[]> Snapshot()
	{
		Dictionary<string, int[]> snapshot = new Dictionary<string, int[]>();
		// Stores serialized values, so later changes to the features do not alter the snapshot.
		foreach (KeyValuePair<string, ISavedFeature> p in Preferences.GetInstance().RunningFeatures) snapshot.Add(p.Key, p.Value.Serialize());
		return snapshot;
	}

	[Fact]
	public void SavedFeaturesLoadBack()
	{
		AddFeatures();
		Dictionary<string, int[]> expected = Snapshot();
		FeatureLimits.SaveFile.Save();
		Assert.True(File.Exists(Directories.Settings + "feature_settings.xml"));
		AssertReloaded(expected);
	}

	[Fact]
	public void EverySaveRefreshesTheBackupThatLoadFallsBackTo()
	{
		AddFeatures();
		// The first save holds "a" and "b"; the second holds only "a".
		FeatureLimits.SaveFile.Save();
		Preferences.GetInstance().RunningFeatures.Remove("b");
		Dictionary<string, int[]> expected = Snapshot();
		FeatureLimits.SaveFile.Save();
		// With the main file gone, or replaced below by truncated XML, loading still returns only
		// "a". So the backup holds the latest save, not the first.
		File.Delete(Directories.Settings + "feature_settings.xml");
		AssertReloaded(expected);
		File.WriteAllText(Directories.Settings + "feature_settings.xml", "<FeatureSaveFileXml><descriptors>");
		AssertReloaded(expected);
	}

	// y^2 = x^3 + 2x + 3 over the field of 97, with the points (3, 6) and (0, 10) on it.
	static readonly ChecksumCurve Curve = new ChecksumCurve(new BigNumber(97), new BigNumber(2), new BigNumber(3));

	static ChecksumSource Times(ChecksumSource p, int n)
	{
		// Starts from what Curve.__n2545341b52af42362e9eb306 returns and applies
		// __nc0ec3174abf89f31a532c2ec with p n times. For n of 0 the start value comes back
		// unchanged.
		ChecksumSource sum = Curve.__n2545341b52af42362e9eb306();
		for (int i = 0; i < n; i++) sum = sum.__nc0ec3174abf89f31a532c2ec(p);
		return sum;
	}

	[Theory]
	[InlineData(13, 7)]
	[InlineData(5, 0)]
	[InlineData(100, 37)]
	public void LadderMultiplyEqualsTheSumOfSeparateMultiplications(int a, int b)
	{
		ChecksumSource p = new ChecksumSource(Curve, new BigNumber(3), new BigNumber(6));
		ChecksumSource q = new ChecksumSource(Curve, new BigNumber(0), new BigNumber(10));
		// The expected value is built by combining the repeated results for p and q, then compared
		// through GetBytes.
		byte[] expected = Times(p, a).__nc0ec3174abf89f31a532c2ec(Times(q, b)).GetBytes();
		Assert.Equal(expected, LadderMath.Multiply(p, new BigNumber(a), q, new BigNumber(b)).GetBytes());
	}

	[Fact]
	public void LadderMultiplyRefusesPointsOfDifferentCurves()
	{
		ChecksumSource p = new ChecksumSource(Curve, new BigNumber(3), new BigNumber(6));
		// This curve differs from Curve only in its third parameter, and that is enough for
		// Multiply to throw ArgumentException.
		ChecksumSource other = new ChecksumSource(new ChecksumCurve(new BigNumber(97), new BigNumber(2), new BigNumber(4)), new BigNumber(0), new BigNumber(2));
		Assert.Throws<ArgumentException>(() => LadderMath.Multiply(p, new BigNumber(2), other, new BigNumber(3)));
	}

	[Fact]
	public void LicenseEnvelopeAppendsTheExponentOnlyWhenItIsNotZero()
	{
		RsaKeyMaterial key = new RsaKeyMaterial(new BigNumber(0xC5), new BigNumber(3));
		ChecksumSource point = new ChecksumSource(Curve, new BigNumber(3), new BigNumber(6));
		byte[] body = { 0x02, 0x01, 0x01, 0x30, 0x09, 0x30, 0x07, 0x02, 0x02, 0x00, 0xC5, 0x02, 0x01, 0x03, 0x04, 0x01, 0xAA,
			0x04, 0x03, 0x04, 0x03, 0x06, 0x02, 0x02, 0x00, 0xFF };
		// Both expected encodings share body. The second appends five bytes, and its header's
		// second byte differs.
		List<byte> without = new List<byte> { 0x30, 0x1A };
		without.AddRange(body);
		List<byte> with = new List<byte> { 0x30, 0x1F };
		with.AddRange(body);
		with.AddRange(new byte[] { 0x02, 0x03, 0x01, 0x00, 0x01 });

		// An exponent of zero leaves the trailing bytes out, and 65537 adds them.
		Assert.Equal(without.ToArray(), new LicenseEnvelope(key, point, new BigNumber(255), BigNumber.Zero, new byte[] { 0xAA }).ToEncodedValue().GetEncoded());
		Assert.Equal(with.ToArray(), new LicenseEnvelope(key, point, new BigNumber(255), new BigNumber(65537), new byte[] { 0xAA }).ToEncodedValue().GetEncoded());
	}

	[Fact]
	public void ScrambleChainsOnTheInputBytes()
	{
		byte[] data = { 1, 2, 3, 4, 5 };
		// Scramble changes the array it is given and returns that same array.
		Assert.Same(data, ByteStreamCipher.Scramble(new byte[] { 0x10, 2, 0x20 }, data));
		Assert.Equal(new byte[] { 120, 111, 36, 24, 88 }, data);
	}
}
