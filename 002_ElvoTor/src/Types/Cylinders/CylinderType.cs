namespace ElvoTor.Types.Cylinders
{
    /// <summary>
    /// Make-up of a cylinder's two sides: E electronic, M mechanical, _ no side, X any.
    /// </summary>
    public enum CylinderType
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
        EX
    }
}
