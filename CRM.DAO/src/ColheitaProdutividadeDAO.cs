/*
 * Reads and writes COLHEITAPRODUTIVIDADE rows for ColheitaProdutividade through AbstractDAO, with
 * a fresh query object from Util.SQLQueryNewInstance for each method on the shared TransactionDB.
 * It can also build ColheitaProdutividade objects from the origination data of a season's input
 * plan, so one type carries both stored productivity and planned deliveries.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ColheitaProdutividadeDAO : AbstractDAO<ColheitaProdutividade>
    {

        public ColheitaProdutividadeDAO(ITransactionDB TransactionDB = null,
                              DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        private void PreparaSQLGet(ISQLQuery oSQL,
                                   long? IDColheitaProdutividade = null)
        {
            // WHERE 1 = 1 lets the optional ID filter be appended with AND. Without an ID, Get
            // returns the first row of the whole table, or null when it is empty.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null) + @"
                            FROM COLHEITAPRODUTIVIDADE
                           WHERE 1 = 1 ";

            if (IDColheitaProdutividade.HasValue)
            {
                oSQL.SQL += @" AND IDColheitaPRODUTIVIDADE = @IDCOLHEITAPRODUTIVIDADE ";
                oSQL.ParamByName["IDCOLHEITAPRODUTIVIDADE"] = IDColheitaProdutividade;
            }
        }

        public List<ColheitaProdutividade> GetListPorPlantioColheita(long? IDPlantioColheita)
        {
            using var oSQL = Util.SQLQueryNewInstance(TransactionDB);
            // The LEFT JOIN keeps productivity rows that have no matching silo, and their
            // DescricaoSilo is then null. A null IDPlantioColheita sent as SQL NULL matches no
            // rows.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}, S.DESCRICAO AS DescricaoSilo
                               FROM COLHEITAPRODUTIVIDADE P
                               LEFT JOIN SILO S ON S.IDSILO = P.IDSILO
                              WHERE IDPLANTIOCOLHEITA = @IDPLANTIOCOLHEITA ";
            oSQL.ParamByName["IDPLANTIOCOLHEITA"] = IDPlantioColheita;

            return oSQL.Open<ColheitaProdutividade>();
        }

        /// <summary>
        /// Reads no COLHEITAPRODUTIVIDADE rows. It takes each ORIGINACAO of the season's
        /// PLANODEINSUMO on the property and aliases the percentage and quantity to be delivered as
        /// PERCENTUALVOLUME and PREVISAOENTREGA, so they are returned as ColheitaProdutividade
        /// objects.
        /// </summary>
        public List<ColheitaProdutividade> GetOriginacaoPorSafra(long IDSafra,
                                                            long IDPropriedade)
        {
            using var oSQL = Util.SQLQueryNewInstance(TransactionDB);
            oSQL.SQL = $@"SELECT O.IDSILO, 
                                O.PERCENTUALAENTREGAR AS PERCENTUALVOLUME, 
                                O.QUANTIDADEAENTREGAR AS PREVISAOENTREGA,
                                S.DESCRICAO AS DESCRICAOSILO
                                FROM PLANODEINSUMO PI 
                                INNER JOIN ORIGINACAO O ON O.IDPLANODEINSUMO = PI.IDPLANODEINSUMO 
                                INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PI.IDVINCULOIMOBILIARIO 
                                LEFT JOIN SILO S ON S.IDSILO = O.IDSILO
                                WHERE PI.IDSAFRA = @IDSAFRA 
                                AND VI.IDPROPRIEDADE = @IDPROPRIEDADE ";
            oSQL.ParamByName["IDSAFRA"] = IDSafra;
            oSQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade;

            return oSQL.Open<ColheitaProdutividade>();

        }

        public ColheitaProdutividade Get(long? IDColheitaProdutividade = null)
        {
            using var oSQL = Util.SQLQueryNewInstance(TransactionDB);
            PreparaSQLGet(oSQL, IDColheitaProdutividade);
            return oSQL.OpenFirstOrDefault<ColheitaProdutividade>();
        }

        /// <summary>
        /// Save and delete only delegate to the base SaveChanges and Remove, and any further
        /// handling happens there.
        /// </summary>
        public void Salvar(ColheitaProdutividade ColheitaProdutividade)
        {
            SaveChanges(ColheitaProdutividade);
        }

        public void Excluir(long IDColheitaProdutividade)
        {
            Remove(IDColheitaProdutividade);
        }
    }
}
