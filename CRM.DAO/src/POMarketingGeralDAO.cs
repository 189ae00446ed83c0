/*
 * Reads and writes POMarketingGeral records. Key lookups, saves and removals go to the generic
 * AbstractDAO methods. The other queries open an ISQLQuery on the shared TransactionDB and build
 * their SQL inline. The year-based queries reach the year by joining POMARKETINGVERSAO and then
 * POMARKETING, because a geral row holds only its version ID. The two Possui methods reduce such a
 * query to a true or false answer.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class POMarketingGeralDAO : AbstractDAO<POMarketingGeral>
    {
        #region Construtor
        /// <summary>
        /// Both dependencies are optional and are handed straight to AbstractDAO.
        /// </summary>
        public POMarketingGeralDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }
        #endregion

        #region Get
        public POMarketingGeral Get(long IDPOMarketingGeral)
        {
            return base.GetGeneric(IDPOMarketingGeral);
        }
        public async Task<POMarketingGeral> GetAsync(long IDPOMarketingGeral)
        {
            return await base.GetGenericAsync(IDPOMarketingGeral);
        }

        public void Salvar(POMarketingGeral POMarketingGeral)
        {
            base.SaveChanges(POMarketingGeral);
        }
        public async Task SalvarAsync(POMarketingGeral POMarketingGeral)
        {
            await base.SaveChangesAsync(POMarketingGeral);
        }
        public void Remover(long IDPOMarketingGeral)
        {
            base.Remove(IDPOMarketingGeral);
        }
        #endregion


        /// <summary>
        /// Lists the geral rows of one version. The version ID is written into the SQL text by
        /// string interpolation rather than bound as a parameter, e.g. 42 gives WHERE
        /// IDPOMARKETINGVERSAO = 42.
        /// </summary>
        public List<POMarketingGeral> GetListByVersao(long IDPOMarketingVersao)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("G")}
                                FROM POMARKETINGGERAL G
                            WHERE IDPOMARKETINGVERSAO = {IDPOMarketingVersao}";
            return oSQL.Open<POMarketingGeral>();
        }

        /// <summary>
        /// Batch version lookup. The IDs are comma-joined into the IN list, so [1, 2] gives IN(1,2)
        /// and an empty list gives IN().
        /// </summary>
        public List<POMarketingGeral> GetByListIDPOMarketingVersao(List<long> ListIDPOMarketingVersao)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM POMARKETINGGERAL
                                WHERE IDPOMARKETINGVERSAO IN(" + string.Join(",", ListIDPOMarketingVersao) + ")";
            return oSQL.Open<POMarketingGeral>();
        }


        /// <summary>
        /// True when at least one geral row belongs to a version of a POMARKETING row with the
        /// given ANO. All matching rows are loaded, and Any only checks that the list is not empty.
        /// </summary>
        public bool PossuiGeralParaAno(int Ano)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            oSQL.SQL = @"SELECT DISTINCT " + this.GetStringPersistableAttributes("G") + @"
                                FROM POMARKETINGGERAL G
                                INNER JOIN POMARKETINGVERSAO POMV on POMV.IDPOMARKETINGVERSAO = G.IDPOMARKETINGVERSAO
                                INNER JOIN POMARKETING POM on POM.IDPOMARKETING = POMV.IDPOMARKETING
                            WHERE POM.ANO = @ANO";
            oSQL.ParamByName["ANO"] = Ano;
            return oSQL.Open<POMarketingGeral>().Any();
        }

        /// <summary>
        /// Same year check, limited to POMARKETING rows of the given user. Rows whose SITUACAO is 2
        /// are not counted.
        /// </summary>
        public bool PossuiMarketingParaUsuarioEAno(long IDUsuario, int Ano)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);

            oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("G")}
                                FROM POMARKETINGGERAL G
                                INNER JOIN POMARKETINGVERSAO POMV on POMV.IDPOMARKETINGVERSAO = G.IDPOMARKETINGVERSAO
                                INNER JOIN POMARKETING POM on POM.IDPOMARKETING = POMV.IDPOMARKETING
                            WHERE POM.ANO = @ANO AND POM.IDUSUARIO = @IDUSUARIO AND POM.SITUACAO <> 2";
            // Year and user are bound as named parameters, matching @ANO and @IDUSUARIO in the
            // text.
            oSQL.ParamByName["ANO"] = Ano;
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

            return oSQL.Open<POMarketingGeral>().Any();
        }

        /// <summary>
        /// Returns at most one geral row for the year. Several versions in the same year can each
        /// have rows, and with no ORDER BY the query does not fix which one is returned.
        /// </summary>
        public POMarketingGeral GetByAno(int Ano)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            oSQL.SQL = @"SELECT DISTINCT " + this.GetStringPersistableAttributes("G") + @"
                                FROM POMARKETINGGERAL G
                                INNER JOIN POMARKETINGVERSAO POMV on POMV.IDPOMARKETINGVERSAO = G.IDPOMARKETINGVERSAO
                                INNER JOIN POMARKETING POM on POM.IDPOMARKETING = POMV.IDPOMARKETING
                            WHERE POM.ANO = @ANO ";
            oSQL.ParamByName["ANO"] = Ano;
            return oSQL.OpenFirstOrDefault<POMarketingGeral>();
        }

        /// <summary>
        /// Returns every geral row for the year, across all versions whose POMARKETING row has that
        /// ANO. DISTINCT drops rows identical in every selected column.
        /// </summary>
        public List<POMarketingGeral> GetListByAno(int Ano)
        {
            using ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB, true);
            oSQL.SQL = @"SELECT DISTINCT " + this.GetStringPersistableAttributes("G") + @"
                                FROM POMARKETINGGERAL G
                                INNER JOIN POMARKETINGVERSAO POMV on POMV.IDPOMARKETINGVERSAO = G.IDPOMARKETINGVERSAO
                                INNER JOIN POMARKETING POM on POM.IDPOMARKETING = POMV.IDPOMARKETING
                            WHERE POM.ANO = @ANO";
            oSQL.ParamByName["ANO"] = Ano;
            return oSQL.Open<POMarketingGeral>();
        }
    }
}
