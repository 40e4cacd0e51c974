/*
 * Holds one row of an NC program for the editor as a bindable object: row number, G function,
 * parameter text, comment and mask. Each property setter stores the value and then raises
 * PropertyChanged with that property's own name, so bound views refresh on each assignment.
 */
using System;
using System.ComponentModel;

namespace Elstep_4_Editor.DocumentContent
{
    public class NCProgramEditorItem: INotifyPropertyChanged
    {
        /// <summary>
        /// Klassenkonstruktor
        /// </summary>
        public NCProgramEditorItem()
        {
            // These assignments go through the setters, but no handler can be attached yet, so no
            // events fire. A new row starts at row 0 with G function 99 and empty, non-null texts.
            RowNumber = 0;
            GFunction = 99;
            Parameter = String.Empty;
            Comment = String.Empty;
            Mask = String.Empty;
        }

        private Int32 pRowNumber;
        public Int32 RowNumber
        {
            get { return pRowNumber; }
            set 
            { 
                pRowNumber = value;
                // Raised on every assignment, even when the value is unchanged. The name string
                // must match the property name exactly for bindings to pick up the change.
                OnPropertyChanged("RowNumber");
            }
        }

        private Int32 pGFunction;
        public Int32 GFunction
        {
            get { return pGFunction; }
            set 
            { 
                pGFunction = value;
                OnPropertyChanged("GFunction");
            }
        }

        private String pParameter;
        public String Parameter
        {
            get { return pParameter; }
            set 
            { 
                pParameter = value;
                OnPropertyChanged("Parameter");
            }
        }

        private String pComment;
        public String Comment
        {
            get { return pComment; }
            set 
            {
                pComment = value;
                OnPropertyChanged("Comment");
            }
        }

        private String pMask;
        public String Mask
        {
            get { return pMask; }
            set 
            { 
                pMask = value;
                OnPropertyChanged("Mask");
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Wenn ein Property geändert wurde, gibt dieses Ereignis den Namen des 
        /// Properties aus.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Löst das PropertyChanged-Ereignis aus.
        /// </summary>
        /// <param name="name">Name des Properties, das geändert wurde.</param>
        private void OnPropertyChanged(String name)
        {
            // The event is null until a handler subscribes, so this check lets the setters run on
            // an item that nobody observes.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion

    }
}
