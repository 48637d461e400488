namespace Ralrero
{
    /// <summary>
    /// The registry key of the user's settings, as a full path and as its root hive.
    /// </summary>
    public static class MyTexts
    {
        public const string StrReg_cmLocation_Root = "HKEY_CURRENT_USER\\";
        public const string StrReg_cmLocation_Key = ProgramSetting.C_REG_CU_DIR_ROT;
        public const string StrReg_cmLocation_User = ProgramSetting.C_REG_CU_DIR_ROT;
    }
}
