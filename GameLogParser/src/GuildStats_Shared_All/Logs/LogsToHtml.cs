/*
 * Renders a list of combat log entries as one HTML string, with one line per recognised action and
 * entity names wrapped in FONT tags coloured by entity kind. GetDataFromLogs walks the list in
 * order and can keep only entries whose attacker or victim matches EntityFilter. For each kept
 * entry it formats time, amount and ability, and it stores the finished text, which HTMLText
 * exposes. Entity and ability names come from the two virtual lookups, which return empty strings
 * here, so a derived class supplies real names by overriding them. HTMLText is null until
 * GetDataFromLogs runs and again after Dispose.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

namespace GuildStats_Shared_All.Logs
{
  public class LogsToHtml : IDisposable
  {
    /// <summary>
    /// Result of the last GetDataFromLogs call.
    /// </summary>
    private string gHTMLText;
    private stEntityInfo gEntityFilter;
    /// <summary>
    /// Set by the EntityFilter setter and never cleared, so once a filter is assigned every later
    /// call filters.
    /// </summary>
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

    /// <summary>
    /// Only releases the generated text; the class holds nothing else to free.
    /// </summary>
    public void Dispose()
    {
      this.gHTMLText = null;
    }

    /// <summary>
    /// Called for every attacker and victim whose type is not None; returning "" here makes the
    /// output contain empty FONT tags unless overridden.
    /// </summary>
    public virtual string GetEntityName(stEntityInfo EntInfo)
    {
      return "";
    }

    public virtual string GetAbilityName(int Index)
    {
      return "";
    }

    /// <summary>
    /// Rebuilds gHTMLText from scratch on each call; the list is passed by ref but only read.
    /// Entries whose action type has no case below produce no output.
    /// </summary>
    public void GetDataFromLogs(ref List<stLogItem> LogList)
    {
      // Initial capacity allows about 60 characters per entry to reduce regrowth of the builder.
      StringBuilder htmlBuilder = new StringBuilder(LogList.Count * 60);
      for (int index = 0; index < LogList.Count; ++index)
      {
        // Passes every entry when no filter is set. Otherwise it keeps the entry only if the
        // filter's != returns false against the attacker or against the victim.
        if (!this.gUseEntityFilter || !(this.gEntityFilter != LogList[index].Attacker) || !(this.gEntityFilter != LogList[index].Victim))
        {
          eActionType actionType = LogList[index].ActionType;
          eEntityType victimType = LogList[index].Victim.EntType;
          eDamageType damageType = LogList[index].DamageType;
          DateTime logTime = LogList[index].LogTime;
          // A negative index means no ability, so the ability name stays empty.
          short abilityNameIndex = (short) LogList[index].AbilityNameIndex;
          int actionValue = LogList[index].ActionValue;
          string timeText = logTime.ToLongTimeString();
          // The amount is formatted once with thousands separators, e.g. 12345 becomes "12,345".
          // Damage, Heal, Absorbed and the mana and stamina losses reuse it.
          string damageString = GSStringUtils.GetDamageString(actionValue);
          string attackerName = "";
          // Absent parties, those of type None, render as empty names without calling the lookup.
          if (LogList[index].Attacker.EntType != eEntityType.None)
            attackerName = this.GetEntityName(LogList[index].Attacker);
          string victimName = "";
          if (LogList[index].Victim.EntType != eEntityType.None)
            victimName = this.GetEntityName(LogList[index].Victim);
          string abilityName;
          if (abilityNameIndex > -1)
          {
            abilityName = this.GetAbilityName(abilityNameIndex);
          }
          else
            abilityName = "";
          // Every handled case appends one line and uses continue to move to the next entry. Only
          // EncounterStart uses break, which reaches the append just after the switch.
          switch (actionType)
          {
            case eActionType.Died:
              StringBuilder diedLine = new StringBuilder(512);
              // Each line begins with the entry time in the current culture's long time format.
              diedLine.Append(timeText + "&nbsp");
              // Died names only the victim, e.g. the time, the coloured victim name, then " DIED".
              diedLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(victimName, LogList[index].Victim));
              diedLine.Append(" DIED<br/>");
              htmlBuilder.Append(diedLine);
              continue;
            case eActionType.Damage:
              // The damage type name goes in parentheses after the amount when it is not None,
              // e.g. "12,345 (type)".
              if (damageType != eDamageType.None)
                damageString = damageString + " (" + damageType.ToString() + ")";
              StringBuilder damageLine = new StringBuilder(1024);
              damageLine.Append(timeText + "&nbsp");
              damageLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(attackerName, LogList[index].Attacker));
              damageLine.Append(" attacked ");
              damageLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(victimName, LogList[index].Victim));
              // Produces e.g. "A attacked B with Ability for 12,345" followed by a line break.
              damageLine.Append(" with " + abilityName + " for " + damageString + "<br/>");
              htmlBuilder.Append(damageLine);
              continue;
            case eActionType.Heal:
              StringBuilder healLine = new StringBuilder(1024);
              healLine.Append(timeText + "&nbsp");
              healLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(attackerName, LogList[index].Attacker));
              healLine.Append(" healed ");
              healLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(victimName, LogList[index].Victim));
              // Heal uses the same amount text as Damage, but without the damage type suffix.
              healLine.Append(" with " + abilityName + " for " + damageString + "<br/>");
              htmlBuilder.Append(healLine);
              continue;
            case eActionType.Dodged:
              StringBuilder dodgedLine = new StringBuilder(1024);
              dodgedLine.Append(timeText + "&nbsp");
              // Dodged, Interrupted, Parried, Blocked, Evade and Immune write the attacker slot
              // first as the one avoiding, and the victim slot as the source of the attack, e.g.
              // "A dodged attack from B".
              dodgedLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(attackerName, LogList[index].Attacker));
              dodgedLine.Append(" dodged attack from ");
              dodgedLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(victimName, LogList[index].Victim));
              dodgedLine.Append("<br/>");
              htmlBuilder.Append(dodgedLine);
              continue;
            case eActionType.Interrupted:
              StringBuilder interruptedLine = new StringBuilder(1024);
              interruptedLine.Append(timeText + "&nbsp");
              interruptedLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(attackerName, LogList[index].Attacker));
              interruptedLine.Append(" Interrupted attack from ");
              interruptedLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(victimName, LogList[index].Victim));
              interruptedLine.Append("<br/>");
              htmlBuilder.Append(interruptedLine);
              continue;
            case eActionType.Buff:
              StringBuilder buffLine = new StringBuilder(1024);
              buffLine.Append(timeText + "&nbsp");
              buffLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(attackerName, LogList[index].Attacker));
              buffLine.Append(" buffed ");
              buffLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(victimName, LogList[index].Victim));
              buffLine.Append(" with " + abilityName + "<br/>");
              htmlBuilder.Append(buffLine);
              continue;
            case eActionType.CastStart:
              StringBuilder castStartLine = new StringBuilder(1024);
              castStartLine.Append(timeText + "&nbsp");
              castStartLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(attackerName, LogList[index].Attacker));
              // The victim link is added only when the victim type is not None; CastStart, Debuff,
              // DebuffRemoved and Cast all follow this rule.
              castStartLine.Append(" start casting " + abilityName + " ");
              if (victimType != eEntityType.None)
                castStartLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(victimName, LogList[index].Victim));
              castStartLine.Append("<br/>");
              htmlBuilder.Append(castStartLine);
              continue;
            case eActionType.Debuff:
              StringBuilder debuffLine = new StringBuilder(1024);
              debuffLine.Append(timeText + "&nbsp");
              debuffLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(attackerName, LogList[index].Attacker));
              debuffLine.Append(" debuff ");
              if (victimType != eEntityType.None)
                debuffLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(victimName, LogList[index].Victim));
              debuffLine.Append(" with " + abilityName + "<br/>");
              htmlBuilder.Append(debuffLine);
              continue;
            case eActionType.DebuffRemoved:
              StringBuilder debuffRemovedLine = new StringBuilder(1024);
              debuffRemovedLine.Append(timeText + "&nbsp");
              debuffRemovedLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(attackerName, LogList[index].Attacker));
              debuffRemovedLine.Append(" debuff removed from ");
              if (victimType != eEntityType.None)
                debuffRemovedLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(victimName, LogList[index].Victim));
              // Tests the stored index rather than the short copy; -1 means no ability, so the
              // parenthesised name is left out.
              if (LogList[index].AbilityNameIndex != -1)
                debuffRemovedLine.Append(" (" + abilityName + ")");
              debuffRemovedLine.Append("<br/>");
              htmlBuilder.Append(debuffRemovedLine);
              continue;
            case eActionType.Parried:
              StringBuilder parriedLine = new StringBuilder(512);
              parriedLine.Append(timeText + "&nbsp");
              parriedLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(attackerName, LogList[index].Attacker));
              parriedLine.Append(" parried attack from ");
              parriedLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(victimName, LogList[index].Victim));
              parriedLine.Append("<br/>");
              htmlBuilder.Append(parriedLine);
              continue;
            case eActionType.Blocked:
              StringBuilder blockedLine = new StringBuilder(512);
              blockedLine.Append(timeText + "&nbsp");
              blockedLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(attackerName, LogList[index].Attacker));
              blockedLine.Append(" blocked attack from ");
              blockedLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(victimName, LogList[index].Victim));
              blockedLine.Append("<br/>");
              htmlBuilder.Append(blockedLine);
              continue;
            case eActionType.Absorbed:
              StringBuilder absorbedLine = new StringBuilder(512);
              absorbedLine.Append(timeText + "&nbsp");
              absorbedLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(attackerName, LogList[index].Attacker));
              absorbedLine.Append(" absorbed damage from ");
              absorbedLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(victimName, LogList[index].Victim));
              // Absorbed puts the amount in parentheses after the source, e.g. "A absorbed damage
              // from B (1,500)".
              absorbedLine.Append(" (" + damageString + ") <br/>");
              htmlBuilder.Append(absorbedLine);
              continue;
            case eActionType.Cast:
              StringBuilder castLine = new StringBuilder(1024);
              castLine.Append(timeText + "&nbsp");
              castLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(attackerName, LogList[index].Attacker));
              // Cast adds " on " and the victim only when there is a victim, e.g. "A cast  Ability
              // on B".
              castLine.Append(" cast  " + abilityName);
              if (victimType != eEntityType.None)
              {
                castLine.Append(" on ");
                castLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(victimName, LogList[index].Victim));
              }
              castLine.Append("<br />");
              htmlBuilder.Append(castLine);
              continue;
            case eActionType.LostMana:
              StringBuilder lostManaLine = new StringBuilder(256);
              lostManaLine.Append(timeText + "&nbsp");
              lostManaLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(attackerName, LogList[index].Attacker));
              // LostMana and LostStamina name only the attacker slot as the one losing the
              // resource, e.g. "A lost 1,200 mana".
              lostManaLine.Append(" lost " + damageString + " mana<br />");
              htmlBuilder.Append(lostManaLine);
              continue;
            case eActionType.LostStamina:
              StringBuilder lostStaminaLine = new StringBuilder(256);
              lostStaminaLine.Append(timeText + "&nbsp");
              lostStaminaLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(attackerName, LogList[index].Attacker));
              lostStaminaLine.Append(" lost " + damageString + " stamina<br />");
              htmlBuilder.Append(lostStaminaLine);
              continue;
            case eActionType.Evade:
              StringBuilder evadeLine = new StringBuilder(256);
              evadeLine.Append(timeText + "&nbsp");
              evadeLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(attackerName, LogList[index].Attacker));
              evadeLine.Append(" evade from attack ");
              evadeLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(victimName, LogList[index].Victim));
              evadeLine.Append("<br />");
              htmlBuilder.Append(evadeLine);
              continue;
            case eActionType.Immune:
              StringBuilder immuneLine = new StringBuilder(256);
              immuneLine.Append(timeText + "&nbsp");
              immuneLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(attackerName, LogList[index].Attacker));
              immuneLine.Append(" immune from attack ");
              immuneLine.Append(LogsToHtml.GetHtmlCodedLinkOfPlayer(victimName, LogList[index].Victim));
              immuneLine.Append("<br />");
              htmlBuilder.Append(immuneLine);
              continue;
            case eActionType.EncounterEnd:
              // Encounter markers are plain text with no time or names.
              htmlBuilder.Append("Game logged encounter end");
              continue;
            case eActionType.EncounterStart:
              break;
            // Any other action type is skipped without output.
            default:
              continue;
          }
          htmlBuilder.Append("Game logged encounter start");
        }
      }
      this.gHTMLText = htmlBuilder.ToString();
    }

    /// <summary>
    /// Wraps a name in a FONT tag. Humans are green (008000), bosses and sub-bosses red (FF0000),
    /// and every other kind, including None, orange (FFA500).
    /// </summary>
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

    /// <summary>
    /// Builds the six hex digits of a web colour. ToString("X") drops leading zeros, so each
    /// channel is padded to two digits, e.g. Green (0,128,0) gives "00", "80" and "00", which makes
    /// "008000".
    /// </summary>
    private static string GetWebRGBFromColor(Color BaseColor)
    {
      string redHex = BaseColor.R.ToString("X");
      string greenHex = BaseColor.G.ToString("X");
      string blueHex = BaseColor.B.ToString("X");
      while (redHex.Length < 2)
        redHex = redHex.Insert(0, "0");
      while (greenHex.Length < 2)
        greenHex = greenHex.Insert(0, "0");
      while (blueHex.Length < 2)
        blueHex = blueHex.Insert(0, "0");
      return redHex + greenHex + blueHex;
    }
  }
}
