/*
 * Declares a disposable tooltip manager: an indexer returns text by string id, and a shortcut
 * string comes per TooltipType.
 */
namespace ElvoTor.Managers.Tooltip.Interfaces
{
    using System;
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.Tooltip.Types;

    public interface ITooltipManager : IManagerBase, IDisposable
    {
        string this[string textID] { get; }

        string GetTooltipShortcut(TooltipType textID);
    }
}
