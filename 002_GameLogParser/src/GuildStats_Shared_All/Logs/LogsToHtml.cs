using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

namespace GuildStats_Shared_All.Logs
{
  public class LogsToHtml : IDisposable
  {
    private string gHTMLText;
    private stEntityInfo gEntityFilter;
    private bool gUseEntityFilter;

    public stEntityInfo EntityFilter
    {
      get
      {
        return this.gEntityFilter;
      }
      set
      {
        this.gUseEntityFilter = true;
        this.gEntityFilter = value;
      }
    }

    public string HTMLText
    {
      get
      {
        return this.gHTMLText;
      }
    }

    public void Dispose()
    {
      this.gHTMLText = (string) null;
    }

    public virtual string GetEntityName(stEntityInfo EntInfo)
    {
      return "";
    }

    public virtual string GetAbilityName(int Index)
    {
      return "";
    }

    public void GetDataFromLogs(ref List<stLogItem> LogList)
    {
      StringBuilder stringBuilder = new StringBuilder(LogList.Count * 60);
      for (int index1 = 0; index1 < LogList.Count; ++index1)
      {
        if (!this.gUseEntityFilter || !(this.gEntityFilter != LogList[index1].Attacker) || !(this.gEntityFilter != LogList[index1].Victim))
        {
          eActionType actionType = LogList[index1].ActionType;
          eEntityType entType2 = LogList[index1].Victim.EntType;
          eDamageType damageType = LogList[index1].DamageType;
          DateTime logTime = LogList[index1].LogTime;
          short abilityNameIndex = (short) LogList[index1].AbilityNameIndex;
          int num1 = LogList[index1].ActionValue;
          string str1 = logTime.ToLongTimeString();
          string damageString = GSStringUtils.GetDamageString((int) num1);
          string s1 = "";
          if (LogList[index1].Attacker.EntType != eEntityType.None)
            s1 = this.GetEntityName(LogList[index1].Attacker);
          string s2 = "";
          if (LogList[index1].Victim.EntType != eEntityType.None)
            s2 = this.GetEntityName(LogList[index1].Victim);
          string str2;
          string str3;
          if ((int) abilityNameIndex > -1)
          {
            str2 = this.GetAbilityName((int) abilityNameIndex);
            str3 = str2;
          }
          else
            str3 = "";
          switch (actionType)
          {
            case eActionType.Died:
              StringBuilder stringBuilder1 = new StringBuilder(512);
              stringBuilder1.Append(str1 + "&nbsp");
              stringBuilder1.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s2, LogList[index1].Victim));
              stringBuilder1.Append(" DIED<br/>");
              stringBuilder.Append((object) stringBuilder1);
              continue;
            case eActionType.Damage:
              if (damageType != eDamageType.None)
                damageString = damageString + " (" + damageType.ToString() + ")";
              StringBuilder stringBuilder2 = new StringBuilder(1024);
              stringBuilder2.Append(str1 + "&nbsp");
              stringBuilder2.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s1, LogList[index1].Attacker));
              stringBuilder2.Append(" attacked ");
              stringBuilder2.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s2, LogList[index1].Victim));
              stringBuilder2.Append(" with " + str3 + " for " + damageString + "<br/>");
              stringBuilder.Append((object) stringBuilder2);
              continue;
            case eActionType.Heal:
              StringBuilder stringBuilder3 = new StringBuilder(1024);
              stringBuilder3.Append(str1 + "&nbsp");
              stringBuilder3.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s1, LogList[index1].Attacker));
              stringBuilder3.Append(" healed ");
              stringBuilder3.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s2, LogList[index1].Victim));
              stringBuilder3.Append(" with " + str3 + " for " + damageString + "<br/>");
              stringBuilder.Append((object) stringBuilder3);
              continue;
            case eActionType.Dodged:
              StringBuilder stringBuilder4 = new StringBuilder(1024);
              stringBuilder4.Append(str1 + "&nbsp");
              stringBuilder4.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s1, LogList[index1].Attacker));
              stringBuilder4.Append(" dodged attack from ");
              stringBuilder4.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s2, LogList[index1].Victim));
              stringBuilder4.Append("<br/>");
              stringBuilder.Append((object) stringBuilder4);
              continue;
            case eActionType.Interrupted:
              StringBuilder stringBuilder5 = new StringBuilder(1024);
              stringBuilder5.Append(str1 + "&nbsp");
              stringBuilder5.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s1, LogList[index1].Attacker));
              stringBuilder5.Append(" Interrupted attack from ");
              stringBuilder5.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s2, LogList[index1].Victim));
              stringBuilder5.Append("<br/>");
              stringBuilder.Append((object) stringBuilder5);
              continue;
            case eActionType.Buff:
              StringBuilder stringBuilder6 = new StringBuilder(1024);
              stringBuilder6.Append(str1 + "&nbsp");
              stringBuilder6.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s1, LogList[index1].Attacker));
              stringBuilder6.Append(" buffed ");
              stringBuilder6.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s2, LogList[index1].Victim));
              stringBuilder6.Append(" with " + str3 + "<br/>");
              stringBuilder.Append((object) stringBuilder6);
              continue;
            case eActionType.CastStart:
              StringBuilder stringBuilder7 = new StringBuilder(1024);
              stringBuilder7.Append(str1 + "&nbsp");
              stringBuilder7.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s1, LogList[index1].Attacker));
              stringBuilder7.Append(" start casting " + str3 + " ");
              if (entType2 != eEntityType.None)
                stringBuilder7.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s2, LogList[index1].Victim));
              stringBuilder7.Append("<br/>");
              stringBuilder.Append((object) stringBuilder7);
              continue;
            case eActionType.Debuff:
              StringBuilder stringBuilder8 = new StringBuilder(1024);
              stringBuilder8.Append(str1 + "&nbsp");
              stringBuilder8.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s1, LogList[index1].Attacker));
              stringBuilder8.Append(" debuff ");
              if (entType2 != eEntityType.None)
                stringBuilder8.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s2, LogList[index1].Victim));
              stringBuilder8.Append(" with " + str3 + "<br/>");
              stringBuilder.Append((object) stringBuilder8);
              continue;
            case eActionType.DebuffRemoved:
              StringBuilder stringBuilder9 = new StringBuilder(1024);
              stringBuilder9.Append(str1 + "&nbsp");
              stringBuilder9.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s1, LogList[index1].Attacker));
              stringBuilder9.Append(" debuff removed from ");
              if (entType2 != eEntityType.None)
                stringBuilder9.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s2, LogList[index1].Victim));
              if (LogList[index1].AbilityNameIndex != -1)
                stringBuilder9.Append(" (" + str3 + ")");
              stringBuilder9.Append("<br/>");
              stringBuilder.Append((object) stringBuilder9);
              continue;
            case eActionType.Parried:
              StringBuilder stringBuilder10 = new StringBuilder(512);
              stringBuilder10.Append(str1 + "&nbsp");
              stringBuilder10.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s1, LogList[index1].Attacker));
              stringBuilder10.Append(" parried attack from ");
              stringBuilder10.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s2, LogList[index1].Victim));
              stringBuilder10.Append("<br/>");
              stringBuilder.Append((object) stringBuilder10);
              continue;
            case eActionType.Blocked:
              StringBuilder stringBuilder11 = new StringBuilder(512);
              stringBuilder11.Append(str1 + "&nbsp");
              stringBuilder11.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s1, LogList[index1].Attacker));
              stringBuilder11.Append(" blocked attack from ");
              stringBuilder11.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s2, LogList[index1].Victim));
              stringBuilder11.Append("<br/>");
              stringBuilder.Append((object) stringBuilder11);
              continue;
            case eActionType.Absorbed:
              StringBuilder stringBuilder12 = new StringBuilder(512);
              stringBuilder12.Append(str1 + "&nbsp");
              stringBuilder12.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s1, LogList[index1].Attacker));
              stringBuilder12.Append(" absorbed damage from ");
              stringBuilder12.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s2, LogList[index1].Victim));
              stringBuilder12.Append(" (" + damageString + ") <br/>");
              stringBuilder.Append((object) stringBuilder12);
              continue;
            case eActionType.Cast:
              StringBuilder stringBuilder13 = new StringBuilder(1024);
              stringBuilder13.Append(str1 + "&nbsp");
              stringBuilder13.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s1, LogList[index1].Attacker));
              stringBuilder13.Append(" cast  " + str3);
              if (entType2 != eEntityType.None)
              {
                stringBuilder13.Append(" on ");
                stringBuilder13.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s2, LogList[index1].Victim));
              }
              stringBuilder13.Append("<br />");
              stringBuilder.Append((object) stringBuilder13);
              continue;
            case eActionType.LostMana:
              StringBuilder stringBuilder14 = new StringBuilder(256);
              stringBuilder14.Append(str1 + "&nbsp");
              stringBuilder14.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s1, LogList[index1].Attacker));
              stringBuilder14.Append(" lost " + damageString + " mana<br />");
              stringBuilder.Append((object) stringBuilder14);
              continue;
            case eActionType.LostStamina:
              StringBuilder stringBuilder15 = new StringBuilder(256);
              stringBuilder15.Append(str1 + "&nbsp");
              stringBuilder15.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s1, LogList[index1].Attacker));
              stringBuilder15.Append(" lost " + damageString + " stamina<br />");
              stringBuilder.Append((object) stringBuilder15);
              continue;
            case eActionType.Evade:
              StringBuilder stringBuilder16 = new StringBuilder(256);
              stringBuilder16.Append(str1 + "&nbsp");
              stringBuilder16.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s1, LogList[index1].Attacker));
              stringBuilder16.Append(" evade from attack ");
              stringBuilder16.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s2, LogList[index1].Victim));
              stringBuilder16.Append("<br />");
              stringBuilder.Append((object) stringBuilder16);
              continue;
            case eActionType.Immune:
              StringBuilder stringBuilder17 = new StringBuilder(256);
              stringBuilder17.Append(str1 + "&nbsp");
              stringBuilder17.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s1, LogList[index1].Attacker));
              stringBuilder17.Append(" immune from attack ");
              stringBuilder17.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(s2, LogList[index1].Victim));
              stringBuilder17.Append("<br />");
              stringBuilder.Append((object) stringBuilder17);
              continue;
            case eActionType.EncounterEnd:
              stringBuilder.Append("Game logged encounter end");
              continue;
            case eActionType.EncounterStart:
              break;
            default:
              continue;
          }
          stringBuilder.Append("Game logged encounter start");
        }
      }
      this.gHTMLText = stringBuilder.ToString();
    }

    private static string GetHtmlCodedLinkOfPlayer(string EntName, stEntityInfo EntInfo)
    {
      string color = "";
      if (EntInfo.EntType == eEntityType.Human)
        color = LogsToHtml.GetWebRGBFromColor(Color.Green);
      else if (GSUtilEntity.IsBossEntity(EntInfo.EntType))
        color = LogsToHtml.GetWebRGBFromColor(Color.Red);
      else
        color = LogsToHtml.GetWebRGBFromColor(Color.Orange);
      return string.Format("<FONT COLOR=\"#" + color + "\">" + EntName + "</FONT>", new object[0]);
    }

    private static string GetWebRGBFromColor(Color BaseColor)
    {
      string str1 = BaseColor.R.ToString("X");
      string str2 = BaseColor.G.ToString("X");
      string str3 = BaseColor.B.ToString("X");
      while (str1.Length < 2)
        str1 = str1.Insert(0, "0");
      while (str2.Length < 2)
        str2 = str2.Insert(0, "0");
      while (str3.Length < 2)
        str3 = str3.Insert(0, "0");
      return str1 + str2 + str3;
    }
  }
}
