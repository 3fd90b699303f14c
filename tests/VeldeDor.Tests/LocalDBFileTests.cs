/*
 * Two xUnit tests run against the static state that LocalDB, EntityLists and DllSettings share.
 * The first fills LocalDB.Settings, writes it to a temporary XML file, resets to defaults, reads
 * the file back and checks each value, including DllSettings.Game, which is expected to follow the
 * game that was read. The second turns on the quick ability list for AoC. It then checks that a
 * lookup by name still gives the right ability after DoLocalDBChecks, ClearAllLists and SortList,
 * and that unknown IDs give -1.
 */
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
            // Defaults and empty lists first, so values left behind by an earlier test in the same
            // process don't end up in the written file.
            LocalDB.SetDefaultSettings();
            EntityLists.ClearAllLists();
            LocalDB.Settings.SelectedGame = eGame.WoW;
            LocalDB.Settings.ParserLanguage = eLanguageList.French;
            LocalDB.Settings.CharNames.Add("Bob");
            LocalDB.Settings.ActivePlayer = "Bob";
            LocalDB.Settings.FilterSettings.TopXDisplayNum = 5;
            LocalDB.Settings.FilterSettings.HideInactivePlayers = false;
            // The folder mixes a forward slash with a trailing backslash, and the last assertion
            // expects exactly this string back, so no separator may be changed on the way through
            // the file.
            LocalDB.Settings.SupportedGames.UpdateItem(new stSupportedGames { Game = eGame.WoW, GameFolder = "/games/WoW\\", Verified = true, ManualySet = true });
            // A fresh name in the temp folder, so runs can't read each other's file.
            string FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            LocalDB.WriteFile(FileName);

            LocalDB.SetDefaultSettings();
            // Error is set on purpose, so the WoW checks below can only pass if ReadFile put the
            // game back.
            LocalDB.Settings.SelectedGame = eGame.Error;
            LocalDB.ReadFile(FileName);
            // The file is deleted before the assertions, so a failing check doesn't leave it
            // behind.
            File.Delete(FileName);
            Assert.Equal(eGame.WoW, LocalDB.Settings.SelectedGame);
            Assert.Equal(eGame.WoW, DllSettings.Game);
            Assert.Equal(eLanguageList.French, LocalDB.Settings.ParserLanguage);
            Assert.Equal(new[] { "Bob" }, LocalDB.Settings.CharNames);
            Assert.Equal("Bob", LocalDB.Settings.ActivePlayer);
            Assert.Equal(5, LocalDB.Settings.FilterSettings.TopXDisplayNum);
            Assert.False(LocalDB.Settings.FilterSettings.HideInactivePlayers);
            Assert.Equal("/games/WoW\\", LocalDB.GetGameFolder(eGame.WoW));
        }

        /// <summary>
        /// With AoC's quick ability list on, an ability found by name after the start's checks
        /// removed one before it, and after a game change cleared the lists, is the right one.
        /// </summary>
        [Fact]
        public void QuickAbilityListFindsTheRightAbilityAfterARemoveAndAClear()
        {
            // The game is set and the AoC lists are built before the entity lists are cleared and
            // the quick list is turned on.
            DllSettings.Game = eGame.AoC;
            GameLogParser.AoC.AoCStaticData.BuildHashedLists();
            EntityLists.ClearAllLists();
            EntityLists.gAbilityList.UseQuickList = true;   // as MainWindow.DoGameSpesificChanges sets it
            try
            {
                string Goblin = "Goblin", Fireball = "Fireball";
                // Goblin is added as an NPC and as an ability ahead of Fireball, so the checks
                // have an earlier entry to act on; the lookup afterwards fails if the quick list
                // still points at Fireball's old index.
                EntityLists.gNPCList.GetItemIndex(ref Goblin, Goblin.GetHashCode(), true);
                EntityLists.gAbilityList.GetAbilityIndex(ref Goblin, true);
                EntityLists.gAbilityList.GetAbilityIndex(ref Fireball, true);
                LocalDB.DoLocalDBChecks();
                Assert.Equal(Fireball, EntityLists.gAbilityList.GetAbilityName(EntityLists.gAbilityList.GetAbilityIndex(ref Fireball)));

                EntityLists.ClearAllLists();
                // The add flag re-registers Fireball in the emptied list, and its name must come
                // back from the new index.
                Assert.Equal(Fireball, EntityLists.gAbilityList.GetAbilityName(EntityLists.gAbilityList.GetAbilityIndex(ref Fireball, true)));

                // A sort moves the quick list's entries too
                string Frost = "Frost", None = "None";
                EntityLists.gAbilityList.GetAbilityItem(EntityLists.gAbilityList.GetAbilityIndex(ref Frost, true)).IncreaseUsage();
                EntityLists.gAbilityList.SortList();
                Assert.Equal(Frost, EntityLists.gAbilityList.GetAbilityName(EntityLists.gAbilityList.GetAbilityIndex(ref Frost)));

                // Unknown IDs: the name None is never added, and padded slots are passed over
                Assert.Equal(-1, EntityLists.gAbilityList.GetAbilityIndexFromID(7UL, ref None, true));
                // Adding at Count + 2 leaves empty slots between the old end and the new item.
                EntityLists.gAbilityList.AddItem(new stAbility { Name = "Padded" }, EntityLists.gAbilityList.Count + 2);
                Assert.Equal(-1, EntityLists.gAbilityList.GetAbilityIndexFromID(7UL, ref None, false));
                // The uint overload is checked as well as the ulong one.
                Assert.Equal(-1, EntityLists.gAbilityList.GetAbilityIndexFromID(7U));
            }
            finally
            {
                // These reset the static state so that later tests run with the quick list off and
                // empty lists.
                EntityLists.gAbilityList.UseQuickList = false;
                EntityLists.ClearAllLists();
            }
        }
    }
}
