/*
 * Reads justification types (TIPODEJUSTIFICATIVA): the single-record getters share PreparaSQLGet
 * for their key filter, and GetByList searches descriptions, optionally only among active rows.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class TipoDeJustificativaDAO : AbstractDAO<Tipodejustificativa>
    {
        public TipoDeJustificativaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public Tipodejustificativa Get(long IDTipoDeJustificativa)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB);

            PreparaSQLGet(IDTipoDeJustificativa, oSQL);

            return oSQL.OpenFirstOrDefault<Tipodejustificativa>();
        }

        public async Task<Tipodejustificativa> GetAsync(long IDTipoDeJustificativa)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB);

            PreparaSQLGet(IDTipoDeJustificativa, oSQL);

            return await oSQL.OpenFirstOrDefaultAsync<Tipodejustificativa>();
        }

        /// <summary>
        /// The key is placed directly in the statement; Get and GetAsync share this builder, so
        /// their filter stays the same.
        /// </summary>
        private void PreparaSQLGet(long IDTipoDeJustificativa, ISQLQuery oSQL)
        {
            oSQL.SQL = $"SELECT {GetStringPersistableAttributes()} FROM TIPODEJUSTIFICATIVA WHERE IDTIPODEJUSTIFICATIVA = {IDTipoDeJustificativa}";
        }

        /// <summary>
        /// The search wraps ilike in % on both sides, so "fal" becomes "%fal%" and the default
        /// empty string matches every row with a non-null DESCRICAO; ILIKE ignores case. With
        /// SomenteAtivos only ATIVO = 1 is kept, so a NULL ATIVO is left out.
        /// </summary>
        public List<Tipodejustificativa> GetByList(string ilike = "", Boolean SomenteAtivos = false)
        {

            String SomenteAtivosCondicaoSql = String.Empty;

            if (SomenteAtivos)
            {
                SomenteAtivosCondicaoSql = "AND TIPODEJUSTIFICATIVA.ATIVO = 1 ";
            }

            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB);

            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} FROM TIPODEJUSTIFICATIVA 
                            WHERE TIPODEJUSTIFICATIVA.DESCRICAO ILIKE @ILIKE
                            {SomenteAtivosCondicaoSql} ";

            oSQL.ParamByName["ILIKE"] = "%" + ilike + "%";

            return oSQL.Open<Tipodejustificativa>();
        }

    }
}
