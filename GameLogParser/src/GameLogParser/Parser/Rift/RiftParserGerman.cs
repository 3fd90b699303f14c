using GuildStats_Shared_All;
using GameLogParser.LogUtilities;

namespace GameLogParser.Parser.Rift;

public class RiftParserGerman : RiftParser
{
    public RiftParserGerman()
	{
        gParserLanguage = GuildStats_Shared_All.eLanguageList.German;

        SharedConstructor();
	}

    /// <summary>
    /// This overrides the base method, so a call through iBaseParser or
    /// RiftParser runs this CopyInstance and produces a German parser.
    /// </summary>
    public override iBaseParser CopyInstance()
	{
        ProgressFileParse tempPFP = cbProgressFileParse;

        iBaseParser tempRiftParser = new RiftParserGerman();
        tempRiftParser.cbProgressFileParse = tempPFP;
        tempRiftParser.LogStorage = this.gLogStorage;
        tempRiftParser.LogReadingStats = this.gLogReadingStats;
        tempRiftParser.LogFileDate = this.gLogFileDate;
        // MultiFileParse is not copied and stays false.
        tempRiftParser.SetLogFilterInformation(this.gFilterStartTime, this.gFilterEndTime);

        return tempRiftParser;
	}
}
