/*
 * Wraps the project's generated resource manager with typed lookups for strings, images, icons,
 * objects, streams and sounds. Every lookup passes its name through SanitizeResourceName, so a
 * name starting with a digit matches an entry stored with a leading underscore. The typed getters
 * return null for a null or empty name. Any lookup exception, failed cast or missing entry becomes
 * KeyNotFoundException.
 */
using System; using System.Collections.Generic; using System.Drawing; using System.IO; using System.Linq; using System.Media;
using System.Globalization; using System.Text; using _2WorkResources.Properties;
namespace _2WorkResources{  public static class Resources
{

public static string GetString (string resourceName)
{
    if (string.IsNullOrEmpty(resourceName)) return null;
    string result = null;

    // Exceptions are swallowed so the null check below reports every failure the same way.
    try { result = Properties.Resources.ResourceManager.GetString(SanitizeResourceName(resourceName)); }
    catch (Exception) { }

    if (result == null) throw new KeyNotFoundException("Resource string does not exist.");
    else return result;
}

public static Image GetImage(string resourceName)
{
    if (string.IsNullOrEmpty(resourceName)) return null;
    Image result = null;

    // A failed cast, such as an icon stored under this name, is also caught and ends as
    // KeyNotFoundException.
    try { result = (Image)Properties.Resources.ResourceManager.GetObject(SanitizeResourceName(resourceName)); }
    catch (Exception) { }

    if (result == null) throw new KeyNotFoundException("Resource image does not exist.");
    else return result;
}

public static object GetObject(string resourceName)
{
    if (string.IsNullOrEmpty(resourceName)) return null;
    object result = null;

    try { result = Properties.Resources.ResourceManager.GetObject(SanitizeResourceName(resourceName)); }
    catch (Exception) { }

    if (result == null) throw new KeyNotFoundException("Resource object does not exist.");
    else return result;
}

public static string GetContent(string resourceName)
{
    try {
        Stream stream = GetStream(resourceName);
        stream.Position = 0;
        using (StreamReader reader = new StreamReader(stream, Encoding.UTF8)) { return reader.ReadToEnd(); }
    }
    catch (Exception) {
        // Reached when the name has no stream resource, or is empty so the stream is null; the
        // stored object's text is returned, or null if that also fails.
        try { return GetObject(resourceName).ToString(); }
        catch (Exception) { return null; }
    }
}

public static Stream GetStream(string resourceName)
{
    if (string.IsNullOrEmpty(resourceName)) return null;

    Stream result = null;

    try { result = Properties.Resources.ResourceManager.GetStream(SanitizeResourceName(resourceName)); }
    catch (Exception) { }

    if (result == null) throw new KeyNotFoundException("Resource stream does not exist.");

    else return result;
}

public static Icon GetIcon(string resourceName)
{
    if (string.IsNullOrEmpty(resourceName)) return null;
    Icon result = null;

    try { result = (Icon)Properties.Resources.ResourceManager.GetObject(SanitizeResourceName(resourceName)); }
    catch (Exception) { }

    if (result == null) throw new KeyNotFoundException("Resource icon does not exist.");
    else return result;
}

public static void PlaySound(string resourceName)
{
    if (string.IsNullOrEmpty(resourceName)) return;

    try {
        // "ohoh" is redirected to the "error" resource, and Play returns without waiting for the
        // sound to end.
        new SoundPlayer(GetStream(SanitizeResourceName(resourceName=="ohoh"?"error": resourceName))).Play();
        if (resourceName == "error" || resourceName == "ohoh") Console.WriteLine("ohoh");
    }
    catch (Exception) { }
}

private static string SanitizeResourceName(string resourceName)
{
    // Callers reject empty names first, because indexing an empty string would throw; for example
    // "404" becomes "_404".
    if (char.IsDigit(resourceName[0])) resourceName = '_' + resourceName;
    return resourceName;
}

public static Dictionary<string, Bitmap> GetResourcesImageDict() {
    var valT = Properties.Resources.ResourceManager.GetResourceSet(CultureInfo.CurrentUICulture, true, true);
    // Only values whose exact type is Bitmap are kept, so subclasses are excluded.
    return valT.Cast<System.Collections.DictionaryEntry>()
      .Where(r => r.Value.GetType() == typeof(Bitmap))
      .ToDictionary(r => r.Key.ToString(), r => (Bitmap)r.Value);
}}}
