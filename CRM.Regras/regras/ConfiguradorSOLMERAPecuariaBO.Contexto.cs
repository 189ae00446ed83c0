using CRM.DAO;
using CRM.Entidades.entidades;

namespace CRM.Regras.regras
{
    public partial class ConfiguradorSOLMERAPecuariaBO
    {
        /// <summary>
        /// The configuration of the session's business group.
        /// </summary>
        public ConfiguradorSOLMERAPecuaria GetByIDGrupoEmpresarial()
        {
            return ConfiguradorSOLMERAPecuariaDAO.GetByIDGrupoEmpresarial(Contexto.Instance.IDGrupoEmpresarial);
        }
    }
}
