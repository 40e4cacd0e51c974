/*
 * Registry of document content managers under caller-chosen names, compared ignoring case. The
 * indexer returns null for unknown names, Register throws through Dictionary.Add on a duplicate
 * name, and Unregister returns false when the name is absent.
 */
using System;
using System.Collections.Generic;

namespace PELBEZA.ProgramFrame.DN4.DocumentContent
{
    public class DocumentContentManager
    {
        readonly Dictionary<String, IDocumentContentManager> pRegistredItems = new Dictionary<string, IDocumentContentManager>(StringComparer.OrdinalIgnoreCase);

        public IDocumentContentManager this[String Name]
        {
            get
            {
                if (!pRegistredItems.ContainsKey(Name))
                    return null;

                return pRegistredItems[Name];
            }
        }

        public void Register(String Name, IDocumentContentManager DCM)
        {
            pRegistredItems.Add(Name, DCM);
        }

        public Boolean Unregister(String Name)
        {
            if (!pRegistredItems.ContainsKey(Name))
                return false;

            return pRegistredItems.Remove(Name);
        }
    }
}
