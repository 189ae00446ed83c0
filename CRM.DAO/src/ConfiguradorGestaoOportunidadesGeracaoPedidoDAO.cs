/*
 * Manages the ConfiguradorGestaoOportunidadesGeracaoPedido rows, each keyed by funnel, funnel
 * stage and situation. Besides a joined listing, it offers two lookups on that key:
 * ExisteCombinacao finds other rows that already use a combination, so a caller can check before
 * saving, and GetConfigPorChave returns the rows that have it. Saving gives an id and audit fields
 * to new records marked with -1, then hands the entity to the inherited SaveChanges, and deleting
 * passes the id to Remove. All queries run on the TransactionDB given to the constructor.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace CRM.DAO.dao
{
    public class ConfiguradorGestaoOportunidadesGeracaoPedidoDAO : AbstractDAO<ConfiguradorGestaoOportunidadesGeracaoPedido>
    {
        #region Construtor

        public ConfiguradorGestaoOportunidadesGeracaoPedidoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        #endregion

        #region Metodos

        public List<ConfiguradorGestaoOportunidadesGeracaoPedido> GetConfiguradorGestaoOportunidadesGeracaoPedido()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only rows whose funnel and stage exist in OPORTUNIDADE_FUNIL and
                // OPORTUNIDADE_FUNIL_ETAPA are listed, and CGODF.* keeps the result to this
                // table's columns.
                oSQL.SQL += @"SELECT CGODF.*
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESGERACAOPEDIDO CGODF
                                  INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGODF.IDOPORTUNIDADE_FUNIL
                                  INNER JOIN OPORTUNIDADE_FUNIL_ETAPA FE ON FE.IDOPORTUNIDADE_FUNIL_ETAPA = CGODF.IDOPORTUNIDADE_FUNIL_ETAPA";
                return oSQL.Open<ConfiguradorGestaoOportunidadesGeracaoPedido>();
            }
        }

        public List<ConfiguradorGestaoOportunidadesGeracaoPedido> ExisteCombinacao(long IDEtapa,
                                                                                    long IDFunil,
                                                                                    OportunidadeSituacaoConfigurador Situacao,
                                                                                    long IDConfiguradorGestaoOportunidadesGeracaoPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The last condition leaves out the row with the given id, so a record being
                // edited does not match itself. An empty result means no other row shares the
                // funnel, stage and situation.
                oSQL.SQL += @"SELECT CGODF.*
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESGERACAOPEDIDO CGODF
                                WHERE
                                    IDOPORTUNIDADE_FUNIL_ETAPA = @IDOPORTUNIDADE_FUNIL_ETAPA
                                    AND IDOPORTUNIDADE_FUNIL = @IDOPORTUNIDADE_FUNIL
                                    AND SITUACAO = @SITUACAO
                                    AND IDCONFIGURADORGESTAOOPORTUNIDADESGERACAOPEDIDO != @IDCONFIGURADORGESTAOOPORTUNIDADESGERACAOPEDIDO; ";

                oSQL.ParamByName["IDOPORTUNIDADE_FUNIL_ETAPA"] = IDEtapa;
                oSQL.ParamByName["IDOPORTUNIDADE_FUNIL"] = IDFunil;
                oSQL.ParamByName["IDCONFIGURADORGESTAOOPORTUNIDADESGERACAOPEDIDO"] = IDConfiguradorGestaoOportunidadesGeracaoPedido;
                // Convert.ToDecimal on the enum yields its underlying number, so a member with
                // value 2 binds as 2 and is compared with the SITUACAO column.
                oSQL.ParamByName["SITUACAO"] = Convert.ToDecimal(Situacao);

                return oSQL.Open<ConfiguradorGestaoOportunidadesGeracaoPedido>();
            }
        }

        /// <summary>
        /// Unlike ExisteCombinacao, this takes the situation as a plain int and excludes no id, so
        /// every row with the key is returned, the caller's own record included.
        /// </summary>
        public List<ConfiguradorGestaoOportunidadesGeracaoPedido> GetConfigPorChave(long IDEtapa, long IDFunil, int Situacao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL += @"SELECT CGODF.*
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESGERACAOPEDIDO CGODF
                                WHERE
                                    IDOPORTUNIDADE_FUNIL_ETAPA = @IDOPORTUNIDADE_FUNIL_ETAPA
                                    AND IDOPORTUNIDADE_FUNIL = @IDOPORTUNIDADE_FUNIL
                                    AND SITUACAO = @SITUACAO";

                oSQL.ParamByName["IDOPORTUNIDADE_FUNIL_ETAPA"] = IDEtapa;
                oSQL.ParamByName["IDOPORTUNIDADE_FUNIL"] = IDFunil;
                oSQL.ParamByName["SITUACAO"] = Situacao;

                return oSQL.Open<ConfiguradorGestaoOportunidadesGeracaoPedido>();
            }
        }

        public void Excluir(long IDConfiguradorGestaoOportunidadesGeracaoPedido)
        {
            Remove(IDConfiguradorGestaoOportunidadesGeracaoPedido);
        }

        public void Salvar(ConfiguradorGestaoOportunidadesGeracaoPedido itemDataFechamentoExibicao)
        {
            // -1 marks an unsaved record. A new id is drawn from Controller.GetNextID for this
            // table, and the current user and time are recorded. An existing record keeps its
            // audit fields.
            if (itemDataFechamentoExibicao.IDConfiguradorGestaoOportunidadesGeracaoPedido == -1)
            {
                itemDataFechamentoExibicao.IDConfiguradorGestaoOportunidadesGeracaoPedido = Controller.GetNextID("CONFIGURADORGESTAOOPORTUNIDADESGERACAOPEDIDO", "", null, TransactionDB);
                itemDataFechamentoExibicao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                itemDataFechamentoExibicao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            SaveChanges(itemDataFechamentoExibicao);
        }
        #endregion
    }
}
