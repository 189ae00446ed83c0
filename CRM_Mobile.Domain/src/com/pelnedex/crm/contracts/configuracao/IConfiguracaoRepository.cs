/*
 * Extends IRepository for Configuracao with key-based reads, a bool helper, an insert-or-update
 * and a logo lookup.
 */
using com.pelnedex.crm.domain.configuracao;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.configuracao
{
    /// <summary>
    /// Contrato com o banco para a entidade configuração
    /// </summary>
    public interface IConfiguracaoRepository : IRepository<Configuracao>
    {
        /// <summary>
        /// ValorCondicao defaults to "1", while IDUsuario and ValorSeConfiguracaoNaoExistir default
        /// to null.
        /// </summary>
        bool GetConfiguracaoBool(string Chave, string ValorCondicao = "1", long? IDUsuario = null, string ValorSeConfiguracaoNaoExistir = null);
        Configuracao GetConfiguracao(string chave, long? idUsuario = null);

        /// <summary>
        /// Takes valor before chave, the reverse of the read methods, so swapped string arguments
        /// still compile.
        /// </summary>
        bool InsertOrUpdateConfiguracao(string valor, string chave);

        List<ConfiguracaoLogo> GetLogo(string NomeLogo, long IDGrupoEmpresarial);

        Task<Configuracao> GetConfiguracaoAsync(string chave, long? idUsuario = null);


    }
}
