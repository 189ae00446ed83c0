/*
 * Declares reads over ClasseProduto levels and the Produto lists under them, many in sync and
 * async pairs, and does not inherit IRepository.
 */
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.domain.produto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.classeproduto
{
    /// <summary>
    /// Contrato com o banco para a entidade classe de produto
    /// </summary>
    public interface IClasseProdutoRepository
    {
        List<ClasseProduto> findClasseProdutoPorDescricao(long idGrupoEmpresarial);
        List<ClasseProduto> GetClasseDeProdutoPorNivel(List<long> IDS);
        /// <summary>
        /// Defaults to nivel 1 and Seletor 1, with every filter null. The async form below adds
        /// idObra, classesAtivas and comSugestoes.
        /// </summary>
        List<ClasseProduto> GetClassesDeProdutoPorNivel(int nivel = 1, int Seletor = 1, long? IDFiltroGrupo = null, long? IDFiltroMarca = null, long? IDFiltroLinha = null, long? IDFiltroFamilia = null);

        Task<List<ClasseProduto>> GetClassesDeProdutoPorNivelAsync(int nivel = 1, int Seletor = 1, long? IDFiltroGrupo = null, long? IDFiltroMarca = null,
            long? IDFiltroLinha = null, long? IDFiltroFamilia = null, long? idObra = null, bool? classesAtivas = false, bool comSugestoes = false);

        /// <summary>
        /// Descricao and contexto default to empty strings. The async twin renames id to idClasse,
        /// which matters only to callers who use named arguments.
        /// </summary>
        List<Produto> GetProdutosPorNivel(long? id, int nivel, string Descricao = "", string contexto = "");
        Task<List<Produto>> GetProdutosPorNivelAsync(long? idClasse, int nivel, string Descricao = "", string contexto = "");
        Task<List<Produto>> GetProdutosPorID(long? IDProduto);
        List<ClasseProduto> GetClasseDeProdutoSuperior(long? IDClasseProduto, long? IDProduto);
        Task<List<ClasseProduto>> GetClasseDeProdutoSuperiorAsync(long? IDClasseProduto, long? IDProduto);
        List<ClasseProduto> findClasseProdutoPorUsuario();

        /// <summary>
        /// Its first two ints, named value and v, have no defaults, unlike the other level queries,
        /// and only IDFiltroFamilia is optional.
        /// </summary>
        Task<List<ClasseProduto>> GetClassesDeProdutoPorNivelMaquinarioAsync(int value, int v, long? iDGrupo, long? iDMarca, long? iDLinha, long? IDFiltroFamilia = null);
    }    
}
