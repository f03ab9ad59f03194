/*
 * When the plugin loads, it copies each file under the "imports" folder beside its own assembly
 * into an "imports" folder beside the first "SomeStuff.dll" found elsewhere under the BepInEx
 * plugins folder. Existing files are overwritten, and the folder layout is kept. A missing source
 * or target only logs a warning, and any exception is logged rather than thrown.
 */
using System;
using System.IO;
using System.Linq;
using BepInEx;

namespace CustomPosterPackInstaller
{
    [BepInPlugin("TorroTec.CustomPosterPackInstaller", "Custom Poster Pack Installer", "1.0.1")]
    public class PosterInstaller : BaseUnityPlugin
    {
        private void Awake()
        {
            try
            {
                string pluginsRoot = Paths.PluginPath;
				
				string sourceRoot =
                    Path.GetDirectoryName(GetType().Assembly.Location);

                string sourceImports =
                    Path.Combine(sourceRoot, "imports");

                if (!Directory.Exists(sourceImports))
                {
                    Logger.LogWarning("Poster imports folder not found.");
                    return;
                }

                // The filter skips a copy of the DLL inside this plugin's own folder, so the
                // target is a different directory. If several matches remain, the first one
                // returned by the search wins.
                string smoothiesPath = Directory
                    .GetFiles(
                        pluginsRoot,
                        "SomeStuff.dll",
                        SearchOption.AllDirectories)
                    .FirstOrDefault(file =>
                        !file.StartsWith(
                            sourceRoot + Path.DirectorySeparatorChar,
                            StringComparison.OrdinalIgnoreCase));

                if (smoothiesPath == null)
                {
                    Logger.LogWarning(
                        "SmoothReserves was not found.");
                    return;
                }

                string smoothiesRoot =
                    Path.GetDirectoryName(smoothiesPath);

                string targetImports =
                    Path.Combine(smoothiesRoot, "imports");

                Directory.CreateDirectory(targetImports);

                // Only subfolders of imports are copied, so loose files directly inside imports
                // are left behind.
                foreach (string type in Directory.GetDirectories(sourceImports))
                {
                    string targetType =
                        Path.Combine(targetImports, Path.GetFileName(type));

                    Directory.CreateDirectory(targetType);

                    foreach (string file in Directory.GetFiles(
                        type,
                        "*",
                        SearchOption.AllDirectories))
                    {
                        // The type path has no trailing separator, so skipping its length plus one
                        // also drops the separator. For example, ".../imports/walls/a/b.png" under
                        // ".../imports/walls" gives "a/b.png".
                        string relative =
                            file.Substring(type.Length + 1);

                        string destination =
                            Path.Combine(targetType, relative);

                        Directory.CreateDirectory(
                            Path.GetDirectoryName(destination));

                        // Overwriting lets each load refresh files that were copied before.
                        File.Copy(file, destination, true);
                    }
                }

                Logger.LogInfo(
                    "Custom posters installed successfully.");
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
        }
    }
}
