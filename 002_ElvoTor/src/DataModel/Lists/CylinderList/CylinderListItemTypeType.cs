namespace ElvoTor.DataModel.Lists.CylinderList
{
    /// <summary>
    /// Type shown for a row of the cylinder list: a cylinder's type (its sides: E electronic, M
    /// mechanical, _ none), G for a cylinder group, and the kinds of group rows of the lockchart.
    /// </summary>
    public enum CylinderListItemTypeType
    {
        None,
        E_,
        _E,
        EE,
        EM,
        ME,
        M_,
        _M,
        MM,
        EX,
        G,
        CylinderGroup,
        CylinderGroupLocking,
        CylinderGroupSubGroup,
        CylinderGroupLockingSubGroup,
        CylinderGroupSkippedSubGroup
    }
}
