using System.Collections.Generic;

namespace RemoteOnAir.Interfaces
{
    public delegate void OnAPNameChangedHandler(string oldName, string newName);

    public delegate void OnAPRemovedHandler(string name);

    /// <summary>
    /// A part whose actions can be bound to shortcut keys; its actions are named after the provider.
    /// </summary>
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
