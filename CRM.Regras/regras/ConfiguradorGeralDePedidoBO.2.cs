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
    }
}
