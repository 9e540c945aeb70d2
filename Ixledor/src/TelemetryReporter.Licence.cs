static partial class TelemetryReporter
{
    /// <summary>
    /// Called when the intro wizard closes: keeps the options as they are now.
    /// </summary>
    public static void byi()
    {
        SaveCurrentOptions();
    }
}
