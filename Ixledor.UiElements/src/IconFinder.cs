/*
 * Finds the shell icon for a file extension through the registry's classes root and extracts it
 * with Shell32. IconFromExtension follows the extension key's default value to its class key, and
 * switches to the class named by a CurVer subkey when one exists. It then reads the DefaultIcon
 * value as "path,index" and extracts one large and one small icon. The chosen handle is wrapped
 * and cloned, and every nonzero native handle is destroyed in finally. Any exception during the
 * lookup is swallowed and yields null.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Ixledor.UiElements
{
    public static class IconFinder
    {
        [DllImport("Shell32", CharSet = CharSet.Auto)]
        extern static int ExtractIconEx
        (
              [MarshalAs(UnmanagedType.LPTStr)]
        string lpszFile    //name of the file containing icons
        , int nIconIndex       //index of first icon to extract
        , IntPtr[] phIconLarge //large icon handle
        , IntPtr[] phIconSmall //small icon handle
        , int nIcons           //number of icons to extract
        );

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr hIcon);

        public static Icon IconFromExtension(string extension, SystemIconSize size)
        {
            Icon icon = null;
            IntPtr[] large = new IntPtr[1], small = new IntPtr[1];
            string iconLocation = null;
            RegistryKey extensionKey = null;
            try
            {
                //ensure we are working with an extension
                if (extension[0] != '.')
                {
                    // "txt" becomes ".txt". An empty string throws on extension[0] and ends in a
                    // null result.
                    extension = '.' + extension;
                }
                //get the key for the extension
                RegistryKey classesRoot = Registry.ClassesRoot;
                RegistryKey extensionSubKey = classesRoot.OpenSubKey(extension);

                //ensure the key is valid
                if (extensionSubKey != null)
                {
                    string[] valueNames = extensionSubKey.GetValueNames();
                    // The default value of the extension key names its class key. If that value is
                    // missing, ToString throws and the method returns null.
                    extensionKey = classesRoot.OpenSubKey(extensionSubKey.GetValue(string.Empty).ToString());
                    extensionSubKey.Close();
                    RegistryKey newKey = null;
                    // A missing CurVer subkey or value throws inside this block and is ignored,
                    // which keeps the class key found above.
                    try
                    {
                        using (RegistryKey curVerKey = extensionKey.OpenSubKey("CurVer"))
                            newKey = classesRoot.OpenSubKey(curVerKey.GetValue(string.Empty).ToString());
                    }
                    catch (Exception)
                    { }
                    if (newKey != null)
                    {
                        extensionKey.Close();
                        extensionKey = newKey;
                    }
                }

                RegistryKey defaultIconKey = extensionKey == null ? null : extensionKey.OpenSubKey("DefaultIcon");
                // When there is no usable DefaultIcon (none, no value, or "%1"), a fixed set of
                // extensions switches to the .txt key. Other extensions go on and fail at the next
                // DefaultIcon read, returning null.
                if (defaultIconKey == null || defaultIconKey.GetValue(string.Empty) == null
                    || defaultIconKey.GetValue(string.Empty).ToString() == "%1")
                {
                    if (extension == ".embed" || extension == ".torrent" ||
                        extension == ".chm" || extension == ".hlp" ||
                        extension == ".wav" || extension == ".mid")
                    {
                        if (extensionKey != null) extensionKey.Close();
                        extensionKey = classesRoot.OpenSubKey(".txt");
                    }
                }
                if (defaultIconKey != null) defaultIconKey.Close();

                //get the default icon from the key
                using (RegistryKey iconKey = extensionKey.OpenSubKey("DefaultIcon"))
                    iconLocation = iconKey.GetValue(string.Empty).ToString().Replace("\"", string.Empty);
                // Quotes are already stripped. A value like "app.exe,-2" gives the path and index
                // -2, while a value without a comma uses index 0. A non-numeric index makes
                // Convert.ToInt16 throw, which yields null.
                string[] iconPath = iconLocation.Split(',');
                if (iconPath == null || iconPath.Length == 0)
                {
                    return null;
                }
                if (iconPath.Length == 1)
                {
                    iconPath = new string[] { iconPath[0], "0" };
                }
                short iconId = Convert.ToInt16(iconPath[1]);

                ExtractIconEx(iconPath[0], iconId, large, small, 1);
                // Picks the large or small handle as requested. Icon is assigned last in the try,
                // so any earlier failure leaves it null.
                icon = (Icon)((size == SystemIconSize.Large) ? Icon.FromHandle(large[0]) : Icon.FromHandle(small[0])).Clone();
            }
            catch (Exception)
            {
            }
            finally
            {
                // Closes the class key and destroys both extracted handles, including the size
                // that was not returned.
                if (extensionKey != null) extensionKey.Close();
                foreach (IntPtr hIcon in large)
                {
                    if (hIcon != IntPtr.Zero)
                    {
                        DestroyIcon(hIcon);
                    }
                }
                foreach (IntPtr hIcon in small)
                {
                    if (hIcon != IntPtr.Zero)
                    {
                        DestroyIcon(hIcon);
                    }
                }
            }
            return icon;
        }

        public enum SystemIconSize
        {
            Large = 0,
            Small = 1
        }

    }
}
