/*
 * Holds one loaded plugin: its IPlugin instance, an optional parser instance and the assembly path
 * it came from. AvailablePlugins.Find compares the path, which starts as an empty string rather
 * than null.
 */
using System;

namespace VeldeDor.PluginInterface.Types
{
    public class AvailablePlugin
    {
        private String myAssemblyPath = "";
        private global::PluginInterface.IPlugin myInstance;

        private global::PluginInterface.IPluginParser myParserInstance;

        public global::PluginInterface.IPluginParser ParserInstance
        {
          get { return myParserInstance; }
          set { myParserInstance = value; }
        }
        
        public global::PluginInterface.IPlugin Instance
        {
            get { return myInstance; }
            set { myInstance = value; }
        }

        public string AssemblyPath
        {
            get { return myAssemblyPath; }
            set { myAssemblyPath = value; }
        }
    }
}
