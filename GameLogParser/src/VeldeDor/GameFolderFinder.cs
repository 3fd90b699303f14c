/*
 * Finds and checks install folders for the supported games, and stores the results in
 * LocalDB.Settings.SupportedGames. GetGamesFolders first re-checks every stored entry through
 * VerifiyExistingGames. Then, for each game that was neither set by hand nor verified, it reads a
 * folder from the Windows registry, fills GameFolder and LogsFolder, and saves the entry only if
 * IsValidGameFolder accepts it. The per-game registry readers share GetRegKeyValue, which adds a
 * trailing backslash so IsValidGameFolder can append an executable name by plain string
 * concatenation. The instance holds no state of its own; all shared state lives in the settings
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using GuildStats_Shared_All;

namespace VeldeDor
{
    class GameFolderFinder : IDisposable
    {
        public GameFolderFinder()
        {

        }

        /// <summary>
        /// The instance holds no fields, so there is nothing to release here.
        /// </summary>
        public void Dispose()
        {
            
        }

        /// <summary>
        /// Returns true only when GameFolder is non-empty, exists on disk and contains the
        /// executable expected for Game.Game. Any eGame value without a case here, including
        /// AnyGame, is rejected. The file name is appended directly, so GameFolder must already end
        /// in a backslash: a registry folder C:\Games\X is returned by GetRegKeyValue as
        /// C:\Games\X\, which gives C:\Games\X\rift.exe for eGame.Rift.
        /// </summary>
        public static bool IsValidGameFolder(GameLogParser.stSupportedGames Game)
        {
            if (String.IsNullOrEmpty(Game.GameFolder)) { return false; }
            if (Directory.Exists(Game.GameFolder) == false) { return false; }
            switch (Game.Game)
            {
                case eGame.AoC:
                    {
                        string AoCPath = Game.GameFolder + "AgeOfConan.exe";
                        if (File.Exists(AoCPath) == false) { return false; }
                    }
                    break;
                case eGame.Rift:
                    {
                        string RiftPath = Game.GameFolder + "rift.exe";
                        if (File.Exists(RiftPath) == false) { return false; }
                    }
                    break;
                case eGame.WoW:
                    {
                        string WoWPath = Game.GameFolder + "Wow.exe";
                        if (File.Exists(WoWPath) == false) { return false; }
                    }
                    break;
                // For eGame.SWTOR the presence of launcher.exe is what counts as a valid install.
                case eGame.SWTOR:
                    {
                        string SWTorPath = Game.GameFolder + "launcher.exe";
                        if (File.Exists(SWTorPath) == false) { return false; }
                    }
                    break;
                case eGame.SecretWorld:
                    {
                        string SWPath = Game.GameFolder + "TheSecretWorld.exe";
                        if (File.Exists(SWPath) == false) { return false; }
                    }
                    break;

                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The order matters: VerifiyExistingGames runs first, so an entry whose stored folder has
        /// vanished loses its Verified flag and becomes eligible for re-detection below. Entries
        /// marked ManualySet are never touched. An entry is written back only when the detected
        /// folder passes IsValidGameFolder, so a failed lookup leaves the stored entry as it was.
        /// </summary>
        public void GetGamesFolders()
        {
            VerifiyExistingGames();
            
            GameLogParser.stSupportedGames CurrentGame;
           
           
            // eGame.AoC is always probed; every other game below is gated by
            // GSSharedInfo.IsSupportedGame.
            CurrentGame = LocalDB.GetGameFolderItem(eGame.AoC);
            if (CurrentGame.ManualySet == false && !CurrentGame.Verified)
            {
                 string AoCFolder = GetAocFolder();
                 // A fresh item is built instead of editing the stored one; only Game, GameFolder,
                 // LogsFolder and Verified are assigned on it before UpdateItem.
                 CurrentGame = new GameLogParser.stSupportedGames() {  Game = eGame.AoC};
                 if (!String.IsNullOrEmpty(AoCFolder) && CurrentGame.GameFolder != AoCFolder)
                 {
                      CurrentGame.GameFolder = AoCFolder;
                      // For this game the log folder is taken to be the install folder itself.
                      CurrentGame.LogsFolder = CurrentGame.GameFolder;
                      if (IsValidGameFolder(CurrentGame))
                      {
                          CurrentGame.Verified = true;
                          LocalDB.Settings.SupportedGames.UpdateItem(CurrentGame);
                      }
                  }
             }

            if (GSSharedInfo.IsSupportedGame( eGame.WoW))
            {
                CurrentGame = LocalDB.GetGameFolderItem(eGame.WoW);
                if (CurrentGame.ManualySet == false && !CurrentGame.Verified)
                {

                    string WoWFolder = GetWoWFolder();
                    CurrentGame = new GameLogParser.stSupportedGames() { Game = eGame.WoW };
                    if (!String.IsNullOrEmpty(WoWFolder) && CurrentGame.GameFolder != WoWFolder)
                    {

                        CurrentGame.GameFolder = WoWFolder;
                        CurrentGame.LogsFolder = CurrentGame.GameFolder;
                        if (IsValidGameFolder(CurrentGame))
                        {
                            CurrentGame.Verified = true;
                            LocalDB.Settings.SupportedGames.UpdateItem(CurrentGame);
                        }
                    }
                }

            }



            if (GSSharedInfo.IsSupportedGame( eGame.Rift))
            {
                CurrentGame = LocalDB.GetGameFolderItem(eGame.Rift);
                if (CurrentGame.ManualySet == false && !CurrentGame.Verified)
                {

                    string RiftFolder = GetRiftFolder();
                    CurrentGame = new GameLogParser.stSupportedGames() { Game = eGame.Rift};
                    if (!String.IsNullOrEmpty(RiftFolder) && CurrentGame.GameFolder != RiftFolder)
                    {
                        CurrentGame.GameFolder = RiftFolder;
                        CurrentGame.LogsFolder = CurrentGame.GameFolder;
                        if (IsValidGameFolder(CurrentGame))
                        {
                            CurrentGame.Verified = true;
                            LocalDB.Settings.SupportedGames.UpdateItem(CurrentGame);
                        }
                    }
                }

            }

     



            if (GSSharedInfo.IsSupportedGame( eGame.SecretWorld))
            {


                CurrentGame = LocalDB.GetGameFolderItem(eGame.SecretWorld);
                if (CurrentGame.ManualySet == false && !CurrentGame.Verified)
                {
                    string SWFolder = GetSecretWorldFolder();
     
                    CurrentGame = new GameLogParser.stSupportedGames() { Game = eGame.SecretWorld };
                    if (!String.IsNullOrEmpty(SWFolder) && CurrentGame.GameFolder != SWFolder)
                    {
                        CurrentGame.GameFolder = SWFolder;
                        CurrentGame.LogsFolder = CurrentGame.GameFolder;
                        if (IsValidGameFolder(CurrentGame))
                        {
                            CurrentGame.Verified = true;
                            LocalDB.Settings.SupportedGames.UpdateItem(CurrentGame);
                        }

                    }
                }
            }

            if (GSSharedInfo.IsSupportedGame(eGame.SWTOR))
            {
                CurrentGame = LocalDB.GetGameFolderItem(eGame.SWTOR);
                if (CurrentGame.ManualySet == false && !CurrentGame.Verified)
                {

                    string SWTorFolder = GetSWTorFolder();
                    CurrentGame = new GameLogParser.stSupportedGames() { Game = eGame.SWTOR };
                    if (!String.IsNullOrEmpty(SWTorFolder) && CurrentGame.GameFolder != SWTorFolder)
                    {
                        CurrentGame.GameFolder = SWTorFolder;
                        if (String.IsNullOrEmpty(CurrentGame.LogsFolder) || CurrentGame.GameFolder == CurrentGame.LogsFolder)
                        {
                            CurrentGame.LogsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) ;

                            // Personal can come back without a trailing backslash; adding one
                            // keeps the concatenation below a valid path and keeps the
                            // backslash-terminated form the rest of this class relies on.
                            if (!CurrentGame.LogsFolder.EndsWith("\\")) { CurrentGame.LogsFolder += "\\"; }
                            CurrentGame.LogsFolder = CurrentGame.LogsFolder + @"Star Wars - The Old Republic\CombatLogs\";
                            if (!Directory.Exists(CurrentGame.LogsFolder)) { CurrentGame.LogsFolder = CurrentGame.GameFolder; }
                        }


                        if (IsValidGameFolder(CurrentGame))
                        {
                            CurrentGame.Verified = true;
                            LocalDB.Settings.SupportedGames.UpdateItem(CurrentGame);
                        }
                    }
                }

            }


        }

        /// <summary>
        /// Recomputes Verified for every stored entry from the folder as it is on disk now. Writing
        /// the item back to List[i] is what stores the new flag in the list.
        /// </summary>
        private void VerifiyExistingGames()
        {
            for (int i = 0; i < LocalDB.Settings.SupportedGames.List.Count; i++)
            {
               GameLogParser.stSupportedGames CurrentGame = LocalDB.Settings.SupportedGames.List[i];
               CurrentGame.Verified = IsValidGameFolder(CurrentGame);
               LocalDB.Settings.SupportedGames.List[i] = CurrentGame;
                
            }
        }
        /// <summary>
        /// Reads LastInstalledClient from the plain key only, with no Wow6432Node fallback. Returns
        /// null when the key, the value or the directory is missing.
        /// </summary>
        private string GetSecretWorldFolder()
        {
            string SubKeyPath = @"Software\Funcom\The Secret World";
            RegistryKey SubKeyRef = Registry.LocalMachine.OpenSubKey(SubKeyPath, false);

            if (SubKeyRef == null) { return null; }
            string ConanPath = GetRegKeyValue(SubKeyRef, "LastInstalledClient");
            if (ConanPath == null) { return null; }

            if (Directory.Exists(ConanPath) == false) { return null; }
            return ConanPath;

        }
        /// <summary>
        /// Tries the older registry layout first and consults the GameUX entry only when that
        /// yields null or an empty string.
        /// </summary>
        private string GetAocFolder()
        {
        

            string RetVal = GetAoCFolderLegacy();
            if (String.IsNullOrEmpty(RetVal))
            {
                RetVal = GetAoCFolderWindows7();
            }

            return RetVal;
        }

        /// <summary>
        /// Looks under the Windows GameUX games list by the fixed GUID, falls back to the
        /// Wow6432Node key, and reads ConfigApplicationPath. Returns null when the key, the value
        /// or the folder is missing.
        /// </summary>
        private string GetAoCFolderWindows7()
        {
            string SubKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\GameUX\Games\{C85BA08A-DE9A-11DB-A8B9-38A056D89593}";
            RegistryKey SubKeyRef = Registry.LocalMachine.OpenSubKey(SubKeyPath, false);
            if (SubKeyRef == null)
            {
                SubKeyPath = @"Software\Wow6432Node\Funcom\Age of Conan";
                SubKeyRef = Registry.LocalMachine.OpenSubKey(SubKeyPath, false);      
            }
            if (SubKeyRef == null) { return null; }
            string ConanPath = GetRegKeyValue(SubKeyRef, "ConfigApplicationPath");
            if (ConanPath == null) { return null; }

            if (Directory.Exists(ConanPath) == false) { return null; }
            return ConanPath;

        }

        /// <summary>
        /// Reads LastInstalledClient from the plain key, then from its Wow6432Node copy, where
        /// 64-bit Windows redirects 32-bit software. Returns null when neither key exists, or when
        /// the value or folder is missing.
        /// </summary>
        private string GetAoCFolderLegacy()
        {
            string SubKeyPath = @"Software\Funcom\Age of Conan";
            RegistryKey SubKeyRef = Registry.LocalMachine.OpenSubKey(SubKeyPath, false);
            if (SubKeyRef == null) { SubKeyPath = @"Software\Wow6432Node\Funcom\Age of Conan";
            SubKeyRef = Registry.LocalMachine.OpenSubKey(SubKeyPath, false); }
            if (SubKeyRef == null) { return null; }
            string ConanPath = GetRegKeyValue(SubKeyRef, "LastInstalledClient");
            if (ConanPath == null) { return null; }

            if (Directory.Exists(ConanPath) == false) { return null; }
            return ConanPath;
        }

        /// <summary>
        /// Second source for eGame.Rift, reached only from GetRiftFolder. It does the same
        /// key-then-Wow6432Node lookup of InstallLocation under a different key name.
        /// </summary>
        private string GetBetaRiftFolder()
        {
            string SubKeyPath = @"Software\Trion\RIFT";
            RegistryKey SubKeyRef = Registry.LocalMachine.OpenSubKey(SubKeyPath, false);
            if (SubKeyRef == null)
            {
                SubKeyPath = @"Software\Wow6432Node\Trion\RIFT";
                SubKeyRef = Registry.LocalMachine.OpenSubKey(SubKeyPath, false);
            }
            if (SubKeyRef == null) { return null; }
            string Path = GetRegKeyValue(SubKeyRef, "InstallLocation");
            if (Path == null) { return null; }

            if (Directory.Exists(Path) == false) { return null; }
            return Path;



        }
        /// <summary>
        /// Any failure in the primary lookup (no key, no value, or folder gone) defers to
        /// GetBetaRiftFolder, so the result is null only when both sources fail.
        /// </summary>
        private string GetRiftFolder()
        {
            string SubKeyPath = @"Software\Trion\RIFT Game";
            RegistryKey SubKeyRef = Registry.LocalMachine.OpenSubKey(SubKeyPath, false);
            if (SubKeyRef == null)
            {
                SubKeyPath = @"Software\Wow6432Node\Trion\RIFT Game";
                SubKeyRef = Registry.LocalMachine.OpenSubKey(SubKeyPath, false);
            }
            if (SubKeyRef == null) { return GetBetaRiftFolder(); }
            string Path = GetRegKeyValue(SubKeyRef, "InstallLocation");
            if (Path == null) { return GetBetaRiftFolder(); ; }

            if (Directory.Exists(Path) == false) { return GetBetaRiftFolder(); }
            return Path;



        }

        /// <summary>
        /// Does not check that the folder exists, and may pass a null key, for which GetRegKeyValue
        /// returns null. Existence is checked later by IsValidGameFolder in GetGamesFolders.
        /// </summary>
        private string GetWoWFolder()
        {
            string SubKeyPath = @"Software\Blizzard Entertainment\World of Warcraft";
            RegistryKey SubKeyRef = Registry.LocalMachine.OpenSubKey(SubKeyPath, false);
            if (SubKeyRef == null)
            {
                SubKeyPath = @"Software\Wow6432Node\Blizzard Entertainment\World of Warcraft";
                SubKeyRef = Registry.LocalMachine.OpenSubKey(SubKeyPath, false);
            }
            string Path = GetRegKeyValue(SubKeyRef, "InstallPath");

            return Path;
        }

        /// <summary>
        /// Same shape as GetWoWFolder: reads Install Dir and leaves the existence check to
        /// IsValidGameFolder.
        /// </summary>
        private string GetSWTorFolder()
        {
            string SubKeyPath = @"Software\BioWare\Star Wars-The Old Republic";
            RegistryKey SubKeyRef = Registry.LocalMachine.OpenSubKey(SubKeyPath, false);
            if (SubKeyRef == null)
            {
                SubKeyPath = @"Software\Wow6432Node\BioWare\Star Wars-The Old Republic";
                SubKeyRef = Registry.LocalMachine.OpenSubKey(SubKeyPath, false);
            }
            string Path = GetRegKeyValue(SubKeyRef, "Install Dir");
            return Path;
        }


        /// <summary>
        /// Returns null when the key or value is missing; otherwise returns the value cast to
        /// string, with a trailing backslash added. A value stored as a non-string registry type
        /// makes the cast throw InvalidCastException.
        /// </summary>
        private string GetRegKeyValue(RegistryKey rk, string ValueName)
        {
            if (rk == null) { return null; }
            Object ObjValue = rk.GetValue(ValueName);
            if (ObjValue == null) { return null; }

            string StrValue = (string)ObjValue;
            // An empty value skips the suffix, so callers still see it as empty and their
            // String.IsNullOrEmpty checks keep rejecting it.
            if(!String.IsNullOrEmpty(StrValue))
            {
                if(!StrValue.EndsWith(@"\")) { StrValue = StrValue + @"\"; }
            
            }

            return StrValue;
        }
    }
}
