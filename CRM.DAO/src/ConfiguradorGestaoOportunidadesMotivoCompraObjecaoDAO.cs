/*
 * Stores the ConfiguradorGestaoOportunidadesMotivoCompraObjecao settings, each tied to a funnel
 * and a funnel stage. Queries build their column list from the inherited
 * GetStringPersistableAttributes with the CGOMCO alias. The single-row lookup by funnel and stage
 * is shared by a synchronous and an asynchronous method through PreparaSQLGetByIDFunilEIDEtapa,
 * which fills in the SQL and parameters before either one opens the query. ExisteCombinacao lets a
 * caller see whether another row already holds a funnel and stage pair. Salvar assigns an id and
 * audit fields to new records before SaveChanges.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorGestaoOportunidadesMotivoCompraObjecaoDAO : AbstractDAO<ConfiguradorGestaoOportunidadesMotivoCompraObjecao>
    {
        #region Construtor

        public ConfiguradorGestaoOportunidadesMotivoCompraObjecaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        #endregion

        #region Metodos

        public void Excluir(long IDConfiguradorGestaoOportunidadesMotivoCompraObjecao)
        {
            Remove(IDConfiguradorGestaoOportunidadesMotivoCompraObjecao);
        }

        public void Salvar(ConfiguradorGestaoOportunidadesMotivoCompraObjecao ConfiguradorGestaoOportunidadesMotivoCompraObjecao)
        {
            // Only a record still holding -1 gets a new id from the controller and the current
            // user and time. Saving an existing record leaves those values alone.
            if (ConfiguradorGestaoOportunidadesMotivoCompraObjecao.IDConfiguradorGestaoOportunidadesMotivoCompraObjecao == -1)
            {
                ConfiguradorGestaoOportunidadesMotivoCompraObjecao.IDConfiguradorGestaoOportunidadesMotivoCompraObjecao = Controller.GetNextID("CONFIGURADORGESTAOOPORTUNIDADESMOTIVOCOMPRAOBJECAO", "", null, TransactionDB);
                ConfiguradorGestaoOportunidadesMotivoCompraObjecao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                ConfiguradorGestaoOportunidadesMotivoCompraObjecao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            SaveChanges(ConfiguradorGestaoOportunidadesMotivoCompraObjecao);
        }

        public List<ConfiguradorGestaoOportunidadesMotivoCompraObjecao> ExisteCombinacao(long IDEtapa,
                                                                                          long IDFunil,
                                                                                          long IDConfiguradorGestaoOportunidadesMotivoCompraObjecao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // This table names its columns IDOPORTUNIDADEFUNILETAPA and IDOPORTUNIDADEFUNIL,
                // without the underscores the other configurator tables use, so the parameter
                // names follow that spelling.
                oSQL.SQL += $@"SELECT {GetStringPersistableAttributes("CGOMCO")}
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESMOTIVOCOMPRAOBJECAO CGOMCO
                                WHERE
                                    CGOMCO.IDOPORTUNIDADEFUNILETAPA = @IDOPORTUNIDADEFUNILETAPA
                                    AND CGOMCO.IDOPORTUNIDADEFUNIL = @IDOPORTUNIDADEFUNIL
                                    AND CGOMCO.IDCONFIGURADORGESTAOOPORTUNIDADESMOTIVOCOMPRAOBJECAO != @IDCONFIGURADORGESTAOOPORTUNIDADESMOTIVOCOMPRAOBJECAO; ";

                // Passing the record's own id leaves it out of the result, so an edit does not
                // count as a clash. An empty list means the pair is free.
                oSQL.ParamByName["IDOPORTUNIDADEFUNILETAPA"] = IDEtapa;
                oSQL.ParamByName["IDOPORTUNIDADEFUNIL"] = IDFunil;
                oSQL.ParamByName["IDCONFIGURADORGESTAOOPORTUNIDADESMOTIVOCOMPRAOBJECAO"] = IDConfiguradorGestaoOportunidadesMotivoCompraObjecao;

                return oSQL.Open<ConfiguradorGestaoOportunidadesMotivoCompraObjecao>();
            }
        }

        public ConfiguradorGestaoOportunidadesMotivoCompraObjecao GetByIDFunilEIDEtapa(long IDFunil, long IDEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGetByIDFunilEIDEtapa(IDFunil, IDEtapa, oSQL);
                // Returns the first matching row, or null when the funnel and stage have none. If
                // several rows match, the query sets no order, so which one comes back is not
                // fixed.
                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesMotivoCompraObjecao>();
            }
        }

        public async Task<ConfiguradorGestaoOportunidadesMotivoCompraObjecao> GetByIDFunilEIDEtapaAsync(long IDFunil, long IDEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetByIDFunilEIDEtapa(IDFunil, IDEtapa, oSQL);
                // The await sits inside the using block, so the query object is disposed only
                // after the row has been read.
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesMotivoCompraObjecao>(false);
            }
        }

        /// <summary>
        /// This appends to oSQL.SQL rather than replacing it, so it must receive a fresh query
        /// object. Both getters call it right after creating one.
        /// </summary>
        private void PreparaSQLGetByIDFunilEIDEtapa(long IDFunil, long IDEtapa, ISQLQuery oSQL)
        {
            oSQL.SQL += $@"SELECT {GetStringPersistableAttributes("CGOMCO")}
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESMOTIVOCOMPRAOBJECAO CGOMCO
                                WHERE
                                    CGOMCO.IDOPORTUNIDADEFUNILETAPA = @IDOPORTUNIDADEFUNILETAPA
                                    AND CGOMCO.IDOPORTUNIDADEFUNIL = @IDOPORTUNIDADEFUNIL";

            oSQL.ParamByName["IDOPORTUNIDADEFUNILETAPA"] = IDEtapa;
            oSQL.ParamByName["IDOPORTUNIDADEFUNIL"] = IDFunil;
        }
        public List<ConfiguradorGestaoOportunidadesMotivoCompraObjecao> GetListConfiguradorGestaoOportunidadesMotivoCompraObjecao()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The inner joins keep only rows whose funnel and stage still exist in
                // OPORTUNIDADE_FUNIL and OPORTUNIDADE_FUNIL_ETAPA.
                oSQL.SQL += $@"SELECT {GetStringPersistableAttributes("CGOMCO")}
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESMOTIVOCOMPRAOBJECAO CGOMCO
                                  INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGOMCO.IDOPORTUNIDADEFUNIL
                                  INNER JOIN OPORTUNIDADE_FUNIL_ETAPA FE ON FE.IDOPORTUNIDADE_FUNIL_ETAPA = CGOMCO.IDOPORTUNIDADEFUNILETAPA";
                return oSQL.Open<ConfiguradorGestaoOportunidadesMotivoCompraObjecao>();
            }
        }
        #endregion
    }
}
