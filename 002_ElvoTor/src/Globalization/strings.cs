namespace ElvoTor.Globalization
{
    /// <summary>
    /// Texts of the program's views.
    /// </summary>
    public static class strings
    {
        public const string UI_SET_PASSWORD_CAPTION_TXT = "ViewSetPassword";
    }
}
