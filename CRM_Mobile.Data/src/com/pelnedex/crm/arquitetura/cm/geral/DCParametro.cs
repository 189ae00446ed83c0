using System;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.arquitetura;
using com.pelnedex.crm.contracts.arquitetura;
using com.pelnedex.crm.domain.parametro;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// Static catalogue of branch parameter keys plus process-wide caches of their values and
    /// descriptions. The caches hold one branch at a time and are shared by every caller, so
    /// atualizarParametros must run before another branch's values can be read.
    /// </summary>
    public static partial class DCParametro
    {
        public const string PARAM_NOMENCLATURA_FILIAL = "NOMENCLATURA_FILIAL";

        public const string PARAM_NOMENCLATURA_CIF = "NOMENCLATURA_CIF";

        public const string PARAM_NOMENCLATURA_FOB = "NOMENCLATURA_FOB";

        public const string PARAM_NOMENCLATURA_PARCEIRO_GERAL = "NOMENCLATURA_PARCEIRO_GERAL";

        public const string PARAM_NOMENCLATURA_PARCEIRO_ASSTECNICA = "NOMENCLATURA_PARCEIRO_ASSTECNICA";

        public const string PARAM_ASSISTTEC_REQUER_PROPRIEDADE = "ASSISTTEC_REQUER_PROPRIEDADE";

        public const string PARAM_ATENDIMENTO_REQUER_SERVICOIMAGEM = "ATENDIMENTO_REQUER_SERVICOIMAGEM";

        public const string PARAM_CAMPO_DESTINO_VIAGEM_OBRIGATORIO = "CAMPO_DESTINO_VIAGEM_OBRIGATORIO";

        public const string PARAM_CAMPO_ORIGEM_VIAGEM_OBRIGATORIO = "CAMPO_ORIGEM_VIAGEM_OBRIGATORIO";

        public const string PARAM_CLIENTE = "CLIENTE";

        public const string PARAM_CODIGO_GRUPOPRODUTO = "CODIGO_GRUPOPRODUTO";

        /// <summary>
        /// The stored key is the bare unit name, not the constant's name, so lookups must use this
        /// constant rather than a string built from "IDUNIDADEMEDIDA".
        /// </summary>
        public const string PARAM_IDUNIDADEMEDIDAESPACAMENTO = "ESPACAMENTO";

        public const string PARAM_EXIBIR_CAMPO_DATAFLORADA = "EXIBIR_CAMPO_DATAFLORADA";

        public const string PARAM_EXIBIR_CAMPO_ESPACAMENTONALINHA = "EXIBIR_CAMPO_ESPACAMENTONALINHA";

        public const string PARAM_EXIBIR_CAMPO_SEMENTE = "EXIBIR_CAMPO_SEMENTE";

        public const string PARAM_EXIBIR_CAMPO_PROGRAMADEUSO = "EXIBIR_CAMPO_PROGRAMADEUSO";
        /// <summary>
        /// Exibir a data e a hora nos componentes de pesquisa de viagem e atendimento;
        /// </summary>
        public const string PARAM_EXIBIR_DATAHORA_ATENDIMENTO_DA_VIAGEM = "EXIBIR_DATAHORA_ATENDIMENTO_DA_VIAGEM";

        public const string PARAM_EXIBIR_HORA = "EXIBIR_HORA";

        public const string PARAM_EXIBIR_TODOS_PARCEIROS = "EXIBIR_TODOS_PARCEIROS";

        public const string PARAM_EXIBIR_TODOS_PARCEIROS_VIAGEM = "EXIBIR_TODOS_PARCEIROS_VIAGEM";

        public const string PARAM_EXIBIR_VEICULO_POR = "EXIBIR_VEICULO_POR";

        public const string PARAM_ID_DESPESA_COMBUSTIVEL = "ID_DESPESA_COMBUSTIVEL";

        /// <summary>
        /// The stored key is just "AREA". The same applies to PRODUTIVIDADE, SEMEADURA and
        /// SEMEADURAAREA below.
        /// </summary>
        public const string PARAM_IDUNIDADEMEDIDAAREA = "AREA";

        public const string PARAM_IDUNIDADEMEDIDAPRODUTIVIDADE = "PRODUTIVIDADE";

        public const string PARAM_IDUNIDADEMEDIDASEMEADURA = "SEMEADURA";

        public const string PARAM_IDUNIDADEMEDIDASEMEADURAAREA = "SEMEADURAAREA";

        public const string PARAM_PERMITIR_INCLUSAO_LOCAL = "PERMITIR_INCLUSAO_LOCAL";

        public const string PARAM_PERMITIR_INCLUSAO_PARCEIRO = "PERMITIR_INCLUSAO_PARCEIRO";

        public const string PARAM_BLOQUEIO_EDICAO_PARCEIRO = "BLOQUEIO_EDICAO_PARCEIRO";

        public const string PARAM_PERMITIR_INCLUSAO_PROPRIEDADE = "PERMITIR_INCLUSAO_PROPRIEDADE";

        public const string PARAM_PERMITIR_MULTIPLAS_PROPRIEDADES_POR_LOCAL = "PERMITIR_MULTIPLAS_PROPRIEDADES_POR_LOCAL";

        public const string PARAM_PLANODEINSUMO_REQUER_PRODUTOSUPERIOR = "PLANODEINSUMO_REQUER_PRODUTOSUPERIOR";

        public const string PARAM_PRAZO_PADRAO_ENTREGA_PRODUTO = "PRAZO_PADRAO_ENTREGA_PRODUTO";
        /// <summary>
        /// Parâmetro que indica se no ato de criar uma viagem, deverá preencher a origem com a filial padrão do usuario. Se for true o campo fica preenchido e read_only.
        /// </summary>
        public const string PARAM_PREENCHER_ORIGEM_VIAGEM_COM_FILIAL = "PREENCHER_ORIGEM_VIAGEM_COM_FILIAL";

        public const string PARAM_REQUER_TIPODEATENDIMENTO = "REQUER_TIPODEATENDIMENTO";

        public const string PARAM_TEMPO_SINCRONIZACAO = "TEMPO_SINCRONIZACAO";
        /// <summary>
        /// Constante que busca a frequencia de coleta de localizacao em segundos.
        /// </summary>
        public const string PARAM_TEMPO_COLETA_PONTO_USUARIO = "TEMPO_COLETA_PONTO_USUARIO";

        public const string PARAM_VERIFICA_KMSAIDA = "VERIFICA_KMSAIDA";
        /// <summary>
        /// Parâmetro que inídica se o produtor deverá sugerir um técnico no ato de salvar do atendimento.
        /// Exemplo: Parceiro com quem o produtor faz negócio e que se responsabilize pela qualidade da prestação do serviço. 
        /// </summary>
        public const string PARAM_VERIFICA_TECNICODOPRODUTOR = "VERIFICA_TECNICODOPRODUTOR";

        public const string PARAM_VERIFICA_AREA_PLANODEINSUMOS = "VERIFICA_AREA_PLANODEINSUMOS";

        public const string PARAM_ACOMPANHAMENTOSAFRA_OBRIGATORIO = "ACOMPANHAMENTOSAFRA_OBRIGATORIO";



        public const string PARAM_RESTRINGIR_UM_ATENDIMENTO_DIA = "RESTRINGIR_UM_ATENDIMENTO_DIA";
        /// <summary>
        /// Parâmetro que indica se vai ser obrigatoria a seleção de serviço para atendimento.
        /// Caso seja true deve ser selecionado um parceiro que possua serviço.
        /// </summary>
        public const string PARAM_ATENDIMENTO_REQUER_SERVICO = "ATENDIMENTO_REQUER_SERVICO";

        /// <summary>
        /// Parâmetro que indica se o sistema deve exibir mensagem ao usuário caso tenha produtos no pedido sem estoque disponível.
        /// Caso esse parâmetro esteja como true, o sistema irá exibir uma mensagem informando que existem produtos no pedido sem estoque
        /// disponível para pedido na data de hoje. Caso false, o sistema não irá exibir essa mensagem.
        /// </summary>
        public const string PARAM_EXIBE_MENSAGEM_ESTOQUE_INDISPONIVEL = "EXIBE_MENSAGEM_ESTOQUE_INDISPONIVEL";

        public const string PARAM_MENUPRINCIPAL_ATENDIMENTOPRODUTOR = "MENUPRINCIPAL_ATENDIMENTOPRODUTOR";
        /// <summary>
        /// Seja true para habilitar a funcionalidade de se registrar multiplos pontos durante um atendimento.
        /// </summary>
        public const string PARAM_COLETA_PONTO_ATENDIMENTO = "COLETA_PONTO_ATENDIMENTO";
        /// <summary>
        /// Seja true para habilitar a funcionalidade de se registrar multiplos pontos durante uma viagem.
        /// </summary>
        public const string PARAM_COLETA_PONTO_VIAGEM = "COLETA_PONTO_VIAGEM";
        /// <summary>
        /// Parâmetro, que quando habilitado, torna obrigatória a seleção de um registro na guia de LOCAL DE ATENDIMENTO ao encerrar o/um atendimento.
        /// </summary>
        public const string PARAM_COLETA_PONTO_LOCAL_OBRIGATORIO = "COLETA_PONTO_LOCAL_OBRIGATORIO";

        public const string PARAM_SMART_REMOVER_IMAGENS_GALERIA = "SMART_REMOVER_IMAGENS_GALERIA";

        public const string PARAM_COLETA_PONTO_PROPRIEDADE_OBRIGATORIO = "COLETA_PONTO_PROPRIEDADE_OBRIGATORIO";
        /// <summary>
        /// Bloquear novas propriedades na coleta de ponto.
        /// </summary>
        public const string PARAM_BLOQUEAR_NOVAS_PROPRIEDADES = "BLOQUEAR_NOVAS_PROPRIEDADES";

        /// <summary>
        /// Seja true para habilitar a funcionalidade de se preencher a hora de chegada dinamicamente na tela de atendimentos.
        /// </summary>
        public const string PARAM_PREENCHER_HORACHEGADA = "PREENCHER_HORACHEGADA";

        /// <summary>
        /// Parâmetro, que quando true, exibe o campo de Matricula em todos os campos de pesquisa(lookup) de parceiro e usuários.
        /// </summary>
        public const string PARAM_EXIBIR_MATRICULA = "EXIBIR_MATRICULA";

        /// <summary>
        /// Parâmetro, que quando true, exibe o campo de Cnpj no lookup de PARCEIRO_LOCAL.
        /// </summary>
        public const string PARAM_EXIBIR_CNPJ_LOCAL = "EXIBIR_CNPJ_LOCAL";

        /// <summary>
        /// Parâmetro, que quando true, exibe o campo Nome do Parceiro no lookup de PARCEIRO_LOCAL.
        /// </summary>
        public const string PARAM_EXIBIR_NOME_PARCEIRO_LOCAL = "EXIBIR_NOME_PARCEIRO_LOCAL";

        public const string PARAM_INSUMOPLANO_REQUER_DATAENTREGA = "INSUMOPLANO_REQUER_DATAENTREGA";
        /// <summary>
        /// Parâmetro, que quando habilitado, preenche o campo KMSAIDA com a ultima KMCHEGADA de viagens do usuario.
        /// </summary>
        public const string PARAM_PREENCHER_KMSAIDA_VIAGEM = "PREENCHER_KMSAIDA_VIAGEM";

        public const string PARAM_OCULTAR_PAVIMENTACAO_VIAGEM = "OCULTAR_PAVIMENTACAO_VIAGEM";
        /// <summary>
        /// Parâmetro que indica se vai ser obrigatoria a seleção de serviço para viagem.
        /// Caso seja true deve ser selecionado um parceiro que possua serviço.
        /// </summary>
        public const string PARAM_VIAGEM_REQUER_SERVICO = "VIAGEM_REQUER_SERVICO";
        /// <summary>
        /// Exibe o campo PROPRIEDADE na tela de serviços.
        /// </summary>
        public const string PARAM_EXIBIR_PROPRIEDADE_SERVICO = "EXIBIR_PROPRIEDADE_SERVICO";
        /// <summary>
        /// Exibe o campo Local de atendimento na tela de serviços.
        /// </summary>
        public const string PARAM_EXIBIR_LOCAL_SERVICO = "EXIBIR_LOCAL_SERVICO";
        /// <summary>
        /// Exibe o campo safra de pedido na tela de serviços.
        /// </summary>
        public const string PARAM_EXIBIR_SAFRA_SERVICO = "EXIBIR_SAFRA_SERVICO";
        /// <summary>
        /// Parâmetro que indica qual o tamanho em pixels para redimencionar a imagem salva para o atendimento.
        /// Valor de 0 a 1440 pixels
        /// </summary>
        public const string PARAM_TAMANHO_IMAGEM = "TAMANHO_IMAGEM";
        /// <summary>
        /// Parâmetro que indica qual o tamanho em pixels para redimencionar a imagem salva para o parceiro.
        /// Valor de 0 a 1440 pixels
        /// </summary>
        public const string PARAM_TAMANHO_IMAGEM_PARCEIRO = "TAMANHO_IMAGEM_PARCEIRO";
        /// <summary>
        /// Parâmetro que indica qual o tamanho em % (de 1% a 100%) será executado na compressão das imagens do atendimento
        /// </summary>
        public const string PARAM_TAMANHO_IMAGEM_PIXEL = "TAMANHO_IMAGEM_PIXEL";
        /// <summary>
        /// Parâmetro que exibe ou não a meta do plano de plantio.
        /// </summary>
        public const string PARAM_EXIBIR_META_PLANO = "EXIBIR_META_PLANO";
        /// <summary>
        /// Parâmetro que exibe safra de pedido.
        /// </summary>
        public const string PARAM_EXIBIR_SAFRA_PEDIDO = "EXIBIR_SAFRA_PEDIDO";
        /// <summary>
        /// Parâmetro que exibe campo AreaDap na propriedade.
        /// </summary>
        public const string PARAM_EXIBIR_CAMPO_AREADAP = "EXIBIR_CAMPO_AREADAP";
        /// <summary>
        /// Parâmetro que exibe campo AreaReserva na propriedade.
        /// </summary>
        public const string PARAM_EXIBIR_CAMPO_AREARESERVA = "EXIBIR_CAMPO_AREARESERVA";
        /// <summary>
        /// Parâmetro que exibe campo AreaPastagem na propriedade.
        /// </summary>
        public const string PARAM_EXIBIR_CAMPO_AREAPASTAGEM = "EXIBIR_CAMPO_AREAPASTAGEM";
        /// <summary>
        /// Parâmetro que exibe campo CapacidadeSilo na propriedade.
        /// </summary>
        public const string PARAM_EXIBIR_CAPACIDADESILO_PROPRIEDADE = "EXIBIR_CAPACIDADESILO_PROPRIEDADE";
        /// <summary>
        /// Parâmetro que exibe a área irrigada da propriedade.
        /// </summary>
        public const string PARAM_EXIBIR_CAMPO_AREAIRRIGADA_PROPRIEDADE = "EXIBIR_CAMPO_AREAIRRIGADA_PROPRIEDADE";
        /// <summary>
        /// Parâmetro que exibe os dados do combustivel na propriedade.
        /// </summary>
        public const string PARAM_EXIBIR_DADOSCOMBUSTIVEL_PROPRIEDADE = "EXIBIR_DADOSCOMBUSTIVEL_PROPRIEDADE";
        /// <summary>
        /// Parâmetro que exibe o campo descrição do campoPastagem(tipopropriedade) na propriedade
        /// </summary>
        public const string PARAM_DESCRICAO_CAMPOPASTAGEM_PROPRIEDADE = "DESCRICAO_CAMPOPASTAGEM_PROPRIEDADE";
        /// <summary>
        /// Passa Informações para controle das áreas na venda de produtos em divergencia com os planos de plantio previsto na safra e fase.
        /// id Produto e Número de unidades Vendido;
        /// </summary>
        public const string PARAM_EXIBIR_UMVENDA_PLANOINSUMO = "EXIBIR_UMVENDA_PLANOINSUMO";
        /// <summary>
        /// Parâmetro que que se restringe a áreas digitadas em lançamentos de vendas por produtos que possuem planos de plantios cadastrados pela safra e fase do periodo atual.
        /// </summary>
        public const string PARAM_VALIDA_AREA_TALHAOFISICO = "VALIDA_AREA_TALHAOFISICO";
        /// <summary>
        /// Parâmetro que permite alterar os dados da viagem mesmo após a confirmação da viagem.
        /// </summary>
        public const string PARAM_PERMITIR_ALTERACAO_VIAGEM = "PERMITIR_ALTERACAO_VIAGEM";
        /// <summary>
        /// Parâmetro que faz validação WebService do TOTVS metas de plantio(CTM).
        /// </summary>
        public const string PARAM_VALIDA_META_PLANOINSUMO = "VALIDA_META_PLANOINSUMO";
        /// <summary>
        /// Parâmetro responsavel por exibir dados de previsão no preenchimento do plano de plantio.
        /// </summary>
        public const string PARAM_EXIBIR_CAMPOS_DETALHESEMENTE_PLANOPLANTIO = "EXIBIR_CAMPOS_DETALHESEMENTE_PLANOPLANTIO";
        /// <summary>
        /// Parâmetro responsavel por exibir campo de valor de lucro sobre o pedido
        /// </summary>
        public const string PARAM_EXIBIR_REGIMETRIBUTARIO = "EXIBIR_REGIMETRIBUTARIO";
        /// <summary>
        /// Parâmetro para exibir limite de crédito do cliente no pedido
        /// </summary>
        public const string PARAM_EXIBIR_LIMITE_CREDITO = "EXIBIR_LIMITE_CREDITO";
        /// <summary>
        /// Parâmetro de controle do local de entrega do pedido (SOLMERA)
        /// </summary>
        public const string PARAM_LOCAL_ENTREGA_IGUAL_LOCAL_FATURAMENTO = "LOCAL_ENTREGA_IGUAL_LOCAL_FATURAMENTO";
        /// <summary>
        /// Parâmetro de controle de exibição da porcentagem de lucro por item do pedido (SOLMERA)
        /// </summary>
        public const string PARAM_MARGEM_LUCRO_POR_ITEM = "MARGEM_LUCRO_POR_ITEM";
        /// <summary>
        /// Parâmetro de controle de exibição do campo Lucro sobre o pedido (SOLMERA)
        /// </summary>
        public const string PARAM_MARGEM_LUCRO_POR_PEDIDO = "MARGEM_LUCRO_POR_PEDIDO";
        /// <summary>
        /// Parâmetro de controle de digitação de pedidos (SOLMERA) que verifica o limite de crédito do cliente, sim (S) se é para permitir ou não (N)
        /// </summary>
        public const string PARAM_VERIFICAR_LIMITE_CREDITO = "VERIFICAR_LIMITE_CREDITO";
        /// <summary>
        /// Parâmetro para difinir o valor do frete que será aplicado por produtos em um pedido.
        /// Isto é usado para verificar o estoque disponibilizado na digitação do pedido (PedidoManager)
        /// </summary>
        public const string PARAM_FRETE_PADRAO_FOB = "FRETE_PADRAO_FOB";
        /// <summary>
        /// Parâmetro para verificar o vencimento em dia do pedido, visto que o valor pode ficar variando de acordo com o preenchimento do prazo nos itens do pedido
        /// </summary>
        public const string PARAM_VENCIMENTO_PADRAO_NO_PEDIDO = "VENCIMENTO_PADRAO_NO_PEDIDO";
        /// <summary>
        /// Parâmetro para alteração da data de entrega do produto do pedido
        /// </summary>
        public const string PARAM_PERMITIR_ALTERACAO_DATAENTREGA_ITEMPEDIDO = "PERMITIR_ALTERACAO_DATAENTREGA_ITEMPEDIDO";
        /// <summary>
        /// Parâmetro para obrigatoria ou não a seleção da filial de entrega do produtop do pedido
        /// </summary>
        public const string PARAM_PERMITIR_ALTERACAO_FILIALENTREGA_ITEMPEDIDO = "PERMITIR_ALTERACAO_FILIALENTREGA_ITEMPEDIDO";
        /// <summary>
        /// Parâmetro para definir o prazo em que a consulta de preço do produto estará disponível para ser utilizada novamente, após uma consulta ter sido feita.
        /// </summary>
        public const string PARAM_PRAZO_CONSULTA_PRECO_PRODUTO = "PRAZO_CONSULTA_PRECO_PRODUTO";
        /// <summary>
        /// Parâmetro para bloquear ou não o item do pedido caso o limite de crédito do cliente esteja estourado. Essa regra é válida também para a Duplicata
        /// </summary>
        public const string PARAM_LIMITECREDITO_BLOQUEIA_ITEMPEDIDO = "LIMITECREDITO_BLOQUEIA_ITEMPEDIDO";
        /// <summary>
        /// Parâmetro para bloquear ou não todo o pedido caso o limite de crédito do cliente esteja estourado. Essa regra é válida também para a Duplicata
        /// </summary>
        public const string PARAM_CONTROLELIMITECREDITO_PEDIDO_INTEGRADO = "CONTROLELIMITECREDITO_PEDIDO_INTEGRADO";
        /// <summary>
        /// Parâmetro que exibe ou não o parceiro que receberá a nota do pedido na tela de digitação de pedido
        /// </summary>
        public const string PARAM_ENVIAR_EXPEDICAO = "ENVIAR_EXPEDICAO";


        /// <summary>
        /// Parâmetro que obriga o preenchimento do Valor do Frete CIF no pedido. 
        /// true = Obrigatório. Obriga a digitação do Frete CIF por item/pedido
        /// false = Não Obrigatório.
        /// </summary>
        public const string PARAM_FRETE_CIF_VALOR_OBRIGATORIO = "FRETE_CIF_VALOR_OBRIGATORIO";

        /// <summary>
        /// Parâmetro que obriga o preenchimento da data de entrega do item do pedido. 
        /// true = Obrigatório. Obriga a digitação da data de entrega por item/pedido
        /// false = Não Obrigatório.
        /// </summary>
        [Obsolete("#13294", true)]
        public const string PARAM_DATAENTREGA_ITEMPEDIDO_OBRIGATORIA = "DATAENTREGA_ITEMPEDIDO_OBRIGATORIA";
        /// <summary>
        /// Parâmetro que impede o incluso de um produto que já foi inserido no pedido
        /// </summary>
        public const string PARAM_BLOQUEAR_ITEMPEDIDO_DUPLICADO = "BLOQUEAR_ITEMPEDIDO_DUPLICADO";
        /// <summary>
        /// Parâmetro que habilita o exibe o código+descricao do produto em vez de somente a descrição.
        /// </summary>
        public const string PARAM_EXIBIR_CODIGO_DESCRICAO_PRODUTO = "EXIBIR_CODIGO_DESCRICAO_PRODUTO";
        /// <summary>
        /// Parâmetro que habilita o bloqueio de edição de pedidos com o status como FINALIZADO.
        /// </summary>
        public const string PARAM_FECHAR_PEDIDO_FINALIZADO = "FECHAR_PEDIDO_FINALIZADO";
        /// <summary>
        /// Parâmetro que habilita a visualisação do limite de crédito do cliente caso este esteja negativo no planejamento.
        /// </summary>
        public const string PARAM_EXIBIR_LIMITECREDITO_NEGATIVO = "EXIBIR_LIMITECREDITO_NEGATIVO";
        #region MAIL
        /// <summary>
        /// Parâmetro host do email, para poder realizar login no servidor de email.
        /// </summary>
        public const string PARAM_MAIL_HOST = "MAIL_HOST";
        /// <summary>
        /// Parâmetro de autenticação de email.
        /// </summary>
        public const string PARAM_MAIL_AUTENTICAR = "MAIL_AUTENTICAR";
        /// <summary>
        /// Parâmetro de usuario de email.
        /// </summary>
        public const string PARAM_MAIL_USUARIO = "MAIL_USUARIO";
        /// <summary>
        /// Parâmetro de senha de email.
        /// </summary>
        public const string PARAM_MAIL_SENHA = "MAIL_SENHA";
        #endregion
        /// <summary>
        /// Parâmetro que habilita a geração automatica de agenda, caso o relatório de ação corretiva esteja com o campo próxima visita diferente de vazio.
        /// </summary>
        public const string PARAM_GERAR_AGENDA_ACAOCORRETIVA = "GERAR_AGENDA_ACAOCORRETIVA";
        /// <summary>
        /// Habilita os campos Parceiro a serem Visitados(IDPARCEIRO_AGENDA) e Outro Agendamento(NOTIFICAR_OUTRO H) como obrigatórios
        /// </summary>
        public const string PARAM_AGENDA_PARCEIRO_OBRIGATORIO = "AGENDA_PARCEIRO_OBRIGATORIO";
        /// <summary>
        /// Habilita o campo LOCALPARCEIRO(Local do Parceiro) como obrigatório para cadastrar evento na agenda
        /// </summary>
        public const string PARAM_AGENDA_LOCALPARCEIRO_OBRIGATORIO = "AGENDA_LOCALPARCEIRO_OBRIGATORIO";
        /// <summary>
        /// Habilita o campo SERVICO como obrigatório para cadastrar evento na agenda
        /// </summary>
        public const string PARAM_AGENDA_SERVICO_OBRIGATORIO = "AGENDA_SERVICO_OBRIGATORIO";
        /// <summary>
        /// Habilita busca do ENDERECO de Parceiro/Local do parceiro como fonte de pesquisa
        /// </summary>
        public const string PARAM_AGENDA_PESQUISALOCALPARCEIRO_ENDERECO = "AGENDA_PESQUISALOCALPARCEIRO_ENDERECO";
        /// <summary>
        /// Inicializa o id do status da propesct para os Clientes
        /// </summary>
        public const string PARAM_ID_STATUSPROSPECT_CLIENTE = "ID_STATUSPROSPECT_CLIENTE";
        /// <summary>
        /// Inicializa o id do status da propesct de Concorrentes
        /// </summary>	
        public const string PARAM_ID_STATUSPROSPECT_CONCORRENTE = "ID_STATUSPROSPECT_CONCORRENTE";
        /// <summary>
        /// Inicializa o id do status inicial da prospect
        /// </summary>	
        public const string PARAM_ID_STATUSPROSPECT_INICIAL = "ID_STATUSPROSPECT_INICIAL";
        /// <summary>
        /// Inicializa o id do status da prospect para os Parceiros
        /// </summary>	
        public const string PARAM_ID_STATUSPROSPECT_PARCEIRO = "ID_STATUSPROSPECT_PARCEIRO";
        /// <summary>
        /// Inicializa o id do status da prospect para os Parceiros que não tem interesse
        /// </summary>	
        public const string PARAM_ID_STATUSPROSPECT_SEMINTERESSE = "ID_STATUSPROSPECT_SEMINTERESSE";
        /// <summary>
        /// Inicializa o id do tipo açao referente a Envio de Email para cliente via email marketing
        /// </summary>	
        public const string PARAM_ID_TIPOACAO_EMAILMARKETING = "ID_TIPOACAO_EMAILMARKETING";
        /// <summary>
        /// Inicializa o id do tipo açao referente a Copia do compromisso da Agenda
        /// </summary>	
        public const string PARAM_ID_TIPOACAO_AGENDACOMPROMISSO = "ID_TIPOACAO_AGENDACOMPROMISSO";
        /// <summary>
        /// Inicializa o id do tipo açao referente a preenchimento do CNPJ e Nome do Prospect
        /// </summary>	
        public const string PARAM_ID_TIPOACAO_CADASTROPROSPECT = "ID_TIPOACAO_CADASTROPROSPECT";
        /// <summary>
        /// Gravar log do sistema do contexto da digitação de pedido para visualisação no util.
        /// </summary>
        public const string PARAM_GRAVAR_LOG_PEDIDO = "GRAVAR_LOG_PEDIDO";
        /// <summary>
        /// Inicializa o id do tipo açao referente a desabilitar a validação de CPF e CNPJ nos campos CPF e CNPJ nos relatorios de atendimento
        /// </summary>
        public const string PARAM_DESABILITAR_VALIDACAO_CPF_CNPJ = "DESABILITAR_VALIDACAO_CPF_CNPJ";

        /// <summary>
        /// Inicializa o id do tipo de ação referente a liberar os CNPJ duplicados quando informado o CNPJ no Cadastro de atendimento
        /// </summary>
        public const string PARAM_LIBERAR_CNPJ_DUPLICADO = "LIBERAR_CNPJ_DUPLICADO";
        /// <summary>
        /// Indica a possibilidade da edição ou não do tipo de prospect dos parceiros.
        /// Com valor true habilita a edição, e faz a restrição de parceiros que podem ser editados.
        /// </summary>
        public const string PARAM_PARCEIRO_EDITAR_TIPO = "PARCEIRO_EDITAR_TIPO";
        /// <summary>
        /// Indica que ao gravar o atendimento, exibir mensagem com a proxima visita preenchida no solmera, se houver
        /// </summary>
        public const string PARAM_EXIBIR_PROXIMAVISITA_SOLMERA = "EXIBIR_PROXIMAVISITA_SOLMERA";
        /// <summary>
        /// Não arredonda a quantidade de unidades de venda do produto do plano de insumos, considerando a variação de qtde da UM CQSPA com UM Compra
        /// </summary>
        public const string PARAM_NAOARREDONDAR_NUMEROUNIDADES_PLANOINSUMO = "NAOARREDONDAR_NUMEROUNIDADES_PLANOINSUMO";
        /// <summary>
        /// Indica a quantidade limite de dias para criacao de uma viagem, apos esse periodo relatorio solmera ficara bloqueado
        /// </summary>
        public const string PARAM_LIMITE_DIAS_CRIACAO_VIAGEM = "LIMITE_DIAS_CRIACAO_VIAGEM";
        /// <summary>
        /// Parâmetro para habilitar a alteração da data de atendimentos da Agenda
        /// </summary>
        public const string PARAM_ALTERAR_DATA_ATENDIMENTO_AGENDA = "ALTERAR_DATA_ATENDIMENTO_AGENDA";
        /// <summary>
        /// Parâmetro para habilitar a geração de Atendimento automática na Viagem, de todos os Atendimentos(SOLMERA) que não tenham Atividades definidas
        /// </summary>
        public const string PARAM_ATENDIMENTO_AUTOMATICO_NA_VIAGEM = "ATENDIMENTO_AUTOMATICO_NA_VIAGEM";
        /// <summary>
        /// Parâmetro que exibe o campo Local de Atendimento de acordo com o Filtro definido ("apenas produtor" ou "apenas parceiro")
        /// </summary>
        public const string PARAM_LOCAL_ATENDIMENTO_OBRIGATORIO = "LOCAL_ATENDIMENTO_OBRIGATORIO";
        /// <summary>
        /// Parâmetro para exibir o preço de frete por produto
        /// </summary>
        [Obsolete("Frete por Produto está obsoleto!", true)]
        public const string PARAM_PRECO_FRETE_POR_PRODUTO = "PRECO_FRETE_POR_PRODUTO";
        /// <summary>
        /// parâmetro para bloquear a edição do pedido
        /// </summary>
        public const string PARAM_PEDIDO_BLOQUEADO = "PEDIDO_BLOQUEADO";
        /// <summary>
        /// parâmetro para exibir a comissão no pedido
        /// </summary>
        public const string PARAM_EXIBIR_COMISSAO_NO_PEDIDO = "EXIBIR_COMISSAO_NO_PEDIDO";
        /// <summary>
        /// parâmetro para exibir local de entrega terceiro no pedido
        /// </summary>
        public const string PARAM_LOCAL_ENTREGA_TERCEIRO_PEDIDO = "LOCAL_ENTREGA_TERCEIRO_PEDIDO";
        /// <summary>
        /// Parâmetro parâmetro para exibir desconto em Reais no Item do Pedido
        /// </summary>
        public const string PARAM_EXIBIR_DESCONTO_RS_PEDIDO = "EXIBIR_DESCONTO_RS_PEDIDO";
        /// <summary>
        /// Parâmetro para exibir premiação do fornecedor no item do Pedido
        /// </summary>
        public const string PARAM_EXIBIR_PREMIACAO_ITEMPEDIDO = "EXIBIR_PREMIACAO_ITEMPEDIDO";
        /// <summary>
        /// Parâmetro para exibir campo desconto fornecedor no item do Pedido
        /// </summary>
        public const string PARAM_EXIBIR_CAMPO_PERCENTUALDESCONTOFORNECEDOR_ITEMPEDIDO = "EXIBIR_CAMPO_PERCENTUALDESCONTOFORNECEDOR_ITEMPEDIDO";
        /// <summary>
        /// Parâmetro para exibir campo desconto alçada no item do Pedido
        /// </summary>
        public const string PARAM_EXIBIR_CAMPO_PERCENTUALDESCONTOALCADA_ITEMPEDIDO = "EXIBIR_CAMPO_PERCENTUALDESCONTOALCADA_ITEMPEDIDO";
        /// <summary>
        /// Parâmetro para exibir campo de desconto adicional no item do Pedido
        /// </summary>
        public const string PARAM_EXIBIR_CAMPO_PERCENTUALDESCONTOADICIONAL_ITEMPEDIDO = "EXIBIR_CAMPO_PERCENTUALDESCONTOADICIONAL_ITEMPEDIDO";
        /// <summary>
        /// Parâmetro for exibir as notificações de coleta de ponto ao realizar um atendimento ou viagem.
        /// Default = false => NÃO EXIBIR
        /// </summary>
        public const string PARAM_EXIBIR_NOTIFICACOES_COLETA_PONTO = "EXIBIR_NOTIFICACOES_COLETA_PONTO";
        /// <summary>
        /// Parâmetro que bloqueia a edição do item do pedido caso o prazo de vencimento do pedido seja menor ou igual a 1.
        /// </summary>
        [Obsolete("#10094", true)]
        public const string PARAM_PRAZO_BLOQUEIOPRAZO = "PRAZO_BLOQUEIOPRAZO";

        /// <summary>
        /// Parâmetro para ocultar o campo de observação do item do pedido
        /// true = ocultar o campo de observação
        /// false = exibir o campo de observação
        /// </summary>
        public const string PARAM_OCULTAR_OBSERVACAO_ITEMPEDIDO = "OCULTAR_OBSERVACAO_ITEMPEDIDO";
        /// <summary>
        /// Parâmetro para habilitar a seleção de uma Atividade no Atendimento
        /// true = Habilitado. Exibe o campo para seleção na interface de criação do atendimento.
        /// false = NÃO Habilitado. Oculta o campo para seleção na interface de criação do atendimento.
        /// </summary>
        public const string PARAM_ATENDIMENTO_REQUER_ATIVIDADE = "ATENDIMENTO_REQUER_ATIVIDADE";
        /// <summary>
        /// Parâmetro que inidica o nível máximo da classes das atividades carregadas na interface de atividades de viagem e atendimento;
        /// </summary>
        public const string PARAM_NUMERO_NIVEIS_CLASSES = "NUMERO_NIVEIS_CLASSES";
        /// <summary>
        /// Parâmetro que inidica ao termino da digitação finalizar o movimento alterando seu status para finalizado;
        /// </summary>
        public const string PARAM_PEDIDO_FINALIZAR_DIGITACAO = "PEDIDO_FINALIZAR_DIGITACAO";
        /// <summary>
        /// Parâmetro que inidica se deve exibir o campo safra no planejamento de Serviço;
        /// </summary>
        public const string PARAM_EXIBIR_SAFRA_PLANEJAMENTO_SERVICO = "EXIBIR_SAFRA_PLANEJAMENTO_SERVICO";
        /// <summary>
        /// Parâmetro que inidica onde buscar a descrição do grupo do produto (ID = Classe, CODIGO = ClasseCodigo, DESCRICAO = ClasseDescricao)
        /// </summary>
        public const string PARAM_NIVEL_SELETORDEGRUPO = "NIVEL_SELETORDEGRUPO";
        /// <summary>
        /// Parâmetro que inidica onde buscar as varias descrições de grupos do produto (ID = Classe, CODIGO = ClasseCodigo, DESCRICAO = ClasseDescricao)
        /// </summary>
        public const string PARAM_NIVEL_SELETORVERTICAL = "NIVEL_SELETORVERTICAL";
        /// <summary>
        /// Parâmetro que inidica onde buscar as varias descrições de grupos do produto (ID = Classe, CODIGO = ClasseCodigo, DESCRICAO = ClasseDescricao)
        /// </summary>
        public const string PARAM_NIVEL_SELETORHORIZONTAL = "NIVEL_SELETORHORIZONTAL";

        /// <summary>
        /// Parâmetro que inidica se deve calcular e exibir a recorrencia de visitas dos parceiros nos cadastros atendimento e viagem.
        /// </summary>
        public const string PARAM_RECORRENCIA_VISITA = "RECORRENCIA_VISITA";
        /// <summary>
        /// Parâmetro que inidica se deve solicitar ao usuário que escolha o próximo evento na Agenda na etapa de ENCERRAR o atendimento
        /// true. sim
        /// false. não
        /// </summary>
        public const string PARAM_SOLICITAR_ENCERRAMENTO_ATENDIMENTO = "SOLICITAR_ENCERRAMENTO_ATENDIMENTO";
        /// <summary>
        /// Parâmetro que exibe os campos de pontualidade caso a filial tenha a configuração ativa
        /// </summary>
        public const string PARAM_OCULTAR_DESC_PONTUALIDADE = "OCULTAR_DESC_PONTUALIDADE";
        /// <summary>
        /// Parâmetro que habilita a exibição de uma tela de Alerta sobre títulos vencidos no cadastro e pesquisa do  pedido caso a filial tenha a configuração habilitada
        /// </summary>
        public const string EXIBIR_ALERTA_TITULOSVENCIDOS_PEDIDO = "EXIBIR_ALERTA_TITULOSVENCIDOS_PEDIDO";
        /// <summary>
        /// Parâmetro que valida a seleção da cidade do local
        /// </summary>
        public const string PARAM_CIDADELOCAL_OBRIGATORIO = "CIDADELOCAL_OBRIGATORIO";
        /// <summary>
        /// Parâmetro que calcula o frete de um item como sendo o valor do frete definido dentro do produto.
        /// </summary>
        public const string PARAM_VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB = "VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB";
        /// <summary>
        /// Parâmetro que exibe parceiro superior no cadastro de parceiros
        /// </summary>
        public const string PARAM_EXIBIR_PARCEIROSUPERIOR = "EXIBIR_PARCEIROSUPERIOR";
        /// <summary>
        ///     Parâmetro que indica se o cadastro de oportunidade exigirá a seleção de produto.
        /// </summary>
        [Obsolete("substituir por DCConfiguracao.OPORTUNIDADE_REQUER_PRODUTO",true)] 
        public const string CONFIG_OPORTUNIDADE_REQUER_PRODUTO = "PARAM_OPORTUNIDADE_REQUER_PRODUTO";

        /// <summary>
        /// Parâmetro que indica se o item do pedido exibe a embalagem Bobina/Durlo ou não.
        /// <para>True = Exibe a embalagem</para>
        /// </summary>
        public const string CONFIG_EXIBIR_EMBALAGEM_ITEMPEDIDO = "EXIBIR_EMBALAGEM_ITEMPEDIDO";
        /// <summary>
        /// Parâmetro que indica que deve salvar a última consulta efetuada para cada item do pedido.
        /// <para>True = Salva em DCConsultaItensPedido</para>
        /// </summary>
        public const string CONFIG_SALVAR_ULTIMA_CONSULTA_ITENS = "SALVAR_ULTIMA_CONSULTA";
        /// <summary>
        /// Parâmetro que controla a quantidade máxima de produtos que poderão ser cadastrados na tela
        /// de cadastro de oportunidades.
        /// Default = 1
        /// </summary>
        /// <remarks>
        /// Foi feito antes do DCConfiguracao, por isso não foi migrado
        /// </remarks>
        public const string PARAM_OPORTUNIDADE_QTDE_MAX_PRODUTOS = "OPORTUNIDADE_QTDE_MAX_PRODUTOS";

        /// <summary>
        /// Nomenclatura GrauInfluenciaOportunidade, para ser exibido no TextBox do cadastro de oportunidade.
        /// <para>Default= GrauInfluenciaOportunidade</para>
        /// </summary>
        public const string NOMENCLATURA_GRAU_DE_INFLUENCIA = "NOMENCLATURA_GRAU_DE_INFLUENCIA";
        /// <summary>
        /// Parâmetro que traz o id da configuração do atendimento. Essa variável é responsável por gravar o id da configuração de atendimento para o atendimento entre produtor.
        /// </summary>
        public const string PARAM_IDATENDIMENTO_PRODUTOR = "PARAM_IDATENDIMENTO_PRODUTOR";
        /// <summary>
        /// Parâmetro que traz o id da configuração do atendimento. Essa variável é responsável por gravar o id da configuração de atendimento
        /// para o atendimento de multiplos pedidos, para o parceiro(vendedor) no cadastro de proposta(formulário pedido) para digitar multiplos pedidos.
        /// </summary>
        public const string PARAM_IDATENDIMENTO_PEDIDOMULTISELECAO = "PARAM_IDATENDIMENTO_PEDIDOMULTISELECAO";
        /// <summary>
        /// Parâmetro que traz o status do parâmetro de exibir preço de plano de insumo nos lançamentos de venda por produto por MQsys do milho
        /// para o mobile bloquear e exibir os campos no cadastro de lançamento de venda por produtos
        /// true Bloqueia e preeche os campos do Preco_unitario e do Total_sem_frete
        /// false Desbloqueia e limpa os campos do Preco_unitario e do Total_sem_frete
        /// </summary>
        public const string PARAM_EXIBIR_PRECO_PLANOINSUMO = "EXIBIR_PRECO_PLANOINSUMO";

        /// <summary>
        /// Parâmetro que vai realizar a consulta sobre a necessidade de aprovação do pedido da cotação
        /// </summary>
        public const string PARAM_COTACAO_PROCESSO_APROVACAOO = "COTACAO_PROCESSO_APROVACAO";
        /// <summary>
        /// Parâmetro que vai habilitar os campos no momento da alteração da situação para desabilitar e limpar.
        /// </summary>
        public const string GESTAOOPORTUNIDADE_ALTERACAOSITUACAO = "GESTAOOPORTUNIDADE_ALTERACAOSITUACAO";

        /// <summary>
        /// Parâmetro que bloqueia a inclusão de novos locais no atendimento
        /// </summary>
        public const string PARAM_BLOQUEAR_INCLUSAO_LOCAL = "BLOQUEAR_INCLUSAO_LOCAL";

        /// <summary>
        /// Habilitar preços por tabela e condição no multi-seleção do pedido.
        /// </summary>
        public const string HABILITAR_PRECOS_POR_TABELA_E_CONDICAO_PEDIDO_MULTI_SELECAO = "HABILITAR_PRECOS_POR_TABELA_E_CONDICAO_PEDIDO_MULTI_SELECAO";

        /// <summary>
        /// Parâmetro que habilita o INPUT DE FRETE no Multiselecao
        /// </summary>
        public const string HABILITAR_FRETE_PEDIDO_MULTI_SELECAO = "HABILITAR_FRETE_PEDIDO_MULTI_SELECAO";


        /// <summary>
        /// Parâmetro principal de todo o sistema que devolve a funcionalidade principal do mesmo.
        /// Como qual atividade sera selecionado no sistema
        /// Default : Automatico
        /// Order by Id se igual a 1 tem apenas um , caso seja maior que 1 traz a lista.
        /// </summary>
        public const string NOMENCLATURA_PRODUTO_SUPERIOR = "NOMENCLATURA_PRODUTO_SUPERIOR";

        /// <summary>
        /// Dicionário que vai guardar os registros dos paâmetros da filial
        /// </summary>
        private static Dictionary<string, string> hashParametros = new Dictionary<string, string>();
        /// <summary>
        /// Dicionário que vai guardar as descrições dos parâmetros da filial
        /// </summary>
        private static Dictionary<string, string> hashParametrosDescricao = new Dictionary<string, string>();
        /// <summary>
        /// Dicionário que vai guardar os valores dos parâmetros complementares da filial
        /// </summary>
        private static Dictionary<string, string> hashParametroComplementarValor = new Dictionary<string, string>();
        /// <summary>
        /// Dicionário que vai guardar as descrições dos parâmetros complementares da filial
        /// </summary>
        private static Dictionary<string, string> hashParametroComplementarDescricao = new Dictionary<string, string>();

        /// <summary>
        /// Lista que vai guardar as mensagens de erro no caso do parâmetro não possuir registros no hash.
        /// </summary>
        public static List<string> mensagemRequerParametros = new List<string>();
        /// <summary>
        /// Controla o fluxo de busca de parâmetros. "False" avalia o objeto e popula o Dicionário. "True" responde a busca.
        /// </summary>
        private static bool populouHashParametroComplementar = false;

        /// <summary>
        /// Parâmetro que traz a descrição da configuração do atendimento.
        /// </summary>
        public static string PARAM_DESCRICAOATENDIMENTO_PRODUTOR = "DESCRICAOATENDIMENTO_PRODUTOR";
        /// <summary>
        /// Parâmetro que traz a descrição do tipo de atendimento configurado nos parâmetros da filial.
        /// </summary>
        public static string ATENDIMENTO_TIPODEATENDIMENTOPADRAO = "ATENDIMENTO_TIPODEATENDIMENTOPADRAO";
        /// <summary>
        /// Parâmetro que valida a máquina única obrigatória nas oportuinidades por máquina única.
        /// </summary>
        public static string PARAM_OPORTUNIDADE_MAQUINARIO_UNICO_OBRIGATORIO = "OPORTUNIDADE_MAQUINARIO_UNICO_OBRIGATORIO";
        /// <summary>
        /// Carrega todos os parâmetros da filial e envia para os Dicionários.
        /// </summary>
        /// <param name="pIDFilial">ID da filial que deseja consultar os parâmetros</param>
        private static void populaHashParametro(Int64 pIDFilial)
        {
            // Logged before any work, so the log shows every reload, including those that later
            // fail.
            DCConsoleLog.Log("populaHashParametro({0})".format(pIDFilial));
            try
            {
                if (Int64.Equals(pIDFilial, null))
                {
                    return;
                }

                // The query runs before the dictionaries are cleared. If it throws, the previously
                // cached entries stay in place.
                var _sqlParametros = ArquiteturaRepository.Instance.findParametrosDaFilial(pIDFilial);

                // Limpa os dicionários
                if (hashParametros.Count > 0)
                {
                    // Both dictionaries are cleared together so that values and descriptions
                    // always come from the same load.
                    hashParametros.Clear();
                }
                if (hashParametrosDescricao.Count > 0)
                {
                    hashParametrosDescricao.Clear();
                }

                foreach (Parametro item in _sqlParametros)
                {
                    // If the store returns the same name twice, the first row wins and later rows
                    // are ignored, instead of Add throwing on a duplicate key.
                    if (!hashParametros.ContainsKey(item.nome))
                    {
                        hashParametros.Add(item.nome, item.valor);
                    }
                    // Checked separately from the value dictionary, so a description is kept even
                    // if its name was somehow already present only there.
                    if (!hashParametrosDescricao.ContainsKey(item.nome))
                    {
                        hashParametrosDescricao.Add(item.nome, item.descricao);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is reported first and then rethrown as a plain Exception. The original
                // message is appended with no separator, and the original exception is not
                // attached as the inner one.
                DCUtils.EnviaInsights(ex, "Erro no método populaHashParametro().");
                throw new Exception("Erro no método populaHashParametro()." + ex.Message);
            }
        }
        /// <summary>
        /// Busca o valor do parâmetro
        /// </summary>
        /// <returns></returns>
        public static string getParameterValue(string pParamName, Int64? pIDFilial = null, bool mostrarMensagem = true)
        {
            // With no branch given, the logged-in branch from MobileContext is used.
            if (!pIDFilial.HasValue)
            {
                pIDFilial = MobileContext.Instance.getIdFilial();
            }

            // Lazy load happens only when the cache is empty. Once it is filled, pIDFilial is
            // ignored, and a different branch id still gets the cached branch's values until
            // atualizarParametros clears them. A branch with no parameters leaves the cache empty,
            // so the store is queried again on every call.
            if (hashParametros.Count <= 0)
            {
                populaHashParametro((Int64)pIDFilial);
            }

            // After a load that found nothing, this is skipped and the method returns null
            // whatever mostrarMensagem says.
            if (hashParametros.Count > 0)
            {
                if (hashParametros.ContainsKey(pParamName))
                {
                    // A stored null value comes back as "", so callers can tell "present but
                    // empty" ("") from "not found" (null).
                    return hashParametros[pParamName] ?? "";
                }
                else
                {
                    // An unknown key throws ArgumentException by default. Passing false turns it
                    // into a null return, for optional parameters.
                    if (mostrarMensagem)
                    {
                        DCConsoleLog.Log("Parâmetro não existe no banco: " + pParamName);
                        throw new ArgumentException("Parâmetro não existe no banco: " + pParamName);
                    }
                }
            }

            // Null means the key is absent with messages off, or that the branch has no parameters
            // at all.
            return null;
        }

        /// <summary>
        /// Busca a descrição do parâmetro
        /// </summary>
        /// <returns></returns>
        public static string getParameterDescricao(string pParamName, Int64 pIDFilial, bool mostrarMensagem = true)
        {
            // Every failure, including the deliberate "does not exist" exception below, is
            // reported through EnviaInsights and rethrown.
            try
            {
                // This shares populaHashParametro with getParameterValue, so loading descriptions
                // also refills the value cache for the same branch. As there, pIDFilial matters
                // only when the cache is empty.
                if (hashParametrosDescricao.Count <= 0)
                {
                    populaHashParametro(pIDFilial);
                }
                if (hashParametrosDescricao.Count > 0)
                {
                    if (hashParametrosDescricao.ContainsKey(pParamName))
                    {
                        // Calling ToString here means a null description stored for a present key
                        // raises an exception, unlike the value lookup, which maps null to "".
                        return hashParametrosDescricao[pParamName].ToString();
                    }
                    else
                    {
                        if (mostrarMensagem)
                        {
                            // The missing-key case throws a plain Exception, not the
                            // ArgumentException used by getParameterValue. Callers catching by
                            // type need to handle both.
                            throw new Exception("Parâmetro " + pParamName + " não existe no banco");
                        }
                    }
                }

                // Null is returned when the branch has no parameters, or when the key is absent
                // and mostrarMensagem is false.
                return null;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método getParameterDescricao().");
                throw ex;
            }
        }

        /// <summary>
        /// Carrega todos os parâmetros complementares da filial e envia para os Dicionários.
        /// Essa função usa o ID da Filial assim como os parâmetros comuns, mas também envia o ID do registro para validar qual
        /// dos parâmetros é o correto daquele registro.
        /// </summary>
        /// <param name="pIDFilial">ID da filial que deseja consultar os parâmetros</param>
        private static void populaHashParametroComplementar(Int64 pIDFilial)
        {
            try
            {
                // The flag is set before the query, so a load that fails or returns nothing is not
                // retried on later lookups. Only atualizarParametros resets it.
                populouHashParametroComplementar = true;
                // This uses a fresh repository instance cast to the interface, not the shared
                // Instance used for ordinary parameters.
                var _sqlParametros = ((IArquiteturaRepository)new ArquiteturaRepository()).findParametroComplementarDaFilial(pIDFilial);

                // Limpa os dicionários
                if (hashParametroComplementarDescricao.Count > 0)
                {
                    hashParametroComplementarDescricao.Clear();
                }
                if (hashParametroComplementarValor.Count > 0)
                {
                    hashParametroComplementarValor.Clear();
                }

                // When the query returns null, the dictionaries stay cleared and, because of the
                // flag above, stay empty until the next atualizarParametros.
                if (_sqlParametros == null)
                {
                    return;
                }

                // The key is the name concatenated with the record id, with no separator. For
                // example, "TAMANHO_IMAGEM" with id 12 becomes "TAMANHO_IMAGEM12". Lookups must
                // build the key the same way.
                foreach (Parametro item in _sqlParametros)
                {
                    // Add throws on a repeated key, and that throw is caught below and wrapped. A
                    // repeated name+id pair therefore aborts the rest of the load, keeping only
                    // the rows added so far.
                    hashParametroComplementarValor.Add(item.nome + item.id.ToString(), item.valor);
                    hashParametroComplementarDescricao.Add(item.nome + item.id.ToString(), item.descricao);
                }
            }
            catch (Exception ex)
            {
                // The flag was already set, so after this failure the partly filled dictionaries
                // are used as they are until atualizarParametros.
                throw new Exception("Erro no método populaHashParametroComplementar()." + ex.Message);
            }
        }
        /// <summary>
        /// Busca o valor do parâmetro complementar.
        /// Essa função usa o ID da Filial e o ID do registro para buscar o parâmetro.
        /// </summary>
        ///<param name="pParamName">Nome do parâmetro.</param>
        ///<param name="pIDFilial">Id da filial que está logada no momento.</param>
        ///<param name="pIDRegistro">Id do registro sendo trabalhado no momento.</param>
        /// <returns>Retorna o valor do parâmtro</returns>
        public static string getParametroComplementarValue(string pParamName, Int64 pIDFilial, Int64 pIDRegistro)
        {
            try
            {
                // Both conditions are needed. Without the flag, a branch with no complementary
                // parameters would requery on every lookup. Without the count check, an already
                // filled cache would be reloaded.
                if (hashParametroComplementarValor.Count <= 0 && populouHashParametroComplementar == false)
                {
                    populaHashParametroComplementar(pIDFilial);
                }
                if (hashParametroComplementarValor.Count > 0)
                {
                    // pIDRegistro is appended exactly as in the loader. For example, name "X" with
                    // record 5 looks up "X5".
                    if (hashParametroComplementarValor.ContainsKey(pParamName + pIDRegistro.ToString()))
                    {
                        return hashParametroComplementarValor[pParamName + pIDRegistro.ToString()].ToString();
                    }
                    // Absent keys and an empty cache both yield "", never null, so callers cannot
                    // tell "not configured" from an empty value.
                    return "";
                }
                return "";
            }
            catch (Exception ex)
            {
                throw new Exception("Erro no método getParametroComplementarValue()." + ex.Message);
            }
        }

        /// <summary>
        /// Busca a descrição do parâmetro complementar.
        /// Essa função usa o ID da Filial e o ID do registro para buscar a descrição do parâmetro.
        /// </summary>
        ///<param name="pParamName">Nome do parâmetro.</param>
        ///<param name="pIDFilial">Id da filial que está logada no momento./param>
        ///<param name="pIDRegistro">Id do registro sendo trabalhado no momento.</param>
        /// <returns>Retorna o valor do parâmtro</returns>
        public static string getParametroComplementarDescricao(string pParamName, Int64 pIDFilial, Int64 pIDRegistro)
        {
            try
            {
                // This shares its load with getParametroComplementarValue through the same flag,
                // so whichever is called first fills both dictionaries.
                if (hashParametroComplementarDescricao.Count <= 0 && populouHashParametroComplementar == false)
                {
                    populaHashParametroComplementar(pIDFilial);
                }
                if (hashParametroComplementarDescricao.Count > 0)
                {
                    if (hashParametroComplementarDescricao.ContainsKey(pParamName + pIDRegistro.ToString()))
                    {
                        // A null description stored for a present key raises here, and the
                        // exception is wrapped by the catch below.
                        return hashParametroComplementarDescricao[pParamName + pIDRegistro.ToString()].ToString();
                    }
                    return "";
                }
                return "";
            }
            catch (Exception ex)
            {
                throw new Exception("Erro no método getParametroComplementarDescricao()." + ex.Message);
            }
        }
        /// <summary>
        /// Limpa todos os Dicionários com os parâmetros da filial para que a nova filial possa popular seus registros.
        /// </summary>
        public static void atualizarParametros()
        {
            // The flag is reset first so the next complementary lookup reloads. Without this, the
            // new branch would keep seeing the old branch's complementary values, or none at all.
            populouHashParametroComplementar = false;
            // Regular caches are emptied so the next getParameterValue or getParameterDescricao
            // reloads for whatever branch id it receives. mensagemRequerParametros is not touched
            // here.
            if (hashParametros.Count > 0)
            {
                hashParametros.Clear();
            }
            if (hashParametrosDescricao.Count > 0)
            {
                hashParametrosDescricao.Clear();
            }
            if (hashParametroComplementarDescricao.Count > 0)
            {
                hashParametroComplementarDescricao.Clear();
            }
            if (hashParametroComplementarValor.Count > 0)
            {
                hashParametroComplementarValor.Clear();
            }
        }
    }
}
