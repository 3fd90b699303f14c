/*
 * Guesses an entity's class by scanning the stored logs oldest first. It returns the owner class
 * of the first ability the entity used whose class the ability list knows, and returns Unkown when
 * nothing matches or there are no logs.
 */
using GuildStats_Shared_All;

namespace GameLogParser.LogUtilities
{
	class HumanClassDetectionFromAbility
	{
		private LogStorage gLogStorage;

		public HumanClassDetectionFromAbility(LogStorage LogStore) 
		{
			gLogStorage = LogStore;
		}



		public eHumanClasses DetectClass(stEntityInfo Ent)
		{
			int				TempNum;
			eHumanClasses	TempClass;
			stLogItem		CurLogItem;
			string			TempStr;

			for (TempNum = 0; TempNum < gLogStorage.Logs.Count; TempNum++)
			{
				if (gLogStorage.Logs[TempNum].AbilityNameIndex != -1)
				{
					CurLogItem = gLogStorage.Logs[TempNum];
					if (CurLogItem.Attacker == Ent)
					{
						TempClass = EntityLists.gAbilityList.GetAbilityOwnerClass(CurLogItem.AbilityNameIndex);
												
						TempStr = EntityLists.gAbilityList.GetAbilityName(CurLogItem.AbilityNameIndex);

						if (TempClass != eHumanClasses.Unkown)
							return TempClass;
					}
				}
			}


			return eHumanClasses.Unkown;
		}

	}
}
