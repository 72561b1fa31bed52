/*
 * Declares the plugin's name, application version and algorithm version as settable string
 * properties.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using ServiceInterface;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses
{
  public interface IPlugin
  {
    string PluginName { get; set; }
    string PluginApplVersion { get; set; }
    string PluginAlgoVersion { get; set; }
    
  }
}
