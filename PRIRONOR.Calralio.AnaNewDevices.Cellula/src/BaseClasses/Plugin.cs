/*
 * Holds a plugin's name plus an application version and an algorithm version as plain settable
 * strings that implement IPlugin.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses
{
    class Plugin : IPlugin
    {
        public string PluginName { get; set; }
        public string PluginApplVersion { get; set; }
        public string PluginAlgoVersion { get; set; }
    }
}
