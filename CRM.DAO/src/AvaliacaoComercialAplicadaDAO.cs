/*
 * Reads and saves commercial evaluation rows of AVALIACAOCOMERCIALAPLICADA. One private builder
 * prepares the SELECT both for the full list and for the lookup by machine-evaluation ID, and
 * saving stamps the evaluating user before the base class writes the record.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class AvaliacaoComercialAplicadaDAO : AbstractDAO<AvaliacaoComercialAplicada>
    {
        public AvaliacaoComercialAplicadaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDAvaliacaoMaquinaAplicada)
        {
            // The constant condition 1 = 1 lets the optional filter below be added with a plain
            // AND.
            oSQL.SQL = @"  SELECT 
	                            " + GetStringPersistableAttributes() + @" 
                            FROM 
	                            AVALIACAOCOMERCIALAPLICADA 
                            WHERE 
	                            1 = 1 
                            ";

            // A null ID leaves the query unfiltered, as GetList needs; a value limits it to that
            // machine evaluation.
            if (IDAvaliacaoMaquinaAplicada.HasValue)
            {
                oSQL.SQL += " AND IDAVALIACAOMAQUINAAPLICADA = @IDAVALIACAOMAQUINAAPLICADA";
                oSQL.ParamByName["IDAVALIACAOMAQUINAAPLICADA"] = IDAvaliacaoMaquinaAplicada.Value;
            }
        }

        public List<AvaliacaoComercialAplicada> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, null);

                return oSQL.Open<AvaliacaoComercialAplicada>();
            }
        }

        /// <summary>
        /// Looks up by the machine-evaluation ID rather than the record's own key, and returns only
        /// the first matching row.
        /// </summary>
        public AvaliacaoComercialAplicada Get(long IDAvaliacaoMaquinaAplicada)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDAvaliacaoMaquinaAplicada);

                return oSQL.OpenFirstOrDefault<AvaliacaoComercialAplicada>();
            }
        }

        public void Salvar(AvaliacaoComercialAplicada avaliacaoComercialAplicada)
        {
            // The current user is written as evaluator on every save, new or existing, replacing
            // any value the caller set.
            avaliacaoComercialAplicada.IDUsuarioAvaliador = Contexto.Instance.IDUsuario;
            SaveChanges(avaliacaoComercialAplicada);
        }

    }
}
