using System;

namespace PELBEZA.ProgramFrame.DN4.DocumentContent
{
    /// <summary>
    /// Interface für Document Content
    /// </summary>
    public interface IDocumentContent
    {

        /// <summary>
        /// Gibt den Type des Contents an
        /// </summary>
        String DocumentContentType { get; }

        /// <summary>
        /// Liefert die ID des Dokumentes im DocumentContent oder man weißt hier bekannt
        /// </summary>
        String DocumentContentID { get; }

        /// <summary>
        /// Die Quelle des Dokumentes                    
        /// </summary>
        object DocumentContentSource { get; }

        /// <summary>
        /// Dieser Wert gibt an ob der Inhalt des Dokumentes sich geändert hat und noch 
        /// gespeichert werden muss
        /// </summary>
        bool IsContentModified { get; }

        /// <summary>
        ///  Dieser Wert gibt an ob der Inhalt des Dokumentes gedruckt werden kann                     
        /// </summary>
        bool IsContentPrintable { get; }

        /// <summary>
        /// Lock state, changed through BeginContentLock and EndContentLock below.
        /// </summary>
        bool IsContentLocked { get; }

        bool IsContentEditable { get; }

        void SetDocumentProperty(string PropertyName, object PropertyValue);
        object GetDocumentProperty(string PropertyName);

        /// <summary>
        /// Binds the content to the ID that the manager uses to look it up.
        /// </summary>
        void InitDocument(string ID);

        /// <summary>
        /// Callers should pair each BeginContentLock with an EndContentLock.
        /// </summary>
        void BeginContentLock();

        void EndContentLock();
    }
}
