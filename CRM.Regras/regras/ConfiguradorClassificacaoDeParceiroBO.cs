using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ConfiguradorClassificacaoDeParceiro, through ConfiguradorClassificacaoDeParceiroDAO.
    /// </summary>
    public partial class ConfiguradorClassificacaoDeParceiroBO
    {
        private readonly ConfiguradorClassificacaoDeParceiroDAO ConfiguradorClassificacaoDeParceiroDAO;

        public ConfiguradorClassificacaoDeParceiroBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorClassificacaoDeParceiroDAO = new ConfiguradorClassificacaoDeParceiroDAO(TransactionDB, Controller);
        }

        /// <summary>The configuration of the business group the user is working in.</summary>
        public ConfiguradorClassificacaoDeParceiro GetConfiguracaoPorContexto()
        {
            return ConfiguradorClassificacaoDeParceiroDAO.GetByIDGrupoEmpresarial(Contexto.Instance.IDGrupoEmpresarial);
        }
    }
}
