/*
 * Reads, saves and deletes the rows of the
 * ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoExibicao table, each tied to a funnel and a
 * funnel stage. The listing runs raw SQL through a query object created on the shared
 * TransactionDB. Deleting and saving pass the id or the entity to the inherited Remove and
 * SaveChanges.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoExibicaoDAO : AbstractDAO<ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoExibicao>
    {
        #region Construtor

        public ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoExibicaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        #endregion

        #region Metodos

        public List<ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoExibicao> GetConfiguradorGestaoOportunidadesDataPrevisaoFechamentoExibicao()
        {
            // The query object is disposed when the block ends, after Open has read the rows. The
            // inner joins drop any row whose funnel or stage id has no match, and CGODF.* limits
            // the result to the configuration columns.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += @"SELECT CGODF.*
                                FROM
                                    ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoExibicao CGODF
                                  INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGODF.IDOPORTUNIDADE_FUNIL
                                  INNER JOIN OPORTUNIDADE_FUNIL_ETAPA FE ON FE.IDOPORTUNIDADE_FUNIL_ETAPA = CGODF.IDOPORTUNIDADE_FUNIL_ETAPA";
                return oSQL.Open<ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoExibicao>();
            }
        }

        public void Excluir(long IDConfiguradorGestaoOportunidadesDataPrevisaoFechamentoExibicao)
        {
            Remove(IDConfiguradorGestaoOportunidadesDataPrevisaoFechamentoExibicao);
        }

        public void Salvar(ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoExibicao itemDataFechamentoExibicao)
        {
            // An id of -1 marks a record not yet stored. Only then is a new id drawn and the
            // registering user and time stamped, so edits keep their original audit values.
            if (itemDataFechamentoExibicao.IDConfiguradorGestaoOportunidadesDataPrevisaoFechamentoExibicao == -1)
            {
                itemDataFechamentoExibicao.IDConfiguradorGestaoOportunidadesDataPrevisaoFechamentoExibicao = Controller.GetNextID("ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoExibicao", "", null, TransactionDB);
                itemDataFechamentoExibicao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                itemDataFechamentoExibicao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            SaveChanges(itemDataFechamentoExibicao);
        }
        #endregion
    }
}
