using CRM.DAO;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    public partial class ConfiguradorDeRecomendacaoBO
    {
        /// <summary>
        /// As GetByIDGrupoEmpresarial, for the session's business group.
        /// </summary>
        public ConfiguradorDeRecomendacao GetByIDGrupoEmpresarial()
        {
            return GetByIDGrupoEmpresarial(Contexto.Instance.IDGrupoEmpresarial);
        }
    }
}
