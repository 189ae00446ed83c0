/*
 * Reads and saves financial evaluation rows of AVALIACAOFINANCEIRAAPLICADA. A private builder
 * assembles the SELECT used both for listing every row and for fetching one by machine-evaluation
 * ID, and saving records the current user as evaluator before the base class persists the entity.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class AvaliacaoFinanceiraAplicadaDAO : AbstractDAO<AvaliacaoFinanceiraAplicada>
    {
        public AvaliacaoFinanceiraAplicadaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDAvaliacaoMaquinaAplicada)
        {
            // The constant condition 1 = 1 lets the optional filter be appended with AND, whether
            // or not it is used.
            oSQL.SQL = @"  SELECT 
	                            " + GetStringPersistableAttributes() + @" 
                            FROM 
	                            AVALIACAOFINANCEIRAAPLICADA 
                            WHERE 
	                            1 = 1 
                            ";

            // When no ID is given the query returns every row, as GetList needs; otherwise it is
            // limited to that machine evaluation.
            if (IDAvaliacaoMaquinaAplicada.HasValue)
            {
                oSQL.SQL += " AND IDAVALIACAOMAQUINAAPLICADA = @IDAVALIACAOMAQUINAAPLICADA";
                oSQL.ParamByName["IDAVALIACAOMAQUINAAPLICADA"] = IDAvaliacaoMaquinaAplicada.Value;
            }
        }

        public List<AvaliacaoFinanceiraAplicada> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, null);

                return oSQL.Open<AvaliacaoFinanceiraAplicada>();
            }
        }

        /// <summary>
        /// Filters by machine-evaluation ID, not by the record's own key, and keeps only the first
        /// row returned.
        /// </summary>
        public AvaliacaoFinanceiraAplicada Get(long IDAvaliacaoMaquinaAplicada)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDAvaliacaoMaquinaAplicada);

                return oSQL.OpenFirstOrDefault<AvaliacaoFinanceiraAplicada>();
            }
        }

        public void Salvar(AvaliacaoFinanceiraAplicada avaliacaoFinanceiraAplicada)
        {
            // The evaluator is overwritten with the current user on each save, whether the record
            // is new or already stored.
            avaliacaoFinanceiraAplicada.IDUsuarioAvaliador = Contexto.Instance.IDUsuario;
            SaveChanges(avaliacaoFinanceiraAplicada);
        }

    }
}
