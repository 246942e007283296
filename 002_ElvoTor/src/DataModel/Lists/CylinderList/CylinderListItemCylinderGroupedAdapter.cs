namespace ElvoTor.DataModel.Lists.CylinderList
{
    /// <summary>
    /// Represents a cylinder of a cylinder group, listed under its group.
    /// </summary>
    public class CylinderListItemCylinderGroupedAdapter : CylinderListItemCylinderAdapter
    {
        public CylinderListItemCylinderGroupedAdapter(Cylinder cylinder)
            : base(cylinder, CylinderListItemType.CylinderGrouped)
        {
        }
    }
}
