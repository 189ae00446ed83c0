/*
 * Writes the application version string into the VERSION table through the base Repository's
 * Execute. Callers reach it through a single shared instance that is created on first use.
 */
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts.version;
using SQLite;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.arquitetura.repository.version
{
    public class VersionRepository : Repository, IVersionRepository
    {
        private static VersionRepository _Instance;

        /// <summary>
        /// Built on first access and then reused by every caller.
        /// </summary>
        public static VersionRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new VersionRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The statement has no WHERE clause, so it overwrites the VERSION column in every row. If
        /// the table is empty, nothing is stored.
        /// </summary>
        public void updateVersion(string version)
        {
            Execute("UPDATE VERSION SET VERSION = ?", new object[] { version }, false);
        }

        public bool Salvar(System.Version entity)
        {
            throw new NotImplementedException();
        }

        public bool Excluir(long ID)
        {
            throw new NotImplementedException();
        }

        public List<System.Version> Select()
        {
            throw new NotImplementedException();
        }

        public System.Version GetPorID(long ID)
        {
            throw new NotImplementedException();
        }
    }
}
