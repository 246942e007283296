namespace ElvoTor.DataModel.Lists.CylinderList
{
    /// <summary>
    /// Kind of row of the cylinder list: a cylinder on its own, a cylinder group, or a cylinder in
    /// a group.
    /// </summary>
    public enum CylinderListItemType
    {
        Cylinder,
        CylinderGroup,
        CylinderGrouped
    }
}
