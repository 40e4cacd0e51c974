/*
 * Keeps a registry of actions keyed by name, ignoring case, and forwards execute, abort and option
 * calls to the action registered under a given name. Every forwarding method here goes through the
 * indexer, so an unknown name raises the dictionary's KeyNotFoundException, except SupportOption,
 * which catches any exception and reports false. Register and Unregister throw
 * InvalidOperationException on a duplicate or a missing name.
 */
using System;
using System.Collections.Generic;

namespace PELBEZA.ProgramFrame.DN4.Actions
{
    public class ActionManager
    {
        /// <summary>
        /// The comparer is ordinal and case-insensitive, so "Save" and "SAVE" refer to the same
        /// entry and cannot both be registered.
        /// </summary>
        readonly Dictionary<String, IAction> pRegistredActions = new Dictionary<string, IAction>(StringComparer.OrdinalIgnoreCase);

        public IAction this[String ActionName]
        {
            get { return pRegistredActions[ActionName]; }
        }

        public ActionResult Execute(string ActionName, object Parameter)
        {
            return this[ActionName].Execute(Parameter);
        }

        public ActionResult Execute(string ActionName)
        {
            return this[ActionName].Execute();
        }

        public void Abort(String ActionName)
        {
            this[ActionName].Abort();
        }


        public bool SupportOption(string ActionName,string OptionKey)
        {
            try
            {
                // Returns false, rather than throwing, both when no action is registered under
                // ActionName and when the action's own check throws.
                return this[ActionName].SupportOption(OptionKey);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void SetOption(string ActionName, string OptionKey, object OptionValue)
        {
            this[ActionName].SetOption(OptionKey, OptionValue);
        }

        public virtual object GetOption(String ActionName, string OptionKey)
        {
            return this[ActionName].GetOption(OptionKey);
        }


        public void Register(IAction Action)
        {
            if (pRegistredActions.ContainsKey(Action.Name))
                throw new InvalidOperationException(String.Format("Es ist bereits eine Aktion mit der Bezeichnung \"{0}\" registriert.",Action.Name));

            pRegistredActions.Add(Action.Name, Action);
        }

        public void Unregister(IAction Action)
        {
            if (!pRegistredActions.ContainsKey(Action.Name))
                throw new InvalidOperationException(String.Format("Es ist keine Aktion mit der Bezeichnung \"{0}\" registriert.", Action.Name));

            pRegistredActions.Remove(Action.Name);
        }

        public void Unregister(String Name)
        {
            if (!pRegistredActions.ContainsKey(Name))
                throw new InvalidOperationException(String.Format("Es ist keine Aktion mit der Bezeichnung \"{0}\" registriert.", Name));

            pRegistredActions.Remove(Name);
        }
    }
}
