/*
 * Looks up a company by joining EMPRESA to PARCEIRO on their shared IDPARCEIRO. It also resolves a
 * partner's default location by asking LocalRepository for the location id and then loading that
 * location. Instance creates one repository on first use and returns it afterwards.
 */
using com.pelnedex.crm.arquitetura.repository;
using System.Linq;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.empresa
{
    public class EmpresaRepository : Repository
    {
        private static EmpresaRepository _Instance;

        public static EmpresaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new EmpresaRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns the first matching row, or null when no EMPRESA row has that IDPARCEIRO. The
        /// company id is the partner id itself, renamed IDEMPRESA by the alias, and the name is
        /// read from PARCEIRO.
        /// </summary>
        public global::com.pelnedex.crm.domain.empresa.Empresa GetPorID(long IDEmpresa)
        {
            return this.Select<global::com.pelnedex.crm.domain.empresa.Empresa>(@"SELECT EMPRESA.IDPARCEIRO AS IDEMPRESA,
                                            PARCEIRO.NOME AS NOME 
                                       FROM EMPRESA  
                                      INNER JOIN PARCEIRO ON (EMPRESA.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                                      WHERE EMPRESA.IDPARCEIRO = ?", IDEmpresa).FirstOrDefault();
        }

        /// <summary>
        /// Works in two lookups. findIdLocalPadrao gives a nullable id, and GetPorID is called only
        /// when that id is non-null. A partner without a default location yields null and no second
        /// query is run.
        /// </summary>
        public global::com.pelnedex.crm.domain.local.Local getLocalPadraoEmpresa(long idParceiro)
        {
            long? IDLocal = global::com.pelnedex.crm.arquitetura.repository.local.LocalRepository.Instance.findIdLocalPadrao(idParceiro);
            if (IDLocal != null)
            {
                return global::com.pelnedex.crm.arquitetura.repository.local.LocalRepository.Instance.GetPorID((long)IDLocal);
            }
            return null;
        }
    }
}
