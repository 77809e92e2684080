/*
 * Holds one navigator module's tree height and width, read from its module settings with defaults
 * of 320 and 200. Instances are shared through the data cache under a per-module key.
 * GetNavigatorSettings returns the cached object or builds and caches a new one. SaveSettings
 * writes both values and evicts the entry, so the next read reloads them.
 */
using System;
using System.Collections;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Common.Utilities;

namespace Welnovel.DNN.Modules.DMX.Navigator
{
  public class NavigatorSettings
  {
    int _moduleId = -1;

    int _Height = 320;

    int _Width = 200;

    #region Constructors


    public NavigatorSettings(int ModuleId)
    {
      ModuleController objModules = new ModuleController();

      _moduleId = ModuleId;

      // A missing key keeps the default; a value that is not numeric makes Convert.ToInt32 throw.
      Hashtable hashSettings =  objModules.GetModule(_moduleId).ModuleSettings;

      if (hashSettings["Height"]!= null)
      {
        Height = Convert.ToInt32(hashSettings["Height"]);
      }
      if (hashSettings["Width"]!= null)
      {
        Width = Convert.ToInt32(hashSettings["Width"]);
      }
    }
    #endregion

    #region Methods

    public void SaveSettings()
    {
      ModuleController objModules = new ModuleController();
      objModules.UpdateModuleSetting(_moduleId, "Height", Height.ToString());
      objModules.UpdateModuleSetting(_moduleId, "Width", Width.ToString());
      DataCache.RemoveCache(CacheKey(_moduleId));
    }

    public static NavigatorSettings GetNavigatorSettings(int ModuleId)
    {
        NavigatorSettings objSettings = (NavigatorSettings)DataCache.GetCache(CacheKey(ModuleId));

        if (objSettings == null)
        {
            objSettings = new NavigatorSettings(ModuleId);
            DataCache.SetCache(CacheKey(ModuleId), objSettings);
        }
        return objSettings;
    }

    private static string CacheKey(int ModuleId)
    {
        // Module 15 gives "NavigatorSettingsModule15". The same key is used for reading, storing
        // and evicting.
        return "NavigatorSettingsModule" + ModuleId.ToString();
    }
    #endregion

    #region Properties

    public int Height
    {
      get
      {
        return _Height;
      }
      set
      {
        _Height = value;
      }
    }

    public int Width
    {
      get
      {
        return _Width;
      }
      set
      {
        _Width = value;
      }
    }
    #endregion
  }
}
