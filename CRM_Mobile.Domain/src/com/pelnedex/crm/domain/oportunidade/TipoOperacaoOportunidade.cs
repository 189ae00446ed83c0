/*
 * Enumerates the opportunity history operation codes, then defines extra names that reuse those
 * same numbers. Codes are not in declaration order: the Campo members run 1 to 16, 90 to 92 and
 * 110. Atividade is 20, Nota 30, EnvioDeEmail 40, the product members 50 to 52, competitors 70 to
 * 72, machines 80 to 82, Servico 100, Agenda 120 and AlteraOportunidade 130. The aliases add no
 * new values, so a stored code maps back to the same operation whichever name wrote it.
 */
using System;

namespace com.pelnedex.crm.domain.oportunidade {
    public enum TipoOperacaoOportunidade {
        /// <summary>
        /// Because -1 sits below CriacaoOportunidade at 0, a default-initialized field reads as
        /// CriacaoOportunidade, not as this value.
        /// </summary>
        NaoGeraOportunidade_Historico = -1,
        CriacaoOportunidade = 0,
        CampoParceiro = 1,
        CampoContato = 2,
        CampoEtapa = 3,
        CampoDescricao = 4,
        CampoValor = 5,
        CampoDataFechamentoEsperada = 6,
        CampoSituacao = 7,
        CampoResponsavel = 8,
        CampoProbabilidadeDeFechamento = 9,
        CampoLocal = 10,
        CampoMotivoNaoFechamento = 11,
        DescricaoMotivoNaoFechamento = 12,
        CampoRevenda = 13,
        CampoVendaDiretaFabrica = 14,
        CampoVendedorRevenda = 15,
        CampoTelefoneVendedorRevenda = 16,
        /// <summary>
        /// The status codes start at 90, leaving a gap after 16. A range check on 1 to 16 therefore
        /// misses CampoTipoStatus, its two date codes and CampoFilial.
        /// </summary>
        CampoTipoStatus = 90,
        CampoDataTipoStatus = 91,
        CampoDataPrevisaoFaturamentoTipoStatus = 92,
        CampoFilial = 110,
        Atividade = 20,
        Nota = 30,
        EnvioDeEmail = 40,
        AdicionaProduto = 50,
        AlteraProduto = 51,
        RemoveProduto = 52,
        Servico = 100,
        AdicionaConcorrente = 70,
        AlteraConcorrente = 71,
        RemoveConcorrente = 72,
        AdicionaMaquina = 80,
        /// <summary>
        /// Marked obsolete as an error, so any code that names AlteraMaquina fails to compile. The
        /// number 81 can still arrive through a cast from a stored value.
        /// </summary>
        [Obsolete("Atualmente não há possibilidade de alterar determinada máquina vinculada à oportunidade", true)]
        AlteraMaquina = 81,
        RemoveMaquina = 82,
        Agenda = 120,
        AlteraOportunidade = 130,

        // The names the history rules and repositories use for the same events.
        CRIACAO = CriacaoOportunidade,
        /// <summary>
        /// Three names share 0. Enum.ToString and Enum.GetName may return any of them for that
        /// value, so store and compare the number rather than the name text.
        /// </summary>
        Inclusao = CriacaoOportunidade,
        Inserir = CriacaoOportunidade,
        PARCEIRO = CampoParceiro,
        ALTERACAO_PARCEIRO = CampoParceiro,
        CONTATO = CampoContato,
        ALTERACAO_CLIENTE = CampoContato,
        ETAPA = CampoEtapa,
        ALTERACAO_ETAPA_OPORTUNIDADE = CampoEtapa,
        DESCRICAO = CampoDescricao,
        ALTERACAO_DESCRICAO = CampoDescricao,
        VALOR = CampoValor,
        ALTERACAO_VALOR = CampoValor,
        DTFECHAMENTOESPERADO = CampoDataFechamentoEsperada,
        ALTERACAO_DATA_FECHAMENTO_ESPERADA = CampoDataFechamentoEsperada,
        SITUACAO = CampoSituacao,
        ALTERACAO_STATUS = CampoSituacao,
        RESPONSAVEL = CampoResponsavel,
        ALTERACAO_RESPONSAVEL = CampoResponsavel,
        PROBABILIDADE = CampoProbabilidadeDeFechamento,
        ALTERACAO_CHANCE_FECHAMENTO = CampoProbabilidadeDeFechamento,
        LOCAL = CampoLocal,
        ALTERACAO_LOCAL = CampoLocal,
        MOTIVONAOFECHAMENTO = CampoMotivoNaoFechamento,
        /// <summary>
        /// This alias points to DescricaoMotivoNaoFechamento (12), not to CampoMotivoNaoFechamento
        /// (11) as MOTIVONAOFECHAMENTO does, so the two names stand for different codes.
        /// </summary>
        MOTIVONAOFECHAMENTO_OLD = DescricaoMotivoNaoFechamento,
        ALTERACAO_REVENDA = CampoRevenda,
        ALTERACAO_VENDA_DIRETA_FABRICA = CampoVendaDiretaFabrica,
        AlteracaoVendaDiretaFabrica = CampoVendaDiretaFabrica,
        ALTERACAO_VENDEDOR_REVENDA = CampoVendedorRevenda,
        ALTERACAO_TELEFONE_VENDEDOR_REVENDA = CampoTelefoneVendedorRevenda,
        STATUS = CampoTipoStatus,
        ALTERACAO_TIPO_STATUS = CampoTipoStatus,
        DATASTATUS = CampoDataTipoStatus,
        ALTERACAO_DATA_TIPO_STATUS = CampoDataTipoStatus,
        PREVISAOFATURAMENTO = CampoDataPrevisaoFaturamentoTipoStatus,
        ALTERACAO_DATA_PREVISAO_FATURAMENTO = CampoDataPrevisaoFaturamentoTipoStatus,
        FILIAL = CampoFilial,
        ATIVIDADE = Atividade,
        COMENTARIO = Nota,
        EMAIL = EnvioDeEmail,
        // The opportunity screen's names for the same history codes.
        MotivoNaoFechamento = CampoMotivoNaoFechamento,
        GerarEmail = EnvioDeEmail,
        PRODUTO_ADICIONADO = AdicionaProduto,
        Inclusao_Produto = AdicionaProduto,
        PRODUTO_ALTERADO = AlteraProduto,
        Alteracao_Produto = AlteraProduto,
        PRODUTO_REMOVIDO = RemoveProduto,
        Exclusao_Produto = RemoveProduto,
        SERVICO_ASSISTIDO = Servico,
        /// <summary>
        /// This name contains a non-ASCII letter and shares 100 with Servico, SERVICO_ASSISTIDO and
        /// Evolucao.
        /// </summary>
        Serviço = Servico,
        Evolucao = Servico,
        CONCORRENTE_ADICIONADO = AdicionaConcorrente,
        CONCORRENTE_ALTERADO = AlteraConcorrente,
        CONCORRENTE_REMOVIDO = RemoveConcorrente,
        MAQUINA_ADICIONADA = AdicionaMaquina,
        OportunidadeMaquina = AdicionaMaquina,
        MAQUINA_REMOVIDA = RemoveMaquina,
        ExcluirOportunidadeMaquina = RemoveMaquina,
        AGENDA = Agenda,
    };
}
