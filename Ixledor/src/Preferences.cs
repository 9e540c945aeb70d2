using System.Collections.Generic;

/// <summary>
/// The saved features in use, by id, and the dialogs the user turned off.
/// </summary>
internal sealed class Preferences
{
    private static Preferences instance;
    public readonly Dictionary<string, ISavedFeature> RunningFeatures = new Dictionary<string, ISavedFeature>();
    private readonly HashSet<string> suppressedDialogs = new HashSet<string>();

    public static Preferences GetInstance()
    {
        if (instance == null)
        {
            instance = new Preferences();
        }
        return instance;
    }

    /// <summary>
    /// Maps a GetTypeName() back to a new, empty feature of that type; null for an unknown name.
    /// </summary>
    public static ISavedFeature CreateFeature(string typeName)
    {
        if (typeName == typeof(SlidingExpiry).Name)
        {
            return new SlidingExpiry();
        }
        if (typeName == typeof(TrialCounter).Name)
        {
            return new TrialCounter();
        }
        return null;
    }

    public bool IsDialogSuppressed(string name)
    {
        return suppressedDialogs.Contains(name);
    }

    public void ClearDialogSetting(string name)
    {
        suppressedDialogs.Remove(name);
    }
}

/// <summary>
/// Counts uses up to a limit. Saved as {limit, used}.
/// </summary>
public class TrialCounter : ISavedFeature
{
    protected int limit;
    protected int used;

    public TrialCounter()
    {
    }

    public TrialCounter(int limit)
    {
        this.limit = limit;
    }

    public virtual string GetPlugName()
    {
        return GetTypeName();
    }

    public virtual bool IsAvailable()
    {
        return used < limit;
    }

    public virtual void MarkUsed()
    {
        used++;
    }

    public virtual int[] Save()
    {
        return new int[] { limit, used };
    }

    public virtual void Restore(int[] data)
    {
        limit = data[0];
        used = data[1];
    }

    public virtual string GetTypeName()
    {
        return GetType().Name;
    }

    public int[] Serialize()
    {
        return Save();
    }
}
