/*
 * Lists and saves the display rows that link the direct-factory-sale configurator to an
 * opportunity funnel and stage, following the same Salvar and Excluir pattern as the configurator
 * DAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ConfiguradorGestaoOportunidadesVendaDiretaFabricaExibicaoDAO : AbstractDAO<ConfiguradorGestaoOportunidadesVendaDiretaFabricaExibicao>
    {
        public ConfiguradorGestaoOportunidadesVendaDiretaFabricaExibicaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public List<ConfiguradorGestaoOportunidadesVendaDiretaFabricaExibicao> GetConfiguradorGestaoOportunidadesVendaDiretaFabricaExibicao()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The inner joins to OPORTUNIDADE_FUNIL and OPORTUNIDADE_FUNIL_ETAPA keep only
                // display rows whose funnel and stage both exist. Every such row is returned, in
                // no set order.
                oSQL.SQL += @"SELECT CGODF.*
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESVENDADIRETAFABRICAEXIBICAO CGODF
                                  INNER JOIN OPORTUNIDADE_FUNIL F ON F.IDOPORTUNIDADE_FUNIL = CGODF.IDOPORTUNIDADE_FUNIL
                                  INNER JOIN OPORTUNIDADE_FUNIL_ETAPA FE ON FE.IDOPORTUNIDADE_FUNIL_ETAPA = CGODF.IDOPORTUNIDADE_FUNIL_ETAPA";


                return oSQL.Open<ConfiguradorGestaoOportunidadesVendaDiretaFabricaExibicao>();
            }
        }

        public void Excluir(long IDConfiguradorGestaoOportunidadesVendaDiretaFabricaExibicao)
        {
            Remove(IDConfiguradorGestaoOportunidadesVendaDiretaFabricaExibicao);
        }

        public void Salvar(ConfiguradorGestaoOportunidadesVendaDiretaFabricaExibicao itemDataFechamentoExibicao)
        {
            // An ID of -1 marks a new row, which takes the next ID for this table on the DAO's
            // transaction and is stamped with the current user and time. Rows with a real ID are
            // saved without touching those fields.
            if (itemDataFechamentoExibicao.IDConfiguradorGestaoOportunidadesVendaDiretaFabricaExibicao == -1)
            {
                itemDataFechamentoExibicao.IDConfiguradorGestaoOportunidadesVendaDiretaFabricaExibicao = Controller.GetNextID("ConfiguradorGestaoOportunidadesVendaDiretaFabricaExibicao", TransactionDB: this.TransactionDB);
                itemDataFechamentoExibicao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                itemDataFechamentoExibicao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            this.SaveChanges(itemDataFechamentoExibicao);
        }
    }
}
