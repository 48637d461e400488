using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.AutoCAD.Runtime;

namespace AcadHost
{
    /// <summary>
    /// Does AutoCAD's part for a plug-in and no more: loads the plug-in assembly by path, as
    /// NETLOAD does, then runs each named command as the command line does. A command is the public
    /// method whose [CommandMethod] has that name; it runs on an instance of its class, one instance
    /// per class kept across the commands.
    /// Usage: mono AcadHost.exe &lt;plug-in dll&gt; &lt;command&gt;...
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: AcadHost <plug-in dll> <command>...");
                return 2;
            }
            Assembly plugin = Assembly.LoadFrom(args[0]);
            Dictionary<Type, object> instances = new Dictionary<Type, object>();
            for (int i = 1; i < args.Length; i++)
            {
                // AutoCAD ends a command sent by SendCommand with a space; command names ignore case.
                string command = args[i].Trim();
                MethodInfo method = FindCommand(plugin, command);
                if (method == null)
                {
                    Console.Error.WriteLine("Unknown command \"" + command + "\".");
                    return 1;
                }
                object instance;
                if (!instances.TryGetValue(method.DeclaringType, out instance))
                {
                    instance = Activator.CreateInstance(method.DeclaringType);
                    instances.Add(method.DeclaringType, instance);
                }
                Console.WriteLine("Command: " + command);
                try
                {
                    method.Invoke(instance, null);
                }
                catch (TargetInvocationException e)
                {
                    Console.Error.WriteLine("Command " + command + " failed: " + e.InnerException);
                    return 1;
                }
                Console.WriteLine();
            }
            return 0;
        }

        static MethodInfo FindCommand(Assembly plugin, string command)
        {
            foreach (Type type in plugin.GetExportedTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    CommandMethodAttribute attribute = method.GetCustomAttribute<CommandMethodAttribute>();
                    if (attribute != null && string.Equals(attribute.GlobalName, command, StringComparison.OrdinalIgnoreCase))
                    {
                        return method;
                    }
                }
            }
            return null;
        }
    }
}
