/*
 * Declares the storage contract for ServicoAtendimento records and their ServicoAtendimentoImagem
 * rows, extending IRepository<ServicoAtendimento>. Inserts return a nullable id and updates return
 * a long. Lookups cover one record, the services of an atendimento, several group-based service
 * lists and service lists that carry images. Image members are keyed by the owning service's id on
 * insert and by the image's own id afterwards. Both the plain and the opportunity-linked insert
 * and update share the same id, tempo and observacao fields.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.servicoatendimentoimagem;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.atendimento;

namespace com.pelnedex.crm.contracts.servicoatendimento
{
    public interface IServicoAtendimentoRepository : IRepository<ServicoAtendimento>
    {
        /// <summary>
        /// Returns Nullable&lt;long&gt;, so a caller must check HasValue before using the new id.
        /// QuantidadeExecutados and ParaCobranca are ints that default to 0 when omitted.
        /// </summary>
        Nullable<long> insertServicoAtendimento(long idAtendimento, long idServico, Nullable<long> idSafra,
            Nullable<long> idPropriedade, Nullable<long> idVinculoImobiliario,
            Nullable<long> idLocal, String tempo, String observacao, Nullable<long> idOportunidade,
            Nullable<decimal> quilometragem, 
            Nullable<long> IDClasseDeServico, int QuantidadeExecutados = 0, int ParaCobranca = 0);
        Nullable<long> insertServicoAtendimentoOportunidade(long idAtendimento, long idServico,
           Nullable<long> idOportunidade,
           Nullable<long> idLocal, String tempo, String observacao, String nomeServico = "");
        long updateServicoAtendimentoOportunidade(long IDOportunidadeHistorico, long idServicoAtendimento, Nullable<long> idOportunidade, long idServico,
            String tempo, String observacao, String nomeServico = "");
        /// <summary>
        /// Full update. Unlike the insert, QuantidadeExecutados is nullable here and ParaCobranca
        /// has no default, so every caller must pass ParaCobranca explicitly.
        /// </summary>
        long updateServicoAtendimento(long idServicoAtendimento,
            Nullable<long> idSafra, Nullable<long> idPropriedade, Nullable<long> idVinculoImobiliario,
            Nullable<long> idLocal, String tempo, String observacao, Nullable<long> idOportunidade,
            Nullable<decimal> quilometragem, Nullable<int> QuantidadeExecutados, int ParaCobranca, Nullable<long> IDClasseDeServico);
        /// <summary>
        /// Overload that takes only the observation text. Overload resolution picks it whenever a
        /// long and a single string are passed.
        /// </summary>
        long updateServicoAtendimento(long idServicoAtendimento, String observacao);
        /// <summary>
        /// All three filters are optional: check and idServicoAtendimento default to null and
        /// ignorarExcluidos defaults to false. A call with only idAtendimento therefore passes none
        /// of the extra filters.
        /// </summary>
        List<ServicoAtendimento> findServicoAtendimento(long idAtendimento, Nullable<bool> check = null, Nullable<long> idServicoAtendimento = null, bool ignorarExcluidos = false);
        List<decimal> findServicosUsuarioAreaNegocio();
        List<ServicoAtendimento> findServicosDoAtendimento(long idAtendimento);
        ServicoAtendimento selectServicoAtendimento(long idServicoAtendimento);
        List<ServicoAtendimento> findServicosDoGrupo();
        List<ServicoAtendimento> findServicosDoGrupoAcaoCorretiva();
        List<ServicoAtendimento> findServicosDoGrupoAtendimento(long IdParceiro, Boolean ServicoParaLead = false, String Filtro = "");
        bool deleteServicoAtendimento(long idServicoAtendimento);
        List<ServicoAtendimentoImagem> findServicoAtendimentoImagens(long idServicoAtendimento);
        ServicoAtendimentoImagem findServicoAtendimentoImagem(long idServicoAtendimentoImagem);
        /// <summary>
        /// Only the update takes imagemNome. Both insert and update pass imagemdestaque as a
        /// decimal, and all three image writes return Int32.
        /// </summary>
        Int32 insertServicoAtendimentoImagem(long idServicoAtend, int ordem, byte[] imagem, string observacao, decimal imagemdestaque);
        Int32 updateServicoAtendimentoImagem(long idServicoAtendImagem, int ordem, byte[] imagem, string observacao, decimal imagemdestaque, string imagemNome);
        Int32 deleteServicoAtendimentoImagem(long idServicoAtendImagem);
        bool possuiVinculoComViagem(long idServicoAtend);
        List<ServicoAtendimento> findServicosComImagem(long IDParceiro, long? IDSafra, bool ExibirSOLMERADoUsuario, long? IDLead);
        /// <summary>
        /// Takes the same filters as findServicosComImagem plus IDExibirImagem typed as Object. Any
        /// value compiles, and which types are accepted rests on the implementation.
        /// </summary>
        List<ServicoAtendimento> findServicosSOLMERA(Object IDExibirImagem, long IDParceiro, long? IDSafra, bool ExibirSOLMERADoUsuario, long? IDLead);
        /// <summary>
        /// Ids arrive as an array of strings rather than longs, and orderData defaults to "ASC".
        /// </summary>
        List<ServicoAtendimento> findServicos(string[] idServicoAtendimento, string orderData = "ASC");
        VisitasObrigatorias findServicoVistasPendentes(long IdUsuario, long IdParceiro, long IdServico);
        List<ServicoAtendimento> GetServicoAtendimentoPorIdAtendimento(long idAtendimento);
        List<ServicoAtendimento> GetServicoAtendimentoPorSafraPropriedade(long IDSafra, long IDVinculoImobiliario);
    }
}
