/*
 * Declares the data-access contract for Parceiro records on top of IRepository<Parceiro>. It
 * covers partner searches filtered by user, name, city, lead and active state, and it also covers
 * each partner's locations, contacts and observation text. Lookup lists (marital status,
 * nationality, operators, teams, languages and document categories) are part of the same contract.
 * The image, channel, consultancy and socio child records each get a Get method plus insert,
 * update and delete methods that return an int. findParceirosDoUsuario has four overloads that
 * share a leading long? parameter, so overload resolution depends on the exact types of the later
 * arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.contato;
using com.pelnedex.crm.domain.estadocivil;
using com.pelnedex.crm.domain.idioma;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.operadora;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.parceirocanal;
using com.pelnedex.crm.domain.parceiroconsultoria;
using com.pelnedex.crm.domain.parceiroimagem;
using com.pelnedex.crm.domain.parceirosocio;
using com.pelnedex.crm.domain.time;
using CRM_Mobile.Domain.com.pelnedex.cm.domain;
using com.pelnedex.crm.domain.categoriadocumento;

namespace com.pelnedex.crm.contracts.parceiro
{
    public interface IParceiroRepository : IRepository<Parceiro>
    {
        void updateParceiro(string observacao, long idParceiro);

        /// <summary>
        /// With five positional arguments ending in the literal 0, a call binds here, because int
        /// matches limit exactly. A long fifth argument instead binds to the agrupamentoId overload
        /// below, since long has no implicit conversion to int.
        /// </summary>
        List<Parceiro> findParceirosDoUsuario(long? idParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, bool somentedoUsuarioSuperior = false, int limit = 0);

        /// <summary>The user's partners; with isSomenteFisica only natural persons.</summary>
        List<Parceiro> findParceirosDoUsuario(long? idParceiro, string nome, bool? isSomenteFisica);
        /// <summary>The session user's active partners whose name holds nomePesquisa (the form the partner picker dialog calls).</summary>
        List<Parceiro> findParceirosDoUsuario(long? idUsuario, string nomePesquisa, bool trazerNomeSocial, bool somenteParceiroRelacao, long agrupamentoId);

        /// <summary>
        /// Superior-user search with optional city, limit and lead flags; nome defaults to an empty
        /// string.
        /// </summary>
        List<Parceiro> findParceirosDoUsuarioSuperior(long? idParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, long? IdCidade = null, int limit = 0, bool ConsultarLead = false);

        List<Parceiro> findParceirosDoUsuarioSuperiorOportunidade(long? idParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, long? IdCidade = null, int limit = 0, bool ConsultarLead = false);

        /// <summary>
        /// The async form adds RevendaAtivo and EGestaoOportunidade, which the synchronous forms
        /// above lack.
        /// </summary>
        Task<List<Parceiro>> FindParceirosDoUsuarioSuperiorAsync(long? idParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, long? IdCidade = null, int limit = 0, bool ConsultarLead = false, bool RevendaAtivo = false, bool EGestaoOportunidade = false);

        /// <summary>
        /// Unlike the searches above, nome defaults to null rather than to an empty string.
        /// </summary>
        List<Parceiro> findParceirosDoUsuarioSuperiorAgenda(string nome = null, int limit = 0, bool ConsultarLead = false);

        Task<List<Parceiro>> findParceirosDoUsuarioSuperiorAgendaAsync(string nome = null, int limit = 0, bool ConsultarLead = false);

        /// <summary>
        /// Paged overload with startRowIndex defaulting to 0 and maximumRows to 50. idParceiro has
        /// no default, so it must always be passed.
        /// </summary>
        List<Parceiro> findParceirosDoUsuario(long? idParceiro, int startRowIndex = 0, int maximumRows = 50, long? idCidade = null, bool ExibirLocal = false);

        List<Parceiro> findParceirosDoUsuarioCidadeNome(string Cidade, bool ExibirLocal = false);

        /// <summary>
        /// Async search whose final filter is IDLead instead of the limit taken by the synchronous
        /// overloads.
        /// </summary>
        Task<List<Parceiro>> findParceirosDoUsuarioAsync(long? idParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, bool somentedoUsuarioSuperior = false, long? IDLead = null);

        Parceiro findParceiroDoUsuario(long idParceiro);

        List<Parceiro> findGrupoDoParceiro(long idParceiro);

        List<string> findContatos(long idParceiro);

        string findObservacaoParceiro(long idParceiro);

        /// <summary>
        /// Adds an optional idVinculoImobiliario to the user-and-region filter taken by the
        /// four-argument findLocaisDoParceiro.
        /// </summary>
        List<Local> findLocaisDoParceiroNovaPropriedade(long idParceiro, long idUsuario, long? idVinculoImobiliario, bool porRegiao);

        List<Local> findLocaisDoParceiro(long idParceiro, long idUsuario, bool showSelecione, bool porRegiao);

        List<Local> findLocaisDoParceiro(long idParceiro);

        /// <summary>
        /// Returns a bool and takes no DCTipoOperacao, unlike the save methods of the other
        /// contracts.
        /// </summary>
        bool InsertOrUpdateParceiro(Parceiro parceiro);

        bool deleteParceiro(long idParceiro);

        List<Parceiro> findProdutoresDesbloqueados();

        void updateLocalPadrao(long idParceiro, long idLocalPadrao);

        List<EstadoCivil> findEstadoCivil();

        List<Pais> findNacionalidade();

        List<Operadora> findOperadoras();

        List<Time> findTimes();

        Task<List<Idioma>> findIdiomasAsync();

        bool BloqueioPrazo(long idParceiro);

        List<Parceiro> GetParceiroPorTipoParceiro(long IDTipoParceiro);

        List<ParceiroImagem> GetParceiroImagem(long IDParceiro);

        /// <summary>
        /// The image, channel, consultancy and socio writes all return an int rather than a bool.
        /// </summary>
        int insertParceiroImagem(ParceiroImagem parceiroImagem);

        int updateParceiroImagem(ParceiroImagem parceiroImagem);

        int deleteParceiroImagem(long idParceiroImagem);
		
		List<ParceiroCanal> GetParceiroCanal(long IDParceiro);

        int insertParceiroCanal(ParceiroCanal parceiroCanal);

        int updateParceiroCanal(ParceiroCanal parceiroCanal);

        /// <summary>
        /// Takes a parameter named IDParceiro, whereas the image and socio deletes take the child
        /// record's own id.
        /// </summary>
        int deleteParceiroCanal(long IDParceiro);
		
		List<ParceiroConsultoria> GetParceiroConsultoria(long IDParceiro);

        int insertParceiroConsultoria(ParceiroConsultoria parceiroConsultoria);

        int updateParceiroConsultoria(ParceiroConsultoria parceiroConsultoria);

        /// <summary>
        /// Like deleteParceiroCanal, this takes a parameter named IDParceiro rather than a
        /// consultancy id.
        /// </summary>
        int deleteParceiroConsultoria(long IDParceiro);
		
		List<ParceiroSocio> GetParceiroSocio(long IDParceiro);

        int insertParceiroSocio(ParceiroSocio parceiroSocio);

        int updateParceiroSocio(ParceiroSocio parceiroSocio);

        int deleteParceiroSocio(long idParceiroSocio);

		/// <summary>
		/// Same partner id as GetContatosAtendimento below, but the result is a list of strings
		/// instead of Contato objects.
		/// </summary>
		List<string> GetContatosAtendimentoString(long idParceiro);
		
		List<Contato> GetContatosAtendimento(long idParceiro);
		
		bool GetISParceiroAtivo(long idParceiro);
		
	   /// <summary>
	   /// Takes no partner id and returns its list as a Task.
	   /// </summary>
	   Task<List<CategoriaDocumento>> GetCategoriaDocumentos();  
	}
}
