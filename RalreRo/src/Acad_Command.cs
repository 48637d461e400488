using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralrero
{
    /// <summary>
    /// Representerar ett gränssnitts kommando för AutoCAD:s programversion.
    /// </summary>
    public class Acad_Command
    {
        public string autocad_version;
        public List<string> Command_List;
        private Dictionary<string, string> Command_Toltip;
        private Dictionary<string, string> Command_URL;
        private Dictionary<string, string> Command_Typ;

        /// <summary>
        /// Skapar en ny instans av Acad_Command med den angivna versionen av AutoCAD.
        /// </summary>
        /// <param name="this_version">Den AutoCAD versionen.</param>
        public Acad_Command(string this_version)
        {
            this.autocad_version = this_version;
            this.Command_Toltip = new Dictionary<string, string>();
            this.Command_URL = new Dictionary<string, string>();
            this.Command_List = new List<string>();
            this.Command_Typ = new Dictionary<string, string>();
        }

        /// <summary>
        /// Metoden lägger till ett gränssnitts kommando för programversionen.
        /// </summary>
        /// <param name="p_comand">The command name.</param>
        /// <param name="p_toltip">The tooltip text.</param>
        /// <param name="p_url">The URL.</param>
        /// <param name="p_type">The type.</param>
        public void Add_Command(string p_comand, string p_toltip, string p_url, string p_type)
        {
            // The list and the three dictionaries are filled together; a duplicate name is added
            // to the list first, and then the first dictionary throws, so the list gets an extra
            // entry.
            this.Command_List.Add(p_comand);
            this.Command_Toltip.Add(p_comand, p_toltip);
            this.Command_URL.Add(p_comand, p_url);
            this.Command_Typ.Add(p_comand, p_type);
        }
        /// <summary>
        /// Metoden kontrollerar om ett gränssnitts kommando finns för en programversion.
        /// </summary>
        /// <param name="p_command">The command to check.</param>
        /// <returns>True if the command exists; otherwise, false.</returns>
        public bool Exist(string p_command)
        {
            // Lookup is by exact, case-sensitive command name.
            if (this.Command_List.Contains(p_command))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Retrieves the tooltip for a given command.
        /// </summary>
        /// <param name="p_command">The command.</param>
        /// <returns>The tooltip for the given command.</returns>
        public string Get_Toltip(string p_command)
        {
            // An unknown command gives an empty string, not an exception, and the same holds for
            // URL and type.
            if (this.Command_Toltip.ContainsKey(p_command))
                return this.Command_Toltip[p_command];
            else
                return "";
        }
        /// <summary>
        /// Gets the URL for a given command.
        /// </summary>
        /// <param name="p_command">The command.</param>
        /// <returns>The URL for the given command.</returns>
        public string Get_Url(string p_command)
        {
            if (this.Command_URL.ContainsKey(p_command))
                return this.Command_URL[p_command];
            else
                return "";
        }
        /// <summary>
        /// Gets the type of the specified command.
        /// </summary>
        /// <param name="p_command">The command.</param>
        /// <returns>The type of the command.</returns>
        public string Get_Type(string p_command)
        {
            if (this.Command_Typ.ContainsKey(p_command))
                return this.Command_Typ[p_command];
            else
                return "";
        }
    }

}
