/*
 * Finds every module instance on one page that belongs to a particular desktop module. It returns
 * each instance's id and title as a small struct, collected in an untyped list.
 */
using System.Collections;
using DotNetNuke.Entities.Modules;

namespace Welnovel.DNN.Modules.DMX.Navigator
{
public class Globals
{
  public Globals()
  {
  }

  public struct DMXModule
  {
    public string Name;
    public int ModuleId;
  }

  public static System.Collections.ArrayList GetDMXModulesOnTab(int PortalId, int TabId)
  {
    System.Collections.ArrayList retVal = new System.Collections.ArrayList();
    // If that desktop module is not installed for the portal, the lookup gives null and the method
    // returns an empty list.
    DesktopModuleInfo dmxDesktopInfo = DesktopModuleController.GetDesktopModuleByModuleName("Welnovel\\DMX",PortalId);
    if (dmxDesktopInfo != null) 
    {
      ModuleController objModules = new ModuleController();
      foreach (ModuleInfo objModule in objModules.GetTabModules(TabId).Values) 
      {
        if (objModule.DesktopModuleID == dmxDesktopInfo.DesktopModuleID) 
        {
          DMXModule objDMXModule = new DMXModule();
          objDMXModule.ModuleId = objModule.ModuleID;
          objDMXModule.Name = objModule.ModuleTitle;
          retVal.Add(objDMXModule);
        }
      }
    }
    return retVal;
  }
}

}
