/*
 * Handles SOLICITACAOREEMBOLSOPALESTRANTES rows that belong to one SOLICITACAOREEMBOLSOGERAL id.
 * It loads a row by key, finds one row by a partial DESCRICAO match, lists all rows of a general
 * record, and saves and removes rows. The custom queries bind their values as parameters; the
 * other methods delegate to GetGeneric, SaveChanges and Remove on AbstractDAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.DAO.dao
{ 
    public class SolicitacaoReembolsoPalestrantesDAO : AbstractDAO<SolicitacaoReembolsoPalestrantes>
    {
        public SolicitacaoReembolsoPalestrantesDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        public SolicitacaoReembolsoPalestrantes Get(long IDSolicitacaoReembolsoPalestrantes)
        {
            return GetGeneric(IDSolicitacaoReembolsoPalestrantes);
        }

        /// <summary>
        /// Matches only within one general record and ignores case, since ILIKE is PostgreSQL's
        /// case-insensitive LIKE.
        /// </summary>
        public SolicitacaoReembolsoPalestrantes GetPalestranteByDescricao(long IDSolicitacaoReembolsoGeral, string Descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("SR") + @" FROM SOLICITACAOREEMBOLSOPALESTRANTES SR
                            WHERE IDSOLICITACAOREEMBOLSOGERAL = @IDSOLICITACAOREEMBOLSOGERAL AND DESCRICAO ILIKE @DESCRICAO ";
                oSQL.ParamByName["IDSOLICITACAOREEMBOLSOGERAL"] = IDSolicitacaoReembolsoGeral;
                // Wrapping the value in % makes this a substring match, so ab finds a DESCRICAO of
                // XABY. A null Descricao concatenates to %%, which matches any non-null
                // description. A % or _ typed by the caller acts as a wildcard. When several rows
                // match, only one is returned.
                oSQL.ParamByName["DESCRICAO"] = "%" + Descricao + "%";
                return oSQL.OpenFirstOrDefault<SolicitacaoReembolsoPalestrantes>();
            }
        }

        public List<SolicitacaoReembolsoPalestrantes> GetPalestrantesByIDSolicitacaoReembolsoGeral(long IDSolicitacaoReembolsoGeral)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The alias here is SP, unlike SR in GetPalestranteByDescricao; each alias must
                // match its own FROM clause.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes(@"SP") + @" FROM SOLICITACAOREEMBOLSOPALESTRANTES SP
                            WHERE IDSOLICITACAOREEMBOLSOGERAL = @IDSOLICITACAOREEMBOLSOGERAL";
                oSQL.ParamByName["IDSOLICITACAOREEMBOLSOGERAL"] = IDSolicitacaoReembolsoGeral;
                return oSQL.Open<SolicitacaoReembolsoPalestrantes>();
            }
        }

        public async System.Threading.Tasks.Task<List<SolicitacaoReembolsoPalestrantes>> GetPalestrantesByIDSolicitacaoReembolsoGeralAsync(long IDSolicitacaoReembolsoGeral)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Same SQL and parameter as the blocking variant above; keep the two in step.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes(@"SP") + @" FROM SOLICITACAOREEMBOLSOPALESTRANTES SP
                            WHERE IDSOLICITACAOREEMBOLSOGERAL = @IDSOLICITACAOREEMBOLSOGERAL";
                oSQL.ParamByName["IDSOLICITACAOREEMBOLSOGERAL"] = IDSolicitacaoReembolsoGeral;
                return await oSQL.OpenAsync<SolicitacaoReembolsoPalestrantes>();
            }
        }

        public void Salvar(SolicitacaoReembolsoPalestrantes SolicitacaoReembolsoPalestrantes)
        {
            SaveChanges(SolicitacaoReembolsoPalestrantes);
        }

        public void Remover(long IDSolicitacaoReembolsoPalestrantes)
        {
            Remove(IDSolicitacaoReembolsoPalestrantes);
        }
    }
}
