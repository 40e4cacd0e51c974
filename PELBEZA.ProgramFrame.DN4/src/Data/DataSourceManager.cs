/*
 * Registry of data sources keyed by their SourceName, ignoring case, from which items are fetched
 * by source name and key values. Unlike the action registry, lookups for an unknown name yield
 * null instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace PELBEZA.ProgramFrame.DN4.Data
{
    public class DataSourceManager
    {
        readonly Dictionary<String, IDataSource> pRegistredItems = new Dictionary<string, IDataSource>(StringComparer.OrdinalIgnoreCase);

        public IDataSource this[String DataSourceName]
        {
            get
            {
                if (!pRegistredItems.ContainsKey(DataSourceName))
                    return null;

                return pRegistredItems[DataSourceName];
            }
        }

        public void Register(IDataSource Item)
        {
            // Dictionary.Add throws ArgumentException when a source with the same name, in any
            // casing, is already registered.
            pRegistredItems.Add(Item.SourceName, Item);
        }

        public Boolean Unregister(String DataSourceName)
        {
            if (!pRegistredItems.ContainsKey(DataSourceName))
                return false;

            return pRegistredItems.Remove(DataSourceName);
        }

        public Object GetDataSourceItem(String DataSourceName, params object[] keys)
        {
            IDataSource DS = this[DataSourceName];
            if (DS == null)
                return null;

            return DS.GetItem(keys);
        }
    }
}
