using System;
using System.IO;
using GameLogParser;
using GuildStats_Shared_All;
using Xunit;

namespace VeldeDor.Tests
{
    public class LocalDBFileTests
    {
        /// <summary>The settings file the main window writes on close and reads on the next start.</summary>
        [Fact]
        public void SettingsWrittenOnCloseAreReadOnTheNextStart()
        {
            LocalDB.SetDefaultSettings();
            EntityLists.ClearAllLists();
            LocalDB.Settings.SelectedGame = eGame.WoW;
            LocalDB.Settings.ParserLanguage = eLanguageList.French;
            LocalDB.Settings.CharNames.Add("Bob");
            LocalDB.Settings.ActivePlayer = "Bob";
            LocalDB.Settings.FilterSettings.TopXDisplayNum = 5;
            LocalDB.Settings.FilterSettings.HideInactivePlayers = false;
            // A folder with mixed slashes and a trailing backslash must come back exactly as
            // written.
            LocalDB.Settings.SupportedGames.UpdateItem(new stSupportedGames { Game = eGame.WoW, GameFolder = "/games/WoW\\", Verified = true, ManualySet = true });
            string FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            LocalDB.WriteFile(FileName);

            // Defaults and an error game are set before reading, so every value asserted below can
            // only come from the file.
            LocalDB.SetDefaultSettings();
            LocalDB.Settings.SelectedGame = eGame.Error;
            LocalDB.ReadFile(FileName);
            File.Delete(FileName);
            Assert.Equal(eGame.WoW, LocalDB.Settings.SelectedGame);
            // Reading the file sets the DLL-wide game as well as the settings.
            Assert.Equal(eGame.WoW, DllSettings.Game);
            Assert.Equal(eLanguageList.French, LocalDB.Settings.ParserLanguage);
            Assert.Equal(new[] { "Bob" }, LocalDB.Settings.CharNames);
            Assert.Equal("Bob", LocalDB.Settings.ActivePlayer);
            Assert.Equal(5, LocalDB.Settings.FilterSettings.TopXDisplayNum);
            Assert.False(LocalDB.Settings.FilterSettings.HideInactivePlayers);
            Assert.Equal("/games/WoW\\", LocalDB.GetGameFolder(eGame.WoW));
        }
    }
}
