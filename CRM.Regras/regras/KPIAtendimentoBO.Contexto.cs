using CRM.DAO;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    public partial class KPIAtendimentoBO
    {
        /// <summary>
        /// As GetByUsuario, for the session's user.
        /// </summary>
        public List<KPIAtendimento> GetByUsuario()
        {
            return GetByUsuario(Contexto.Instance.IDUsuario);
        }
    }
}
