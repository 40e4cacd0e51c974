/*
 * Provides a Grid that acts as a document content container with plain default IDocumentContent
 * state: empty type and ID, no source, not modified, not printable, not editable and not locked.
 * The ID can be set only through InitDocument, and the modified and editable flags only by
 * subclasses. The lock is a single volatile flag switched by BeginContentLock and EndContentLock.
 */
using System.Windows.Controls;

using PELBEZA.ProgramFrame.DN4.DocumentContent;

namespace PELBEZA.ProgramFrame.DN4.Default.DocumentContent
{
    public class DefaultDocumentContentWrapper : Grid, IDocumentContent
    {
        public DefaultDocumentContentWrapper()
        {
            this.DocumentContentType = string.Empty;
            this.DocumentContentID = string.Empty;
            this.DocumentContentSource = null;
            this.IsContentModified = false;            
            this.IsContentPrintable = false;
            this.IsContentEditable = false;
        }

        #region IDocumentContent Members

        public string DocumentContentType
        {
            get;
            set;
        }

        public string DocumentContentID
        {
            get;
            private set;
        }

        public object DocumentContentSource
        {
            get;
            set;
        }

        public virtual bool IsContentModified
        {
            get;
            protected set;
        }

        public bool IsContentPrintable
        {
            get;
            set;
        }

        /// <summary>
        /// volatile so that a read on another thread sees the latest lock write; the flag does not
        /// count calls, so one EndContentLock clears it after any number of BeginContentLock calls.
        /// </summary>
        private volatile bool pIsContentLocked;
        public bool IsContentLocked
        {
            get { return pIsContentLocked; }
        }

        public virtual bool IsContentEditable
        {
            get;
            protected set;
        }                

        public void InitDocument(string ID)
        {
            this.DocumentContentID = ID;
        }

        public void BeginContentLock()
        {
            this.pIsContentLocked = true;
        }

        public void EndContentLock()
        {
            this.pIsContentLocked = false;
        }

        /// <summary>
        /// Ignores every property name and value; GetDocumentProperty likewise returns null for all
        /// names.
        /// </summary>
        public virtual void SetDocumentProperty(string PropertyName, object PropertyValue)
        {
        }

        public virtual object GetDocumentProperty(string PropertyName)
        {
            return null;
        }

        #endregion
    }
}
