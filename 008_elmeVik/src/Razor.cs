/*
 * Keeps compiled templates in one shared static dictionary keyed by name. Load compiles and stores
 * a template, Render fills a stored template with a model, and the other methods inspect or empty
 * the cache. Load must run for a name before Render can use it.
 */
using System.Collections.Generic;
using RazorTemplates.Core;

namespace _elmeVik;

public static class Razor
{
    public static Dictionary<string, ITemplate<object>> Cache { get; set;} = new Dictionary<string, ITemplate<object>>();

    /// <summary>
    /// Compiles before touching the cache, so a template that fails to compile leaves any old entry
    /// in place; without overrideIt, an existing name makes Add throw ArgumentException.
    /// </summary>
    public static void Load(string name, string razor, bool overrideIt)
    {
        Logger.Trace($"Razor.Load({name}, {razor}, {overrideIt})");
        var template = global::RazorTemplates.Core.Template.Compile(razor);
        if(overrideIt && Cache.ContainsKey(name))
        {
            Cache.Remove(name);
        }
        Cache.Add(name, template);
    }

    /// <summary>
    /// Render the given template
    /// and the model
    /// </summary>
    /// <param name="name"></param>
    /// <param name="model"></param>
    /// <returns></returns>
    public static string Render(string name, object model)
    {
        Logger.Trace("Razor.Render({0},model)", name);
        // A name that was never loaded, or was removed or cleared, throws here.
        if (!Cache.ContainsKey(name)) throw new System.Exception(name + " does not exist in Cache, please use Load with given name to compile it");
        return Cache[name].Render(model);
    } 
    
    public static void ClearCache()
    {
        Logger.Trace("Razor.ClearCache()");
        Cache.Clear();
    }

    public static void RemoveCachedItem(string name)
    {
        if (Cache.ContainsKey(name)) Cache.Remove(name);
    }

    public static bool CacheContainsKey(string key)
    {
        Logger.Trace("Razor.CachContainsKey({0})", key);
        return Razor.Cache.ContainsKey(key);
    }
}
