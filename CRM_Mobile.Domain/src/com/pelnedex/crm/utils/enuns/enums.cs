/*
 * Declares the enums the app uses for database operation kinds, freight calculation types,
 * distance-entry blocking, permission codes, request status, and sales-order block kinds and
 * approval states. Each enum pairs base members that have fixed numbers with alias members that
 * reuse those numbers under the names other parts of the program use. An alias and its base
 * compare equal and convert to the same integer. Because several names share one value, turning a
 * value back into text with ToString or Enum.GetName can yield any of its names, so a member is
 * identified by its number rather than its name. The types share no state and need no call order.
 */
using System;

namespace com.pelnedex.crm.utils.enuns
{
    /// <summary>
    /// Enum que representa os tipos de operações existentes no banco de dados sqlite
    /// </summary>
    public enum DCTipoOperacao
    {
        /// <summary>
        /// NONE takes 0, which is also default(DCTipoOperacao), so an operation field that was
        /// never set reads as NONE.
        /// </summary>
        NONE,
        /// <summary>
        /// These members have no explicit values, so each is one more than the one before: INSERT
        /// is 1, UPDATE 2, DELETE 3 and SELECT 4. Adding a member between them would renumber every
        /// member after it.
        /// </summary>
        INSERT,
        UPDATE,
        DELETE,
        /// <summary>
        /// DELETE and SELECT get no aliases below, so they are reached only by these names.
        /// </summary>
        SELECT,

        // The repositories name the same operations in their own words.
        Nenhum = NONE,
        /// <summary>
        /// Every name on this line and the next two is set to INSERT, so all of them equal 1 and
        /// compare equal to one another. Since they are one constant, a switch can hold a case for
        /// only one of them, because two case labels with the same value do not compile.
        /// </summary>
        Insert = INSERT, Inserting = INSERT, DCInsert = INSERT, Add = INSERT, Create = INSERT, CREATE = INSERT, NOVO = INSERT,
        INSERIR = INSERT, Inserir = INSERT, inserir = INSERT, INSERCAO = INSERT, Insercao = INSERT, INSERSAO = INSERT,
        INCLUIR = INSERT, Incluir = INSERT, INCLUSAO = INSERT, Inclusao = INSERT,
        /// <summary>
        /// These lines map to UPDATE in the same way, so all of them equal 2. Enum.Parse on any of
        /// these names yields 2, while ToString on 2 may return any of them.
        /// </summary>
        Update = UPDATE, Updating = UPDATE, DCUpdate = UPDATE, Atualizar = UPDATE, ALTERAR = UPDATE, Alterar = UPDATE,
        alterar = UPDATE, ALTERACAO = UPDATE, Alteracao = UPDATE, EDICAO = UPDATE, Edicao = UPDATE, editar = UPDATE
    };


    //Tipos de frete
    public enum DCTipoFrete
    {
        /// <summary>
        /// NaoCalcularFrete is -1 and no member equals 0, so default(DCTipoFrete) is 0 with no
        /// name, and Enum.IsDefined returns false for it.
        /// </summary>
        NaoCalcularFrete = -1,
        /// <summary>
        /// The base types run from 1 to 7 in steps of one. The aliases further down refer to them
        /// by name, so renumbering a base type here moves its aliases with it.
        /// </summary>
        FretePorTonelada = 1,
        FretePorDistancia = 2,
        FretePorDistanciaATonelada = 3,
        FretePorDistanciaAGranel = 4,
        FretePorDistanciaAPercentualSobrePreco = 5,
        FretePorDistanciaAMetroCubico = 6,
        FretePorCidadeAToneladaSobrePreco = 7,

        // The order rules name the same types after how the freight is charged: FOB at the
        // branch, CIF to the customer, priced by weight, distance, order value, volume or city.
        FOBFilialCIFCliente = FretePorTonelada,
        FOBFilialCIFClienteComBaseNaDistancia = FretePorDistancia,
        /// <summary>
        /// This name takes 3 from FretePorDistanciaATonelada, while PorValor below takes 5, so
        /// these two value-based names do not compare equal.
        /// </summary>
        FOBFilialCIFClienteComBaseNoValorDoPedido = FretePorDistanciaATonelada,
        FOBFilialCIFClienteComBaseNoVolume = FretePorDistanciaAGranel,
        FOBFilialCIFClienteParaItensIndustrializadoPedidoCIFComBaseNoValorDoPedido = FretePorDistanciaAPercentualSobrePreco,
        FOBFilialCIFClienteParaItensIndustrializadoPedidoCIFComBaseNoVolume = FretePorDistanciaAMetroCubico,
        /// <summary>
        /// Value 7 gets no alias in the later groups, so only this name and
        /// FretePorCidadeAToneladaSobrePreco stand for it. The same holds for 2, 3 and 4.
        /// </summary>
        FOBFilialCIFClienteParaItensIndustrializadoPedidoCIFComBaseNaDistanciaMultimodal = FretePorCidadeAToneladaSobrePreco
        ,
        // The freight calculation names the types after what the charge follows: nothing, the
        // weight (per ton), the order value (percentage over the price), the volume (per cubic
        // metre); the types with no counterpart above get values of their own.
        SemFrete = NaoCalcularFrete,
        /// <summary>
        /// Produto_KG below is set to PorPeso, so the chain resolves Produto_KG to PorPeso to
        /// FretePorTonelada to 1, which also equals FOBFilialCIFCliente.
        /// </summary>
        PorPeso = FretePorTonelada,
        /// <summary>
        /// PorValor resolves to 5 and PorVolume to 6, the same numbers as the percentage-over-price
        /// and cubic-metre base types.
        /// </summary>
        PorValor = FretePorDistanciaAPercentualSobrePreco,
        PorVolume = FretePorDistanciaAMetroCubico,
        /// <summary>
        /// Values 8 to 11 here and 12 to 15 below continue after the base range with no gaps and no
        /// repeats, so a new type should take 16 to stay distinct from all of them.
        /// </summary>
        PorQuantidade = 8,
        PorPesoSimulacao = 9,
        PorPesoVolumetrico = 10,
        PesoAgrupadoProduto = 11,
        // The order freight screen names the types after the base the charge is split on: the
        // product weight (kg), the invoice value (percentage), the product volume; the invoice
        // and weight-to-weight splits and the custom one get values of their own.
        Produto_KG = PorPeso,
        /// <summary>
        /// Percentual_NFe resolves through PorValor to 5, and Produto_Volume through PorVolume to
        /// 6, so these screen names equal the base types with those numbers.
        /// </summary>
        Percentual_NFe = PorValor,
        Produto_Volume = PorVolume,
        /// <summary>
        /// NFe is 12 and is not an alias of Percentual_NFe (5), so the two compare as different
        /// types.
        /// </summary>
        NFe = 12,
        NFe_To_NFe = 13,
        Produto_KG_To_Produto_KG = 14,
        /// <summary>
        /// Personalizado, at 15, is the highest value in this enum.
        /// </summary>
        Personalizado = 15
    }


    /// <summary>
    /// Opção para bloquear a digitação de distância para endereços
    /// </summary>
    public enum DCTipoBloqueioDistancia
    {
        /// <summary>
        /// NaoBloquear is 0, so default(DCTipoBloqueioDistancia) means no blocking. The options run
        /// from 0 to 3 in the order of the rules documented below them.
        /// </summary>
        NaoBloquear = 0,
        /// <summary>
        /// Bloquear se a menor distância entre as locais for igual 0
        /// </summary>
        DistanciaLocal = 1,

        /// <summary>
        /// Bloquear se a distância entre a propriedade e a local for igual 0
        /// </summary>
        DistanciaPropriedade = 2,

        /// <summary>
        /// Bloqueia a digitação se a distância para o perímetro da propriedade for menor ou igual a zero.
        /// </summary>
        PerimetroPropriedade = 3,

        // The visit screen names these by what they allow.
        NAO_VALIDAR_DISTANCIA = NaoBloquear,
        /// <summary>
        /// Each visit-screen name equals the rule at the same position: 1 for the local, 2 for the
        /// property and 3 for the property perimeter, with NAO_VALIDAR_DISTANCIA equal to 0.
        /// </summary>
        PERMITIR_SOMENTE_EM_LOCAL = DistanciaLocal,
        PERMITIR_SOMENTE_EM_PROPRIEDADE = DistanciaPropriedade,
        PERMITIR_SOMENTE_EM_AREA_DE_CERCANIA = PerimetroPropriedade
    }

    /// <summary>
    /// Enum com as permissoes do crm
    /// </summary>
    public enum DCPermissao
    {
        /// <summary>
        /// These values are fixed codes, not an ordered range. GrupoAtendimento_Atendimento (200)
        /// is declared after GrupoAtendimento (194) and before Financeiro (195), and the subgroup
        /// codes are not contiguous, so a permission must be matched by its exact value, never by
        /// range or position.
        /// </summary>
        Agenda = 193,
        GrupoAtendimento = 194,
        GrupoAtendimento_Atendimento = 200,
        GrupoAtendimento_Financeiro = 195,
        GrupoAtendimento_Locais = 196,
        GrupoAtendimento_Servico = 197,
        GrupoAtendimento_PlanoSafra = 198,
        GrupoAtendimento_PlanoSafra_Insumos = 440,
        GrupoAtendimento_PlanoSafra_Resumo = 570,
        GrupoAtendimento_PlanoSafra_Totais = 572,
        GrupoAtendimento_Questionario = 199,
        GrupoAtendimento_PlanoCultivo = 242,
        GrupoAtendimento_Plantio = 243,
        GrupoAtendimento_Colheita = 244,
        GrupoAtendimento_DetalhesProdutor = 245,
        GrupoAtendimento_Recomendacao = 248,
        GrupoAtendimento_InsumoAplicado = 269,
        GrupoAtendimento_Vistoria = 270,
        GrupoAtendimento_Pedido = 317,
        GrupoAtendimento_Pedido_RepetirPedido = 446,
        GrupoAtendimento_ControleSanitario = 337,
        GrupoAtendimento_AnaliseLeite = 319,
        GrupoAtendimento_RebanhoLeiteiro = 329,
        GrupoAtendimento_Justificar = 339,
        GrupoAtendimento_QualidadeLeite = 356,
        GrupoAtendimento_Assinatura = 358,
        GrupoAtendimento_PedidoMultiSelecao = 363,
        GrupoAtendimento_OcorrenciaIdentificada = 372,
        GrupoAtendimento_PlanoInsumos = 421,
        GrupoAtendimento_PedidoVenda = 460,
        GrupoAtendimento_Credito = 490,
        GrupoAtendimento_PVPedido = 598,
        GrupoAtendimento_PrePlantio = 647,
        /// <summary>
        /// These two take 9849 and 9850, far above the group's other codes; only their prefix
        /// places them in the group.
        /// </summary>
        GrupoAtendimento_Solicitacao = 9849,
        GrupoAtendimento_Oportunidades = 9850,

        /// <summary>
        /// Croqui (201) and Mensagem (202) stand outside the groups. CadastroParceiro_Croqui and
        /// Informativos_CorreioMensagem below resolve to them, while GrupoPropriedade_Croqui (213),
        /// reached by CONSULTA_AREA_CROQUI, is a separate permission.
        /// </summary>
        Croqui = 201,
        Mensagem = 202,

        GrupoParceiro = 203,
        GrupoParceiro_Parceiro = 204,
        GrupoParceiro_Locais = 209,
        GrupoParceiro_Area = 205,
        GrupoParceiro_Bens = 206,
        GrupoParceiro_Conjuge = 515,
        GrupoParceiro_Filhos = 516,
        GrupoParceiro_Referencias = 517,
        GrupoParceiro_Contatos = 207,
        GrupoParceiro_Receitas = 208,
        GrupoParceiro_Fornecedores = 321,
        GrupoParceiro_Imagem = 323,
        GrupoParceiro_Canal = 330,
        /// <summary>
        /// GrupoParceiro_Consultoria is 10003, next to PermissaoAtendimentoEnviarAutomatico at
        /// 10004, which is the highest code before the alias section.
        /// </summary>
        GrupoParceiro_Consultoria = 10003,
        GrupoParceiro_Socio = 332,
        GrupoParceiro_Gerente = 334,
        GrupoParceiro_Consultor = 336,
        GrupoParceiro_Maquinario = 338,


        GrupoPropriedade = 210,
        GrupoPropriedade_Propriedade = 211,
        GrupoPropriedade_Area = 212,
        GrupoPropriedade_Croqui = 213,
        GrupoPropriedade_Rebanho = 518,

        GrupoViagem = 214,
        GrupoViagem_Atendimento = 215,
        GrupoViagem_Viagem = 222,
        GrupoViagem_Despesa = 216,
        GrupoViagem_ResumoDespesa = 461,
        GrupoViagem_Adiantamento = 525,

        /// <summary>
        /// For these groups only the leaf permission is declared, with no group code of its own,
        /// unlike GrupoParceiro or GrupoViagem.
        /// </summary>
        GrupoAcaoCorretiva_AcaoCorretiva = 231,
        GrupoConsultaProduto_ConsultaProduto = 236,
        GrupoConsultaVendas_ConsultaVendas = 237,
        GrupoConsultaVendas_ConsultaVendas_PedidoDeVenda = 367,
        Configuracoes = 221,

        RelatorioSOLMERA = 273,
        RelatorioSOLMERAPecuaria = 464,
        RelatorioAcompanhamentoComissoes = 467,
        RelatorioAniversariantes = 316,
        AgendaTrabalho = 318,

        GestaoOportunidade = 362,
        AtendimentoProdutor = 364,

        /// <summary>
        /// BaseDeDados is 999 while BaseDeDadosEnviarDados is 398, so the two are separate
        /// permissions with no numeric relation.
        /// </summary>
        BaseDeDados = 999,

        ConsultaCargaEntregue = 366,

        GestaoOportunidade_Agenda = 375,
        GestaoOportunidade_Servico = 374,
        GestaoOportunidade_Oportunidade = 376,
        SimulacaoTroca_Consulta = 396,
        BaseDeDadosEnviarDados = 398,
        Acompanhamento_Safra = 404,
        PedidoMultiSelecao = 405,
        ConsultaMultiSelecao = 408,

        /// <summary>
        /// The herd permissions appear twice: Rebanho_* at 425 to 430 and Propriedade_Rebanho_* at
        /// 519 to 524. The ATENDIMENTO_ names below map into the first set and the PROPRIEDADE_
        /// names into the second, so the two sets are checked independently.
        /// </summary>
        Rebanho_Plantel = 425,
        Rebanho_Animais = 426,

        Rebanho_GruposDeLactacao = 427,
        Rebanho_PlanoDePastagem = 428,
        Rebanho_PlantelIdeal = 429,


        Rebanho_Dieta = 430,
        Pedido = 432,
        Agenda_Planejamento = 436,

        Titulos = 441,
        Formulador = 455,
        MultiProdutos = 472,
        Cotacao = 485,

        InformacoesDoParceiro = 492,
        Relatorio_PedidoVendaProfissional = 498,

        Obra = 502,

        /// <summary>
        /// Solicitacao is 626 while its sub-permissions take 538 to 566, so the sub-permissions are
        /// not numbered from their parent.
        /// </summary>
        Solicitacao = 626,
        Solicitacao_FeedbackCliente = 538,
        Solicitacao_Anexos = 539,
        Solicitacao_Historico = 540,
        Solicitacao_Encerrar = 542,
        Solicitacao_Analise = 564,
        Solicitacao_Seguidor = 566,
        GrupoParceiro_Propriedade = 508,
        GrupoParceiro_PlanoSafra = 509,
        GrupoParceiro_Oportunidades = 510,
        GrupoParceiro_AreaDeNegocio = 511,
        GrupoParceiro_Obras = 512,
        GrupoParceiro_ConsultaCadastroParceiro = 558,
        GrupoParceiro_Avalista = 612,
        GrupoParceiro_Classificacao = 766,
        GrupoParceiro_DAP = 860,

        Propriedade_Rebanho_Plantel = 519,
        Propriedade_Rebanho_Animais = 520,
        Propriedade_Rebanho_GruposDeLactacao = 521,
        Propriedade_Rebanho_PlanoDePastagem = 522,
        Propriedade_Rebanho_PlantelIdeal = 523,
        Propriedade_Rebanho_Dieta = 524,

        MaquinasAVenda = 560,
        Solicitacao_Priorizacao = 561,
        SimulacaoTroca_Reabrir = 581,
        SimulacaoTroca_NegociacaoTroca = 597,

        Propriedade_Rebanho_Potencial = 607,

        Solicitar_Visita = 614,

        ConsultaServicosObrigatorios = 616,

        TipoParceiro = 619,
        AvaliacaoMaquinaUsada = 627,

        CampoDemonstrativo = 628,

        EscoamentoDeProdutos = 631,
        OrdemCarregamento = 636,
        SubstituicaoItens = 637,

        Assinatura_Venda = 652,
        AcompanhamentoPedido = 665,
        DetalhesProdutor = 666,
        /// <summary>
        /// CopiarPedido, at 855, is declared among codes in the 650s and 660s; its place in the
        /// list does not reflect its value.
        /// </summary>
        CopiarPedido = 855,

        FluxoDeAtividade = 660,
        AgendaAgenda = 661,
        AgendaAtendimento = 662,
        AgendaRota = 663,

        Dashboard = 668,

        ExecucaoDeServicos = 670,
        ConsultaPrecoEEstoque = 9781,

        FrequenciaDeAtividades = 674,
        AvaliacoesCampoDemonstrativo = 695,
        GrupoPropriedade_Area_Habilitar = 704,
        AtendimentoViaChat = 733,

        QuestionarioGeral = 755,

        ConsultaComissao = 811,

        Lead = 875,
        GestaoEventos = 881,

        Mapas = 9810,
        Clima = 9822,

        CancelarEscoamentoDeProduto = 880,

        Solicitacao_Reembolso = 899,

        Realizar_Atividades_Planejadas = 903,

        /// <summary>
        /// ConsultaPedidoEmAberto (9826) has two screen names below,
        /// CadastroParceiro_MenuRelatorioDePedidosEmAberto and
        /// Pedidos_Relatorio_PedidosVendaAberto, and both equal it.
        /// </summary>
        ConsultaPedidoEmAberto = 9826,
        GrupoAtendimento_Pulverizacao = 9839,
        /// <summary>
        /// Every name below either resolves to one of the codes above or takes a number of its own.
        /// </summary>
        PermissaoAtendimentoEnviarAutomatico = 10004,

        // Names the app's screens and menus give to the permissions above.
        ATENDIMENTO_CADASTRO_REBANHO_LEITEIRO_ANIMAIS_ESPECIAIS = Rebanho_Animais,
        ATENDIMENTO_CADASTRO_REBANHO_LEITEIRO_GRUPOS_LACTACAO = Rebanho_GruposDeLactacao,
        ATENDIMENTO_CADASTRO_REBANHO_LEITEIRO_PLANO_PASTAGEM = Rebanho_PlanoDePastagem,
        ATENDIMENTO_CADASTRO_REBANHO_LEITEIRO_PLANTEL = Rebanho_Plantel,
        ATENDIMENTO_CADASTRO_REBANHO_LEITEIRO_PLANTEL_IDEAL = Rebanho_PlantelIdeal,
        AdicionarMultiProdutos = MultiProdutos,
        CONSULTA_AREA_CROQUI = GrupoPropriedade_Croqui,
        CONSULTA_PVPEDIDO_MENU_ACOMPANHAMENTO = AcompanhamentoPedido,
        CONSULTA_PVPEDIDO_MENU_ASSINATURA = Assinatura_Venda,
        CONSULTA_PVPEDIDO_MENU_DETALHESPRODUTOR = DetalhesProdutor,
        CONSULTA_PVPEDIDO_MENU_ITEM_COPIARPEDIDO = CopiarPedido,
        CRM_MOBILE_FORM_PARCEIRO_AVALISTA = GrupoParceiro_Avalista,
        /// <summary>
        /// C_ME_PARCEIRO, CadastroParceiro_Listar and CadastroParceiro_Visualizar all resolve to
        /// GrupoParceiro_Parceiro (204). Granting 204 therefore enables all three, and ToString on
        /// 204 may print any of these four names.
        /// </summary>
        C_ME_PARCEIRO = GrupoParceiro_Parceiro,
        CadastroParceiro_AgendaTrabalho = AgendaTrabalho,
        CadastroParceiro_Agenda_Consultar = Agenda,
        /// <summary>
        /// Both of these names resolve to Agenda_Planejamento (436), so consulting the plan and the
        /// plan screen are checked against one permission.
        /// </summary>
        CadastroParceiro_Agenda_ConsultarPlanejamento = Agenda_Planejamento,
        CadastroParceiro_Agenda_PlanoAgenda = Agenda_Planejamento,
        CadastroParceiro_Aniversariantes = RelatorioAniversariantes,
        CadastroParceiro_Atendimento_Consultar = GrupoAtendimento_Atendimento,
        CadastroParceiro_AvaliacaoDeMaquinaUsada = AvaliacaoMaquinaUsada,
        CadastroParceiro_CadastroPropriedade = GrupoPropriedade_Propriedade,
        CadastroParceiro_CampoDemonstrativoAvaliacao = AvaliacoesCampoDemonstrativo,
        CadastroParceiro_Croqui = Croqui,
        CadastroParceiro_Dashboard = Dashboard,
        CadastroParceiro_InformacoesDoParceiro = InformacoesDoParceiro,
        CadastroParceiro_Listar = GrupoParceiro_Parceiro,
        CadastroParceiro_MenuAtendimentoChat = AtendimentoViaChat,
        CadastroParceiro_MenuClima = Clima,
        CadastroParceiro_MenuConsultaComissao = ConsultaComissao,
        CadastroParceiro_MenuConsultaPrecoEstoqueProdutos = ConsultaPrecoEEstoque,
        CadastroParceiro_MenuEscoamento = EscoamentoDeProdutos,
        CadastroParceiro_MenuExecucaoServico = ExecucaoDeServicos,
        CadastroParceiro_MenuFluxoAcompanhamento = FluxoDeAtividade,
        CadastroParceiro_MenuGestaoEventos = GestaoEventos,
        CadastroParceiro_MenuLead = Lead,
        CadastroParceiro_MenuMapas = Mapas,
        CadastroParceiro_MenuOrdemDeCarregamento = OrdemCarregamento,
        CadastroParceiro_MenuRealizarAtiviadesPlanejadas = Realizar_Atividades_Planejadas,
        CadastroParceiro_MenuReembolsoDeDespesas = Solicitacao_Reembolso,
        CadastroParceiro_MenuRelatorioDePedidosEmAberto = ConsultaPedidoEmAberto,
        CadastroParceiro_MenuSubstituicaoItens = SubstituicaoItens,
        CadastroParceiro_Obra = Obra,
        CadastroParceiro_PedidoVenda = GrupoAtendimento_PedidoVenda,
        CadastroParceiro_ServicosObrigatorios = ConsultaServicosObrigatorios,
        CadastroParceiro_Solicitacao = Solicitacao,
        CadastroParceiro_SolicitacaoVisita = Solicitar_Visita,
        CadastroParceiro_Titulos = Titulos,
        CadastroParceiro_Visualizar = GrupoParceiro_Parceiro,
        CadastroParceiro_Visualizar_Consultar = GrupoParceiro_ConsultaCadastroParceiro,
        CampoAtendimento_ControleSanitario = GrupoAtendimento_ControleSanitario,
        ContaCorrente_AcompanhamentoComissoes = RelatorioAcompanhamentoComissoes,
        FORM_PARCEIRO_AREA = GrupoParceiro_Area,
        FORM_PARCEIRO_AREANEGOCIO = GrupoParceiro_AreaDeNegocio,
        FORM_PARCEIRO_CANAL = GrupoParceiro_Canal,
        FORM_PARCEIRO_CLASSIFICACAO = GrupoParceiro_Classificacao,
        FORM_PARCEIRO_CONJUGE = GrupoParceiro_Conjuge,
        FORM_PARCEIRO_CONSULTOR = GrupoParceiro_Consultor,
        FORM_PARCEIRO_CONSULTORIA = GrupoParceiro_Consultoria,
        FORM_PARCEIRO_DAP = GrupoParceiro_DAP,
        /// <summary>
        /// FORM_PARCEIRO_ENDERECO and FORM_PARCEIRO_LOCAIS below both equal GrupoParceiro_Locais
        /// (209).
        /// </summary>
        FORM_PARCEIRO_ENDERECO = GrupoParceiro_Locais,
        FORM_PARCEIRO_FILHOS = GrupoParceiro_Filhos,
        FORM_PARCEIRO_FORNECEDORES = GrupoParceiro_Fornecedores,
        FORM_PARCEIRO_GERENTE = GrupoParceiro_Gerente,
        FORM_PARCEIRO_IMAGEM = GrupoParceiro_Imagem,
        FORM_PARCEIRO_LOCAIS = GrupoParceiro_Locais,
        FORM_PARCEIRO_MAQUINAS = GrupoParceiro_Maquinario,
        FORM_PARCEIRO_OBRAS = GrupoParceiro_Obras,
        FORM_PARCEIRO_OPORTUNIDADES = GrupoParceiro_Oportunidades,
        FORM_PARCEIRO_PLANOSAFRA = GrupoParceiro_PlanoSafra,
        FORM_PARCEIRO_PROPRIEDADE = GrupoParceiro_Propriedade,
        FORM_PARCEIRO_RECEITA = GrupoParceiro_Receitas,
        FORM_PARCEIRO_REFERENCIAS = GrupoParceiro_Referencias,
        FORM_PARCEIRO_SOCIOS = GrupoParceiro_Socio,
        FORM_PARCEIRO_TIPOPARCEIRO = TipoParceiro,
        INCLUIR_ATENDIMENTO_SERVICO = GrupoAtendimento_Servico,
        INCLUIR_DESPESA = GrupoViagem_Despesa,
        InformacoesGerenciais_SOLMERA = RelatorioSOLMERA,
        InformacoesGerenciais_SOLMERAPecuaria = RelatorioSOLMERAPecuaria,
        Informativos_CorreioMensagem = Mensagem,
        MAN_ID_CONSULTAS_PLANODECULTIVO = GrupoAtendimento_PlanoCultivo,
        MAN_ID_CONSULTAS_PLANOSAFRA = GrupoAtendimento_PlanoSafra,
        MAN_ProdutorPropriedade = GrupoPropriedade,
        MENU_CADASTRO_CLIENTE = GrupoParceiro,
        MENU_LATERAL_PARCEIRO_BENS = GrupoParceiro_Bens,
        PODE_INCLUIR_ATENDIMENTO = GrupoAtendimento_Atendimento,
        /// <summary>
        /// This name, CONSULTA_PVPEDIDO_MENU_DETALHESPRODUTOR and detalhesProdutor all equal
        /// DetalhesProdutor (666), which is a different permission from
        /// GrupoAtendimento_DetalhesProdutor (245).
        /// </summary>
        PODE_VISUALIZAR_DETALHES_PRODUTOR = DetalhesProdutor,
        PROPRIEDADE_CADASTRO_REBANHO_LEITEIRO_ANIMAIS_ESPECIAIS = Propriedade_Rebanho_Animais,
        PROPRIEDADE_CADASTRO_REBANHO_LEITEIRO_GRUPOS_LACTACAO = Propriedade_Rebanho_GruposDeLactacao,
        PROPRIEDADE_CADASTRO_REBANHO_LEITEIRO_PLANO_PASTAGEM = Propriedade_Rebanho_PlanoDePastagem,
        PROPRIEDADE_CADASTRO_REBANHO_LEITEIRO_PLANTEL = Propriedade_Rebanho_Plantel,
        PROPRIEDADE_CADASTRO_REBANHO_LEITEIRO_PLANTEL_IDEAL = Propriedade_Rebanho_PlantelIdeal,
        Pedidos_IncluirPedido = Pedido,
        Pedidos_Relatorio_PedidosVendaAberto = ConsultaPedidoEmAberto,
        REQUISICAO_VIAGEM = GrupoViagem_Viagem,
        RebanhoPotencial = Propriedade_Rebanho_Potencial,
        V10_atendimento_viagem = GrupoViagem_Atendimento,
        VIAGEM_ADIANTAMENTO = GrupoViagem_Adiantamento,
        /// <summary>
        /// _539, _540 and _564 are written as literal numbers, yet they equal Solicitacao_Anexos
        /// (539), Solicitacao_Historico (540) and Solicitacao_Analise (564), so each compares equal
        /// to that named permission. _542 gets the same result through Solicitacao_Encerrar.
        /// </summary>
        _539 = 539,
        _540 = 540,
        _542 = Solicitacao_Encerrar,
        _564 = 564,
        /// <summary>
        /// detalhesProdutor differs from DetalhesProdutor only in case. Enum.Parse with ignoreCase
        /// false tells the names apart, but both yield 666.
        /// </summary>
        detalhesProdutor = DetalhesProdutor,

        // Menu items the screens check that no code above stands for: codes of their own, beyond
        // the range of the server's ones.
        ACT_ATENDIMENTO__VE_CONTROLE_SANITARIO = 20001,
        ACT_ATENDIMENTO__VE_QUESTIONARIO_SOCIAL = 20002,
        Agenda_alterar_data_hora = 20003,
        Agenda_alterar_entrega_servico = 20004,
        Agenda_alterar_todos = 20005,
        AlterarMovimentacaoAnimalRebanho = 20006,
        ApropriacaoSucessoCompraRebanho = 20007,
        Asq = 20008,
        Atendimento_CulturasAdicionais = 20009,
        Atendimento_apagar = 20010,
        Atendimento_buscar = 20011,
        Atendimento_clonar = 20012,
        Atendimento_editar = 20013,
        Atendimento_favoritos = 20014,
        Atendimento_fechar_lead = 20015,
        Atendimento_fluxo_acao_perdido_cancelado = 20016,
        Atendimento_fluxo_exibir_titulo = 20017,
        Atendimento_fluxo_mover = 20018,
        Atendimento_fluxo_mover_lote = 20019,
        Atendimento_fluxo_opcoes = 20020,
        Atendimento_localizacao_atendimento = 20021,
        Atendimento_ofertas = 20022,
        Atendimento_selecionar = 20023,
        Atendimento_vincular_fluxo_0_posicao = 20024,
        Atendimento_visualizar = 20025,
        Botao_Adicionar_Proposta_Negociacao = 20026,
        Botao_Exibir_Data_Entrega_Produto = 20027,
        Botao_Validar_Entrega = 20028,
        CONSULTA_ANALISE_SOLO = 20029,
        CRM_GestaoOportunidades_Funil_AlterarStatus = 20030,
        CadastroBemPatrimonialPotencialRebanho = 20031,
        CadastroParceiro_AcompanhamentoSafra_GerarPA = 20032,
        CadastroParceiro_AtendimentoCompraAVendaJaCadastrada = 20033,
        CadastroParceiro_AtendimentoDeItens = 20034,
        CadastroParceiro_Atendimento_GerarPA = 20035,
        CadastroParceiro_PAEPresciScontrole = 20036,
        CadastroParceiro_SAC_Parceiro = 20037,
        Campanha_Cadastrar = 20038,
        Campanha_Cadastrar_VisualizacaoQuestionario = 20039,
        ContaCorrente_RelatorioAceitePisotecnico = 20040,
        ContaCorrente_TrocaProdutos = 20041,
        DSCore_Download_Atendimento = 20042,
        ExcluirMovimentacaoAnimalRebanho = 20043,
        ExcluirProdutivoUnitarioRebanho = 20044,
        FormPersonalizado_Visualizar = 20045,
        ListarPropriedadesRebanhoPotencial = 20046,
        MAOV_PEDIDO_ORIGINACAO = 20047,
        MaquinaRebanhoPotencial = 20048,
        MovimentacaoAnimalRebanho = 20049,
        Negociar = 20050,
        OBTENCAO_UNIFICADA_ASSIS_SOCIAIS = 20051,
        ObraRebanhoPotencial = 20052,
        PCPedido_InserirEditar = 20053,
        PEDIDO_CONSULTA_EDITARPEDIDOS = 20054,
        PROPRIEDADEREBANHOPOTENCIAL_ME_CONSULTAR = 20055,
        PROPRIEDADEREBANHO_ACHO_ALTERAR = 20056,
        PROPRIEDADEREBANHO_ACHO_EXCLUIR = 20057,
        PROPRIEDADEREBANHO_ACHO_INSERIR = 20058,
        PROPRIEDADEREBANHO_ME_ALTERAR = 20059,
        PROPRIEDADEREBANHO_ME_CONSULTAR = 20060,
        PROPRIEDADEREBANHO_ME_EXCLUIR = 20061,
        PROPRIEDADEREBANHO_ME_INSERIR = 20062,
        PecuariaRebanhoPotencial = 20063,
        Pedidos_RealizarCompras = 20064,
        Pedidos_Relatorio_CongelamentoEstoque = 20065,
        Pedidos_Relatorio_ExtratoPedidos = 20066,
        PlanoDeInsumoRebanhoPotencial = 20067,
        ProdutivoUnitarioRebanho = 20068,
        ProdutivoUnitarioRebanhoAlterar = 20069,
        Proposta_buscar = 20070,
        Proposta_buscar_pelas_ofertas = 20071,
        PropriedadeRebanhoPotencial = 20072,
        RealizarTransmissaoAutomaticaBaseDeDados = 20073,
        TRDZ_TotalizadoresInsumos = 20074,
        USAR_ADIANTAMENTO_VIAGEM_ORDEM_SERVICO = 20075,
        Viagem_Historico = 20076,
        excluir_escoamento_parceiro = 20077,
        servicoatendimentoimagem_em_destaque = 20078
    }
    /// <summary>
    /// The attribute belongs to the member field it is written on, so the two aliases at the end
    /// carry none.
    /// </summary>
    public enum DCStatusSolicitacao
    {
        /// <summary>
        /// Values start at 1 and no member is 0, so default(DCStatusSolicitacao) is 0 and has
        /// neither a name nor an attribute.
        /// </summary>
        [EnumStatusSolicitacao("TRDZ_MSG_Solicitacao_Aberta")]
        Aberta = 1,
        [EnumStatusSolicitacao("TRDZ_MSG_Solicitacao_EmAndamento")]
        EmAndamento = 2,
        [EnumStatusSolicitacao("TRDZ_MSG_Solicitacao_Encerrada")]
        Encerrada = 3,
        [EnumStatusSolicitacao("TRDZ_MSG_Solicitacao_Cancelada")]
        Cancelada = 4,

        /// <summary>
        /// EmAberto equals 1 and Encerrado equals 3, so they compare equal to Aberta and Encerrada.
        /// Reading the attribute through the field EmAberto or Encerrado finds none, because it was
        /// declared only on Aberta and Encerrada.
        /// </summary>
        EmAberto = Aberta,
        Encerrado = Encerrada
    }

    //É o mesmo que está na tabela situacao_aprovacao_bloqueio_pedido_venda
    public enum PedidoVendaBloqueioAprovacaoSituacao
    {
        /// <summary>
        /// Pendente is 0, so default(PedidoVendaBloqueioAprovacaoSituacao) reads as pending. The
        /// explicit values 0 to 3 tie each member to its situation, so changing one changes which
        /// situation it matches.
        /// </summary>
        Pendente = 0,
        Aceito = 1,
        Aprovado = 2,
        Reprovado = 3
        ,
        /// <summary>
        /// pendente differs from Pendente only in case and also equals 0.
        /// </summary>
        pendente = Pendente
    }

    /// <summary>
    /// The explicit values run from 0 to 8. Desconto, at 0, is also
    /// default(TipoBloqueioPedidoVenda), so a block kind that was never set reads as Desconto.
    /// </summary>
    public enum TipoBloqueioPedidoVenda
    {
        Desconto = 0,
        Limite = 1,
        Comissao = 2,
        Troca = 3,
        MargemSubG = 4,
        MargemTabe = 5,
        TipoNegoc = 6,
        DescSeg = 7,
        DesSegClPd = 8
        ,
        // The names the sales-order block rules use.
        desconto = Desconto,
        /// <summary>
        /// creditoExcedido maps to Limite (1). The other rule names pair one to one with base
        /// members, for example DescontoSegmentacaoPorClasseProduto with DesSegClPd (8), while
        /// Comissao (2) has no alias.
        /// </summary>
        creditoExcedido = Limite,
        troca = Troca,
        MargemSubGrupoProduto = MargemSubG,
        MargemTabelaDePreco = MargemTabe,
        TipoNegociacao = TipoNegoc,
        DescontoSegmentacao = DescSeg,
        DescontoSegmentacaoPorClasseProduto = DesSegClPd
    }
}
