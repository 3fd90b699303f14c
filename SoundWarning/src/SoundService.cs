/*
 * Declares the warning outcome and pairs a warning name with its log item.
 */
using PluginInterface;



namespace Sound_Warning
{
    enum eWarningType { Good, Bad }
    struct stSoundTriggeredWarning
    {
        public string NameOfWarning;
        public stPluginLogItem LogItem;
    }
}
