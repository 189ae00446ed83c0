using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.domain.parceiro;
using System.Collections.Generic;

namespace com.pelnedex.crm.arquitetura.repository.parceiro
{
    public partial class ParceiroRepository : Repository<Parceiro>, IParceiroRepository
    {
        /// <summary>
        /// Filter of the partner search. With porLista the field given in campo must be in the JSON
        /// list bound to the "?" (a single id is passed as a one-item list). Otherwise the bound
        /// JSON string is searched, case-insensitively, inside the partner's name; when the setting
        /// named by chaveConfiguracao is "1" for the current branch, inside "matrícula-name", so the
        /// registration number is found as well.
        /// </summary>
        public ParceiroFiltro GetParceiroFiltros(string nome, string chaveConfiguracao, string campo = "", string alias = null, bool porLista = false)
        {
            if (porLista)
            {
                return new ParceiroFiltro(a => " " + campo + " IN (SELECT value FROM json_each(?)) ", alias ?? "P");
            }

            bool comMatricula = false;
            if (!string.IsNullOrEmpty(chaveConfiguracao))
            {
                try
                {
                    comMatricula = "1".Equals(DCParametro.getParameterValue(chaveConfiguracao, MobileContext.Instance.getIdFilial(), false) ?? "0");
                }
                catch
                {
                    comMatricula = false;
                }
            }

            return new ParceiroFiltro(a => comMatricula
                ? " UPPER(COALESCE(" + a + ".NUMEROMATRICULA || '-', '') || " + a + ".NOME) LIKE '%' || UPPER(json_extract(?, '$')) || '%' "
                : " UPPER(" + a + ".NOME) LIKE '%' || UPPER(json_extract(?, '$')) || '%' ", alias ?? "P");
        }

        /// <summary>
        /// The user's active partners for a selector, only the top-level ones when
        /// pesquisaPorParceiroSuperior. Without permitirSelecionarPrimeiro the list starts with an
        /// empty entry (id -1), so no partner is chosen until the user picks one.
        /// </summary>
        public List<Parceiro> findParceirosDoUsuario(bool permitirSelecionarPrimeiro, bool pesquisaPorParceiroSuperior)
        {
            List<Parceiro> parceiros = findParceirosDoUsuario(null, "", true, pesquisaPorParceiroSuperior) ?? new List<Parceiro>();
            if (!permitirSelecionarPrimeiro)
                parceiros.Insert(0, new Parceiro { idParceiro = -1, nome = string.Empty });
            return parceiros;
        }

        /// <summary>
        /// Join of the partner's default site as alias L, which the site, city and TRR conditions of
        /// the search refer to. The TRR condition, when there is one, continues its ON clause.
        /// </summary>
        private string GetFiltroTipoBuscaLocal()
        {
            return " INNER JOIN LOCAL L ON L.IDLOCAL = P.IDLOCALPADRAO ";
        }
    }
}
