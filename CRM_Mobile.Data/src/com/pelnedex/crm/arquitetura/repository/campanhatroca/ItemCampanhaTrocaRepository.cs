/*
 * Keeps one lazily created ItemCampanhaTrocaRepository behind Instance, built on first access and
 * returned on every later access; it adds no queries of its own to Repository.
 */
using com.pelnedex.crm.domain.campanhatroca;
using CRM_Mobile.Domain;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.arquitetura.repository.produto;

namespace com.pelnedex.crm.arquitetura.repository.campanhatroca
{
    public class ItemCampanhaTrocaRepository : Repository
    {
        private static ItemCampanhaTrocaRepository _Instance;
        public static ItemCampanhaTrocaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ItemCampanhaTrocaRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The constructor is public, so code may still build separate instances beside the shared
        /// one.
        /// </summary>
        public ItemCampanhaTrocaRepository()
        {
        }
    }
}
