using System;
using System.Collections;
using System.Threading.Tasks;
using CRM.DAO.dao;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    /// <summary>
    /// What the contact picker of the demonstration field lists.
    /// </summary>
    public static class ContatoPopUpRegra
    {
        /// <summary>
        /// The active contacts of the partner given as "sIDParceiro" in the parameters, as the
        /// picker's search lists them (with no text typed yet).
        /// </summary>
        public static Task<IList> CarregaDadosContato(Hashtable parametros)
        {
            long idParceiro = Convert.ToInt64(parametros["sIDParceiro"]);
            return Task.Run(() => (IList)new ContatoDAO().GetListByParceiro(idParceiro, true, ""));
        }
    }
}
