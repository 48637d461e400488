namespace RalreRo.Tests
{
    using System;
    using Microsoft.Win32;
    using Xunit;

    /// <summary>
    /// The COM wrapper (002) as the program (003) calls it, on a machine with no AutoCAD and no COM.
    /// </summary>
    [Collection("Registry")]
    public class ComWrapperTests
    {
        private const string C_REG_DIR_ROT = @"HKEY_CURRENT_USER\Software\CalveTia\Ralrero";

        public ComWrapperTests()
        {
            // The wrapper's constructor reads its directories from the key the program writes.
            Registry.SetValue(C_REG_DIR_ROT, "plugin_directory", AppDomain.CurrentDomain.BaseDirectory.Replace('\\', '/'));
        }

        [Fact]
        public void StartAutocad_WithoutAutoCAD_ReportsError()
        {
            var acad = new Acad2022.Autocad_interop_2022();

            Assert.False(acad.StartAutocad("2022"));
            Assert.StartsWith("Error - StartAutocad - ", acad.Last_Error);
            Assert.StartsWith("Error - StartAutocad - ", acad.Last_Error_Message);
        }

        [Fact]
        public void FindActivAutocad_WithoutAutoCAD_ReturnsFalse()
        {
            Assert.False(new Acad2022.Autocad_interop_2022().FindActivAutocad());
        }
    }
}
