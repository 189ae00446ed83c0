/*
 * Reads, saves and deletes PLANTIOPRODUTIVIDADE rows, each tying a planting record to a silo with
 * a volume percentage and a delivery forecast. Besides the shared PreparaSQLGet lookup and the
 * base-class save and delete, it lists a planting record's rows with the silo description
 * attached. It can also fill the same kind of objects from the ORIGINACAO rows of a crop plan for
 * a safra and property.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PlantioProdutividadeDAO : AbstractDAO<PlantioProdutividade>
    {
        public PlantioProdutividadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Rewrites the SELECT on each call and appends the key filter, with its parameter, only
        /// when a key is given.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDPlantioProdutividade = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM PLANTIOPRODUTIVIDADE
                           WHERE 1 = 1 ";
            if (IDPlantioProdutividade != null)
            {
                oSQL.SQL += " AND IDPLANTIOPRODUTIVIDADE = @IDPLANTIOPRODUTIVIDADE ";
                oSQL.ParamByName["IDPLANTIOPRODUTIVIDADE"] = IDPlantioProdutividade;
            }
        }

        public List<PlantioProdutividade> GetListPorPlantioColheita(long? IDPlantioColheita)
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // LEFT JOIN keeps rows that have no silo, and their DESCRICAOSILO comes back null.
                // The silo's DESCRICAO is read into the entity under that alias.
                _SQL.SQL = @"SELECT P.IDPLANTIOPRODUTIVIDADE, P.IDPLANTIOCOLHEITA, P.IDATENDIMENTO, P.IDSILO, P.PERCENTUALVOLUME, P.PREVISAOENTREGA, S.DESCRICAO AS DESCRICAOSILO
                               FROM PLANTIOPRODUTIVIDADE P
                               LEFT JOIN SILO S ON S.IDSILO = P.IDSILO
                              WHERE IDPLANTIOCOLHEITA = @IDPLANTIOCOLHEITA ";
                _SQL.ParamByName["IDPLANTIOCOLHEITA"] = IDPlantioColheita;

                return _SQL.Open<PlantioProdutividade>();
            }
        }

        public List<PlantioProdutividade> GetOriginacaoPorSafra(long IDSafra, long IDPropriedade)
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Reads originação data, not PLANTIOPRODUTIVIDADE rows. PERCENTUALAENTREGAR and
                // QUANTIDADEAENTREGAR are aliased to percentualvolume and previsaoentrega so they
                // load into the same fields. No IDPLANTIOPRODUTIVIDADE or IDPLANTIOCOLHEITA is
                // selected. The property filter goes through the crop plan's VINCULOIMOBILIARIO.
                _SQL.SQL = @"SELECT O.IDSILO, 
                                O.PERCENTUALAENTREGAR as percentualvolume, 
                                O.QUANTIDADEAENTREGAR as previsaoentrega,
                                S.DESCRICAO AS DESCRICAOSILO
                                FROM PLANODEINSUMO PI 
                                INNER JOIN ORIGINACAO O ON O.IDPLANODEINSUMO = PI.IDPLANODEINSUMO 
                                INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PI.IDVINCULOIMOBILIARIO 
                                LEFT JOIN SILO S ON S.IDSILO = O.IDSILO
                                WHERE PI.IDSAFRA = @IDSAFRA 
                                AND VI.IDPROPRIEDADE = @IDPROPRIEDADE ";
                _SQL.ParamByName["IDSAFRA"] = IDSafra;
                _SQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade;

                return _SQL.Open<PlantioProdutividade>();
            }
        }

        /// <summary>
        /// Get() with no key returns the first row of the whole table, not a specific one.
        /// </summary>
        public PlantioProdutividade Get(long? IDPlantioProdutividade = null)
        {
            using (ISQLQuery _SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(_SQL, IDPlantioProdutividade);
                return _SQL.OpenFirstOrDefault<PlantioProdutividade>();
            }
        }

        public void Salvar(PlantioProdutividade PlantioProdutividade)
        {
            SaveChanges(PlantioProdutividade);
        }

        /// <summary>
        /// Deletion by key is handed entirely to the base class's Remove.
        /// </summary>
        public void Excluir(long IDPlantioProdutividade)
        {
            Remove(IDPlantioProdutividade);
        }
    }
}
