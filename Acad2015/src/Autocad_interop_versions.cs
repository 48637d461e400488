// The versions differ from 2015 only in the ProgID they start or attach to and in the plug-in
// file NETLOAD loads: 2021 and later load the plug-in built for them (RalreRo_IO_2122).
namespace Acad2016
{
    /// <summary>
    /// The class body holds only this constructor, so every other behaviour comes from
    /// Autocad_interop_2015 and a change there reaches all the version classes in this file.
    /// </summary>
    public class Autocad_interop_2016 : Acad2015.Autocad_interop_2015
    {
        public Autocad_interop_2016()
        {
            // The base constructor has already run when this line runs, so this ProgID replaces
            // whatever value the base set.
            AUTOCAD_VERSION = "AutoCAD.Application.20.1";
        }
    }
}

namespace Acad2017
{
    public class Autocad_interop_2017 : Acad2015.Autocad_interop_2015
    {
        public Autocad_interop_2017()
        {
            AUTOCAD_VERSION = "AutoCAD.Application.21";
        }
    }
}

namespace Acad2018
{
    public class Autocad_interop_2018 : Acad2015.Autocad_interop_2015
    {
        public Autocad_interop_2018()
        {
            AUTOCAD_VERSION = "AutoCAD.Application.22";
        }
    }
}

namespace Acad2019
{
    public class Autocad_interop_2019 : Acad2015.Autocad_interop_2015
    {
        public Autocad_interop_2019()
        {
            AUTOCAD_VERSION = "AutoCAD.Application.23";
        }
    }
}

namespace Acad2020
{
    /// <summary>
    /// The ProgID here differs from 2019's only in its last part, so the two strings must stay
    /// distinct for the right application to be found.
    /// </summary>
    public class Autocad_interop_2020 : Acad2015.Autocad_interop_2015
    {
        public Autocad_interop_2020()
        {
            AUTOCAD_VERSION = "AutoCAD.Application.23.1";
        }
    }
}

namespace Acad2021
{
    public class Autocad_interop_2021 : Acad2015.Autocad_interop_2015
    {
        public Autocad_interop_2021()
        {
            AUTOCAD_VERSION = "AutoCAD.Application.24";
            // This is assigned after the base constructor as well; 2016 to 2020 never assign
            // DLL_TO_LOAD and so keep the base value.
            DLL_TO_LOAD = "RalreRo_IO_2122.dll";
        }
    }
}

namespace Acad2022
{
    public class Autocad_interop_2022 : Acad2015.Autocad_interop_2015
    {
        public Autocad_interop_2022()
        {
            AUTOCAD_VERSION = "AutoCAD.Application.24.1";
            // This is the same plug-in file as 2021, so one build serves 2021, 2022 and 2023.
            DLL_TO_LOAD = "RalreRo_IO_2122.dll";
        }
    }
}

namespace Acad2023
{
    public class Autocad_interop_2023 : Acad2015.Autocad_interop_2015
    {
        public Autocad_interop_2023()
        {
            AUTOCAD_VERSION = "AutoCAD.Application.24.2";
            DLL_TO_LOAD = "RalreRo_IO_2122.dll";
        }
    }
}
