/*
 * Keeps, for each table name, a highest-ID value and a last DataRow, stored in a Hashtable of
 * small CacheInfo entries. The setters create entries on demand, and the getters return -1 or null
 * for unknown names. Changing Enabled, or calling Clear, empties the whole map.
 */
namespace RennoMex.Data
{
    using System;
    using System.Data;
    using System.Collections;

    /// <summary>
    ///  Class to cache the ID of the last read datarow for every table, where an ID column exists. 
    ///  In this way reading out all tables can be substantially sped up.
    /// </summary>
    public class DbCache 
    {
        private bool enabled;
        /// <summary>
        /// Keyed by table name string, using default string equality, so lookups are case
        /// sensitive.
        /// </summary>
        private Hashtable tablenames = new Hashtable();

        /// <summary>
        /// A MaxId of -1 and a LastRow of null mark an entry with nothing recorded yet, matching
        /// what the getters return for unknown tables.
        /// </summary>
        private class CacheInfo
        {
            public int MaxId;
            public DataRow LastRow;
            public CacheInfo()
            {
                MaxId = -1;
                LastRow = null;
            }
        }
        
        /// <summary>
        /// Any change of value empties the cache first. Clear also sets enabled to false, which the
        /// assignment that follows then overrides. Setting the same value again keeps all entries.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                if (this.enabled != value)
                {
                    this.Clear();
                }
                this.enabled = value;
            }
        }

        /// <summary>
        /// Drops every entry and disables the cache; setting Enabled to true starts it again,
        /// empty.
        /// </summary>
        public void Clear()
        {
            this.enabled = false;
            this.tablenames.Clear();
        }

        /// <summary>
        /// Hashtable.Add throws ArgumentException if the name is already present; use SetMaxId or
        /// SetLastRow to change an existing entry.
        /// </summary>
        public void AddTable(string tableName)
        {
            CacheInfo info = new CacheInfo();
            info.MaxId = -1;
            this.tablenames.Add(tableName, info);
        }

        public void AddTable(string tableName, int maxId)
        {
            CacheInfo info = new CacheInfo();
            info.MaxId = maxId;
            this.tablenames.Add(tableName, info);
        }

        /// <summary>
        /// Removing an absent name does nothing, and the exception a null name raises is swallowed.
        /// </summary>
        public void DeleteTable(string tableName)
        {
            try
            {
                this.tablenames.Remove(tableName);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The Hashtable indexer returns null for a missing key, so absent names give false; the
        /// catch covers a null name.
        /// </summary>
        public bool Exists(string tableName)
        {
            try
            {
                CacheInfo info = (CacheInfo)tablenames[tableName];
                if (info != null)
                    return true;
                else
                    return false;
            }   
            catch (Exception)
            {
                return false;
            }
        }

        public int GetMaxId(string tableName)
        {
            try
            {
                CacheInfo info = (CacheInfo)tablenames[tableName];
                if (info != null)
                    return info.MaxId;
                else
                    return -1;
            }   
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Creates the entry if it is missing, so callers need not call AddTable first.
        /// </summary>
        public void SetMaxId(string tableName, int maxId)
        {
            if (!this.Exists(tableName))
                this.AddTable(tableName);

            CacheInfo info = (CacheInfo)tablenames[tableName];
            info.MaxId = maxId;
            tablenames[tableName] = info;
       }

        public DataRow GetLastRow(string tableName)
        {
            try
            {
                CacheInfo info = (CacheInfo)tablenames[tableName];
                if (info != null)
                    return info.LastRow;
                else
                    return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void SetLastRow(string tableName, DataRow maxRow)
        {
            if (!this.Exists(tableName))
                this.AddTable(tableName);

            CacheInfo info = (CacheInfo)tablenames[tableName];
            info.LastRow = maxRow;
            tablenames[tableName] = info;
        }
    }
}
