using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Automation;


namespace Ralrero
{
    /// <summary>
    /// Writes and removes the AutoCAD demand-loading entry for an assembly, under the Applications
    /// key of the current AutoCAD profile. The same relative path, read from the current user's
    /// hive, is used for both hives.
    /// </summary>
    public class RegistryUpdate
    {
        /// <summary>
        /// Adding on-demand loading
        /// </summary>
        public static bool RegisterForDemandLoading(System.Reflection.Assembly assem, bool currentUser, bool startup, bool force)
        {
            // Collects the names of every public method marked with CommandMethod and writes them
            // with the entry. It returns false without writing when the entry exists and force is
            // false.
            string appName = assem.GetName().Name;
            string path = assem.Location;
            List<string> globCmds = new List<string>();
            List<string> locCmds = new List<string>();
            List<string> groups = new List<string>();
            // Go through all the CommandMethod's in the module.
            // First get the global and localized information, then
            // store it in a list for writing to the registry.
            Module[] mods = assem.GetModules(true);
            // If any type cannot be loaded, GetTypes throws and registration stops.
            foreach (Module mod in mods)
            {
                System.Type[] classes = mod.GetTypes();

                // Go through all the classes in the module
                foreach (System.Type c in classes)
                {
                    // Set up the ResourceManager, even if not
                    // using it - we need to AFTER the commands
                    // are static.

                    System.Resources.ResourceManager rm =
                        new System.Resources.ResourceManager(
                            c.FullName,
                            assem
                        );
                    // One ResourceManager per class, with the class's full name as base name.
                    // Localized names are therefore looked up in a resource named after the
                    // declaring class.
                    rm.IgnoreCase = true;

                    // Now go through all the methods in the class
                    foreach (MethodInfo m in c.GetMethods())
                    {
                        // There can be multiple attributes per type
                        // so we need to go through and find all of
                        // the CommandMethods.
                        IList<CustomAttributeData> attbs =
                            CustomAttributeData.GetCustomAttributes(m);
                        // The attribute is matched by type name only, not by its assembly.
                        foreach (CustomAttributeData attb in attbs)
                        {
                            // If the attribute is of a CommandMethod...
                            if (attb.Constructor.DeclaringType.Name ==
                                "CommandMethodAttribute")
                            {
                                // Get the global/local command name from
                                // the CommandMethodAttribute constructor.
                                // Globally it's always the first argument.
                                // Locally it's either the first or second
                                // argument - depending on whether a group
                                // name is supplied.

                                string group = "";
                                string cmdGlobName = "";
                                string cmdLocName = "";
                                string helpFileKey = "";

                                int numArgs =
                                    attb.ConstructorArguments.Count;
                                if (numArgs == 1 || numArgs == 2)
                                {
                                    // Simple form - we have the name only
                                    cmdLocName = attb.ConstructorArguments[0].Value as string;
                                    cmdGlobName = cmdLocName;
                                }
                                else if (numArgs >= 3)
                                {
                                    // Name and group - get both
                                    CustomAttributeTypedArgument arg1 =
                                        attb.ConstructorArguments[0];
                                    CustomAttributeTypedArgument arg2 =
                                        attb.ConstructorArguments[1];
                                    // As string yields null for a null or non-string argument. A
                                    // null group is never added to groups.
                                    group = arg1.Value as string;
                                    cmdLocName = arg2.Value as string;
                                    cmdGlobName = cmdLocName;

                                    // We may also have an optional third
                                    // argument, expressing a ResourceID
                                    // for localization
                                    if (numArgs >= 4)
                                    {
                                        // The third argument is used as a resource key. Its first
                                        // and last characters are removed when it is longer than
                                        // two; for example, "\"KEY\"" becomes KEY.
                                        helpFileKey =
                                            attb.ConstructorArguments[2].ToString();

                                        if (helpFileKey != null
                                            && helpFileKey.Length > 2)
                                        {
                                            // Strip off the quotes and/or
                                            // C# qualifier
                                            helpFileKey =
                                                helpFileKey.Substring(
                                                    1,
                                                    helpFileKey.Length - 2
                                                );
                                        }

                                        // If we have something there, try
                                        // to lookup the localized name
                                        // using that as our name

                                        if (helpFileKey != null && helpFileKey != "")
                                        {
                                            try
                                            {
                                                // If the lookup throws, the local name stays equal
                                                // to the global name.
                                                cmdLocName = rm.GetString(helpFileKey);
                                            }
                                            catch { }
                                        }
                                    }
                                }

                                // Store the names, we can use them
                                // for both global and local command lookups
                                if (cmdGlobName != null)
                                {
                                    // Both lists always grow together, so index i in each refers
                                    // to the same command. The Contains check keeps groups free of
                                    // duplicates.
                                    locCmds.Add(cmdLocName);
                                    globCmds.Add(cmdGlobName);
                                    if (
                                        group != null &&
                                        !groups.Contains(group)
                                    )
                                        groups.Add(group);
                                }
                            }
                        }
                    }
                }
            }


            // Finally over-write the current entries in the registry
            int loadReasons = 2;
            // With startup true or no commands found, LOADCTRLS is 2; otherwise it is 12.
            if (!startup && globCmds.Count > 0)
                loadReasons = 2 + 8 + 2 + 0; // CM/Transparent commands on demand + Invoke command on demand

            return
                CreateDemandLoadingEntries(
                    appName,
                    path,
                    globCmds,
                    locCmds,
                    groups,
                    loadReasons,
                    currentUser,
                    force
                );
        }
        /// <summary>
        /// Removing on-demand loading
        /// </summary>
        public static bool UnregisterForDemandLoading(System.Reflection.Assembly assem)
        {
            // The non-short-circuit & runs both removals even if the first fails. True is returned
            // only if both hives succeed.
            string appName = assem.GetName().Name;
            return
                RemoveDemandLoadingEntries(appName, true) &
                RemoveDemandLoadingEntries(appName, false);
        }

        // Register all commands and alias for NETLOAD on-demand loading
        private static bool CreateDemandLoadingEntries(
          string appName, string path,
          List<string> globCmds, List<string> locCmds,
          List<string> groups,
          int flags, bool currentUser, bool force)
        {
            // First get the relevant key for the current AutoCAD version
            string sAcadKey =
                GetAutoCADKey();

            // Select the appropriate user type (current user or all users)
            RegistryKey usrRegKey =
                (currentUser ? Registry.CurrentUser : Registry.LocalMachine);

            // Now get the key containing the AutoCAD applications
            RegistryKey acadRegKey =
                usrRegKey.CreateSubKey(
                    sAcadKey + "\\Applications");

            // The existing entry is found by case-sensitive string comparison, although registry
            // key names ignore case. With force set, values are written over any existing entry,
            // and subkeys that are no longer written are left in place.
            using (acadRegKey)
            {
                // Check whether the application key already exists
                if (!force)
                {
                    foreach (string appRegKeyName in acadRegKey.GetSubKeyNames())
                    {
                        if (appRegKeyName.Equals(appName))
                        {
                            return false;
                        }
                    }
                }
                // If not - create one with the specifed name
                RegistryKey appRegKey =
                    acadRegKey.CreateSubKey(
                        appName);
                using (appRegKey)
                {
                    // Set up the version-independent values...
                    appRegKey.SetValue(
                        "DESCRIPTION",
                        appName, RegistryValueKind.String);
                    appRegKey.SetValue(
                        "LOADCTRLS",
                        flags, RegistryValueKind.DWord);
                    appRegKey.SetValue(
                        "LOADER",
                        path, RegistryValueKind.String);
                    appRegKey.SetValue(
                        "MANAGED",
                        1, RegistryValueKind.DWord);

                    // Now we add the commands
                    if (
                        globCmds.Count == locCmds.Count &&
                        globCmds.Count > 0
                    )
                    {
                        // Commands are written only when both lists are the same length and not
                        // empty. The value name is the global name and the data is the local name;
                        // a repeated global name keeps the last local name.
                        RegistryKey regKey =
                            appRegKey.CreateSubKey("Commands");
                        using (regKey)
                        {
                            for (var i = 0; i < globCmds.Count; i++)
                            {
                                // Set both global and local names,
                                // even if they are currently the same
                                regKey.SetValue(
                                    globCmds[i],
                                    locCmds[i],
                                    RegistryValueKind.String
                                );
                            }
                        }
                    }

                    // Now the group
                    // This is not ideal, but there is no real
                    // way to get and delete keys recursively
                    // again - so we need to add them with the
                    // same value as the key name
                    if (groups.Count > 0)
                    {
                        RegistryKey rKey =
                            appRegKey.CreateSubKey("Groups");
                        using (rKey)
                        {
                            foreach (string grpRegKeyName in groups)
                            {
                                rKey.SetValue(
                                    grpRegKeyName,
                                    grpRegKeyName,
                                    RegistryValueKind.String
                                );
                            }
                        }
                    }
                }
            }

            return true;
        }

        // Method to remove all registry entries related to our application
        private static bool RemoveDemandLoadingEntries(
            string appName, bool currentUser)
        {
            // First get the relevant key for the current AutoCAD version

            try
            {
                // Any failure returns false. This includes a missing Applications key, an app key
                // that does not exist, and no write access to the local machine hive.
                string sAcadKey =
                    GetAutoCADKey();

                // We need write rights this time around
                RegistryKey usrRegKey =
                    (currentUser ? Registry.CurrentUser : Registry.LocalMachine);

                // Now get the key containing the AutoCAD applications
                RegistryKey acadRegKey =
                    usrRegKey.OpenSubKey(
                        sAcadKey + "\\Applications",
                        true
                    );

                using (acadRegKey)
                {
                    // Delete the application key, if it exists
                    acadRegKey.DeleteSubKeyTree(appName);
                }
            }
            catch
            {
                return false;
            }

            // And return
            return true;
        }

        // Gets the right key for the current user's installed version of
        // AutoCAD.
        private static string GetAutoCADKey()
        {
            // Follows CurVer twice: the AutoCAD key names a release key, and that key's CurVer
            // names the product key. Returns "" when either CurVer value is missing.
            RegistryKey user = Registry.CurrentUser;
            string acad = "Software\\Autodesk\\AutoCAD";
            RegistryKey regKey = user.OpenSubKey(acad);
            using (regKey)
            {
                // Retrieve the value from the CurVer key
                string val = regKey.GetValue("CurVer") as string;
                if (val == null)
                {
                    return "";
                }
                RegistryKey regVerKey = regKey.OpenSubKey(val);
                using (regVerKey)
                {
                    val = regVerKey.GetValue("CurVer") as string;
                    if (val == null)
                    {
                        return "";
                    }
                    RegistryKey regAcadKey = regVerKey.OpenSubKey(val);
                    using (regAcadKey)
                    {
                        // Removes the hive prefix. For example, "HKEY_CURRENT_USER" is 17
                        // characters, so 18 characters are cut, including the backslash.
                        string keyName =
                            regAcadKey.Name.Substring(
                                user.Name.Length + 1
                            );

                        return keyName;
                    }
                }
            }
        }
    }
}
