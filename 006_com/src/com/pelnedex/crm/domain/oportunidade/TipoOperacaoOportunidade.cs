using System;

namespace com.pelnedex.crm.domain.oportunidade {
    /// <summary>
    /// Kinds of opportunity history entries. The numbers are stored, so existing values must never
    /// be renumbered.
    /// </summary>
    public enum TipoOperacaoOportunidade {
        /// <summary>
        /// -1 marks an operation that creates no history entry.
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
        /// Field-change codes run 1 to 16, then jump to 90–92 and 110. Grouped actions use blocks
        /// of tens, such as products at 50–52 and competitors at 70–72.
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
        /// The true argument makes any use of this member a compile error, so the value stays
        /// reserved.
        /// </summary>
        [Obsolete("Atualmente não há possibilidade de alterar determinada máquina vinculada à oportunidade", true)]
        AlteraMaquina = 81,
        RemoveMaquina = 82,
        Agenda = 120,
        AlteraOportunidade = 130,
    };
}
