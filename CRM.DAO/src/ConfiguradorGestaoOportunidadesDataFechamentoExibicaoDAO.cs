/*
 * Handles the display rows that link the closing-date configuration to a funnel and stage and
 * carry the EXIBIRVERMELHO flag. The list query returns every display row whose funnel and stage
 * still exist. The paired lookups return the flag for one funnel and stage. Salvar and Excluir
 * write through the AbstractDAO base on the shared TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorGestaoOportunidadesDataFechamentoExibicaoDAO : AbstractDAO<ConfiguradorGestaoOportunidadesDataFechamentoExibicao>
    {
        public ConfiguradorGestaoOportunidadesDataFechamentoExibicaoDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// The inner joins to OPORTUNIDADE_FUNIL and OPORTUNIDADE_FUNIL_ETAPA filter out display
        /// rows whose funnel or stage row is gone; nothing from those tables is selected.
        /// </summary>
        public List<ConfiguradorGestaoOportunidadesDataFechamentoExibicao> GetConfiguradorGestaoOportunidadesDataFechamentoExibicao()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGODF.*
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO CGODF
                                  INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGODF.IDOPORTUNIDADE_FUNIL
                                  INNER JOIN OPORTUNIDADE_FUNIL_ETAPA FE ON FE.IDOPORTUNIDADE_FUNIL_ETAPA = CGODF.IDOPORTUNIDADE_FUNIL_ETAPA";
                return oSQL.Open<ConfiguradorGestaoOportunidadesDataFechamentoExibicao>();
            }
        }

        /// <summary>
        /// Here the alias CGDF names the display table and CGDFE the configuration table, the
        /// reverse of the closing-date DAO, so the filters on CGDF apply to the display row. Only
        /// the ID and EXIBIRVERMELHO are selected, so this query leaves the entity's other
        /// properties unfilled.
        /// </summary>
        public ConfiguradorGestaoOportunidadesDataFechamentoExibicao GetConfiguradorGestaoOportunidadesExibirVermelhoPorIDFunilEEtapa(long IDFunil, long IDEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO,
                                CGDF.EXIBIRVERMELHO                                   
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO CGDF
                                INNER JOIN CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO CGDFE ON CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO = CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGDF.IDOPORTUNIDADE_FUNIL
                                INNER JOIN OPORTUNIDADE_FUNIL_ETAPA FE ON FE.IDOPORTUNIDADE_FUNIL_ETAPA = CGDF.IDOPORTUNIDADE_FUNIL_ETAPA
                                WHERE CGDF.IDOPORTUNIDADE_FUNIL = @IDFUNIL
                                AND CGDF.IDOPORTUNIDADE_FUNIL_ETAPA = @IDETAPA";
                // Both values are needed: a funnel ID with no matching stage returns no row rather
                // than a funnel-wide setting.
                oSQL.ParamByName["IDFUNIL"] = IDFunil;
                oSQL.ParamByName["IDETAPA"] = IDEtapa;
                return oSQL.OpenFirstOrDefault<ConfiguradorGestaoOportunidadesDataFechamentoExibicao>();
            }
        }
        /// <summary>
        /// Async version with the same SQL. The await sits inside the using block, so the query
        /// object lives until the read is done.
        /// </summary>
        public async Task<ConfiguradorGestaoOportunidadesDataFechamentoExibicao> GetConfiguradorGestaoOportunidadesExibirVermelhoPorIDFunilEEtapaAsync(long IDFunil, long IDEtapa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $@"SELECT CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO,
                                CGDF.EXIBIRVERMELHO                                   
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO CGDF
                                INNER JOIN CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO CGDFE ON CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO = CGDF.IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO
                                INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGDF.IDOPORTUNIDADE_FUNIL
                                INNER JOIN OPORTUNIDADE_FUNIL_ETAPA FE ON FE.IDOPORTUNIDADE_FUNIL_ETAPA = CGDF.IDOPORTUNIDADE_FUNIL_ETAPA
                                WHERE CGDF.IDOPORTUNIDADE_FUNIL = @IDFUNIL
                                AND CGDF.IDOPORTUNIDADE_FUNIL_ETAPA = @IDETAPA";
                oSQL.ParamByName["IDFUNIL"] = IDFunil;
                oSQL.ParamByName["IDETAPA"] = IDEtapa;
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesDataFechamentoExibicao>(false);
            }
        }

        /// <summary>
        /// Removes one display row by its primary key through the base Remove.
        /// </summary>
        public void Excluir(long IDConfiguradorGestaoOportunidadesDataFechamentoExibicao)
        {
            Remove(IDConfiguradorGestaoOportunidadesDataFechamentoExibicao);
        }

        /// <summary>
        /// An ID of -1 flags a new row, which gets a generated ID for
        /// CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO plus its creator and creation
        /// time. This method passes any other row to SaveChanges without changing its audit fields.
        /// </summary>
        public void Salvar(ConfiguradorGestaoOportunidadesDataFechamentoExibicao itemDataFechamentoExibicao)
        {
            if (itemDataFechamentoExibicao.IDConfiguradorGestaoOportunidadesDataFechamentoExibicao == -1)
            {
                itemDataFechamentoExibicao.IDConfiguradorGestaoOportunidadesDataFechamentoExibicao = Controller.GetNextID("CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO", TransactionDB: TransactionDB);
                itemDataFechamentoExibicao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                itemDataFechamentoExibicao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            SaveChanges(itemDataFechamentoExibicao);
        }
    }
}
