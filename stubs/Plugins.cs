// Stand-ins for outside plug-ins that can't be had here. PluginManager stands in for billing and ads: a
// purchase answers unpaid and a reward video answers not watched; only a test's own call sets them otherwise.
// ModuleManager stands in for the ad and analytics modules: it records and prints each module entered.
using System;
using System.Collections.Generic;

public class PluginManager
{
    public static PluginManager Instance = new PluginManager();

    public bool IsAdRemovedByIAP;
    /// <summary>What the next purchase and reward video answer; set only by a test's own call.</summary>
    public bool purchaseAnswer, videoAnswer;

    public void Purchase(string product, Action<bool> callback)
    {
        Console.WriteLine("[purchase] " + product);
        callback(purchaseAnswer);
    }

    public void ShowRewardVideo(string placement, Action<bool> callback)
    {
        Console.WriteLine("[video] " + placement);
        callback(videoAnswer);
    }
}

public class ModuleManager
{
    public static ModuleManager Instance = new ModuleManager();

    public readonly List<string> modules = new List<string>();

    public void EnterModule(string name, bool isShowAd = true)
    {
        modules.Add(name);
        Console.WriteLine("[module] " + name);
    }
}
