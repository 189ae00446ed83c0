using CRM.DAO;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    public partial class ConfiguradorGeralDePedidoBO
    {
        /// <summary>
        /// As GetByIDGrupoEmpresarial, for the session's business group.
        /// </summary>
        public ConfiguradorGeralDePedido GetByIDGrupoEmpresarial()
        {
            return GetByIDGrupoEmpresarial(Contexto.Instance.IDGrupoEmpresarial);
        }

        /// <summary>
        /// As GetByIDGrupoEmpresarialAsync, for the session's business group.
        /// </summary>
        public Task<ConfiguradorGeralDePedido> GetByIDGrupoEmpresarialAsync()
        {
            return GetByIDGrupoEmpresarialAsync(Contexto.Instance.IDGrupoEmpresarial);
        }

        /// <summary>
        /// The session's business group configurator; with CarregaSemaforos its traffic-light
        /// (margin) rules by product class and by product are read too.
        /// </summary>
        public async Task<ConfiguradorGeralDePedido> GetByIDGrupoEmpresarialAsync(bool CarregaSemaforos)
        {
            var Configurador = await GetByIDGrupoEmpresarialAsync(Contexto.Instance.IDGrupoEmpresarial);
            if (Configurador != null && CarregaSemaforos)
                await CarregaSemaforosAsync(Configurador);
            return Configurador;
        }

        private async Task CarregaSemaforosAsync(ConfiguradorGeralDePedido Configurador)
        {
            var SemaforoDAO = new CRM.DAO.dao.ConfiguradorGeralDePedidoSemaforoDAO(TransactionDB, Controller);
            Configurador.ListConfiguradorGeralDePedidoSemaforoClasseDeProduto = await SemaforoDAO.GetListByIDConfiguradorGeralDePedidoClasseDeProdutoAsync(Configurador.IDConfiguradorGeralDePedido);
            Configurador.ListConfiguradorGeralDePedidoSemaforoProduto = await SemaforoDAO.GetListByIDConfiguradorGeralDePedidoProdutoAsync(Configurador.IDConfiguradorGeralDePedido);
        }
    }
}
