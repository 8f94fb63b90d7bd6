/*
 * Contract for a named action source. It lists its ActionDesc entries, runs one by name and
 * reports success. It raises events when renamed or removed.
 */
using System.Collections.Generic;

namespace RemoteOnAir.Interfaces
{
    public delegate void OnAPNameChangedHandler(string oldName, string newName);

    public delegate void OnAPRemovedHandler(string name);

    public interface IActionProvider
    {
        List<ActionDesc> getActionsList();

        bool executeAction(string actionName);

        string ProviderName
        {
            get;
            set;
        }

        event OnAPNameChangedHandler APNameChanged;

        event OnAPRemovedHandler APRemoved;
    }
}
