using System;
using System.Windows.Forms;

/// <summary>
/// A user control that keeps a flag and notifies subclasses when it changes.
/// </summary>
public class FlagControl : UserControl {
    private bool flag;

    public FlagControl() {
    }

    protected virtual void ApplyStateChanged(bool state) {
    }

    public bool GetFlag() {
        return flag;
    }

    public void SetFlag(bool value) {
        flag = value;
        // Any exception thrown by a subclass while applying the state is swallowed, so the flag is
        // always stored even if the update fails.
        try {
            ApplyStateChanged(flag);
        } catch (Exception) {
        }
    }
}
