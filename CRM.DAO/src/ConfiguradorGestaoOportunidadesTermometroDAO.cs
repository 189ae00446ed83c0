/*
 * Manages the ConfiguradorGestaoOportunidadesTermometro rows, each tied to a funnel and a funnel
 * stage. A joined listing returns all rows whose funnel and stage exist, and two asynchronous
 * lookups narrow this to one funnel or to one funnel and stage. Saving and deleting go through the
 * inherited SaveChanges and Remove. New records, marked by id -1, get their id and audit fields in
 * Salvar before they are saved.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorGestaoOportunidadesTermometroDAO : AbstractDAO<ConfiguradorGestaoOportunidadesTermometro>
    {
        #region Construtor

        public ConfiguradorGestaoOportunidadesTermometroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        #endregion

        #region Metodos

        public List<ConfiguradorGestaoOportunidadesTermometro> GetConfiguradorGestaoOportunidadesTermometro()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // SELECT CGOT.* with the inner joins returns only this table's columns, and only
                // for rows whose funnel and stage ids are found.
                oSQL.SQL += @"SELECT CGOT.*
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESTERMOMETRO CGOT
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGOT.IDOPORTUNIDADE_FUNIL
                                INNER JOIN OPORTUNIDADE_FUNIL_ETAPA FE ON FE.IDOPORTUNIDADE_FUNIL_ETAPA = CGOT.IDOPORTUNIDADE_FUNIL_ETAPA";
                return oSQL.Open<ConfiguradorGestaoOportunidadesTermometro>();
            }
        }

        public void Excluir(long IDConfiguradorGestaoOportunidadesTermometro)
        {
            Remove(IDConfiguradorGestaoOportunidadesTermometro);
        }

        public void Salvar(ConfiguradorGestaoOportunidadesTermometro itemTermometro)
        {
            // -1 flags a new record. Only then does the controller supply the next id for this
            // table, and the current user and time are stamped.
            if (itemTermometro.IDConfiguradorGestaoOportunidadesTermometro == -1)
            {
                itemTermometro.IDConfiguradorGestaoOportunidadesTermometro = Controller.GetNextID("CONFIGURADORGESTAOOPORTUNIDADESTERMOMETRO", "", null, TransactionDB);
                itemTermometro.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                itemTermometro.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            SaveChanges(itemTermometro);
        }
        /// <summary>
        /// The first gauge setting of the funnel (any stage), or null when the funnel has none.
        /// </summary>
        public async Task<ConfiguradorGestaoOportunidadesTermometro> GetPorIDFunilAsync(long IDFunil)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only the funnel is joined here, so a row whose stage no longer exists can still
                // be returned. The query has no ORDER BY, so when several stages are configured,
                // which row comes first is not fixed.
                oSQL.SQL += @"SELECT CGOT.*
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESTERMOMETRO CGOT
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGOT.IDOPORTUNIDADE_FUNIL
                                WHERE CGOT.IDOPORTUNIDADE_FUNIL = @IDFUNIL";
                oSQL.ParamByName["IDFUNIL"] = IDFunil;
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesTermometro>(false);
            }
        }

        /// <summary>
        /// The gauge setting of the given stage of the funnel, or null when that stage has none.
        /// </summary>
        public async Task<ConfiguradorGestaoOportunidadesTermometro> GetPorIDFunilEEtapaAsync(long IDEtapa, long IDFunil)
        {
            // The method takes the stage before the funnel, the reverse of the order in which the
            // parameters are bound, so callers must pass IDEtapa first. Both joins also drop rows
            // whose funnel or stage is missing.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += @"SELECT CGOT.*
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESTERMOMETRO CGOT
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGOT.IDOPORTUNIDADE_FUNIL
                                INNER JOIN OPORTUNIDADE_FUNIL_ETAPA FE ON FE.IDOPORTUNIDADE_FUNIL_ETAPA = CGOT.IDOPORTUNIDADE_FUNIL_ETAPA
                                WHERE CGOT.IDOPORTUNIDADE_FUNIL = @IDFUNIL
                                  AND CGOT.IDOPORTUNIDADE_FUNIL_ETAPA = @IDETAPA";
                oSQL.ParamByName["IDFUNIL"] = IDFunil;
                oSQL.ParamByName["IDETAPA"] = IDEtapa;
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesTermometro>(false);
            }
        }
        #endregion
    }
}
