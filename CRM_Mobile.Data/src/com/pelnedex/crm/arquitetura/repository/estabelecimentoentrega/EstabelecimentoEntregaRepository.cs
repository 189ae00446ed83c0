using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.estabelecimentoentrega;

namespace com.pelnedex.crm.arquitetura.repository.estabelecimentoentrega
{
    /// <summary>
    /// The suppliers (FORNECEDOR) the opportunity screen offers as competitors, by name.
    /// </summary>
    public class EstabelecimentoEntregaRepository : Repository
    {
        private static EstabelecimentoEntregaRepository _Instance;
        public static EstabelecimentoEntregaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new EstabelecimentoEntregaRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Every supplier ordered by name; exibirCodigo puts the supplier's code before its name
        /// ("CODIGO - NOME") when it has one.
        /// </summary>
        public async Task<List<EstabelecimentoEntregaRetorno>> ListarFornecedorEINCExibir(bool exibirCodigo)
        {
            string nome = exibirCodigo
                ? "CASE WHEN COALESCE(CODIGO, '') = '' THEN DESCRICAO ELSE CODIGO || ' - ' || DESCRICAO END"
                : "DESCRICAO";
            return await SelectAsync<EstabelecimentoEntregaRetorno>("SELECT IDFORNECEDOR, " + nome + " AS NOMEFORNECEDOR FROM FORNECEDOR ORDER BY DESCRICAO")
                   ?? new List<EstabelecimentoEntregaRetorno>();
        }
    }
}
