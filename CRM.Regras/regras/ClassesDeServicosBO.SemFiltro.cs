using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Regras.regras
{
    public partial class ClassesDeServicosBO
    {
        /// <summary>
        /// Every active service class (no text filter).
        /// </summary>
        public List<ClassesDeServicos> GetListAtivos()
        {
            return GetListAtivos("");
        }
    }
}
