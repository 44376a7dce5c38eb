/*
 * Removes an installed application's files, shortcuts and its entry under Security\AppInstall.
 * Main reads the install folder from the app's own registry key, deletes that folder and a fixed
 * list of files under \Windows, and only then calls disableUninstall. disableUninstall copies the
 * AppInstall values into a backup key under Software\EvleRia\UninstallBAK and then deletes the
 * originals. If no AppInstall entry exists, it writes an Instl flag under Software\Apps instead.
 */
using InTheHand.Win32;
using System;
using System.IO;
namespace UninstallRobLock
{
    internal class UninstallRobLock
    {
        /// <summary>
        /// Runs top to bottom with no error handling, so any exception from a delete stops the
        /// steps after it, including the registry cleanup.
        /// </summary>
        static void Main(string[] args)
        {
            // If the key or value is absent "" is used, and the Exists check below then decides
            // whether anything is deleted.
            String installPath = (InTheHand.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\EvleRia\\RobLock", "inoutPath", "") ?? "").ToString();
            //delete files
            if (System.IO.Directory.Exists(installPath))
                System.IO.Directory.Delete(installPath, true);
            // Each fixed path is rooted at \Windows with no drive letter, and each one is checked
            // before it is deleted.
            if (System.IO.File.Exists(@"\Windows\top.bmp"))
                System.IO.File.Delete(@"\Windows\top.bmp");
            if (System.IO.File.Exists(@"\Windows\RobLockHelp.htm"))
                System.IO.File.Delete(@"\Windows\RobLockHelp.htm");
            if (System.IO.File.Exists(@"\Windows\mG_unlock.html"))
                System.IO.File.Delete(@"\Windows\mG_unlock.html");
            if (System.IO.File.Exists(@"\Windows\mG_uninstall.html"))
                System.IO.File.Delete(@"\Windows\mG_uninstall.html");
            if (System.IO.File.Exists(@"\Windows\mG_theft.html"))
                System.IO.File.Delete(@"\Windows\mG_theft.html");
            if (System.IO.File.Exists(@"\Windows\mG_support.html"))
                System.IO.File.Delete(@"\Windows\mG_support.html");
            if (System.IO.File.Exists(@"\Windows\mG_sim.html"))
                System.IO.File.Delete(@"\Windows\mG_sim.html");
            if (System.IO.File.Exists(@"\Windows\mG_retrievingcontacts.html"))
                System.IO.File.Delete(@"\Windows\mG_retrievingcontacts.html");
            if (System.IO.File.Exists(@"\Windows\mG_remorecontrol.html"))
                System.IO.File.Delete(@"\Windows\mG_remorecontrol.html");
            if (System.IO.File.Exists(@"\Windows\mG_password.html"))
                System.IO.File.Delete(@"\Windows\mG_password.html");
            if (System.IO.File.Exists(@"\Windows\mG_message.html"))
                System.IO.File.Delete(@"\Windows\mG_message.html");
            if (System.IO.File.Exists(@"\Windows\mG_introduction.html"))
                System.IO.File.Delete(@"\Windows\mG_introduction.html");
            if (System.IO.File.Exists(@"\Windows\mG_install.htm"))
                System.IO.File.Delete(@"\Windows\mG_install.htm");
            if (System.IO.File.Exists(@"\Windows\mG_friend.html"))
                System.IO.File.Delete(@"\Windows\mG_friend.html");
            if (System.IO.File.Exists(@"\Windows\mG_deletingdata.html"))
                System.IO.File.Delete(@"\Windows\mG_deletingdata.html");
            if (System.IO.File.Exists(@"\Windows\line.bmp"))
                System.IO.File.Delete(@"\Windows\line.bmp");
            if (System.IO.File.Exists(@"\Windows\img_icon.bmp"))
                System.IO.File.Delete(@"\Windows\img_icon.bmp");
            if (System.IO.File.Exists(@"\Windows\img_bulleting.bmp"))
                System.IO.File.Delete(@"\Windows\img_bulleting.bmp");
            // These two shortcuts, one in StartUp and one in the Start Menu programs folder, are
            // removed after the help pages and bitmaps.
            if (System.IO.File.Exists(@"\Windows\StartUp\RobLockServices.lnk"))
                System.IO.File.Delete(@"\Windows\StartUp\RobLockServices.lnk");
            if (System.IO.File.Exists(@"\Windows\Start Menu\Programs\RobLock.lnk"))
                System.IO.File.Delete(@"\Windows\Start Menu\Programs\RobLock.lnk");
            //delete reg
            disableUninstall("EvleRia RobLock");
        }
        /// <summary>
        /// Takes the subkey name used under Security\AppInstall, such as "EvleRia RobLock" from
        /// Main, and builds every path it reads or writes from that name.
        /// </summary>
        public static void disableUninstall(String companyAppName)
        {
            // "NoEntry" is a marker for a missing value, and the null fallback maps a null result
            // to the same marker, so the test below picks the branch.
            String installDir = (InTheHand.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Security\\AppInstall\\" + companyAppName, "InstallDir", "NoEntry") ?? "NoEntry").ToString();
            if (installDir != "NoEntry")
            {
                // Defaults are "NoEntry" for Uninstall and "0" for Role, and those defaults are
                // what get backed up when a value is absent.
                String uninstall = InTheHand.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Security\\AppInstall\\" + companyAppName, "Uninstall", "NoEntry").ToString();
                String Role = InTheHand.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Security\\AppInstall\\" + companyAppName, "Role", "0").ToString();

                // The backup is written before anything is deleted, so the values are copied out
                // before their source key is removed.
                InTheHand.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\EvleRia\\UninstallBAK\\" + companyAppName, "InstallDir", installDir);
                InTheHand.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\EvleRia\\UninstallBAK\\" + companyAppName, "Uninstall", uninstall);
                InTheHand.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\EvleRia\\UninstallBAK\\" + companyAppName, "Role", Role);
                // backup
                RegistryKey exeFilesKey = InTheHand.Win32.Registry.LocalMachine.OpenSubKey(@"Security\AppInstall\" + companyAppName + "\\ExecutableFiles\\", true);
                // The loop stores value names, not their data. For example, names A and B are
                // backed up as exe0 = "A" and exe1 = "B", and each name is deleted from
                // ExecutableFiles right after it is copied.
                String[] avaiAppExeFiles = exeFilesKey.GetValueNames();
                for (int i = 0; i < avaiAppExeFiles.Length; i++)
                {
                    InTheHand.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\EvleRia\\UninstallBAK\\" + companyAppName, "exe" + i.ToString(), avaiAppExeFiles[i].ToString());
                    exeFilesKey.DeleteValue(avaiAppExeFiles[i].ToString());
                }
                // The ExecutableFiles handle is closed before the parent's subtree is deleted,
                // since that subtree contains ExecutableFiles.
                exeFilesKey.Close();
                RegistryKey appInstallKey = InTheHand.Win32.Registry.LocalMachine.OpenSubKey(@"Security\AppInstall\", true);
                // Removes the whole Security\AppInstall entry for this name, including
                // ExecutableFiles and the InstallDir, Uninstall and Role values read above.
                appInstallKey.DeleteSubKeyTree(companyAppName);
                appInstallKey.Close();
            }
            else
            {
                // When there is no AppInstall entry, the only change is an Instl value of type
                // DWord set from "0".
                InTheHand.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\Apps\\" + companyAppName, "Instl", "0", RegistryValueKind.DWord);
            }
        }

    }
}
