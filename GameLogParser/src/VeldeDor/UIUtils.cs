/*
 * Static UI helpers: error reporting, a check that the Age of Conan folder is set before in-game
 * reports, class and entity icons, and text formatting of data sizes, numbers, damage, time spans
 * and times. GetClassIcon picks an icon by entity type and, for players, by class and game,
 * loading images from the resource classes; SWTOR icons are scaled to 16 by 16 through
 * resizeImage. The number formatters build on each other, with GetDataSizeString and
 * GetDamageString both passing values through GetDoubleString to cut decimals.
 */
using System;

using System.Drawing;


namespace VeldeDor
{
    public static class UIUtils
    {
        /// <summary>
        /// Title and text of the notice shown when the client version is out of date; the text
        /// announces an automatic update.
        /// </summary>
        internal const String gVeldeDorOutdateTitle = "GuildStats.NET outdated";
        internal const String gVeldeDorOutdateMsg = "GuildStats.NET Client is outdated, a automatic update will now be done\r\n\r\nIf that fails, please go to www.raidtracker.example and download the latest version";

        /// <summary>
        /// Fills an AppErrorReport.SubmitError with the common application data folder, the
        /// executing assembly's name and MainWindow.gAppVersion, then hands it the exception and
        /// extra text. CloseApplicationWhenDone is false, so the program keeps running after the
        /// report.
        /// </summary>
        public static void SendErrorReport(Exception Ex, String ExtraInfo)
        {
            AppErrorReport.SubmitError SubErr = new AppErrorReport.SubmitError();
            SubErr.HostApplicationDataFolder = System.Windows.Forms.Application.CommonAppDataPath;
            SubErr.ApplicationName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            SubErr.ApplicationVersion = MainWindow.gAppVersion.ToString();
            SubErr.CloseApplicationWhenDone = false;
            SubErr.AddExeception(Ex, ExtraInfo);
        }

        /// <summary>
        /// Returns true only when the stored Age of Conan game folder is marked verified. Otherwise
        /// it shows a message box telling the user where to set the folder and returns false, so
        /// callers should stop before writing any report.
        /// </summary>
        public static bool CanDoIngameReports()
        {
            if (!LocalDB.GetGameFolderItem( GuildStats_Shared_All.eGame.AoC).Verified)
            {
                String Title = "No AoC folder set";
                String Message = "You have not set the folder AoC is in, until that is done GuildStats.NET does not know where to save reports.\r\n\r\n File -> Set Game folders is where you set Age of Conan";

                System.Windows.Forms.MessageBox.Show(Message, Title);

                return false;
            }

            return true;
        }


        /// <summary>
        /// This will get the icon fitting a class
        /// </summary>
        /// <param name="EntInfo">Entity information</param>
        /// <param name="Game">Game the entity belongs to</param>
        /// <returns></returns>
        public static Bitmap GetClassIcon(GuildStats_Shared_All.stEntityInfo EntInfo, GuildStats_Shared_All.eGame Game)
        {
            // Players are resolved through their class in gHumanList by EntIndex and then by game.
            // Bosses and sub-bosses share one icon, and any other type falls back to the "unkown"
            // image resource.
            switch (EntInfo.EntType)
            {
                case GuildStats_Shared_All.eEntityType.Human:
                    return GetHumanClassIcon(GameLogParser.EntityLists.gHumanList.GetHumanClass(EntInfo.EntIndex), Game);
                case GuildStats_Shared_All.eEntityType.NPCBoss:
                case GuildStats_Shared_All.eEntityType.NPCSubBoss:
                    return (Bitmap)VeldeDor.Properties.Resources.ResourceManager.GetObject("NPCBoss");
                case GuildStats_Shared_All.eEntityType.NPC:
                    return (Bitmap)VeldeDor.Properties.Resources.ResourceManager.GetObject("NPC");
                case GuildStats_Shared_All.eEntityType.Pet:
                    return (Bitmap)VeldeDor.Properties.Resources.ResourceManager.GetObject("Pet");
                default:
                    return (Bitmap)VeldeDor.Properties.Resources.ResourceManager.GetObject("unkown");

            }
        }

        /// <summary>
        /// NoClass is checked before the game, so it gets the same icon in every game.
        /// </summary>
        private static Bitmap GetHumanClassIcon(GuildStats_Shared_All.eHumanClasses Class, GuildStats_Shared_All.eGame Game)
        {
            //Check if we have no class
            if (Class == GuildStats_Shared_All.eHumanClasses.NoClass)
                return VeldeDor.Properties.Resources.NoClass;

            switch (Game)
            {
                case GuildStats_Shared_All.eGame.AoC:
                    return GetAoCHumanClassIcon(Class);
                case GuildStats_Shared_All.eGame.Rift:
                    return GetRiftHumanClassIcon(Class);
                case  GuildStats_Shared_All.eGame.WoW:
                    return GetWoWHumanClassIcon(Class);
                case GuildStats_Shared_All.eGame.SWTOR:
                    // SWTOR images are scaled to fit 16 by 16; a class with no SWTOR icon yields
                    // null and is not resized. Any game not listed also returns null, while the
                    // AoC, Rift and WoW lookups fall back to the "unkown" image, so callers may
                    // get null from this method.
                    Bitmap TempMap = GetSWTORHumanClassIcon(Class);

                    if (TempMap != null)
                        TempMap = UIUtils.resizeImage(TempMap, new Size(16, 16));

                    return TempMap;
                default:
                    return null;
            }

        }

        /// <summary>
        /// Scales by the smaller of the width and height ratios, so the aspect ratio is kept and
        /// the result fits inside size. For a 32 by 24 image and a 16 by 16 target, the ratios are
        /// 0.5 and about 0.67; 0.5 is used, giving 16 by 12. Sizes are truncated to whole pixels.
        /// </summary>
        private static Bitmap resizeImage(Image imgToResize, Size size)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            nPercentW = ((float)size.Width / (float)sourceWidth);
            nPercentH = ((float)size.Height / (float)sourceHeight);

            if (nPercentH < nPercentW)
                nPercent = nPercentH;
            else
                nPercent = nPercentW;

            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);

            Bitmap b = new Bitmap(destWidth, destHeight);
            // The Graphics object is disposed once drawing is done; the returned bitmap belongs to
            // the caller.
            Graphics g = Graphics.FromImage((Image)b);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();

            return b;
        }

        private static Bitmap GetSWTORHumanClassIcon(GuildStats_Shared_All.eHumanClasses Class)
        {
            switch (Class)
            {
                case GuildStats_Shared_All.eHumanClasses.JediSentinel:
                    return VeldeDor.Resources.SWTOR.ResourceSWTOR.Sentinel;
                case GuildStats_Shared_All.eHumanClasses.JediGuardian:
                    return VeldeDor.Resources.SWTOR.ResourceSWTOR.Guardian;
                case GuildStats_Shared_All.eHumanClasses.Mercenary:
                    return VeldeDor.Resources.SWTOR.ResourceSWTOR.Mercenary;
                case GuildStats_Shared_All.eHumanClasses.Powertech:
                    return VeldeDor.Resources.SWTOR.ResourceSWTOR.PowerTech;
                case GuildStats_Shared_All.eHumanClasses.Sniper:
                    return VeldeDor.Resources.SWTOR.ResourceSWTOR.Sniper;
                case GuildStats_Shared_All.eHumanClasses.JediShadow:
                    return VeldeDor.Resources.SWTOR.ResourceSWTOR.Shadow;
                case GuildStats_Shared_All.eHumanClasses.JediSage:
                    return VeldeDor.Resources.SWTOR.ResourceSWTOR.Sage;
                case GuildStats_Shared_All.eHumanClasses.Scoundrel:
                    return VeldeDor.Resources.SWTOR.ResourceSWTOR.Scoundrel;
                case GuildStats_Shared_All.eHumanClasses.Gunslinger:
                    return VeldeDor.Resources.SWTOR.ResourceSWTOR.Gunslinger;
                case GuildStats_Shared_All.eHumanClasses.Juggernaut:
                    return VeldeDor.Resources.SWTOR.ResourceSWTOR.Juggernaut;
                case GuildStats_Shared_All.eHumanClasses.Vanguard:
                    return VeldeDor.Resources.SWTOR.ResourceSWTOR.Vanguard;
                case GuildStats_Shared_All.eHumanClasses.Marauder:
                    return VeldeDor.Resources.SWTOR.ResourceSWTOR.Marauder;
                case GuildStats_Shared_All.eHumanClasses.Sorcerer:
                    return VeldeDor.Resources.SWTOR.ResourceSWTOR.Sorcerer;
                case GuildStats_Shared_All.eHumanClasses.Assassin:
                    return VeldeDor.Resources.SWTOR.ResourceSWTOR.Assassin;
            }

            // Classes without a SWTOR case return null rather than a fallback image.
            return null;
            
        }

        private static Bitmap GetWoWHumanClassIcon(GuildStats_Shared_All.eHumanClasses Class)
        {
            switch (Class)
            {
                case GuildStats_Shared_All.eHumanClasses.Druid:
                    return VeldeDor.Resources.Wow.ResourceWoW.Druid;
                case GuildStats_Shared_All.eHumanClasses.Warrior:
                    return VeldeDor.Resources.Wow.ResourceWoW.Warrior;
                case GuildStats_Shared_All.eHumanClasses.Hunter:
                    return VeldeDor.Resources.Wow.ResourceWoW.Hunter;
                case GuildStats_Shared_All.eHumanClasses.Mage:
                    return VeldeDor.Resources.Wow.ResourceWoW.Mage;
                case GuildStats_Shared_All.eHumanClasses.Rogue:
                    return VeldeDor.Resources.Wow.ResourceWoW.Rogue;
                case GuildStats_Shared_All.eHumanClasses.Paladin:
                    return VeldeDor.Resources.Wow.ResourceWoW.Paladin;
                case GuildStats_Shared_All.eHumanClasses.Priest:
                    return VeldeDor.Resources.Wow.ResourceWoW.Priest;
                case GuildStats_Shared_All.eHumanClasses.Shaman:
                    return VeldeDor.Resources.Wow.ResourceWoW.Shaman;
                case GuildStats_Shared_All.eHumanClasses.Warlock:
                    return VeldeDor.Resources.Wow.ResourceWoW.Warlock;
                case GuildStats_Shared_All.eHumanClasses.Monk:
                    return VeldeDor.Resources.Wow.ResourceWoW.Mage;
                case GuildStats_Shared_All.eHumanClasses.DeathKnight:
                    return VeldeDor.Resources.Wow.ResourceWoW.Deathknight;
                default:
                    return (Bitmap)VeldeDor.Properties.Resources.ResourceManager.GetObject("unkown");
            }
        }

        private static Bitmap GetRiftHumanClassIcon(GuildStats_Shared_All.eHumanClasses Class)
        {
            switch (Class)
            {
                case GuildStats_Shared_All.eHumanClasses.Cleric:
                    return VeldeDor.Resources.Rift.ResourceRift.Cleric;
                case GuildStats_Shared_All.eHumanClasses.Warrior:
                    return VeldeDor.Resources.Rift.ResourceRift.warrior;
                case GuildStats_Shared_All.eHumanClasses.Rogue:
                    return VeldeDor.Resources.Rift.ResourceRift.rouge;
                case GuildStats_Shared_All.eHumanClasses.Mage:
                    return VeldeDor.Resources.Rift.ResourceRift.mage;
                default:
                    return (Bitmap)VeldeDor.Properties.Resources.ResourceManager.GetObject("unkown");
            }
        }

        private static Bitmap GetAoCHumanClassIcon(GuildStats_Shared_All.eHumanClasses Class)
        {
            switch (Class)
            {
                case GuildStats_Shared_All.eHumanClasses.TempestOfSet:
                    return VeldeDor.Resources.AoC.ResourceAoC.ToS;
                case GuildStats_Shared_All.eHumanClasses.BearShaman:
                    return VeldeDor.Resources.AoC.ResourceAoC.BearShaman;
                case GuildStats_Shared_All.eHumanClasses.PriestOfMitra:
                    return VeldeDor.Resources.AoC.ResourceAoC.PoM;
                case GuildStats_Shared_All.eHumanClasses.Assassin:
                    return VeldeDor.Resources.AoC.ResourceAoC.Assassin;
                case GuildStats_Shared_All.eHumanClasses.Barbarian:
                    return VeldeDor.Resources.AoC.ResourceAoC.Barbarian;
                case GuildStats_Shared_All.eHumanClasses.Ranger:
                    return VeldeDor.Resources.AoC.ResourceAoC.Ranger;
                case GuildStats_Shared_All.eHumanClasses.DarkTemplar:
                    return VeldeDor.Resources.AoC.ResourceAoC.DarkTemplar;
                case GuildStats_Shared_All.eHumanClasses.Conqueror:
                    return VeldeDor.Resources.AoC.ResourceAoC.Conqueror;
                case GuildStats_Shared_All.eHumanClasses.Guardian:
                    return VeldeDor.Resources.AoC.ResourceAoC.Guardian;
                case GuildStats_Shared_All.eHumanClasses.Demonologist:
                    return VeldeDor.Resources.AoC.ResourceAoC.Demonologist;
                case GuildStats_Shared_All.eHumanClasses.HeraldOfXotli:
                    return VeldeDor.Resources.AoC.ResourceAoC.HeraldOfXotli;
                case GuildStats_Shared_All.eHumanClasses.Necromancer:
                    return VeldeDor.Resources.AoC.ResourceAoC.Necromancer;

                default:
                    return (Bitmap)VeldeDor.Properties.Resources.ResourceManager.GetObject("unkown");
            }
        }

        #region Gameplay Utils

        /// <summary>
        /// Uses 1024 as the step and integer division for kilobytes, so 1536 bytes gives "1 Kb".
        /// From 1,048,576 bytes on, the kilobyte count is divided again as a double and cut to two
        /// decimals. For example, 5,767,168 bytes is 5632 Kb and gives "5.5 Mb".
        /// </summary>
        public static string GetDataSizeString(Int64 BytesGotten)
        {
            if (BytesGotten < 1024)
                return BytesGotten.ToString() + " Bytes";

            Int64 a = BytesGotten / 1024;

            if (a < 1024)
                return a.ToString() + " Kb";

            Double b = ((double)a) / 1024;

            return String.Format("{0} Mb",GetDoubleString(b));
        }

        public static String GetDoubleString(Double Value)
        {
            // Value.ToString uses the current culture, so the separator may be a comma. If no
            // period is found, a comma is looked for and turned into a period at the same
            // position.
            String NumStr = Value.ToString();

            //Here we will ensure the double have no more than 3 characters after the period.
            //Just to ensure we do not scrap the interface.
            int PointPos = NumStr.IndexOf('.');
            if (PointPos == -1)
            {
                PointPos = NumStr.IndexOf(',');
                NumStr = NumStr.Replace(",", ".");
            }

            if (PointPos == -1)
                return NumStr;

            // Keeps the separator plus at most two digits by cutting, not rounding. In "3.14159"
            // the point is at index 1, so the result is the first four characters, "3.14"; "3.1"
            // is returned as it is.
            if (PointPos + 3 >= NumStr.Length)
                return NumStr;

            PointPos += 3;

            return NumStr.Substring(0, PointPos);
        }

        /// <summary>
        /// Widens to double and uses the same formatting as the double overload.
        /// </summary>
        public static string GetDamageString(Int32 Dmg)
        {
            
            double DmgF = Dmg;
            return GetDamageString(DmgF);
          
        }

        /// <summary>
        /// Formats with GetDoubleString, then puts a comma before every third digit left of the
        /// decimal point, counting from the point.
        /// </summary>
        public static String GetDamageString(Double Dmg)
        {
            String Damage = GetDoubleString(Dmg);

            // Text with a full two-digit fraction, such as "1234.56", is returned without
            // grouping. Text with a one-digit fraction, such as "1234.5", or with none at all is
            // grouped.
            int StringPos = Damage.IndexOf('.');
            if (StringPos == -1)
                StringPos = Damage.Length;

            //We round off at the last 2 points NO need to show more.
            if (Damage.Length - StringPos >= 3)
                return Damage;

            //Split up the last string in a number of 3 and sepreated by ",".
            int DamageLength = 0;
            // Walks from the decimal point toward the start. Inserting at index i only shifts
            // characters to the right of i, so indices still to be visited stay valid. For
            // "1234567", commas go in at index 4 and then index 1, giving "1,234,567".
            for (int i = StringPos; i > 0; i--)
            {
                if (DamageLength == 3)
                {
                    Damage = Damage.Insert(i, ",");
                    DamageLength = 0;
                }
                DamageLength++;
            }

            return Damage;
        }


        /// <summary>
        /// Builds an optional "Days: n " prefix, then unpadded hours only when the total is at
        /// least one hour, then two-digit minutes and seconds. One hour, five minutes and seven
        /// seconds gives "1:05:07"; four minutes and nine seconds gives "04:09".
        /// </summary>
        public static String GetTimeSpanString(TimeSpan tSpan)
        {
            String tStr="";

            if (tSpan.Days != 0)
                tStr = "Days: " + tSpan.Days + " ";


            if (tSpan.TotalHours >= 1)
                tStr += tSpan.Hours + ":";

            if (tSpan.Minutes >= 10)
                tStr += tSpan.Minutes;
            else
                tStr += "0" + tSpan.Minutes;

            if (tSpan.Seconds >= 10)
                tStr += ":" + tSpan.Seconds;
            else
                tStr += ":0" + tSpan.Seconds;

            return tStr;
        }

        /// <summary>
        /// Appends two-digit seconds to the culture's short time text, so "14:05" with 7 seconds
        /// becomes "14:05:07".
        /// </summary>
        public static String GetShortDateTime(DateTime tSpan)
        {
            String tStr = tSpan.ToShortTimeString();

            if (tSpan.Second >= 10)
                tStr += ":" + tSpan.Second;
            else
                tStr += ":0" + tSpan.Second;

            return tStr;
        }
        #endregion
    }
}
