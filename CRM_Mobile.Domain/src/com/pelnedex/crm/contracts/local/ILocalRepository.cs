/*
 * Declares storage and lookups for Local records of a parceiro, on top of IRepository<Local>. Most
 * finders share a set of optional flags that default to false. A few members are Task-based.
 * Writes go through SalvarLocal, which takes a DCTipoOperacao value, or through
 * InsertOrUpdateLocal, which returns a long.
 */
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.utils.enuns;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.local
{
    public interface ILocalRepository : IRepository<Local>
    {
        long? findIdLocalPadrao(long idParceiro);

        bool SalvarLocal(Local local, DCTipoOperacao operacao);

        /// <summary>
        /// novo is a nullable bool with a default of null, so callers may leave it unset.
        /// </summary>
        long InsertOrUpdateLocal(Local local, bool? novo = null);

        /// <summary>
        /// recebeuDeParceiro is bool? here but a plain bool in findListaLocaisPorParceiro.
        /// </summary>
        List<Local> findLocaisPorParceiro(long idParceiro, bool porUsuarioSuperior, bool trazerApenasAtivos = false, bool countParceiros = false, bool incluirEndereco = false, bool? recebeuDeParceiro = false, bool ConfigFaturamentoEntrega = false);

        List<Local> findLocaisPorParceiroAtendimento(long idParceiro, bool porUsuarioSuperior, bool trazerApenasAtivos = false, bool countParceiros = false, long? idLocal = null);

        List<Local> findListaLocaisPorParceiro(long idParceiro, bool porUsuarioSuperior, bool trazerApenasAtivos = false, bool countParceiros = false, bool recebeuDeParceiro = false);

        List<Local> findListaLocaisPorParceiroNome(string filtro);

        /// <summary>
        /// C# prefers an overload that needs no default arguments. So a call such as
        /// findLocaisPorParceiro(5, true) binds here, and the bool means incluirEndereco, not
        /// porUsuarioSuperior.
        /// </summary>
        List<Local> findLocaisPorParceiro(long idParceiro, bool incluirEndereco);

        List<Local> findLocaisPorParceiroSemRestricao(long idParceiro, bool incluirEndereco);

        List<long> findIdsPorParceiroSemPonto(long idParceiro, bool porUsuarioSuperior);

        List<Local> findCoordenadasPorParceiro(long idParceiro);

        List<Local> GetLocaisPorParceiro(long idParceiro);

        List<Local> GetLocalPadraoParceiro(long idParceiro);

        List<Local> GetLocaisDosParceirosDoUsuarioSegmentacao(long idPerfilPotencialEconomico);

        List<Local> GetLocalPadraoParceiroAtendimento(long idParceiro);

        /// <summary>
        /// limit defaults to null.
        /// </summary>
        List<Local> GetLocaisDosParceirosDoUsuario(int? limit = null);

        Task<List<Local>> findLocaisPorParceiro_CadastroOportunidadeAsync(long iDParceiro, bool porUsuarioSuperior, bool trazerApenasAtivos = false, bool countParceiros = false);

        /// <summary>
        /// This is paged: startRowIndex defaults to 0 and maximumRows to 50. It returns
        /// LocalParceiro items, not Local.
        /// </summary>
        Task<List<domain.planejamentoagenda.LocalParceiro>> GetParceirosPlanejamentoAgendaAsync(int startRowIndex = 0, int maximumRows = 50);

        Task<List<Local>> GetLocalPadraoParceiroAtendimentoAsync(long idParceiro, bool incluirEndereco = false, bool ConfigFaturamentoEntrega = false);

        /// <summary>
        /// Has the same parameters and defaults as the seven-argument findLocaisPorParceiro.
        /// </summary>
        List<Local> findLocaisPorParceiro_Propriedade(long idParceiro, bool porUsuarioSuperior, bool trazerApenasAtivos = false, bool countParceiros = false, bool incluirEndereco = false, bool? recebeuDeParceiro = false, bool ConfigFaturamentoEntrega = false);

        /// <summary>
        /// Returns a string for one local id.
        /// </summary>
        string SugestaoDePropriedade(long IDLocal);

        List<Local> findLocaisReferencia();
    }
}
