using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PropriedadePontoDAO : AbstractDAO<PropriedadePonto>
    {
        /// <summary>
        /// Both arguments are optional and go straight to AbstractDAO; every query here is opened
        /// with the resulting TransactionDB.
        /// </summary>
        public PropriedadePontoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Hides the inherited Get with new and passes the id to GetGeneric, which decides which
        /// key column it is matched against.
        /// </summary>
        public new PropriedadePonto Get(long IDPropriedade)
        {
            return GetGeneric(IDPropriedade);
        }

        /// <summary>
        /// Asynchronous form of Get, using GetGenericAsync with the same id.
        /// </summary>
        public async Task<PropriedadePonto> GetAsync(long IDPropriedade)
        {
            return await GetGenericAsync(IDPropriedade);
        }

        private void PrepareSQLPorPropriedade(long IDPropriedade, ISQLQuery oSQL, long? IDTalhaoFisico = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM PROPRIEDADEPONTO
                           WHERE IDPROPRIEDADE = @IDPROPRIEDADE";
            oSQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade;

            if (IDTalhaoFisico.HasValue)
            {
                oSQL.SQL += " AND IDTALHAOFISICO = @IDTALHAOFISICO ";
                oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
            }

            // Rows are sorted by IDPROPRIEDADEPONTO first, so ORDEM only breaks ties between rows
            // that share that id.
            oSQL.SQL += " ORDER BY IDPROPRIEDADEPONTO, ORDEM";

        }

        /// <summary>
        /// The ids are written into the SQL text as an IN list rather than bound as parameters, so
        /// [3, 7, 12] becomes "IN (3,7,12)". The optional plot filter is still a named parameter.
        /// </summary>
        private void PrepareSQLPorPropriedadeList(List<long> IDPropriedadeList, ISQLQuery oSQL, long? IDTalhaoFisico = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM PROPRIEDADEPONTO
                           WHERE IDPROPRIEDADE IN ({string.Join(",", IDPropriedadeList)})";

            if (IDTalhaoFisico.HasValue)
            {
                oSQL.SQL += " AND IDTALHAOFISICO = @IDTALHAOFISICO ";
                oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
            }

            oSQL.SQL += " ORDER BY IDPROPRIEDADEPONTO, ORDEM";

        }

        /// <summary>
        /// Walks from partner through LOCAL, VINCULOIMOBILIARIO and PROPRIEDADE to the points,
        /// selecting point columns with the PROPP prefix. IDsParceiros is pasted as text into three
        /// IN clauses, and the current user id from Contexto.Instance is pasted into the
        /// SP_LOCALPORUSUARIOHIERARQUIA call.
        /// </summary>
        private void PrepareSQLPorParceiros(string IDsParceiros, ISQLQuery oSQL)
        {
            // POSSE and ARRENDAMENTO are left-joined on their own id equal to the link id, and the
            // WHERE keeps only links found in at least one of them. Locals with ATIVO 1 or null
            // pass. GROUP BY on property and point collapses join duplicates to one row per point.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("PROPP")}
                           FROM PARCEIRO PARCEIRO
  						   INNER JOIN LOCAL ON LOCAL.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                           INNER JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDLOCAL = LOCAL.IDLOCAL
                           INNER JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                           INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = PROPRIEDADE.IDUNIDADEDEMEDIDA
                           INNER JOIN CIDADE ON CIDADE.IDCIDADE = PROPRIEDADE.IDCIDADE
                           INNER JOIN UNIDADEFEDERATIVA UF ON CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA
                           INNER JOIN  PROPRIEDADEPONTO PROPP ON PROPP.IDPROPRIEDADE  = PROPRIEDADE.IDPROPRIEDADE 
                            LEFT JOIN POSSE ON POSSE.IDPOSSE = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO 
                            LEFT JOIN ARRENDAMENTO ON ARRENDAMENTO.IDARRENDAMENTO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO 
                            WHERE PARCEIRO.IDPARCEIRO IN ({IDsParceiros})
                            AND (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL)
                            AND (LOCAL.ATIVO = 1 OR LOCAL.ATIVO IS NULL)
                            AND (LOCAL.IDLOCAL IN (SELECT IDLOCAL FROM SP_LOCALPORUSUARIOHIERARQUIA({Contexto.Instance.IDUsuario})))
                            AND (PARCEIRO.IDPARCEIRO IN ({IDsParceiros}) OR PARCEIRO.IDPARCEIROSUPERIOR IN ({IDsParceiros})) 
                            GROUP BY PROPP.IDPROPRIEDADE, PROPP.IDPROPRIEDADEPONTO ORDER BY PROPP.IDPROPRIEDADE, PROPP.IDPROPRIEDADEPONTO
";
        }

        public List<PropriedadePonto> GetListPorPropriedade(long IDPropriedade, long? IDTalhaoFisico = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLPorPropriedade(IDPropriedade, oSQL, IDTalhaoFisico);
                return oSQL.Open<PropriedadePonto>();
            }
        }

        /// <summary>
        /// A null list is replaced by an empty one before joining, so string.Join always gets a
        /// list; [4, 8] becomes the text "4, 8".
        /// </summary>
        public List<PropriedadePonto> GetPropriedadePontosPorListParceiros(List<long> IDsParceiros)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLPorParceiros(string.Join(", ", IDsParceiros ?? new List<long>()), oSQL);
                return oSQL.Open<PropriedadePonto>();
            }
        }

        /// <summary>
        /// Same query as GetListPorPropriedade, run through OpenAsync.
        /// </summary>
        public async Task<List<PropriedadePonto>> GetListPorPropriedadeAsync(long IDPropriedade, long? IDTalhaoFisico = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLPorPropriedade(IDPropriedade, oSQL, IDTalhaoFisico);
                return await oSQL.OpenAsync<PropriedadePonto>();
            }
        }

        /// <summary>
        /// Awaits the list query built by PrepareSQLPorPropriedadeList, with the same optional plot
        /// filter.
        /// </summary>
        public async Task<List<PropriedadePonto>> GetListPorPropriedadeListAsync(List<long> IDPropriedadeList, long? IDTalhaoFisico = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLPorPropriedadeList(IDPropriedadeList, oSQL, IDTalhaoFisico);
                return await oSQL.OpenAsync<PropriedadePonto>();
            }
        }

        /// <summary>
        /// Contains no await, so the whole check and ALTER run synchronously before a completed
        /// task is returned. Any exception, including one from ALTER TABLE, is swallowed by the
        /// empty catch.
        /// </summary>
        public async Task GetCampoIdUsuario()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                try
                {
                    oSQL.SQL = string.Format("SELECT * FROM pragma_table_info('propriedadeponto') where name = 'idusuario'");
                    if (oSQL.Open<EntidadeGenerica>().Count == 0)
                    {
                        oSQL.SQL = string.Format("ALTER TABLE propriedadeponto ADD COLUMN idusuario INTEGER;");
                        oSQL.ExecSQL();
                    }
                }
                catch { }

            }
        }

        #region Talhao Fisico
        /// <summary>
        /// Same shape as PrepareSQLPorPropriedade, but the plot id is the only filter, with the
        /// same ordering.
        /// </summary>
        private void PrepareSQLPorTalhaoFisico(long IDTalhaoFisico, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM PROPRIEDADEPONTO
                           WHERE IDTALHAOFISICO = @IDTALHAOFISICO";
            oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;

            oSQL.SQL += " ORDER BY IDPROPRIEDADEPONTO, ORDEM";

        }

        public List<PropriedadePonto> GetListPorTalhaoFisico(long IDTalhaoFisico)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLPorTalhaoFisico(IDTalhaoFisico, oSQL);
                return oSQL.Open<PropriedadePonto>();
            }
        }

        public async Task<List<PropriedadePonto>> GetListPorTalhaoFisicoAsync(long IDTalhaoFisico)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLPorTalhaoFisico(IDTalhaoFisico, oSQL);
                return await oSQL.OpenAsync<PropriedadePonto>();
            }
        }
        #endregion
    }
}
