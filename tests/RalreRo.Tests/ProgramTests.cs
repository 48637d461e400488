namespace RalreRo.Tests
{
    using System;
    using Ralrero;
    using Xunit;

    /// <summary>
    /// The program's (003) rules that run without WPF: use counts, the update check's version
    /// comparison and the script editor's command list.
    /// </summary>
    public class ProgramTests
    {
        [Fact]
        public void GetActivity_CountsRunsAndFilesPerJobType()
        {
            var activity = new User_Activity();
            activity.Create_Zero_Data();

            activity.Add_Block(1, 3);
            activity.Add_Block(1, 2);
            activity.Add_Rename(1, 4);

            string[] lines = activity.GetActivity().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Contains("block_runs=2", lines);
            Assert.Contains("block_files=5", lines);
            Assert.Contains("rename_runs=1", lines);
            Assert.Contains("rename_files=4", lines);
            Assert.Contains("script_runs=0", lines);
        }

        [Theory]
        [InlineData("1.2.10.0", "1.2.9.0", true)]
        [InlineData("1.2.9.0", "1.2.9.0", false)]
        public void IsNewer_ComparesVersionsByParts(string latest, string running, bool expected)
        {
            Assert.Equal(expected, Update.IsNewer(latest, running));
        }

        [Fact]
        public void Add_Command_Duplicate_ThrowsAndKeepsFirstEntry()
        {
            var commands = new Acad_Command("2021");
            commands.Add_Command("LINE", "Draws lines", "http://localhost/help/line", "command");

            Assert.Throws<ArgumentException>(() => commands.Add_Command("LINE", "Other", "http://localhost/other", "sysvar"));
            Assert.True(commands.Exist("LINE"));
            Assert.Equal("Draws lines", commands.Get_Toltip("LINE"));
            Assert.Equal("http://localhost/help/line", commands.Get_Url("LINE"));
            Assert.Equal("command", commands.Get_Type("LINE"));
        }

        [Fact]
        public void UnknownCommand_IsNotFoundAndHasNoHelp()
        {
            var commands = new Acad_Command("2021");
            commands.Add_Command("LINE", "Draws lines", "http://localhost/help/line", "command");

            Assert.False(commands.Exist("CIRCLE"));
            Assert.Equal("", commands.Get_Toltip("CIRCLE"));
            Assert.Equal("", commands.Get_Url("CIRCLE"));
            Assert.Equal("", commands.Get_Type("CIRCLE"));
        }
    }
}
