/*
 * A typed collection of AvailablePlugin entries built on CollectionBase. Find returns the first
 * entry whose Instance.Name or AssemblyPath exactly equals the argument, or null, so every stored
 * entry needs a non-null Instance.
 */
using System;
using System.Collections.Generic;

namespace VeldeDor.PluginInterface.Types
{
    public class AvailablePlugins:System.Collections.CollectionBase
    {
        public void Add(AvailablePlugin pluginToAdd)
        {
            base.List.Add(pluginToAdd);
        }

        public void Remove(AvailablePlugin pluginToRemove)
        {
            base.List.Remove(pluginToRemove);
        }

        public AvailablePlugin Find(string pluginNameOrPath)
        {
            AvailablePlugin foundItem = null;

            foreach (AvailablePlugin plugin in base.List)
            {
                // string.Equals is case-sensitive, so "Parser" does not match "parser".
                if(plugin.Instance.Name.Equals(pluginNameOrPath) || plugin.AssemblyPath.Equals(pluginNameOrPath))
                {
                    foundItem = plugin;
                    break;
                }
            }

            return foundItem;
        }
    }
}
