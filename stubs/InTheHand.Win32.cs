// Stand-in for the InTheHand.Win32 library: it hands the device's registry on to
// Microsoft.Win32's registry, which Mono keeps in files (MONO_REGISTRY_PATH names the folder;
// /etc/mono/registry by default). Only the members the program calls are here.
namespace InTheHand.Win32
{
    public enum RegistryValueKind
    {
        DWord = (int)Microsoft.Win32.RegistryValueKind.DWord
    }

    public static class Registry
    {
        public static RegistryKey LocalMachine
        {
            get { return new RegistryKey(Microsoft.Win32.Registry.LocalMachine); }
        }

        // As on the device, a missing key gives null and a missing value gives defaultValue.
        // Mono would give defaultValue for both. Callers name keys under HKEY_LOCAL_MACHINE only.
        public static object GetValue(string keyName, string valueName, object defaultValue)
        {
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName.Substring(keyName.IndexOf('\\') + 1)))
            {
                return key == null ? null : key.GetValue(valueName, defaultValue);
            }
        }

        public static void SetValue(string keyName, string valueName, object value)
        {
            Microsoft.Win32.Registry.SetValue(keyName, valueName, value);
        }

        public static void SetValue(string keyName, string valueName, object value, RegistryValueKind valueKind)
        {
            Microsoft.Win32.Registry.SetValue(keyName, valueName, value, (Microsoft.Win32.RegistryValueKind)valueKind);
        }
    }

    public class RegistryKey
    {
        private readonly Microsoft.Win32.RegistryKey key;

        internal RegistryKey(Microsoft.Win32.RegistryKey key)
        {
            this.key = key;
        }

        // A trailing backslash names the same key, as on the device; Mono would cache it apart.
        public RegistryKey OpenSubKey(string name, bool writable)
        {
            Microsoft.Win32.RegistryKey subKey = key.OpenSubKey(name.TrimEnd('\\'), writable);
            return subKey == null ? null : new RegistryKey(subKey);
        }

        public string[] GetValueNames()
        {
            return key.GetValueNames();
        }

        public void DeleteValue(string name)
        {
            key.DeleteValue(name);
        }

        public void DeleteSubKeyTree(string subkey)
        {
            key.DeleteSubKeyTree(subkey);
        }

        public void Close()
        {
            key.Close();
        }
    }
}
