/*
 * Reads and changes PostgreSQL view definitions through the shared query helper in Contexto.Util,
 * opening one query object per call and disposing it when the call ends. The list methods read
 * plain views from INFORMATION_SCHEMA and materialized views from PG_MATVIEWS, sorted by name.
 * Each create method takes one of those records and builds a view of the other kind from its
 * stored name and definition. The index check and index script go with the refresh method, since
 * PostgreSQL needs a unique index on a materialized view before it can refresh it concurrently.
 */
using CRM.DAO.contexto;
using CRM.Entidades.entidades;
using CRM.Entidades.utils;
using CRM.Entidades.utils.tabela;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CRM.DAO.dao
{
    public class ViewsDAO
    {
        public ViewsDAO() { }

        public List<Views> GetList()
        {
            using (var Q = Contexto.Util.SQLQueryNewInstance(null, true, false))
            {
                // The schema filter drops PostgreSQL's system views, so only user-defined views
                // are listed.
                Q.SQL = "SELECT * FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_SCHEMA NOT IN ('information_schema', 'pg_catalog')";
                // If Open returns null, the method returns null, not an empty list.
                return Q.Open<Views>()?.OrderBy(i => i.Table_Name).ToList();
            }
        }

        public List<ViewsMaterializadas> GetListMaterializadas()
        {
            using (var Q = Contexto.Util.SQLQueryNewInstance(null, true, false))
            {
                Q.SQL = "SELECT * FROM PG_MATVIEWS";
                return Q.Open<ViewsMaterializadas>()?.OrderBy(i => i.MatViewName).ToList();
            }
        }

        public void CriarMaterializada(Views view)
        {
            using (var Q = Contexto.Util.SQLQueryNewInstance(null, false, false))
            {
                // IF NOT EXISTS turns a repeated call for the same name into a no-op instead of an
                // error.
                Q.SQL = "CREATE MATERIALIZED VIEW IF NOT EXISTS " + view.Table_Name + " AS " + view.View_Definition;
                Q.ExecSQL();
            }
        }

        public void Criar(ViewsMaterializadas view)
        {
            using (var Q = Contexto.Util.SQLQueryNewInstance(null, false, false))
            {
                // The materialized view's name and definition become a plain view here.
                Q.SQL = "CREATE VIEW " + view.MatViewName + " AS " + view.Definition;
                Q.ExecSQL();
            }
        }

        public void Criar(Views view)
        {
            using (var Q = Contexto.Util.SQLQueryNewInstance(null, false, false))
            {
                Q.SQL = "CREATE VIEW " + view.Table_Name + " AS " + view.View_Definition;
                Q.ExecSQL();
            }
        }

        public bool VerificarSeIndiceExiste(string Tabela, string Indice)
        {
            using (var Q = Contexto.Util.SQLQueryNewInstance(null, false, false))
            {
                // The alias VALORSTRING lets the row map onto EntidadeGenerica.
                Q.SQL = @"SELECT INDEXNAME AS VALORSTRING 
                               FROM PG_INDEXES 
                              WHERE TABLENAME = @TABLENAME 
                                AND INDEXNAME = @INDEXNAME";

                Q.ParamByName["TABLENAME"] = Tabela;
                Q.ParamByName["INDEXNAME"] = Indice;
                // A null result counts as zero rows, so it reports that the index does not exist.
                return (Q.Open<EntidadeGenerica>()?.Count ?? 0) > 0;
            }
        }

        public void CriaIndice(string Script)
        {
            using (var Q = Contexto.Util.SQLQueryNewInstance(null, false, false))
            {
                Q.SQL = Script;
                Q.ExecSQL();
            }
        }

        public void Atualizar(ViewsMaterializadas view, bool Concorrentemente = true)
        {
            using (var Q = Contexto.Util.SQLQueryNewInstance(null, false, false))
            {
                // With the default true, a view named vw gives "REFRESH MATERIALIZED VIEW
                // CONCURRENTLY vw", which needs a unique index on vw. With false, the empty string
                // leaves only an extra space.
                Q.SQL = "REFRESH MATERIALIZED VIEW " + (Concorrentemente ? "CONCURRENTLY" : "") + " " + view.MatViewName;
                Q.ExecSQL();
            }
        }

        /// <summary>
        /// The true flag makes any call to this method a compile error.
        /// </summary>
        [Obsolete("Este método não deve ser utilizado!", true)]
        public void Remover(Views view)
        {
            using (var Q = Contexto.Util.SQLQueryNewInstance(null, false, false))
            {
                Q.SQL = "DROP VIEW IF EXISTS " + view.Table_Name;
                Q.ExecSQL();
            }
        }

        [Obsolete("Este método não deve ser utilizado!", true)]
        public void RemoverMaterializada(ViewsMaterializadas view)
        {
            using (var Q = Contexto.Util.SQLQueryNewInstance(null, false, false))
            {
                Q.SQL = "DROP MATERIALIZED VIEW IF EXISTS " + view.MatViewName;
                Q.ExecSQL();
            }
        }
    }
}
