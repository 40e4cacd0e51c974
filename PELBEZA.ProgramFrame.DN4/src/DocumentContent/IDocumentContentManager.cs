using System;

namespace PELBEZA.ProgramFrame.DN4.DocumentContent
{
    /// <summary>
    /// Keeps open document contents addressed by string ID. The selection can be set either by
    /// object or by ID.
    /// </summary>
    public interface IDocumentContentManager
    {
        IDocumentContent SelectedDocumentContent { get; set; }
        string SelectedDocumentContentID { get; set; }

        IDocumentContent GetDocumentContent(String ID);

        /// <summary>
        /// Erstellt einen neuen DocumentContent
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="header"></param>
        /// <param name="content"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        string NewDocumentContent(string ID,
                                  object header,
                                  IDocumentContent content,
                                  params object[] args);

        /// <summary>
        /// Erstellt ein neuen DocumentContent über eine Parameterübergabe
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="command"></param>
        /// <param name="header"></param>
        /// <param name="args">zusätzliche Parameter (je nach Content)</param>
        /// <returns></returns>
        string NewDocumentData(string ID,
                               string command,
                               object header,
                               params object[] args);


        /// <summary>
        /// Removal by object or by ID. The bool reports whether anything matched.
        /// </summary>
        bool RemoveDocumentContent(IDocumentContent content);

        bool RemoveDocumentContent(string id);

        /// <summary>
        /// Hide and Show change visibility only; removal is separate.
        /// </summary>
        bool HideDocumentContent(string id);

        bool ShowDocumentContent(string id, object parameter);

        void ClearDocumentContents();

        string GetDocumentContentID(IDocumentContent content);

        /// <summary>
        /// Property access by document ID, the counterpart of the per-content methods on
        /// IDocumentContent.
        /// </summary>
        void SetDocumentProperty(string ID, string PropertyName, object PropertyValue);
        object GetDocumentProperty(string ID, string PropertyName);
    }
}
