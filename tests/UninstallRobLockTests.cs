/*
 * Runs the uninstaller's entry point against Mono's file-backed registry, which is kept in a
 * temporary folder. Each test starts in a new working directory, with the Security and Software
 * trees cleared. One test seeds an install folder, some files and an AppInstall entry, then checks
 * what was deleted and what was backed up. The other runs with nothing installed and checks for a
 * zero Instl DWord.
 */
using Microsoft.Win32;
using System;
using System.IO;
using Xunit;

namespace UninstallRobLock
{
    public class UninstallRobLockTests
    {
        const string AppInstall = @"HKEY_LOCAL_MACHINE\Security\AppInstall\EvleRia RobLock";
        const string Backup = @"HKEY_LOCAL_MACHINE\Software\EvleRia\UninstallBAK\EvleRia RobLock";

        static UninstallRobLockTests()
        {
            // Set in the static constructor so the folder is in place before any registry access
            // in these tests.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewFolder());
        }

        public UninstallRobLockTests()
        {
            Environment.CurrentDirectory = NewFolder();
            // Every test shares one registry folder, so state left by earlier tests is removed
            // here; passing false means a missing tree raises no error.
            Registry.LocalMachine.DeleteSubKeyTree("Security", false);
            Registry.LocalMachine.DeleteSubKeyTree("Software", false);
        }

        static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        static void Run()
        {
            // Main takes a string array, so the empty array is wrapped as the single argument.
            typeof(UninstallRobLock).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
        }

        [Fact]
        public void RemovesFilesAndBacksUpAppInstallEntry()
        {
            string installPath = NewFolder();
            Directory.CreateDirectory(Path.Combine(installPath, "sub"));
            File.WriteAllText(Path.Combine(installPath, "sub", "a.dll"), "");
            File.WriteAllText(@"\Windows\top.bmp", "");
            File.WriteAllText(@"\Windows\StartUp\RobLockServices.lnk", "");
            File.WriteAllText(@"\Windows\other.bmp", "");
            Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\EvleRia\\RobLock", "inoutPath", installPath);
            Registry.SetValue(AppInstall, "InstallDir", @"\Program Files\RobLock");
            Registry.SetValue(AppInstall, "Uninstall", "1");
            Registry.SetValue(AppInstall + @"\ExecutableFiles", @"\Program Files\RobLock\a.exe", "");
            Registry.SetValue(AppInstall + @"\ExecutableFiles", @"\Program Files\RobLock\b.exe", "");

            Run();

            Assert.False(Directory.Exists(installPath));
            Assert.False(File.Exists(@"\Windows\top.bmp"));
            Assert.False(File.Exists(@"\Windows\StartUp\RobLockServices.lnk"));
            // Only the listed files may go; this one checks that nothing else is removed.
            Assert.True(File.Exists(@"\Windows\other.bmp"));
            Assert.Null(Registry.LocalMachine.OpenSubKey(@"Security\AppInstall\EvleRia RobLock"));
            Assert.Equal(@"\Program Files\RobLock", Registry.GetValue(Backup, "InstallDir", null));
            Assert.Equal("1", Registry.GetValue(Backup, "Uninstall", null));
            Assert.Equal("0", Registry.GetValue(Backup, "Role", null));
            // The test does not rely on the order of exe0 and exe1, so the values are sorted
            // before they are compared.
            string[] exeFiles = { (string)Registry.GetValue(Backup, "exe0", null), (string)Registry.GetValue(Backup, "exe1", null) };
            Array.Sort(exeFiles);
            Assert.Equal(new[] { @"\Program Files\RobLock\a.exe", @"\Program Files\RobLock\b.exe" }, exeFiles);
        }

        [Fact]
        public void WritesInstlMarkerWhenNothingIsInstalled()
        {
            Run();

            RegistryKey apps = Registry.LocalMachine.OpenSubKey(@"Software\Apps\EvleRia RobLock");
            Assert.Equal(RegistryValueKind.DWord, apps.GetValueKind("Instl"));
            // The DWord comes back as a boxed int, so it equals the int 0.
            Assert.Equal(0, apps.GetValue("Instl"));
        }
    }
}
