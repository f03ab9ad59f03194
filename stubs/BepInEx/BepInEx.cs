// Stand-in for BepInEx and the Unity game that runs it: the members the plugin calls, and a
// start that loads the plugins under <game folder>/BepInEx/plugins and calls each one's Awake.
using System;
using System.IO;
using System.Reflection;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// Drops guid and version, which BepInEx keeps as GUID and Version.
        /// </summary>
        public BepInPlugin(string guid, string name, string version)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public static class Paths
    {
        public static string PluginPath { get; internal set; }
    }

    public class LogSource(string name)
    {
        public void LogInfo(object data) => Write("Info", data);

        public void LogWarning(object data) => Write("Warning", data);

        public void LogError(object data) => Write("Error", data);

        private void Write(string level, object data) =>
            Console.WriteLine($"[{level}:{name}] {data}");
    }

    public abstract class BaseUnityPlugin
    {
        protected LogSource Logger { get; }

        protected BaseUnityPlugin()
        {
            Logger = new LogSource(
                GetType().GetCustomAttribute<BepInPlugin>().Name);
        }
    }

    internal static class Host
    {
        private static void Main(string[] args)
        {
            Paths.PluginPath = Path.GetFullPath(
                Path.Combine(args[0], "BepInEx", "plugins"));

            foreach (string file in Directory.GetFiles(
                Paths.PluginPath,
                "*.dll",
                SearchOption.AllDirectories))
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(file);
                }
                catch (BadImageFormatException)
                {
                    continue; // not a .NET assembly
                }

                foreach (Type type in assembly.GetTypes())
                {
                    if (type.GetCustomAttribute<BepInPlugin>() != null)
                    {
                        // Unlike BepInEx, which adds each plugin as a Unity component whose Awake
                        // Unity calls, this creates it with Activator and invokes Awake by
                        // reflection.
                        type.GetMethod(
                                "Awake",
                                BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(Activator.CreateInstance(type), null);
                    }
                }
            }
        }
    }
}
