namespace ElvoTor.Utils.Search
{
    using System;

    /// <summary>
    /// Handed to the view model when the search text is cleared.
    /// </summary>
    public class ResetSearchEventArgs<T> : EventArgs
    {
    }
}
