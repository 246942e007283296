namespace ElvoTor.DataModel.Lists.RemoteList
{
    /// <summary>
    /// Kind of row of the remote list.
    /// </summary>
    public enum RemoteListItemType
    {
        Controller,
        RemotePD
    }
}
