namespace SCCM_Client_Injector
{
    internal static class WqlText
    {
        //Escape a value for use inside a quoted WQL string literal
        public static string Escape(string value)
        {
            if (value == null)
                return null;
            // Backslashes are doubled first so the backslash added before each quote is not
            // doubled again.
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}
