/*
 * Provides the shared base for actions: a name and two capability flags fixed at construction,
 * three events raised through protected OnX methods, and a parameterless Execute that forwards
 * null to the abstract Execute(object). Subclasses implement Execute and Abort, call
 * OnBeginExecute and OnEndExecute around their work, and override GetOptionKeys, SetOption and
 * GetOption to expose settings by key. The base option methods report no keys, store nothing and
 * return null.
 */
using System.Windows.Controls;
using PELBEZA.ProgramFrame.DN4.Actions;

namespace PELBEZA.ProgramFrame.DN4.Default.Actions
{
    public abstract class BaseAction : IAction
    {        

        public BaseAction(string Name, bool IsThreaded, bool IsAbortSupported)
        {
            this.Name = Name;
            this.IsThreaded = IsThreaded;
            this.IsAbortSupported = IsAbortSupported;
        }

        public string Name
        {
            get;
            private set;
        }

        public bool IsThreaded
        {
            get;
            private set;
        }

        public bool IsAbortSupported
        {
            get;
            private set;
        }

        public abstract ActionResult Execute(object parameter);

        public abstract void Abort();

        /// <summary>
        /// Backing delegate for BeginExecute; the explicit add and remove accessors combine
        /// handlers into these private fields, so only this class and subclasses, through the OnX
        /// methods, can raise the events.
        /// </summary>
        private ActionEventHandler evBeginExecute;

        private ActionEndEventHandler evEndExecute;

        private ActionErrorEventHandler evError;

        public event ActionEventHandler BeginExecute
        {
            add { evBeginExecute += value; }
            remove { evBeginExecute -= value; }
        }

        public event ActionEndEventHandler EndExecute
        {
            add { evEndExecute += value; }
            remove { evEndExecute -= value; }
        }

        public event ActionErrorEventHandler Error
        {
            add { evError += value; }
            remove { evError -= value; }
        }

        protected virtual void OnBeginExecute(ActionEventArgs args)
        {
            // The null check skips the call when nobody is subscribed; handlers run synchronously,
            // so an exception from one propagates to whoever called OnBeginExecute.
            if (evBeginExecute != null)
                evBeginExecute(this, args);
        }

        protected virtual void OnEndExecute(ActionEndEventArgs args)
        {
            if (evEndExecute != null)
                evEndExecute(this, args);
        }
        
        protected virtual void OnError(ActionErrorEventArgs args)
        {
            if (evError != null)
                evError(this, args);
        }

        public virtual ActionResult Execute()
        {
            return this.Execute(null);
        }

        public virtual string[] GetOptionKeys()
        {
            return null;
        }

        /// <summary>
        /// Compares Key with each entry of GetOptionKeys ignoring case, so "filter" matches
        /// "Filter"; because the base GetOptionKeys returns null, this is false for every key
        /// unless a subclass overrides it.
        /// </summary>
        public virtual bool SupportOption(string Key)
        {
            string[] keys = this.GetOptionKeys();
            if (keys == null || keys.Length == 0)
                return false;

            foreach (string k in keys)
            {
                if (string.Compare(Key, k, true) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Ignores every key and value; subclass overrides fall through to here for keys they do
        /// not handle.
        /// </summary>
        public virtual void SetOption(string Key, object Value)
        {
            return;
        }

        public virtual object GetOption(string Key)
        {
            return null;
        }

    }

}
