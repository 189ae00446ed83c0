/*
 * Reads and saves the direct-factory-sale opportunity configurator rows through the shared SQL
 * query helper. Each read opens its own query object inside a using block on the DAO's
 * transaction. The readers come in sync and async pairs that build identical SQL and differ only
 * in the open call. Some load every column, while the nomenclature readers load just the ID and
 * NOMENCLATURA, and every reader keeps a single row. Salvar gives new items an ID and creator
 * stamp before handing them to the base class's SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorGestaoOportunidadesVendaDiretaFabricaDAO : AbstractDAO<ConfiguradorGestaoOportunidadesVendaDiretaFabrica>
    {
        /// <summary>
        /// Both the transaction and the controller are optional and go straight to the base class.
        /// Salvar relies on the controller to draw new IDs, and every query here is opened on the
        /// transaction held by this DAO.
        /// </summary>
        public ConfiguradorGestaoOportunidadesVendaDiretaFabricaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public ConfiguradorGestaoOportunidadesVendaDiretaFabrica GetConfiguradorGestaoOportunidadesVendaDiretaFabrica()
        {
            // SELECT * fills every mapped column. With no WHERE or ORDER BY, which row comes first
            // is left to the database.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += @"SELECT CGODF.*
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA CGODF";


                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesVendaDiretaFabrica>();
            }
        }

        /// <summary>
        /// Only the ID and NOMENCLATURA columns are selected, so the other properties of the
        /// returned entity keep their defaults. The row is filtered by the funnel and stage stored
        /// on the display table. The inner joins to OPORTUNIDADE_FUNIL and OPORTUNIDADE_FUNIL_ETAPA
        /// also drop display rows whose funnel or stage has no match.
        /// </summary>
        public ConfiguradorGestaoOportunidadesVendaDiretaFabrica GetConfiguradorGestaoOportunidadesNomenclaturaVendaDiretaFabricaPorIDFunilEEtapa(long IDFunil, long IDEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += @"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA,
                                CGDF.NOMENCLATURA
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA CGDF
                                INNER JOIN CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICAEXIBICAO CGDFE ON CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA = CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGDFE.IDOPORTUNIDADE_FUNIL
                                INNER JOIN OPORTUNIDADE_FUNIL_ETAPA FE ON FE.IDOPORTUNIDADE_FUNIL_ETAPA = CGDFE.IDOPORTUNIDADE_FUNIL_ETAPA
                                WHERE CGDFE.IDOPORTUNIDADE_FUNIL = @IDFUNIL
                                AND CGDFE.IDOPORTUNIDADE_FUNIL_ETAPA = @IDETAPA";

                // Values go in as named parameters matching the @IDFUNIL and @IDETAPA markers, not
                // into the SQL text.
                oSQL.ParamByName["IDFUNIL"] = IDFunil;
                oSQL.ParamByName["IDETAPA"] = IDEtapa;

                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesVendaDiretaFabrica>();
            }
        }

        /// <summary>
        /// Same query and parameters as the synchronous funnel-and-stage reader, so keep the two
        /// SQL strings in step when either changes.
        /// </summary>
        public async Task<ConfiguradorGestaoOportunidadesVendaDiretaFabrica> GetConfiguradorGestaoOportunidadesNomenclaturaVendaDiretaFabricaPorIDFunilEEtapaAsync(long IDFunil, long IDEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += @"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA,
                                CGDF.NOMENCLATURA
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA CGDF
                                INNER JOIN CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICAEXIBICAO CGDFE ON CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA = CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGDFE.IDOPORTUNIDADE_FUNIL
                                INNER JOIN OPORTUNIDADE_FUNIL_ETAPA FE ON FE.IDOPORTUNIDADE_FUNIL_ETAPA = CGDFE.IDOPORTUNIDADE_FUNIL_ETAPA
                                WHERE CGDFE.IDOPORTUNIDADE_FUNIL = @IDFUNIL
                                AND CGDFE.IDOPORTUNIDADE_FUNIL_ETAPA = @IDETAPA";

                oSQL.ParamByName["IDFUNIL"] = IDFunil;
                oSQL.ParamByName["IDETAPA"] = IDEtapa;

                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesVendaDiretaFabrica>(false);
            }
        }

        /// <summary>
        /// Like the funnel-and-stage reader but without the stage filter or stage join, so any
        /// display row for the funnel qualifies. Only the first one is returned, and with no ORDER
        /// BY which one comes first is up to the database.
        /// </summary>
        public ConfiguradorGestaoOportunidadesVendaDiretaFabrica GetConfiguradorGestaoOportunidadesNomenclaturaVendaDiretaFabricaPorIDFunil(long IDFunil)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += @"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA,
                                CGDF.NOMENCLATURA
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA CGDF
                                INNER JOIN CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICAEXIBICAO CGDFE ON CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA = CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGDFE.IDOPORTUNIDADE_FUNIL
                                WHERE CGDFE.IDOPORTUNIDADE_FUNIL = @IDFUNIL";

                oSQL.ParamByName["IDFUNIL"] = IDFunil;

                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesVendaDiretaFabrica>();
            }
        }

        /// <summary>
        /// Async twin of the funnel-only reader, with the same SQL.
        /// </summary>
        public async Task<ConfiguradorGestaoOportunidadesVendaDiretaFabrica> GetConfiguradorGestaoOportunidadesNomenclaturaVendaDiretaFabricaPorIDFunilAsync(long IDFunil)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += @"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA,
                                CGDF.NOMENCLATURA
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA CGDF
                                INNER JOIN CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICAEXIBICAO CGDFE ON CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA = CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGDFE.IDOPORTUNIDADE_FUNIL
                                WHERE CGDFE.IDOPORTUNIDADE_FUNIL = @IDFUNIL";

                oSQL.ParamByName["IDFUNIL"] = IDFunil;

                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesVendaDiretaFabrica>(false);
            }
        }

        /// <summary>
        /// Unfiltered read of ID and NOMENCLATURA. Unlike
        /// GetConfiguradorGestaoOportunidadesVendaDiretaFabrica, it leaves every other property at
        /// its default.
        /// </summary>
        public ConfiguradorGestaoOportunidadesVendaDiretaFabrica GetConfigExisteNomenclaturaVendaDiretaFabrica()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += @"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA,
                                CGDF.NOMENCLATURA                                  
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA CGDF";


                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesVendaDiretaFabrica>();
            }
        }

        /// <summary>
        /// Async twin of the unfiltered nomenclature read.
        /// </summary>
        public async Task<ConfiguradorGestaoOportunidadesVendaDiretaFabrica> GetConfigExisteNomenclaturaVendaDiretaFabricaAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += @"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA,
                                CGDF.NOMENCLATURA                                   
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICA CGDF";


                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesVendaDiretaFabrica>(false);
            }
        }

        /// <summary>
        /// Delegates to the base class's Remove by primary key.
        /// </summary>
        public void Excluir(long IDConfiguradorGestaoOportunidadesVendaDiretaFabrica)
        {
            Remove(IDConfiguradorGestaoOportunidadesVendaDiretaFabrica);
        }

        public void Salvar(ConfiguradorGestaoOportunidadesVendaDiretaFabrica item)
        {
            // An ID of -1 marks an unsaved item. It gets a fresh ID from the controller for this
            // table name, drawn on the same transaction, plus the current user and time as creator
            // fields. Any other ID keeps its existing creator fields and is saved as is.
            if (item.IDConfiguradorGestaoOportunidadesVendaDiretaFabrica == -1)
            {
                item.IDConfiguradorGestaoOportunidadesVendaDiretaFabrica = Controller.GetNextID("ConfiguradorGestaoOportunidadesVendaDiretaFabrica", TransactionDB: this.TransactionDB);
                item.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                item.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            // SaveChanges from the base class persists the item in both cases, after the ID has
            // been set.
            this.SaveChanges(item);
        }
    }
}
