/*
 * Reads and writes service types attached to work posts (TIPOSDEATENDIMENTOPOSTODETRABALHO). One
 * private builder, PreparaSQLGet, produces the SELECT for every read and appends an AND filter for
 * each optional key it is given. The public readers differ only in which keys they pass and
 * whether they map all rows or just one. Save and delete go straight to the base class without
 * stamping any fields.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Objeto de acesso a dados para a tabela TIPOSDEATENDIMENTOPOSTODETRABALHO
    /// </summary>
    public class TiposDeAtendimentoPostoDeTrabalhoDAO : AbstractDAO<TiposDeAtendimentoPostoDeTrabalho>
    {
        public TiposDeAtendimentoPostoDeTrabalhoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        private void PreparaSQLGet(ISQLQuery oSQL,
                                   long? IDTiposDeAtendimentoPostoDeTrabalho = null,
                                   long? IDPostoDeTrabalho = null)
        {
            // WHERE 1 = 1 lets each optional filter be appended with AND without checking whether
            // it is the first condition. With no key given, the query returns the whole table.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null) + @"
                            FROM TIPOSDEATENDIMENTOPOSTODETRABALHO
                           WHERE 1 = 1 ";

            if (IDTiposDeAtendimentoPostoDeTrabalho.HasValue)
            {
                // Keys are long values formatted straight into the SQL text rather than bound as
                // parameters.
                oSQL.SQL += string.Format(" AND IDTIPOSDEATENDIMENTOPOSTODETRABALHO = {0} ", IDTiposDeAtendimentoPostoDeTrabalho);
            }
            if (IDPostoDeTrabalho.HasValue)
            {
                // With only IDPostoDeTrabalho = 7 given, the SQL ends in "WHERE 1 = 1  AND
                // IDPOSTODETRABALHO = 7 ".
                oSQL.SQL += string.Format(" AND IDPOSTODETRABALHO = {0} ", IDPostoDeTrabalho);
            }
        }

        public async Task<List<TiposDeAtendimentoPostoDeTrabalho>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // No keys are passed, so every row of the table is read.
                PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<TiposDeAtendimentoPostoDeTrabalho>();
            }
        }
        /// <summary>
        /// Grava a instância da entidade TIPOSDEATENDIMENTOPOSTODETRABALHO no banco de dados
        /// </summary>
        public void Salvar(TiposDeAtendimentoPostoDeTrabalho TiposDeAtendimentoPostoDeTrabalho)
        {


            SaveChanges(TiposDeAtendimentoPostoDeTrabalho);
        }

        /// <summary>
        /// Exclui uma instância da entidade TIPOSDEATENDIMENTOPOSTODETRABALHO do banco de dados
        /// </summary>
        public void Excluir(long IDTiposDeAtendimentoPostoDeTrabalho)
        {
            Remove(IDTiposDeAtendimentoPostoDeTrabalho);
        }

        public List<TiposDeAtendimentoPostoDeTrabalho> GetListPorPostoDeTrabalho(long IDPostoDeTrabalho)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL: oSQL, IDTiposDeAtendimentoPostoDeTrabalho: null, IDPostoDeTrabalho: IDPostoDeTrabalho);

                return oSQL.Open<TiposDeAtendimentoPostoDeTrabalho>();
            }
        }

        /// <summary>
        /// The argument is used as the IDTIPOSDEATENDIMENTOPOSTODETRABALHO filter, and only the
        /// first row is mapped, through OpenFirstOrDefaultAsync.
        /// </summary>
        public async Task<TiposDeAtendimentoPostoDeTrabalho> GetAsync(long IDPostoDeTrabalho)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL: oSQL, IDTiposDeAtendimentoPostoDeTrabalho: IDPostoDeTrabalho);

                return await oSQL.OpenFirstOrDefaultAsync<TiposDeAtendimentoPostoDeTrabalho>();
            }
        }

    }
}
