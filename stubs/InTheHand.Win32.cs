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

        // Returns defaultValue also where the key itself is missing.
        public static object GetValue(string keyName, string valueName, object defaultValue)
        {
            return Microsoft.Win32.Registry.GetValue(keyName, valueName, defaultValue) ?? defaultValue;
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
    }
}
