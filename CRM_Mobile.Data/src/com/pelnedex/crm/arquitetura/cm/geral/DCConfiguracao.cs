/*
 * Gives the rest of the program one fixed spelling for each configuration key, as static members
 * of DCConfiguracao, so callers read them through the type without an instance. The class keeps no
 * state of its own, calls nothing and has no order of use: each member only yields a string
 * literal. Three forms appear: get-only properties that return a literal on every read, const
 * fields that the compiler copies into each caller at build time, and plain static fields that
 * start with their literal but can be assigned. Several differently named members return the same
 * string and so address one setting, and many literals differ from their member names, often by a
 * PARAM_ prefix.
 */
using System;


namespace com.pelnedex.crm.arquitetura.cm.geral {
    /// <summary>
    /// Implementa a configuração de todo o sistema.
    /// </summary>
    public class DCConfiguracao {
        /// <summary>
        /// The typical member is a static get-only property whose body returns a string literal, so
        /// every read runs the getter and yields that literal; .NET interns literals, so repeated
        /// reads give the same string instance. Here the literal carries a PARAM_ prefix that the
        /// property name lacks, so renaming the property leaves the key as it is, while editing the
        /// literal changes which setting every caller asks for.
        /// </summary>
        public static string IDPROCESSO_PROPOSTACREDITO { get { return "PARAM_IDPROCESSO_PROPOSTACREDITO"; } }
        /// <summary>
        /// The key is the property name with PARAM_ in front, and the other URL_ keys in this run
        /// follow the same rule. A text search on the bare name still finds the key, but an exact
        /// comparison of the bare name against the key does not match.
        /// </summary>
        public static string URL_WEBSERVICE_PROPOSTADECREDITO { get { return "PARAM_URL_WEBSERVICE_PROPOSTADECREDITO"; } }
        public static string URL_WEBSERVICE_RELATORIOONLINE { get { return "PARAM_URL_WEBSERVICE_RELATORIOONLINE"; } }
        /// <summary>
        /// COLETAPONTO appears in two keys here, one with WEBSERVICE and one with API in the
        /// middle. They are different strings and therefore separate settings;
        /// HABILITAR_COLETA_PONTO_GPS and TEMPO_COLETA_PONTO_USUARIO further down are separate
        /// strings again.
        /// </summary>
        public static string URL_WEBSERVICE_COLETAPONTO { get { return "PARAM_URL_WEBSERVICE_COLETAPONTO"; } }
        public static string URL_API_COLETAPONTO { get { return "PARAM_URL_API_COLETAPONTO"; } }
        public static string URL_WEBSERVICE_WSO2 { get { return "PARAM_URL_WEBSERVICE_WSO2"; } }
        /// <summary>
        /// This literal is the one on the line above plus a _SENHA suffix. A lookup that matched
        /// keys with StartsWith on the shorter string would also catch this one; plain equality
        /// keeps the two apart.
        /// </summary>
        public static string URL_WEBSERVICE_WSO2_SENHA { get { return "PARAM_URL_WEBSERVICE_WSO2_SENHA"; } }
        public static string CANCELAR_PROPOSTACREDITO_REPROVADA { get { return "PARAM_CANCELAR_PROPOSTACREDITO_REPROVADA"; } }
        /// <summary>
        /// Unlike the keys above, the two VIAGENSEXPORTADAS_ keys return exactly their property
        /// names, with no PARAM_ prefix. The prefix is part of each literal and nothing in this
        /// class adds or strips it, so whether a key has it must be checked member by member rather
        /// than assumed from its group.
        /// </summary>
        public static string VIAGENSEXPORTADAS_TITULO { get { return "VIAGENSEXPORTADAS_TITULO"; } }
        public static string VIAGENSEXPORTADAS_TEXTO { get { return "VIAGENSEXPORTADAS_TEXTO"; } }
        /// <summary>
        /// EXPORTACAOVIAGEM takes the PARAM_ prefix although the two travel keys just above do not,
        /// so keys that share a topic do not necessarily share a prefix.
        /// </summary>
        public static string EXPORTACAOVIAGEM { get { return "PARAM_EXPORTACAOVIAGEM"; } }
        /// <summary>
        /// PARAM_IDATENDIMENTO_ is also the start of the literal returned by IDATENDIMENTO_PRODUTOR
        /// further down; the two keys differ only in their last word.
        /// </summary>
        public static string IDATENDIMENTO_PEDIDOMULTISELECAO { get { return "PARAM_IDATENDIMENTO_PEDIDOMULTISELECAO"; } }
        public static string MES_ANO_ENTREGA_FERTILIZANTES { get { return "MES_ANO_ENTREGA_FERTILIZANTES"; } }
        /// <summary>
        /// The six keys ending in _CONFIGURACAOSEGURANCA run from here to USARNUMEROS_. Each
        /// returns its own property name unchanged, so for this group the name and the key are the
        /// same text.
        /// </summary>
        public static string TEMPOBLOQUEIO_CONFIGURACAOSEGURANCA { get { return "TEMPOBLOQUEIO_CONFIGURACAOSEGURANCA"; } }
        public static string QUANTIDADETENTATIVAS_CONFIGURACAOSEGURANCA { get { return "QUANTIDADETENTATIVAS_CONFIGURACAOSEGURANCA"; } }
        public static string TAMANHOMINIMOSENHA_CONFIGURACAOSEGURANCA { get { return "TAMANHOMINIMOSENHA_CONFIGURACAOSEGURANCA"; } }
        public static string USARLETRASMAIUSCULAS_CONFIGURACAOSEGURANCA { get { return "USARLETRASMAIUSCULAS_CONFIGURACAOSEGURANCA"; } }
        public static string USARCARACTERESESPECIAIS_CONFIGURACAOSEGURANCA { get { return "USARCARACTERESESPECIAIS_CONFIGURACAOSEGURANCA"; } }
        public static string USARNUMEROS_CONFIGURACAOSEGURANCA { get { return "USARNUMEROS_CONFIGURACAOSEGURANCA"; } }
        /// <summary>
        /// Four working-hour keys follow: start and end of work, then start and end of lunch, each
        /// the property name with PARAM_ in front. They are four independent strings, and nothing
        /// here ties a start key to its end key.
        /// </summary>
        public static string HORARIO_INICIO_TRABALHO { get { return "PARAM_HORARIO_INICIO_TRABALHO"; } }
        public static string HORARIO_TERMINO_TRABALHO { get { return "PARAM_HORARIO_TERMINO_TRABALHO"; } }
        public static string HORARIO_INICIO_ALMOCO { get { return "PARAM_HORARIO_INICIO_ALMOCO"; } }
        public static string HORARIO_TERMINO_ALMOCO { get { return "PARAM_HORARIO_TERMINO_ALMOCO"; } }
        /// <summary>
        /// Seven weekday keys run from Sunday through Saturday, each PARAM_HORARIO_SEMANA_ plus a
        /// Portuguese day name. This declaration order matches System.DayOfWeek, where Sunday is 0
        /// and Saturday is 6, but properties carry no index, so going from a DayOfWeek value to one
        /// of these keys takes explicit mapping in the caller.
        /// </summary>
        public static string HORARIO_SEMANA_DOMINGO { get { return "PARAM_HORARIO_SEMANA_DOMINGO"; } }
        public static string HORARIO_SEMANA_SEGUNDA { get { return "PARAM_HORARIO_SEMANA_SEGUNDA"; } }
        public static string HORARIO_SEMANA_TERCA { get { return "PARAM_HORARIO_SEMANA_TERCA"; } }
        public static string HORARIO_SEMANA_QUARTA { get { return "PARAM_HORARIO_SEMANA_QUARTA"; } }
        public static string HORARIO_SEMANA_QUINTA { get { return "PARAM_HORARIO_SEMANA_QUINTA"; } }
        public static string HORARIO_SEMANA_SEXTA { get { return "PARAM_HORARIO_SEMANA_SEXTA"; } }
        public static string HORARIO_SEMANA_SABADO { get { return "PARAM_HORARIO_SEMANA_SABADO"; } }
        /// <summary>
        /// These PLANEJAMENTOSERVICO_ keys have no PARAM_ prefix.
        /// PLANEJAMENTOSERVICO_HABILITAR_VALIDACAO_COBERTURA shares the prefix but sits further
        /// down, so members of one prefix group are not always adjacent in this class.
        /// </summary>
        public static string PLANEJAMENTOSERVICO_EXPANDIDO { get { return "PLANEJAMENTOSERVICO_EXPANDIDO"; } }
        public static string PLANEJAMENTOSERVICO_PAGINAR { get { return "PLANEJAMENTOSERVICO_PAGINAR"; } }
        public static string AGENDA_OCULTAR_REALIZADA { get { return "AGENDA_OCULTAR_REALIZADA"; } }
        /// <summary>
        /// The four OPORTUNIDADE_ keys here take the PARAM_ prefix in their literals, whereas
        /// OPORTUNIDADE_QTDE_MAX_PRODUTOS further down returns its name unchanged. Both styles
        /// exist under the same topic word.
        /// </summary>
        public static string OPORTUNIDADE_REQUER_PRODUTO { get { return "PARAM_OPORTUNIDADE_REQUER_PRODUTO"; } }
        public static string OPORTUNIDADE_MAQUINAS_USADAS { get { return "PARAM_OPORTUNIDADE_MAQUINAS_USADAS"; } }
        public static string OPORTUNIDADE_DESATUALIZADA_ALERTA { get { return "PARAM_OPORTUNIDADE_DESATUALIZADA_ALERTA"; } }
        public static string OPORTUNIDADE_BLOQUEAR_SISTEMA { get { return "PARAM_OPORTUNIDADE_BLOQUEAR_SISTEMA"; } }
        /// <summary>
        /// The three NIVEL_SELETOR keys return their names unchanged. The two METAVENDA_ keys after
        /// them use the same SELETOR wording under another prefix, so they are different strings
        /// and separate settings.
        /// </summary>
        public static string NIVEL_SELETORDEGRUPO { get { return "NIVEL_SELETORDEGRUPO"; } }
        public static string NIVEL_SELETORVERTICAL { get { return "NIVEL_SELETORVERTICAL"; } }
        public static string NIVEL_SELETORHORIZONTAL { get { return "NIVEL_SELETORHORIZONTAL"; } }
        /// <summary>
        /// METAVENDA_ is singular here, while the METASDEVENDA_ keys further down use the plural.
        /// They are two prefixes, and a search on one spelling does not find the other.
        /// </summary>
        public static string METAVENDA_NIVELSELETORSUPERIOR { get { return "METAVENDA_NIVELSELETORSUPERIOR"; } }
        public static string METAVENDA_NIVELSELETORINFERIOR { get { return "METAVENDA_NIVELSELETORINFERIOR"; } }
        public static string PLANEJAMENTOSERVICO_HABILITAR_VALIDACAO_COBERTURA { get { return "PLANEJAMENTOSERVICO_HABILITAR_VALIDACAO_COBERTURA"; } }
        /// <summary>
        /// The PEDIDODEVENDA_ keys in this run and the PEDIDOVENDA_ keys right after them spell the
        /// prefix two ways. Each literal equals its property name, so both spellings are real key
        /// text. PEDIDODEVENDABARTER_ further down is a third prefix.
        /// </summary>
        public static string PEDIDODEVENDA_TITULO { get { return "PEDIDODEVENDA_TITULO"; } }
        public static string PEDIDODEVENDA_SUBTITULO { get { return "PEDIDODEVENDA_SUBTITULO"; } }
        public static string PEDIDODEVENDA_CONDICOESGERAISDEVENDA { get { return "PEDIDODEVENDA_CONDICOESGERAISDEVENDA"; } }
        public static string PEDIDODEVENDA_MODELO { get { return "PEDIDODEVENDA_MODELO"; } }
        public static string PEDIDODEVENDA_CONSULTOR { get { return "PEDIDODEVENDA_CONSULTOR"; } }
        public static string PEDIDODEVENDA_AREASEMPROPRIEDADE { get { return "PEDIDODEVENDA_AREASEMPROPRIEDADE"; } }
        /// <summary>
        /// Starting here, the prefix drops DE: PEDIDOVENDA_ in both property names and literals,
        /// through NUMERO_DIAS_INICIO_DATA_ENTREGA.
        /// </summary>
        public static string PEDIDOVENDA_EXIBIROBSERVACOES { get { return "PEDIDOVENDA_EXIBIROBSERVACOES"; } }
        public static string PEDIDOVENDA_EXIBIRVENCIMENTOS { get { return "PEDIDOVENDA_EXIBIRVENCIMENTOS"; } }
        public static string PEDIDOVENDA_EXIBIRCONDICOESGERAISCLASSEPRODUTO { get { return "PEDIDOVENDA_EXIBIRCONDICOESGERAISCLASSEPRODUTO"; } }
        public static string PEDIDOVENDA_HABILITAR_UTILIZACAO_COTA { get { return "PEDIDOVENDA_HABILITAR_UTILIZACAO_COTA"; } }
        /// <summary>
        /// This key has a different string and a different prefix from PEDIDO_DIASDEENTREGAPADRAO
        /// further down, even though both mention delivery days.
        /// </summary>
        public static string PEDIDOVENDA_NUMERO_DIAS_INICIO_DATA_ENTREGA { get { return "PEDIDOVENDA_NUMERO_DIAS_INICIO_DATA_ENTREGA"; } }
        /// <summary>
        /// These two keys share the _PADRAO_INTEGRACAO_CAMPODESEMENTE suffix and differ only in
        /// TIPODEATENDIMENTO versus TIPODEAREA after the ID.
        /// </summary>
        public static string IDTIPODEATENDIMENTO_PADRAO_INTEGRACAO_CAMPODESEMENTE { get { return "IDTIPODEATENDIMENTO_PADRAO_INTEGRACAO_CAMPODESEMENTE"; } }
        public static string IDTIPODEAREA_PADRAO_INTEGRACAO_CAMPODESEMENTE { get { return "IDTIPODEAREA_PADRAO_INTEGRACAO_CAMPODESEMENTE"; } }
        /// <summary>
        /// The four SERVICO_OBS keys form two minimum and maximum pairs, one plain and one with
        /// IMAGEM, each with PARAM_ in the literal. The class holds only the key names, so nothing
        /// here checks that a minimum stays below its maximum.
        /// </summary>
        public static string SERVICO_OBS_QTDE_CARACTERES_MINIMA { get { return "PARAM_SERVICO_OBS_QTDE_CARACTERES_MINIMA"; } }
        public static string SERVICO_OBS_QTDE_CARACTERES_MAXIMA { get { return "PARAM_SERVICO_OBS_QTDE_CARACTERES_MAXIMA"; } }
        public static string SERVICO_OBS_IMAGEM_QTDE_CARACTERES_MINIMA { get { return "PARAM_SERVICO_OBS_IMAGEM_QTDE_CARACTERES_MINIMA"; } }
        public static string SERVICO_OBS_IMAGEM_QTDE_CARACTERES_MAXIMA { get { return "PARAM_SERVICO_OBS_IMAGEM_QTDE_CARACTERES_MAXIMA"; } }
        /// <summary>
        /// Two PARAM_SERVICO_EXIBIR_ keys follow the SERVICO_OBS keys under the same topic word but
        /// with EXIBIR in place of OBS.
        /// </summary>
        public static string SERVICO_EXIBIR_PROGRAMAS_DO_GOVERNO { get { return "PARAM_SERVICO_EXIBIR_PROGRAMAS_DO_GOVERNO"; } }
        public static string SERVICO_EXIBIR_ABA_PRODUTOS_CADASTRO_SERVICO { get { return "PARAM_SERVICO_EXIBIR_ABA_PRODUTOS_CADASTRO_SERVICO"; } }
        /// <summary>
        /// The two AGRUPAMENTOCROQUI_ keys return their names unchanged. CROQUIAREADEATUACAO_
        /// further down is a different prefix, although both contain CROQUI.
        /// </summary>
        public static string AGRUPAMENTOCROQUI_EXPORTARKMLCOMDESCRICAO { get { return "AGRUPAMENTOCROQUI_EXPORTARKMLCOMDESCRICAO"; } }
        public static string AGRUPAMENTOCROQUI_RESTRINGIRPARCEIRO { get { return "AGRUPAMENTOCROQUI_RESTRINGIRPARCEIRO"; } }
        /// <summary>
        /// The ALERTAR_..._SEM_AREADENEGOCIO keys come as three. Class of product and culture are
        /// here, and services comes after one unrelated line; they differ only in the middle word.
        /// </summary>
        public static string ALERTAR_CLASSEDEPRODUTO_SEM_AREADENEGOCIO { get { return "ALERTAR_CLASSEDEPRODUTO_SEM_AREADENEGOCIO"; } }
        public static string ALERTAR_CULTURA_SEM_AREADENEGOCIO { get { return "ALERTAR_CULTURA_SEM_AREADENEGOCIO"; } }
        /// <summary>
        /// The property name and its literal differ here. MOSTRARAREADENEGOCIONAAGENDAEATENDIMENTO
        /// returns MOSTRAR_AREA_NEGOCIO_AGENDA_ATENDIMENTO, the same string the property of that
        /// exact name returns further down, so both names reach one setting. Changing either
        /// literal alone would split them into two.
        /// </summary>
        public static string MOSTRARAREADENEGOCIONAAGENDAEATENDIMENTO { get { return "MOSTRAR_AREA_NEGOCIO_AGENDA_ATENDIMENTO"; } }
        public static string ALERTAR_SERVICOS_SEM_AREADENEGOCIO { get { return "ALERTAR_SERVICOS_SEM_AREADENEGOCIO"; } }
        public static string EXIBIR_ENVIARPARCEIRO_CADASTROUSUARIO_FILIAL { get { return "EXIBIR_ENVIARPARCEIRO_CADASTROUSUARIO_FILIAL"; } }
        /// <summary>
        /// Six VISUALIZACAODADOS_ keys follow, one per suffix from PARCEIRO to PEDIDOS, each
        /// returning its name unchanged.
        /// </summary>
        public static string VISUALIZACAODADOS_PARCEIRO { get { return "VISUALIZACAODADOS_PARCEIRO"; } }
        public static string VISUALIZACAODADOS_SERVICO { get { return "VISUALIZACAODADOS_SERVICO"; } }
        public static string VISUALIZACAODADOS_PLANOSAFRA { get { return "VISUALIZACAODADOS_PLANOSAFRA"; } }
        public static string VISUALIZACAODADOS_ASSISTENCIATECNICA { get { return "VISUALIZACAODADOS_ASSISTENCIATECNICA"; } }
        public static string VISUALIZACAODADOS_OPORTUNIDADE { get { return "VISUALIZACAODADOS_OPORTUNIDADE"; } }
        public static string VISUALIZACAODADOS_PEDIDOS { get { return "VISUALIZACAODADOS_PEDIDOS"; } }
        /// <summary>
        /// The CONFIG_MONETARIA_ keys come as MOEDA and CASAS_DECIMAIS pairs: the general pair, a
        /// VIAGEM pair, a PEDIDO pair and an obsolete CAMPANHASIMULACAOTROCA pair. Each pair is two
        /// independent strings.
        /// </summary>
        public static string CONFIG_MONETARIA_MOEDA { get { return "CONFIG_MONETARIA_MOEDA"; } }
        public static string CONFIG_MONETARIA_CASAS_DECIMAIS { get { return "CONFIG_MONETARIA_CASAS_DECIMAIS"; } }
        public static string CONFIG_MONETARIA_MOEDA_VIAGEM { get { return "CONFIG_MONETARIA_MOEDA_VIAGEM"; } }
        public static string CONFIG_MONETARIA_CASAS_DECIMAIS_VIAGEM { get { return "CONFIG_MONETARIA_CASAS_DECIMAIS_VIAGEM"; } }
        /// <summary>
        /// The property name ends in DESPESA_VIAGEM, but the literal ends in
        /// QUANTIDADEDESPESAVIAGEM. Callers get the literal, so the stored setting carries the
        /// longer text and not the property name.
        /// </summary>
        public static string CONFIG_MONETARIA_CASAS_DECIMAIS_DESPESA_VIAGEM { get { return "CONFIG_MONETARIA_CASAS_DECIMAIS_QUANTIDADEDESPESAVIAGEM"; } }
        /// <summary>
        /// The four members from here are const fields rather than getters. The compiler copies a
        /// const value into every assembly that uses it at build time, so an edit to one of these
        /// literals reaches other assemblies only after they are rebuilt. In exchange, a const can
        /// serve as a switch case label or an attribute argument, which the getter properties
        /// cannot.
        /// </summary>
        public const string CONFIG_MONETARIA_CONSIDERARCASASDECIMAIS_FORCADEVENDAS = "CONFIG_MONETARIA_CONSIDERARCASASDECIMAIS_FORCADEVENDAS";
        /// <summary>
        /// SINC_FILTROTIMEOUT_MINUTOS sits among the monetary consts but has its own prefix.
        /// Because it is const, it follows the same rebuild rule as its neighbours.
        /// </summary>
        public const string SINC_FILTROTIMEOUT_MINUTOS = "SINC_FILTROTIMEOUT_MINUTOS";
        /// <summary>
        /// CONSIDERARCASASDECIMAIS_FORCADEVENDAS exists here both with and without a _PERCENTUAL
        /// suffix, while CASAS_DECIMAIS_FORCADEVENDAS appears only with the suffix.
        /// </summary>
        public const string CONFIG_MONETARIA_CASAS_DECIMAIS_FORCADEVENDAS_PERCENTUAL = "CONFIG_MONETARIA_CASAS_DECIMAIS_FORCADEVENDAS_PERCENTUAL";
        public const string CONFIG_MONETARIA_CONSIDERARCASASDECIMAIS_FORCADEVENDAS_PERCENTUAL = "CONFIG_MONETARIA_CONSIDERARCASASDECIMAIS_FORCADEVENDAS_PERCENTUAL";
        /// <summary>
        /// The PEDIDO pair of monetary keys uses getters again. The const form stops after the four
        /// members above.
        /// </summary>
        public static string CONFIG_MONETARIA_MOEDA_PEDIDO { get { return "CONFIG_MONETARIA_MOEDA_PEDIDO"; } }
        public static string CONFIG_MONETARIA_CASAS_DECIMAIS_PEDIDO { get { return "CONFIG_MONETARIA_CASAS_DECIMAIS_PEDIDO"; } }
        /// <summary>
        /// An Obsolete attribute with only a message makes each use of the property below a
        /// compiler warning, not an error. Existing callers still build and still receive the key
        /// string, so deleting the property would break callers that currently compile with only a
        /// warning.
        /// </summary>
        [Obsolete("agora a configuração monetária é por Campanha de Troca")]
        public static string CONFIG_MONETARIA_MOEDA_CAMPANHASIMULACAOTROCA { get { return "CONFIG_MONETARIA_MOEDA_CAMPANHASIMULACAOTROCA"; } }
        /// <summary>
        /// This carries the same warning-only Obsolete marking as the MOEDA key above, for the
        /// CASAS_DECIMAIS key of the same pair. Both keys remain readable.
        /// </summary>
        [Obsolete("agora a configuração monetária é por Campanha de Troca")]
        public static string CONFIG_MONETARIA_CASAS_DECIMAIS_CAMPANHASIMULACAOTROCA { get { return "CONFIG_MONETARIA_CASAS_DECIMAIS_CAMPANHASIMULACAOTROCA"; } }
        /// <summary>
        /// PARAM_EXIBIR_TRF_ also opens the literal of EXIBIR_TRF_PROPRIODISPONIVEL further down,
        /// so the two keys share everything up to their last word.
        /// </summary>
        public static string EXIBIR_TRF_SALDO_SAIDAS_PREVISTAS { get { return "PARAM_EXIBIR_TRF_SALDO_SAIDAS_PREVISTAS"; } }
        public static string EXIBIR_PERCENTUALJUROS_DATAVENCIMENTO { get { return "PARAM_EXIBIR_PERCENTUALJUROS_DATAVENCIMENTO"; } }
        public static string ESTOQUE_HABILITARSALDOFISICODISPONIVEL { get { return "ESTOQUE_HABILITARSALDOFISICODISPONIVEL"; } }
        public static string CALCULARANTECIPACAOPOSTECIPACAOPRODUTO { get { return "PARAM_CALCULARANTECIPACAOPOSTECIPACAOPRODUTO"; } }
        /// <summary>
        /// The literal has the PARAM_ prefix that the name lacks. Like the other SENHA keys in this
        /// class, it is only a key name; the class holds no value for it.
        /// </summary>
        public static string SENHA_GERAL_GERACAO_DE_BASE { get { return "PARAM_SENHA_GERAL_GERACAO_DE_BASE"; } }
        /// <summary>
        /// OPORTUNIDADE_QTDE_MAX_PRODUTOS returns its name unchanged, unlike the
        /// PARAM_OPORTUNIDADE_ keys above.
        /// </summary>
        public static string OPORTUNIDADE_QTDE_MAX_PRODUTOS { get { return "OPORTUNIDADE_QTDE_MAX_PRODUTOS"; } }
        public static string IMPRIMIR_ASSINATURA_ATENDIMENTO_SOLMERA { get { return "PARAM_IMPRIMIR_ASSINATURA_ATENDIMENTO_SOLMERA"; } }
        /// <summary>
        /// CONSULTAPRODUTO_ORDENACAO_PRODUTO stands apart from the five CONSULTAPRODUTO_ keys
        /// further down but shares their prefix.
        /// </summary>
        public static string CONSULTAPRODUTO_ORDENACAO_PRODUTO { get { return "CONSULTAPRODUTO_ORDENACAO_PRODUTO"; } }
        /// <summary>
        /// Six CROQUIAREADEATUACAO_ keys follow: four PROPRIEDADE keys, one DIASRETROATIVOS key and
        /// one FILIAL key. Each returns its name.
        /// </summary>
        public static string CROQUIAREADEATUACAO_PROPRIEDADEVENDAS { get { return "CROQUIAREADEATUACAO_PROPRIEDADEVENDAS"; } }
        public static string CROQUIAREADEATUACAO_PROPRIEDADEENTREGADEPRODUCAO { get { return "CROQUIAREADEATUACAO_PROPRIEDADEENTREGADEPRODUCAO"; } }
        public static string CROQUIAREADEATUACAO_DIASRETROATIVOS { get { return "CROQUIAREADEATUACAO_DIASRETROATIVOS"; } }
        /// <summary>
        /// COMNEGOCIO and SEMNEGOCIO differ by a single letter group, so a typo in a caller's own
        /// copy of either string would silently name the other setting's neighbour rather than
        /// fail.
        /// </summary>
        public static string CROQUIAREADEATUACAO_PROPRIEDADECLIENTECOMNEGOCIO { get { return "CROQUIAREADEATUACAO_PROPRIEDADECLIENTECOMNEGOCIO"; } }
        public static string CROQUIAREADEATUACAO_PROPRIEDADECLIENTESEMNEGOCIO { get { return "CROQUIAREADEATUACAO_PROPRIEDADECLIENTESEMNEGOCIO"; } }
        public static string CROQUIAREADEATUACAO_FILIAL { get { return "CROQUIAREADEATUACAO_FILIAL"; } }
        /// <summary>
        /// Eight METASDEVENDA_ keys run from here to UTILIZARMOEDA, each returning its name
        /// unchanged.
        /// </summary>
        public static string METASDEVENDA_MULTIPLICARVALORPELAQUANTIDADE { get { return "METASDEVENDA_MULTIPLICARVALORPELAQUANTIDADE"; } }
        public static string METASDEVENDA_OCULTARFABRICANTE { get { return "METASDEVENDA_OCULTARFABRICANTE"; } }
        public static string METASDEVENDA_DISTRIBUICAOMETA { get { return "METASDEVENDA_DISTRIBUICAOMETA"; } }
        public static string METASDEVENDA_TIPOLANCAMENTO { get { return "METASDEVENDA_TIPOLANCAMENTO"; } }
        public static string METASDEVENDA_FORMALANCAMENTO { get { return "METASDEVENDA_FORMALANCAMENTO"; } }
        public static string METASDEVENDA_FILIALOBRIGATORIA { get { return "METASDEVENDA_FILIALOBRIGATORIA"; } }
        public static string METASDEVENDA_VALIDARQTDEDISPONIVEL { get { return "METASDEVENDA_VALIDARQTDEDISPONIVEL"; } }
        public static string METASDEVENDA_UTILIZARMOEDA { get { return "METASDEVENDA_UTILIZARMOEDA"; } }
        /// <summary>
        /// APLICATIVO returns PARAM_APLICATIVO, so the prefix appears only in the literal.
        /// </summary>
        public static string APLICATIVO { get { return "PARAM_APLICATIVO"; } }
        /// <summary>
        /// The SIMULACAOTROCA_ keys are scattered. HABILITARPRAZOS is here, three more come after
        /// the analytics URL keys, and NOMENCLATURADOSE and MENSAGEM_ALERTA_DE_FINALIZACAO come
        /// later still.
        /// </summary>
        public static string SIMULACAOTROCA_HABILITARPRAZOS { get { return "SIMULACAOTROCA_HABILITARPRAZOS"; } }
        /// <summary>
        /// The NOMENCLATURA_ keys are spread across the class as well, for example TIPOANIMAL,
        /// TIPOPARCEIRO, CATEGORIA and RACA further down.
        /// </summary>
        public static string NOMENCLATURA_GRAU_DE_INFLUENCIA { get { return "NOMENCLATURA_GRAU_DE_INFLUENCIA"; } }
        public static string NOMENCLATURA_PEDIDOFINALIZADO_TRAVADO { get { return "NOMENCLATURA_PEDIDOFINALIZADO_TRAVADO"; } }
        /// <summary>
        /// The PEDIDO_ keys here return their names unchanged. PEDIDO_COTACAO_ keys further down
        /// extend this prefix, so a search on PEDIDO_ also reaches them.
        /// </summary>
        public static string PEDIDO_TIPODENEGOCIACAOPADRAO { get { return "PEDIDO_TIPODENEGOCIACAOPADRAO"; } }
        public static string PEDIDO_DIASDEENTREGAPADRAO { get { return "PEDIDO_DIASDEENTREGAPADRAO"; } }
        /// <summary>
        /// PEDIDO_CAMPOFEIRA is a different string from PEDIDO_HABILITARCAMPOFEIRA further down, so
        /// the two name separate settings despite the shared word.
        /// </summary>
        public static string PEDIDO_CAMPOFEIRA { get { return "PEDIDO_CAMPOFEIRA"; } }
        public static string PEDIDO_EXIBIR_INFORMACOES_COMMODITIES { get { return "PEDIDO_EXIBIR_INFORMACOES_COMMODITIES"; } }
        public static string PEDIDO_BLOQUEIA_PARCEIROSEMCHAVEERP { get { return "PEDIDO_BLOQUEIA_PARCEIROSEMCHAVEERP"; } }
        /// <summary>
        /// The EXIBIR_..._ITEMPEDIDO keys come as three here.
        /// EXIBIR_ADICIONARMULTIPRODUTOS_ITEMPEDIDO follows a few lines later with the same suffix.
        /// </summary>
        public static string EXIBIR_PREMIACAO_ITEMPEDIDO { get { return "EXIBIR_PREMIACAO_ITEMPEDIDO"; } }
        public static string EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO { get { return "EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO"; } }
        public static string EXIBIR_EMBALAGEM_ITEMPEDIDO { get { return "EXIBIR_EMBALAGEM_ITEMPEDIDO"; } }
        public static string QUANTIDADEITENSPEDIDOBUSCAPRODUTO { get { return "QUANTIDADEITENSPEDIDOBUSCAPRODUTO"; } }
        /// <summary>
        /// SALVAR_ULTIMA_CONSULTA_ITENS further down returns this same literal, so the two
        /// properties address one setting, and editing either literal alone splits them.
        /// </summary>
        public static string SALVAR_ULTIMA_CONSULTA { get { return "SALVAR_ULTIMA_CONSULTA"; } }
        public static string EXIBIR_ADICIONARMULTIPRODUTOS_ITEMPEDIDO { get { return "EXIBIR_ADICIONARMULTIPRODUTOS_ITEMPEDIDO"; } }

        public static string PRODUTOS_JUNTO_EM_TODAS_FILIAIS { get { return "PRODUTOS_JUNTO_EM_TODAS_FILIAIS"; } }
        /// <summary>
        /// STATUSENVIARSTATUSPEDIDOPARCEIRO contains ENVIARSTATUSPEDIDOPARCEIRO as its ending, so
        /// an EndsWith or Contains match on the shorter key also hits the longer one; exact
        /// comparison separates them.
        /// </summary>
        public static string ENVIARSTATUSPEDIDOCONSULTOR { get { return "ENVIARSTATUSPEDIDOCONSULTOR"; } }
        public static string ENVIARSTATUSPEDIDOPARCEIRO { get { return "ENVIARSTATUSPEDIDOPARCEIRO"; } }
        public static string STATUSENVIARSTATUSPEDIDOPARCEIRO { get { return "STATUSENVIARSTATUSPEDIDOPARCEIRO"; } }
        public static string PEDIDO_TIPONEGOCIACAO_VALIDACFOP { get { return "PEDIDO_TIPONEGOCIACAO_VALIDACFOP"; } }
        /// <summary>
        /// From here the property names themselves start with PARAM_, and each literal equals its
        /// name. Unprefixed properties further down return three of these strings again:
        /// ALTERAR_NOMENCLATURA_FRETE, NOMENCLATURA_CIF and NOMENCLATURA_FOB. Each of those pairs
        /// therefore names one setting.
        /// </summary>
        public static string PARAM_AJUSTAR_CALCULOS_FRETE { get { return "PARAM_AJUSTAR_CALCULOS_FRETE"; } }
        public static string PARAM_ALTERAR_NOMENCLATURA_FRETE { get { return "PARAM_ALTERAR_NOMENCLATURA_FRETE"; } }
        public static string PARAM_NOMENCLATURA_VALOR_FRETE { get { return "PARAM_NOMENCLATURA_VALOR_FRETE"; } }
        public static string PARAM_NOMENCLATURA_CIF { get { return "PARAM_NOMENCLATURA_CIF"; } }
        public static string PARAM_NOMENCLATURA_FOB { get { return "PARAM_NOMENCLATURA_FOB"; } }
        /// <summary>
        /// Three PEDIDO_ keys about freight return their names unchanged, unlike the PARAM_ freight
        /// keys just above.
        /// </summary>
        public static string PEDIDO_HABILITAROCAMPOVALORPARAEDICAONAABAFRETE { get { return "PEDIDO_HABILITAROCAMPOVALORPARAEDICAONAABAFRETE"; } }
        public static string PEDIDO_FRETECIFNOTIFICARVALORZERADO { get { return "PEDIDO_FRETECIFNOTIFICARVALORZERADO"; } }
        public static string PEDIDO_ADICIONARINFOVALORCALCULADO { get { return "PEDIDO_ADICIONARINFOVALORCALCULADO"; } }
        /// <summary>
        /// IDPROCESSO_APROVACAOPEDIDOS further down returns this same literal, so either property
        /// gives callers the same key.
        /// </summary>
        public static string PARAM_IDPROCESSO_APROVACAOPEDIDOS { get { return "PARAM_IDPROCESSO_APROVACAOPEDIDOS"; } }
        /// <summary>
        /// Six ATENDIMENTO_ keys start here. Others with this prefix appear further down, such as
        /// EXIBIRCIDADENADESCRICAOLOCAL, DIASRETROATIVOSEDITAR and the two VALIDARLOCAL keys.
        /// </summary>
        public static string ATENDIMENTO_TIPODEATENDIMENTOPADRAO { get { return "ATENDIMENTO_TIPODEATENDIMENTOPADRAO"; } }
        /// <summary>
        /// EXIBIRDIASRETRO and QUANTDIASRETRO differ only in their first word after the prefix.
        /// They are two strings and two settings.
        /// </summary>
        public static string ATENDIMENTO_EXIBIRDIASRETROREALIZARATENDIMENTO { get { return "ATENDIMENTO_EXIBIRDIASRETROREALIZARATENDIMENTO"; } }
        public static string ATENDIMENTO_QUANTDIASRETROREALIZARATENDIMENTO { get { return "ATENDIMENTO_QUANTDIASRETROREALIZARATENDIMENTO"; } }
        public static string ATENDIMENTO_VALIDARLOCALATENDIMENTOPARABLOQUEARDISTANCIA { get { return "ATENDIMENTO_VALIDARLOCALATENDIMENTOPARABLOQUEARDISTANCIA"; } }
        public static string ATENDIMENTO_EXIBIRFILTROCIDADES { get { return "ATENDIMENTO_EXIBIRFILTROCIDADES"; } }
        public static string ATENDIMENTO_BLOQUEARDATAINICIO { get { return "ATENDIMENTO_BLOQUEARDATAINICIO"; } }
        /// <summary>
        /// Like the other EXIBIR_TRF_ key above, this one has PARAM_ only in its literal.
        /// </summary>
        public static string EXIBIR_TRF_PROPRIODISPONIVEL { get { return "PARAM_EXIBIR_TRF_PROPRIODISPONIVEL"; } }
        /// <summary>
        /// The two ASSISTENCIATECNICA_ keys here match their names letter for letter, so any caller
        /// comparing against its own spelled-out string must use exactly this text.
        /// </summary>
        public static string ASSISTENCIATECNICA_CALCULATVOLUMEPLANOSAFRA { get { return "ASSISTENCIATECNICA_CALCULATVOLUMEPLANOSAFRA"; } }
        public static string ASSISTENCIATECNICA_ESCALONAMENTOPLANOINSUMO { get { return "ASSISTENCIATECNICA_ESCALONAMENTOPLANOINSUMO"; } }
        public static string PLANOSAFRA_BLOQUEARADICAOEDICAOPRODUTOAPOSPEDIDOEXPORTADO { get { return "PLANOSAFRA_BLOQUEARADICAOEDICAOPRODUTOAPOSPEDIDOEXPORTADO"; } }
        /// <summary>
        /// Sixteen EMAIL_ keys follow in alphabetical order, from EMAIL_ADM to EMAIL_USUARIO, each
        /// returning its name unchanged. The order is only declaration order and has no effect on
        /// which key a caller gets.
        /// </summary>
        public static string EMAIL_ADM { get { return "EMAIL_ADM"; } }
        public static string EMAIL_ALERTA_PARCEIRO { get { return "EMAIL_ALERTA_PARCEIRO"; } }
        public static string EMAIL_ASSUNTO { get { return "EMAIL_ASSUNTO"; } }
        public static string EMAIL_AUTENTICAR { get { return "EMAIL_AUTENTICAR"; } }
        /// <summary>
        /// EMAIL_DESTINATARIO is a prefix of EMAIL_DESTINATARIO_EXPORTACAO on the next line, so
        /// only exact matching tells them apart.
        /// </summary>
        public static string EMAIL_DESTINATARIO { get { return "EMAIL_DESTINATARIO"; } }
        public static string EMAIL_DESTINATARIO_EXPORTACAO { get { return "EMAIL_DESTINATARIO_EXPORTACAO"; } }
        public static string EMAIL_HABILITADO { get { return "EMAIL_HABILITADO"; } }
        public static string EMAIL_NOME_REMETENTE { get { return "EMAIL_NOME_REMETENTE"; } }
        public static string EMAIL_REMETENTE { get { return "EMAIL_REMETENTE"; } }
        public static string EMAIL_SENHA { get { return "EMAIL_SENHA"; } }
        /// <summary>
        /// EMAIL_SMTP is likewise a prefix of EMAIL_SMTP_PORT on the next line.
        /// </summary>
        public static string EMAIL_SMTP { get { return "EMAIL_SMTP"; } }
        public static string EMAIL_SMTP_PORT { get { return "EMAIL_SMTP_PORT"; } }
        public static string EMAIL_SSL { get { return "EMAIL_SSL"; } }
        public static string EMAIL_SUPORTE { get { return "EMAIL_SUPORTE"; } }
        public static string EMAIL_TLS { get { return "EMAIL_TLS"; } }
        public static string EMAIL_USUARIO { get { return "EMAIL_USUARIO"; } }
        /// <summary>
        /// CHAVE_API and the three PROXY_ keys take the PARAM_ prefix in their literals but not in
        /// their names, like the first block of this class.
        /// </summary>
        public static string CHAVE_API { get { return "PARAM_CHAVE_API"; } }
        public static string PROXY_SENHA { get { return "PARAM_PROXY_SENHA"; } }
        public static string PROXY_SERVIDOR { get { return "PARAM_PROXY_SERVIDOR"; } }
        public static string PROXY_USUARIO { get { return "PARAM_PROXY_USUARIO"; } }
        /// <summary>
        /// There are four PARAM_VERSAOMINIMA keys: one without a suffix and one each for _ANDROID,
        /// _IOS and _WP. The unsuffixed literal is a prefix of the other three.
        /// </summary>
        public static string VERSAOMINIMA { get { return "PARAM_VERSAOMINIMA"; } }
        public static string VERSAOMINIMA_ANDROID { get { return "PARAM_VERSAOMINIMA_ANDROID"; } }
        public static string VERSAOMINIMA_IOS { get { return "PARAM_VERSAOMINIMA_IOS"; } }
        public static string VERSAOMINIMA_WP { get { return "PARAM_VERSAOMINIMA_WP"; } }
        public static string CONFLITO_DE_CADASTROS { get { return "CONFLITO_DE_CADASTROS"; } }
        /// <summary>
        /// The two analytics URL keys differ only in INTERNO versus EXTERNO and both carry PARAM_
        /// in the literal.
        /// </summary>
        public static string ANALITICO_URL_INTERNO { get { return "PARAM_ANALITICO_URL_INTERNO"; } }
        public static string ANALITICO_URL_EXTERNO { get { return "PARAM_ANALITICO_URL_EXTERNO"; } }
        /// <summary>
        /// Three SIMULACAOTROCA_ keys follow. HABILITAPEDIDO is a prefix of none of the others,
        /// while HABILITATRAVAPEDIDO shares its first word.
        /// </summary>
        public static string SIMULACAOTROCA_HABILITAPEDIDO { get { return "SIMULACAOTROCA_HABILITAPEDIDO"; } }
        public static string SIMULACAOTROCA_HABILITATRAVAPEDIDO { get { return "SIMULACAOTROCA_HABILITATRAVAPEDIDO"; } }
        public static string SIMULACAOTROCA_UFLOCALENTREGAIGUALFATURAMENTO { get { return "SIMULACAOTROCA_UFLOCALENTREGAIGUALFATURAMENTO"; } }
        public static string CONSULTATABELAPRECO_OCULTARCAMPOSADICIONAIS { get { return "CONSULTATABELAPRECO_OCULTARCAMPOSADICIONAIS"; } }
        /// <summary>
        /// There are four PARAM_NIVEL_MAQUINA_ keys, for GRUPO, MARCA, LINHA and FAMILIA. Nothing
        /// here orders or links these levels; each is an independent string.
        /// </summary>
        public static string NIVEL_MAQUINA_GRUPO { get { return "PARAM_NIVEL_MAQUINA_GRUPO"; } }
        public static string NIVEL_MAQUINA_MARCA { get { return "PARAM_NIVEL_MAQUINA_MARCA"; } }
        public static string NIVEL_MAQUINA_LINHA { get { return "PARAM_NIVEL_MAQUINA_LINHA"; } }
        public static string NIVEL_MAQUINA_FAMILIA { get { return "PARAM_NIVEL_MAQUINA_FAMILIA"; } }
        /// <summary>
        /// The two APROVACAOVIAGEM_ keys carry PARAM_ only in the literal.
        /// </summary>
        public static string APROVACAOVIAGEM_TIPOAPROVACAO { get { return "PARAM_APROVACAOVIAGEM_TIPOAPROVACAO"; } }
        public static string APROVACAOVIAGEM_OCULTARCOPIAPOREMAIL { get { return "PARAM_APROVACAOVIAGEM_OCULTARCOPIAPOREMAIL"; } }
        public static string EXIBIR_ALERTA_TITULOSVENCIDOS_PEDIDO { get { return "EXIBIR_ALERTA_TITULOSVENCIDOS_PEDIDO"; } }
        public static string PREENCHER_LOCAL_FATURAMENTO_PEDIDO { get { return "PREENCHER_LOCAL_FATURAMENTO_PEDIDO"; } }
        /// <summary>
        /// ID_ULTIMA_FILIAL_USUARIO is a prefix of ID_ULTIMA_FILIAL_USUARIO_MOVEL on the next line,
        /// so a StartsWith match on the first would also catch the second.
        /// </summary>
        public static string ID_ULTIMA_FILIAL_USUARIO { get { return "ID_ULTIMA_FILIAL_USUARIO"; } }
        public static string ID_ULTIMA_FILIAL_USUARIO_MOVEL { get { return "ID_ULTIMA_FILIAL_USUARIO_MOVEL"; } }
        /// <summary>
        /// Six PROPRIEDADE_ keys start here. PROPRIEDADE_AREACULTIVAVEL, written as a static field,
        /// and PROPRIEDADE_CALCULARARECROQUI come much further down.
        /// </summary>
        public static string PROPRIEDADE_DISTRIBUIRAREASENTREVINCULOSVIGENTES { get { return "PROPRIEDADE_DISTRIBUIRAREASENTREVINCULOSVIGENTES"; } }
        public static string PROPRIEDADE_EXIBIRAPENASLOCAISDEFATURAMENTOENTREGA { get { return "PROPRIEDADE_EXIBIRAPENASLOCAISDEFATURAMENTOENTREGA"; } }
        public static string PROPRIEDADE_NAOVALIDARAREAPASTAGEM { get { return "PROPRIEDADE_NAOVALIDARAREAPASTAGEM"; } }
        public static string PROPRIEDADE_TIPODEATENDIMENTOPADRAOCADASTROREBANHO { get { return "PROPRIEDADE_TIPODEATENDIMENTOPADRAOCADASTROREBANHO"; } }
        public static string PROPRIEDADE_DESCRICAOCAMPOPASTAGEM { get { return "PROPRIEDADE_DESCRICAOCAMPOPASTAGEM"; } }
        public static string PROPRIEDADE_BLOQUEARINFORMACAOEDICAOCIDADE { get { return "PROPRIEDADE_BLOQUEARINFORMACAOEDICAOCIDADE"; } }
        public static string FILTRA_FILIAL_USUARIOPRODUTO { get { return "FILTRA_FILIAL_USUARIOPRODUTO"; } }
        public static string TIPO_RELACIONAMENTO_CLASSE_USUARIOS { get { return "TIPO_RELACIONAMENTO_CLASSE_USUARIOS"; } }
        /// <summary>
        /// Six PLANEJAMENTO_AGENDA_ keys follow: three COR keys numbered 1 to 3 and three keys
        /// named 0_ATE, DE and DE_ATE. PLANEJAMENTO_AGENDA_DE is a prefix of
        /// PLANEJAMENTO_AGENDA_DE_ATE, so only exact matching keeps them apart.
        /// </summary>
        public static string PLANEJAMENTO_AGENDA_COR1 { get { return "PLANEJAMENTO_AGENDA_COR1"; } }
        public static string PLANEJAMENTO_AGENDA_COR2 { get { return "PLANEJAMENTO_AGENDA_COR2"; } }
        public static string PLANEJAMENTO_AGENDA_COR3 { get { return "PLANEJAMENTO_AGENDA_COR3"; } }
        public static string PLANEJAMENTO_AGENDA_0_ATE { get { return "PLANEJAMENTO_AGENDA_0_ATE"; } }
        public static string PLANEJAMENTO_AGENDA_DE { get { return "PLANEJAMENTO_AGENDA_DE"; } }
        public static string PLANEJAMENTO_AGENDA_DE_ATE { get { return "PLANEJAMENTO_AGENDA_DE_ATE"; } }
        /// <summary>
        /// ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL and ATENDIMENTO_EXIBIRLOCALPROPRIEDADE, two
        /// lines down, are separate keys under the same prefix.
        /// </summary>
        public static string ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL { get { return "ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL"; } }
        public static string VALIDAR_EXISTENCIA_VIAGEM_ABERTO { get { return "VALIDAR_EXISTENCIA_VIAGEM_ABERTO"; } }
        public static string ATENDIMENTO_EXIBIRLOCALPROPRIEDADE { get { return "ATENDIMENTO_EXIBIRLOCALPROPRIEDADE"; } }
        public static string PREVISAODEVENDAS_LIMITEDESAFRA { get { return "PREVISAODEVENDAS_LIMITEDESAFRA"; } }
        /// <summary>
        /// Three AGENDA_ keys are here; AGENDA_OCULTAR_REALIZADA sits much earlier with the same
        /// prefix.
        /// </summary>
        public static string AGENDA_HABILITARMENSAGEMNOVAAGENDA { get { return "AGENDA_HABILITARMENSAGEMNOVAAGENDA"; } }
        public static string AGENDA_HABILITARPARTICIPANTES { get { return "AGENDA_HABILITARPARTICIPANTES"; } }
        public static string AGENDA_LIMITEDIASVINCULARATENDIMENTO { get { return "AGENDA_LIMITEDIASVINCULARATENDIMENTO"; } }
        public static string ABRIRNOVASAGENDAS_COMHORARIOSEMBRANCOS { get { return "ABRIRNOVASAGENDAS_COMHORARIOSEMBRANCOS"; } }
        /// <summary>
        /// REBANHO_VALORPADRAOUA is the tail end of REBANHO_HABILITAVALORPADRAOUA, so a Contains or
        /// EndsWith match on the shorter key also hits the longer one.
        /// </summary>
        public static string REBANHO_HABILITAVALORPADRAOUA { get { return "REBANHO_HABILITAVALORPADRAOUA"; } }
        public static string REBANHO_HABILITASISTEMAPRODUCAO { get { return "REBANHO_HABILITASISTEMAPRODUCAO"; } }
        public static string REBANHO_VALORPADRAOUA { get { return "REBANHO_VALORPADRAOUA"; } }
        /// <summary>
        /// The three PREVISAODEVENDAS_ keys here and PREVISAODEVENDAS_LIMITEDESAFRA above share a
        /// prefix but are not adjacent.
        /// </summary>
        public static string PREVISAODEVENDAS_PERMITIRAJUSTARVALOR { get { return "PREVISAODEVENDAS_PERMITIRAJUSTARVALOR"; } }
        public static string PREVISAODEVENDAS_ALTERARCASASDECIMAIS { get { return "PREVISAODEVENDAS_ALTERARCASASDECIMAIS"; } }
        public static string PREVISAODEVENDAS_QUANTIDADECASASDECIMAIS { get { return "PREVISAODEVENDAS_QUANTIDADECASASDECIMAIS"; } }
        public static string RELATORIO_DESPESAS_VIAGENS_FINALIZADAS { get { return "RELATORIO_DESPESAS_VIAGENS_FINALIZADAS"; } }
        public static string DESCRICAOLOCAL_EXIBIRFATURAMENTOENTREGANADESCRICAOLOCAL { get { return "DESCRICAOLOCAL_EXIBIRFATURAMENTOENTREGANADESCRICAOLOCAL"; } }
        /// <summary>
        /// CONDICAODEPAGAMENTO_TIPO returns its name unchanged. The similar
        /// CULTURA_SAFRA_POR_CONDICAODEPAGAMENTO further down is a different string.
        /// </summary>
        public static string CONDICAODEPAGAMENTO_TIPO { get { return "CONDICAODEPAGAMENTO_TIPO"; } }
        public static string PACOTE_PLANOINSUMOS_RESTRINGIR_FILIAL { get { return "PACOTE_PLANOINSUMOS_RESTRINGIR_FILIAL"; } }
        /// <summary>
        /// Obsolete with true as its second argument turns any reference to the property below into
        /// a compile error, so no compiled caller reads this key through the property. The literal
        /// is still there and is reachable only by reflection or by code that spells the string out
        /// itself.
        /// </summary>
        [Obsolete("Não utilizar", true)]
        public static string CONDICAOTABELAPRECO_HABILITAR_TROCA_CAMPANHA_COMISSAO { get { return "CONDICAOTABELAPRECO_HABILITAR_TROCA_CAMPANHA_COMISSAO"; } }
        public static string ACOMPANHAMENTOCOMISSOES_OBSERVACAO { get { return "ACOMPANHAMENTOCOMISSOES_OBSERVACAO"; } }
        public static string SIMULACAOTROCA_NOMENCLATURADOSE { get { return "SIMULACAOTROCA_NOMENCLATURADOSE"; } }
        public static string GERAL_UNIDADEKG { get { return "GERAL_UNIDADEKG"; } }
        /// <summary>
        /// Five GERAL_NOMENCLATURA_ keys follow GERAL_UNIDADEKG, each returning its name, with
        /// suffixes from TIPONEGOCIACAO to FILIALPEDIDO.
        /// </summary>
        public static string GERAL_NOMENCLATURA_TIPONEGOCIACAO { get { return "GERAL_NOMENCLATURA_TIPONEGOCIACAO"; } }
        public static string GERAL_NOMENCLATURA_FILIALENTREGA { get { return "GERAL_NOMENCLATURA_FILIALENTREGA"; } }
        public static string GERAL_NOMENCLATURA_CLASSEPRODUTO { get { return "GERAL_NOMENCLATURA_CLASSEPRODUTO"; } }
        public static string GERAL_NOMENCLATURA_DATAENTREGA { get { return "GERAL_NOMENCLATURA_DATAENTREGA"; } }
        public static string GERAL_NOMENCLATURA_FILIALPEDIDO { get { return "GERAL_NOMENCLATURA_FILIALPEDIDO"; } }
        /// <summary>
        /// COTACAOPTAX_SAFRA is a public static field, neither a getter nor a const. It holds this
        /// literal from type initialization on, and unlike the properties around it, an assignment
        /// anywhere in the program changes the string every later reader sees.
        /// </summary>
        public static string COTACAOPTAX_SAFRA = "COTACAOPTAX_SAFRA";
        /// <summary>
        /// The six COTACAO_ getters here share the COTACAO start with the field above, but that
        /// field continues with PTAX and no underscore.
        /// </summary>
        public static string COTACAO_UNIDADEMEDIDA { get { return "COTACAO_UNIDADEMEDIDA"; } }
        public static string COTACAO_CONDICAOPAGAMENTO { get { return "COTACAO_CONDICAOPAGAMENTO"; } }
        public static string COTACAO_VALIDADECOTACAO { get { return "COTACAO_VALIDADECOTACAO"; } }
        public static string COTACAO_VALIDADEPEDIDO { get { return "COTACAO_VALIDADEPEDIDO"; } }
        public static string COTACAO_TIPODOCUMENTOCOBRANCA { get { return "COTACAO_TIPODOCUMENTOCOBRANCA"; } }
        public static string COTACAO_PROCESSO_APROVACAO { get { return "COTACAO_PROCESSO_APROVACAO"; } }
        /// <summary>
        /// Twenty PEDIDO_COTACAO_ keys run from here through the three PEDATENDIDO keys. Three more
        /// with this prefix, EXIBE_TABELA_COMISSAO, EXIBE_VALORES_FRETE and EXIBE_VALOR_COMISSAO,
        /// sit much further down.
        /// </summary>
        public static string PEDIDO_COTACAO_LOCALFATURAMENTO_IGUAL_LOCALENTREGA { get { return "PEDIDO_COTACAO_LOCALFATURAMENTO_IGUAL_LOCALENTREGA"; } }
        public static string PEDIDO_COTACAO_EXIBE_FILIAL { get { return "PEDIDO_COTACAO_EXIBE_FILIAL"; } }
        /// <summary>
        /// PERCENTUALCOMISSAOAGENTE and VALORCOMISSAOAGENTE on the next line differ only in their
        /// first word after EXIBE_.
        /// </summary>
        public static string PEDIDO_COTACAO_EXIBE_PERCENTUALCOMISSAOAGENTE { get { return "PEDIDO_COTACAO_EXIBE_PERCENTUALCOMISSAOAGENTE"; } }
        public static string PEDIDO_COTACAO_EXIBE_VALORCOMISSAOAGENTE { get { return "PEDIDO_COTACAO_EXIBE_VALORCOMISSAOAGENTE"; } }
        /// <summary>
        /// EXIBE_FILIAL above is a prefix of EXIBE_FILIALENTREGA on the line after this one, so a
        /// StartsWith test on the shorter key also matches the longer.
        /// </summary>
        public static string PEDIDO_COTACAO_EXIBE_FRETEPORITEM { get { return "PEDIDO_COTACAO_EXIBE_FRETEPORITEM"; } }
        public static string PEDIDO_COTACAO_EXIBE_FILIALENTREGA { get { return "PEDIDO_COTACAO_EXIBE_FILIALENTREGA"; } }
        public static string PEDIDO_COTACAO_EXIBE_LOCALCOBRANCA { get { return "PEDIDO_COTACAO_EXIBE_LOCALCOBRANCA"; } }
        public static string PEDIDO_COTACAO_EXIBE_DATAVALIDADE { get { return "PEDIDO_COTACAO_EXIBE_DATAVALIDADE"; } }
        public static string PEDIDO_COTACAO_EXIBE_MOEDA { get { return "PEDIDO_COTACAO_EXIBE_MOEDA"; } }
        public static string PEDIDO_COTACAO_EXIBE_EMBALAGEM { get { return "PEDIDO_COTACAO_EXIBE_EMBALAGEM"; } }
        public static string PEDIDO_COTACAO_EXIBE_NAOAGRICOLA { get { return "PEDIDO_COTACAO_EXIBE_NAOAGRICOLA"; } }
        public static string PEDIDO_COTACAO_CONTROLA_VALIDADE { get { return "PEDIDO_COTACAO_CONTROLA_VALIDADE"; } }
        public static string PEDIDO_COTACAO_INFORMA_ITENS_FORMULADOR { get { return "PEDIDO_COTACAO_INFORMA_ITENS_FORMULADOR"; } }
        public static string PEDIDO_COTACAO_EXIBE_CLASSEDEPRODUTO { get { return "PEDIDO_COTACAO_EXIBE_CLASSEDEPRODUTO"; } }
        public static string PEDIDO_COTACAO_TIPO_NUMERACAO { get { return "PEDIDO_COTACAO_TIPO_NUMERACAO"; } }
        public static string PEDIDO_COTACAO_PERMITE_INFORMAR_AGENTE { get { return "PEDIDO_COTACAO_PERMITE_INFORMAR_AGENTE"; } }
        public static string PEDIDO_COTACAO_PERMITE_CANCELAR { get { return "PEDIDO_COTACAO_PERMITE_CANCELAR"; } }
        /// <summary>
        /// The three PEDATENDIDO keys extend the PEDIDO_COTACAO_ prefix with one more segment
        /// before EXIBE_.
        /// </summary>
        public static string PEDIDO_COTACAO_PEDATENDIDO_EXIBE_NOME_CLIENTE { get { return "PEDIDO_COTACAO_PEDATENDIDO_EXIBE_NOME_CLIENTE"; } }
        public static string PEDIDO_COTACAO_PEDATENDIDO_EXIBE_LOTE { get { return "PEDIDO_COTACAO_PEDATENDIDO_EXIBE_LOTE"; } }
        public static string PEDIDO_COTACAO_PEDATENDIDO_EXIBE_LOCAL_REMESSA { get { return "PEDIDO_COTACAO_PEDATENDIDO_EXIBE_LOCAL_REMESSA"; } }
        /// <summary>
        /// The eleven members from here to PROPRIEDADE_AREACULTIVAVEL are public static fields
        /// initialized with their own names. They are assignable like COTACAOPTAX_SAFRA, and
        /// because they are fields, code that enumerates only properties by reflection does not see
        /// them.
        /// </summary>
        public static string PLANTIO_EXIBIRPREVISAOCOLHEITA = "PLANTIO_EXIBIRPREVISAOCOLHEITA";
        public static string PLANTIO_EXIBIRIRRIGADO = "PLANTIO_EXIBIRIRRIGADO";
        public static string PLANTIO_EXIBIRPOSSUISEGURO = "PLANTIO_EXIBIRPOSSUISEGURO";
        /// <summary>
        /// PLANTIO_EXIBICAO_IMAGEMQTDMINIMA mirrors OCORRENCIA_EXIBICAO_IMAGEMQTDMINIMA a few lines
        /// down; only the prefix differs.
        /// </summary>
        public static string PLANTIO_EXIBICAO_IMAGEMQTDMINIMA = "PLANTIO_EXIBICAO_IMAGEMQTDMINIMA";
        /// <summary>
        /// The five OCORRENCIA_EXIBIR keys share suffixes such as PLANOCULTIVO, VARIEDADE and
        /// IMAGEM with PLANTIO_EXIBIR keys further down, but the prefixes make them distinct
        /// strings.
        /// </summary>
        public static string OCORRENCIA_EXIBIRPLANOCULTIVO = "OCORRENCIA_EXIBIRPLANOCULTIVO";
        public static string OCORRENCIA_EXIBIRVARIEDADE = "OCORRENCIA_EXIBIRVARIEDADE";
        public static string OCORRENCIA_EXIBIRCOMPROMETIMENTO = "OCORRENCIA_EXIBIRCOMPROMETIMENTO";
        public static string OCORRENCIA_EXIBIRESPECIFICACAO = "OCORRENCIA_EXIBIRESPECIFICACAO";
        public static string OCORRENCIA_EXIBIRIMAGEM = "OCORRENCIA_EXIBIRIMAGEM";
        public static string OCORRENCIA_EXIBICAO_IMAGEMQTDMINIMA = "OCORRENCIA_EXIBICAO_IMAGEMQTDMINIMA";
        public static string PROPRIEDADE_AREACULTIVAVEL = "PROPRIEDADE_AREACULTIVAVEL";
        /// <summary>
        /// The getter form resumes here after the run of static fields.
        /// </summary>
        public static string TABELAPRECO_PORFILIAL_E_UFDESTINO { get { return "TABELAPRECO_PORFILIAL_E_UFDESTINO"; } }
        public static string COMISSAO_SELETOR_TABELA_PRECO { get { return "COMISSAO_SELETOR_TABELA_PRECO"; } }
        /// <summary>
        /// The three TABELADEPRECO_ keys use DE in the prefix, while
        /// TABELAPRECO_PORFILIAL_E_UFDESTINO above and CONSULTATABELAPRECO_ keys elsewhere do not.
        /// </summary>
        public static string TABELADEPRECO_EXIBIRDOLAR { get { return "TABELADEPRECO_EXIBIRDOLAR"; } }
        public static string TABELADEPRECO_HABILITAREXCECAOCLASSEDEPRODUTO { get { return "TABELADEPRECO_HABILITAREXCECAOCLASSEDEPRODUTO"; } }
        public static string TABELADEPRECO_HABILITARDATALIMITEANTECIPACAO { get { return "TABELADEPRECO_HABILITARDATALIMITEANTECIPACAO"; } }
        /// <summary>
        /// DESPESAVIAGEM_ and VIAGEM_ keys alternate in this run. Each returns its own name, and
        /// DESPESAVIAGEM_OBRIGAR_INFORMAR_DESPESA and DESPESAVIAGEM_RELATORIO_MODELO come further
        /// down.
        /// </summary>
        public static string DESPESAVIAGEM_OCULTARPONTODEMILHAR { get { return "DESPESAVIAGEM_OCULTARPONTODEMILHAR"; } }
        public static string VIAGEM_PREAPROVACAO { get { return "VIAGEM_PREAPROVACAO"; } }
        public static string VIAGEM_FORNECEDOR_OBRIGATORIO { get { return "VIAGEM_FORNECEDOR_OBRIGATORIO"; } }
        public static string DESPESAVIAGEM_PERMITEINFORMARRATEIO { get { return "DESPESAVIAGEM_PERMITEINFORMARRATEIO"; } }
        /// <summary>
        /// The literal repeats the property name letter for letter, so it is the exact text callers
        /// receive.
        /// </summary>
        public static string DESPESAVIAGEM_PERMITE_INFROMAR_LEIDOBEM { get { return "DESPESAVIAGEM_PERMITE_INFROMAR_LEIDOBEM"; } }
        public static string DESPESAVIAGEM_PERMITEINFORMARMOEDA { get { return "DESPESAVIAGEM_PERMITEINFORMARMOEDA"; } }
        public static string NOTIFICACAO_ANIVERSARIO { get { return "NOTIFICACAO_ANIVERSARIO"; } }
        /// <summary>
        /// This property returns the same literal as MOSTRARAREADENEGOCIONAAGENDAEATENDIMENTO
        /// above; here the name and the key coincide.
        /// </summary>
        public static string MOSTRAR_AREA_NEGOCIO_AGENDA_ATENDIMENTO { get { return "MOSTRAR_AREA_NEGOCIO_AGENDA_ATENDIMENTO"; } }
        /// <summary>
        /// IDATENDIMENTO_PRODUTOR returns PARAM_IDATENDIMENTO_PRODUTOR and shares that prefix with
        /// PARAM_IDATENDIMENTO_PEDIDOMULTISELECAO near the top.
        /// </summary>
        public static string IDATENDIMENTO_PRODUTOR { get { return "PARAM_IDATENDIMENTO_PRODUTOR"; } }
        public static string MODELO_SOLMERA { get { return "MODELO_SOLMERA"; } }
        /// <summary>
        /// SENHA_SERVER returns its name unchanged, without the PARAM_ prefix some other SENHA keys
        /// carry.
        /// </summary>
        public static string SENHA_SERVER { get { return "SENHA_SERVER"; } }
        public static string GOOGLEMAPS_BLOQUEARALTITUDE { get { return "GOOGLEMAPS_BLOQUEARALTITUDE"; } }
        public static string VEICULO_NOMENCLATURARENAVAM { get { return "VEICULO_NOMENCLATURARENAVAM"; } }
        public static string DESPESAVIAGEM_RELATORIO_MODELO { get { return "DESPESAVIAGEM_RELATORIO_MODELO"; } }
        public static string TRANSMISSAODEBASE_DESABILITARCOMPACTACAOBANCODEDADOS { get { return "TRANSMISSAODEBASE_DESABILITARCOMPACTACAOBANCODEDADOS"; } }
        public static string CONSULTATABELAPRECO_EXIBIRCUSTO { get { return "CONSULTATABELAPRECO_EXIBIRCUSTO"; } }
        public static string NOMENCLATURA_TIPOANIMAL { get { return "NOMENCLATURA_TIPOANIMAL"; } }
        /// <summary>
        /// Four PLANOSAFRA_ keys follow. The prefix recurs in many places further down, so
        /// PLANOSAFRA_ keys are not grouped in one run.
        /// </summary>
        public static string PLANOSAFRA_HABILITAROPCAOGERARPEDIDOPLANOSAFRA { get { return "PLANOSAFRA_HABILITAROPCAOGERARPEDIDOPLANOSAFRA"; } }
        public static string PLANOSAFRA_RESTRINGIRSAFRAENIVELTECNOLOGICO { get { return "PLANOSAFRA_RESTRINGIRSAFRAENIVELTECNOLOGICO"; } }
        public static string PLANOSAFRA_PERMITIRALTERACAOPLANOSAFRAOUTROUSUARIO { get { return "PLANOSAFRA_PERMITIRALTERACAOPLANOSAFRAOUTROUSUARIO"; } }
        public static string PLANOSAFRA_PERMITEEDITARVALORINSUMOPLANOSAFRA { get { return "PLANOSAFRA_PERMITEEDITARVALORINSUMOPLANOSAFRA"; } }
        /// <summary>
        /// Twenty CONTATO_ keys run to CONTATO_OPERADORACELULARALTERNATIVO, each returning its name
        /// unchanged. A search on CONTATO_ also reaches the CONTATO_CVC_ keys further down.
        /// </summary>
        public static string CONTATO_CPF { get { return "CONTATO_CPF"; } }
        public static string CONTATO_LOCAL { get { return "CONTATO_LOCAL"; } }
        public static string CONTATO_GRAUINFLUENCIA { get { return "CONTATO_GRAUINFLUENCIA"; } }
        public static string CONTATO_IDIOMA { get { return "CONTATO_IDIOMA"; } }
        /// <summary>
        /// CONTATO_TELEFONE is a prefix of CONTATO_TELEFONEALTERNATIVO, and the same holds for
        /// OPERADORATELEFONE, CELULAR and OPERADORACELULAR with their ALTERNATIVO forms.
        /// </summary>
        public static string CONTATO_TELEFONE { get { return "CONTATO_TELEFONE"; } }
        public static string CONTATO_OPERADORATELEFONE { get { return "CONTATO_OPERADORATELEFONE"; } }
        public static string CONTATO_ESTADOCIVIL { get { return "CONTATO_ESTADOCIVIL"; } }
        public static string CONTATO_TIME { get { return "CONTATO_TIME"; } }
        public static string CONTATO_HOBBY { get { return "CONTATO_HOBBY"; } }
        public static string CONTATO_TELEFONEALTERNATIVO { get { return "CONTATO_TELEFONEALTERNATIVO"; } }
        public static string CONTATO_OPERADORATELEFONEALTERNATIVO { get { return "CONTATO_OPERADORATELEFONEALTERNATIVO"; } }
        public static string CONTATO_EMAIL { get { return "CONTATO_EMAIL"; } }
        public static string CONTATO_CARGO { get { return "CONTATO_CARGO"; } }
        public static string CONTATO_CELULAR { get { return "CONTATO_CELULAR"; } }
        public static string CONTATO_OPERADORACELULAR { get { return "CONTATO_OPERADORACELULAR"; } }
        public static string CONTATO_DATANASCIMENTO { get { return "CONTATO_DATANASCIMENTO"; } }
        public static string CONTATO_GRAUESCOLARIDADE { get { return "CONTATO_GRAUESCOLARIDADE"; } }
        public static string CONTATO_OBSERVACAO { get { return "CONTATO_OBSERVACAO"; } }
        public static string CONTATO_CELULARALTERNATIVO { get { return "CONTATO_CELULARALTERNATIVO"; } }
        public static string CONTATO_OPERADORACELULARALTERNATIVO { get { return "CONTATO_OPERADORACELULARALTERNATIVO"; } }
        public static string DESPESAVIAGEM_OBRIGAR_INFORMAR_DESPESA { get { return "DESPESAVIAGEM_OBRIGAR_INFORMAR_DESPESA"; } }
        /// <summary>
        /// Five CONSULTAPRODUTO_ keys follow, two of them DESABILITAR keys, and all return their
        /// names unchanged.
        /// </summary>
        public static string CONSULTAPRODUTO_NOMENCLATURA_FABRICANTE { get { return "CONSULTAPRODUTO_NOMENCLATURA_FABRICANTE"; } }
        public static string CONSULTAPRODUTO_HABILITAR_DATAVENCIMENTO { get { return "CONSULTAPRODUTO_HABILITAR_DATAVENCIMENTO"; } }
        public static string CONSULTAPRODUTO_DESABILITAR_DESCRICAOFILIAL { get { return "CONSULTAPRODUTO_DESABILITAR_DESCRICAOFILIAL"; } }
        public static string CONSULTAPRODUTO_DESABILITAR_DESCTABELAPRECO { get { return "CONSULTAPRODUTO_DESABILITAR_DESCTABELAPRECO"; } }
        public static string CONSULTAPRODUTO_EXIBIR_MARGEM { get { return "CONSULTAPRODUTO_EXIBIR_MARGEM"; } }
        /// <summary>
        /// The two SINCRONIZACAO_TEMPO_ keys differ only in their last segment,
        /// INTERVALOVERIFICACAOREDE versus INTERVALOTENTATIVASSINCRONIZACAO.
        /// </summary>
        public static string SINCRONIZACAO_TEMPO_INTERVALOVERIFICACAOREDE { get { return "SINCRONIZACAO_TEMPO_INTERVALOVERIFICACAOREDE"; } }
        public static string SINCRONIZACAO_TEMPO_INTERVALOTENTATIVASSINCRONIZACAO { get { return "SINCRONIZACAO_TEMPO_INTERVALOTENTATIVASSINCRONIZACAO"; } }
        /// <summary>
        /// The three PROCESSOSEMREAISDOLAR_ keys end in NIVELTECNOLOGICO, PLANOSAFRA and
        /// SEGMENTACAO respectively.
        /// </summary>
        public static string PROCESSOSEMREAISDOLAR_NIVELTECNOLOGICO { get { return "PROCESSOSEMREAISDOLAR_NIVELTECNOLOGICO"; } }
        public static string PROCESSOSEMREAISDOLAR_PLANOSAFRA { get { return "PROCESSOSEMREAISDOLAR_PLANOSAFRA"; } }
        public static string PROCESSOSEMREAISDOLAR_SEGMENTACAO { get { return "PROCESSOSEMREAISDOLAR_SEGMENTACAO"; } }
        public static string ATIVAR_RUC { get { return "ATIVAR_RUC"; } }
        /// <summary>
        /// The literal adds PARAM_ to the property name.
        /// </summary>
        public static string BLOQUEAREDICAO_CPF_CNPJ { get { return "PARAM_BLOQUEAREDICAO_CPF_CNPJ"; } }
        /// <summary>
        /// Both the name and the literal read DESABILIAR_MASCARA_TELEFONE. The property
        /// DESABILITAR_MASCARA_TELEFONE further down returns this same literal, so both names reach
        /// one setting, while DESABILITAR_MASCARA_CEP on the next line uses the other spelling in
        /// both name and key.
        /// </summary>
        public static string DESABILIAR_MASCARA_TELEFONE { get { return "DESABILIAR_MASCARA_TELEFONE"; } }
        public static string DESABILITAR_MASCARA_CEP { get { return "DESABILITAR_MASCARA_CEP"; } }
        /// <summary>
        /// This is one more PARAM_URL_WEBSERVICE_ key, declared far from the others of that form
        /// near the top.
        /// </summary>
        public static string URL_WEBSERVICE_CADASTROCLIENTE { get { return "PARAM_URL_WEBSERVICE_CADASTROCLIENTE"; } }
        public static string TIPOPARCEIRO_COR_PARCEIRO_SEM_TIPOPARCEIRO { get { return "TIPOPARCEIRO_COR_PARCEIRO_SEM_TIPOPARCEIRO"; } }
        public static string NOMENCLATURA_TIPOPARCEIRO { get { return "NOMENCLATURA_TIPOPARCEIRO"; } }
        /// <summary>
        /// LANCAMENTO_DE_RECEITA, RECEITA_OBRIGATORIA and DESPESA_OBRIGATORIA are three unrelated
        /// strings with no shared prefix.
        /// </summary>
        public static string LANCAMENTO_DE_RECEITA { get { return "LANCAMENTO_DE_RECEITA"; } }
        public static string RECEITA_OBRIGATORIA { get { return "RECEITA_OBRIGATORIA"; } }
        public static string DESPESA_OBRIGATORIA { get { return "DESPESA_OBRIGATORIA"; } }
        /// <summary>
        /// Both the name and the literal contain the accented letters of APLICAÇÃO. C# accepts them
        /// in identifiers, and string comparison works on characters, so a key written APLICACAO
        /// without accents is a different string and does not match.
        /// </summary>
        public static string OBRIGA_INFORMAR_APLICAÇÃO_EQUIPAMENTO { get { return "OBRIGA_INFORMAR_APLICAÇÃO_EQUIPAMENTO"; } }
        public static string OBRIGA_INFORMAR_CHASSI_AVALIACAO_MAQUINA { get { return "OBRIGA_INFORMAR_CHASSI_AVALIACAO_MAQUINA"; } }
        public static string PARCEIRO_MAQUINARIO_CATEGORIA_DOCUMENTO { get { return "PARCEIRO_MAQUINARIO_CATEGORIA_DOCUMENTO"; } }
        /// <summary>
        /// The two GESTAOOPORTUNIDADE_ keys use a prefix distinct from OPORTUNIDADE_, although the
        /// shorter word appears inside the longer one.
        /// </summary>
        public static string GESTAOOPORTUNIDADE_ALTERACAOSITUACAO { get { return "GESTAOOPORTUNIDADE_ALTERACAOSITUACAO"; } }
        public static string GESTAOOPORTUNIDADE_EXIBIRCODIGOPRODUTO { get { return "GESTAOOPORTUNIDADE_EXIBIRCODIGOPRODUTO"; } }
        /// <summary>
        /// ATENDIMENTO_DIASRETROATIVOSEDITAR is a separate key from
        /// ATENDIMENTO_QUANTDIASRETROREALIZARATENDIMENTO above.
        /// </summary>
        public static string ATENDIMENTO_DIASRETROATIVOSEDITAR { get { return "ATENDIMENTO_DIASRETROATIVOSEDITAR"; } }
        /// <summary>
        /// The name is spelled DESABILITAR, but the literal is DESABILIAR_MASCARA_TELEFONE, the
        /// same text the property DESABILIAR_MASCARA_TELEFONE above returns, so both properties
        /// give callers one key.
        /// </summary>
        public static string DESABILITAR_MASCARA_TELEFONE { get { return "DESABILIAR_MASCARA_TELEFONE"; } }
        public static string HABILITAR_LOG_JSON { get { return "HABILITAR_LOG_JSON"; } }
        public static string LOG_RECUPERAR { get { return "LOG_RECUPERAR"; } }
        /// <summary>
        /// These are the three PEDIDO_COTACAO_ keys declared away from the main run of that prefix.
        /// </summary>
        public static string PEDIDO_COTACAO_EXIBE_TABELA_COMISSAO { get { return "PEDIDO_COTACAO_EXIBE_TABELA_COMISSAO"; } }
        public static string PEDIDO_COTACAO_EXIBE_VALORES_FRETE { get { return "PEDIDO_COTACAO_EXIBE_VALORES_FRETE"; } }
        public static string PEDIDO_COTACAO_EXIBE_VALOR_COMISSAO { get { return "PEDIDO_COTACAO_EXIBE_VALOR_COMISSAO"; } }
        /// <summary>
        /// The name adds _ITENS, but the literal is SALVAR_ULTIMA_CONSULTA, the same as the
        /// property of that name above, so both properties address one setting.
        /// </summary>
        public static string SALVAR_ULTIMA_CONSULTA_ITENS { get { return "SALVAR_ULTIMA_CONSULTA"; } }
        public static string TRDZ_MOBILE { get { return "TRDZ_MOBILE"; } }
        /// <summary>
        /// EXIBIR_EXECUTESQL returns PARAM_EXIBIR_EXECUTESQL, with the prefix only in the literal.
        /// </summary>
        public static string EXIBIR_EXECUTESQL { get { return "PARAM_EXIBIR_EXECUTESQL"; } }
        public static string NOMENCLATURA_CATEGORIA { get { return "NOMENCLATURA_CATEGORIA"; } }
        public static string NOMENCLATURA_RACA { get { return "NOMENCLATURA_RACA"; } }
        /// <summary>
        /// The property name drops two parts of its literal: the key is
        /// PARAM_OPORTUNIDADE_HABILITARSELETOR_GERARPEDIDO, so a search for OPORTUNIDADE_ keys
        /// finds this string but not this property name.
        /// </summary>
        public static string HABILITARSELETOR_GERARPEDIDO { get { return "PARAM_OPORTUNIDADE_HABILITARSELETOR_GERARPEDIDO"; } }
        /// <summary>
        /// TIPO_NEGOCIACAO_PADRAO and PEDIDO_TIPODENEGOCIACAOPADRAO above are different strings and
        /// separate settings.
        /// </summary>
        public static string TIPO_NEGOCIACAO_PADRAO { get { return "TIPO_NEGOCIACAO_PADRAO"; } }
        /// <summary>
        /// TIPO_DE_ATENDIMENTO_PADRAO_PEDIDO_VENDA and OCULTAR_TIPO_DE_ATENDIMENTO_PEDIDO_VENDA on
        /// the next line share most of their words but differ at both ends.
        /// </summary>
        public static string TIPO_DE_ATENDIMENTO_PADRAO_PEDIDO_VENDA { get { return "TIPO_DE_ATENDIMENTO_PADRAO_PEDIDO_VENDA"; } }
        public static string OCULTAR_TIPO_DE_ATENDIMENTO_PEDIDO_VENDA { get { return "OCULTAR_TIPO_DE_ATENDIMENTO_PEDIDO_VENDA"; } }
        public static string EXIBIR_HORAINICIO_DATATERMINO_HORATERMINO { get { return "EXIBIR_HORAINICIO_DATATERMINO_HORATERMINO"; } }
        /// <summary>
        /// The name already begins with PARAM_, so the literal equals it.
        /// </summary>
        public static string PARAM_TIPO_DE_MARGEM_GERAL_DO_SISTEMA { get { return "PARAM_TIPO_DE_MARGEM_GERAL_DO_SISTEMA"; } }
        /// <summary>
        /// The five MARGEMLUCRO_ keys are split: one here and three just below, after two unrelated
        /// keys.
        /// </summary>
        public static string MARGEMLUCRO_CONSIDERARFRETENOITEM { get { return "MARGEMLUCRO_CONSIDERARFRETENOITEM"; } }
        public static string RELATORIO_EXIBIR_RTRDOUSUARIO { get { return "RELATORIO_EXIBIR_RTRDOUSUARIO"; } }
        public static string HABILITAR_COLETA_PONTO_GPS { get { return "HABILITAR_COLETA_PONTO_GPS"; } }
        public static string MARGEMLUCRO_MARGEMPORITEM { get { return "MARGEMLUCRO_MARGEMPORITEM"; } }
        public static string MARGEMLUCRO_MARGEMGERAL { get { return "MARGEMLUCRO_MARGEMGERAL"; } }
        public static string MARGEMLUCRO_MARGEMPORCLASSEDEPRODUTOS { get { return "MARGEMLUCRO_MARGEMPORCLASSEDEPRODUTOS"; } }
        public static string CULTURA_SAFRA_POR_CONDICAODEPAGAMENTO { get { return "CULTURA_SAFRA_POR_CONDICAODEPAGAMENTO"; } }
        /// <summary>
        /// Four keys ending in or naming the synchronizer follow, with SINCRONIZADOR in three of
        /// them and none sharing a prefix.
        /// </summary>
        public static string VERSAO_SINCRONIZADOR { get { return "VERSAO_SINCRONIZADOR"; } }
        public static string SOLICITARFAIXA_SINCRONIZADOR { get { return "SOLICITARFAIXA_SINCRONIZADOR"; } }
        public static string LOGMESSAGESSNCY { get { return "LOGMESSAGESSNCY"; } }
        public static string UTILIZA_PROTOCOLO_SSL_SINCRONIZADOR { get { return "UTILIZA_PROTOCOLO_SSL_SINCRONIZADOR"; } }
        /// <summary>
        /// The two PEDIDODEVENDABARTER_ keys share TITULO and CONDICOESGERAISDEVENDA endings with
        /// PEDIDODEVENDA_ keys above; the prefixes differ, so they are separate strings.
        /// </summary>
        public static string PEDIDODEVENDABARTER_TITULO { get { return "PEDIDODEVENDABARTER_TITULO"; } }
        public static string PEDIDODEVENDABARTER_CONDICOESGERAISDEVENDA { get { return "PEDIDODEVENDABARTER_CONDICOESGERAISDEVENDA"; } }
        public static string PEDIDO_HABILITARCAMPOFEIRA { get { return "PEDIDO_HABILITARCAMPOFEIRA"; } }
        /// <summary>
        /// These three properties return the same literals as PARAM_ALTERAR_NOMENCLATURA_FRETE,
        /// PARAM_NOMENCLATURA_CIF and PARAM_NOMENCLATURA_FOB above, so each pair of names reaches
        /// one setting.
        /// </summary>
        public static string ALTERAR_NOMENCLATURA_FRETE { get { return "PARAM_ALTERAR_NOMENCLATURA_FRETE"; } }
        public static string NOMENCLATURA_CIF { get { return "PARAM_NOMENCLATURA_CIF"; } }
        public static string NOMENCLATURA_FOB { get { return "PARAM_NOMENCLATURA_FOB"; } }
        /// <summary>
        /// This returns the same literal as the property PARAM_IDPROCESSO_APROVACAOPEDIDOS above.
        /// </summary>
        public static string IDPROCESSO_APROVACAOPEDIDOS { get { return "PARAM_IDPROCESSO_APROVACAOPEDIDOS"; } }
        /// <summary>
        /// The two PLANOSAFRA_OCULTARPOTENCIAIS keys differ only in EMDOLAR versus EMREAL.
        /// </summary>
        public static string PLANOSAFRA_OCULTARPOTENCIAISEMDOLAR { get { return "PLANOSAFRA_OCULTARPOTENCIAISEMDOLAR"; } }
        public static string PLANOSAFRA_OCULTARPOTENCIAISEMREAL { get { return "PLANOSAFRA_OCULTARPOTENCIAISEMREAL"; } }
        public static string IMPORTARARQUISHAPEFILE { get { return "IMPORTARARQUISHAPEFILE"; } }
        /// <summary>
        /// UTILIZA_SEMAFORO is followed by three DIAS_PENDENTES_ keys, for VERDE, AMARELO and
        /// VERMELHO. They are independent strings, and nothing here checks any order between the
        /// values stored under them.
        /// </summary>
        public static string UTILIZA_SEMAFORO { get { return "UTILIZA_SEMAFORO"; } }
        public static string DIAS_PENDENTES_VERDE { get { return "DIAS_PENDENTES_VERDE"; } }
        public static string DIAS_PENDENTES_AMARELO { get { return "DIAS_PENDENTES_AMARELO"; } }
        public static string DIAS_PENDENTES_VERMELHO { get { return "DIAS_PENDENTES_VERMELHO"; } }
        public static string ETAPAPROCESSOQUANTIDADECASASDECIMAIS { get { return "ETAPAPROCESSOQUANTIDADECASASDECIMAIS"; } }
        public static string SIMULACAOTROCA_MENSAGEM_ALERTA_DE_FINALIZACAO { get { return "SIMULACAOTROCA_MENSAGEM_ALERTA_DE_FINALIZACAO"; } }
        /// <summary>
        /// URL_DO_SISTEMA and APP_URL_BASE further down are two unrelated key strings.
        /// </summary>
        public static string URL_DO_SISTEMA { get { return "URL_DO_SISTEMA"; } }
        public static string PLANOSAFRA_EXIBIRCOLUNAPOTENCIALVOLUME { get { return "PLANOSAFRA_EXIBIRCOLUNAPOTENCIALVOLUME"; } }
        /// <summary>
        /// The two PEDIDOVENDA_ keys here continue the singular-prefix spelling used near the top.
        /// </summary>
        public static string PEDIDOVENDA_QUANTIDADE_MINIMA_OBSERVACAO { get { return "PEDIDOVENDA_QUANTIDADE_MINIMA_OBSERVACAO"; } }
        public static string PEDIDOVENDA_HABILITAR_OBRIGATORIEDADE_OBSERVACAO { get { return "PEDIDOVENDA_HABILITAR_OBRIGATORIEDADE_OBSERVACAO"; } }
        public static string DIAS_ALERTA_PRE_VENCIMENTO_CADASTRO { get { return "DIAS_ALERTA_PRE_VENCIMENTO_CADASTRO"; } }
        public static string PLANOSAFRA_HABILITARCALCULADORADESEMENTES { get { return "PLANOSAFRA_HABILITARCALCULADORADESEMENTES"; } }
        public static string VIAGEM_EXIBIR_INFORMACOES_KM { get { return "VIAGEM_EXIBIR_INFORMACOES_KM"; } }
        /// <summary>
        /// Four PLANOSAFRA_ keys follow, three of them BLOQUEAR keys, each matching its name letter
        /// for letter.
        /// </summary>
        public static string PLANOSAFRA_BLOQUEAREDICAODAPRODUTVIDADEPREVISTA { get { return "PLANOSAFRA_BLOQUEAREDICAODAPRODUTVIDADEPREVISTA"; } }
        public static string PLANOSAFRA_BLOQUEAREDICAODOPOTENCIALDEDCOMPRA { get { return "PLANOSAFRA_BLOQUEAREDICAODOPOTENCIALDEDCOMPRA"; } }
        public static string PLANOSAFRA_NOMENCLATURADOCAMPOPOTENCIALDECOMPRA { get { return "PLANOSAFRA_NOMENCLATURADOCAMPOPOTENCIALDECOMPRA"; } }
        public static string PLANOSAFRA_BLOQUEARATUALIZACAODECALCULODOCAMPODOSEINSUMOS { get { return "PLANOSAFRA_BLOQUEARATUALIZACAODECALCULODOCAMPODOSEINSUMOS"; } }
        /// <summary>
        /// Both INSUMOAPLICADO_BLOQUEIA_ keys return their names unchanged.
        /// </summary>
        public static string INSUMOAPLICADO_BLOQUEIA_ATUALIZACAO_CAMPO_DOSE { get { return "INSUMOAPLICADO_BLOQUEIA_ATUALIZACAO_CAMPO_DOSE"; } }
        public static string INSUMOAPLICADO_BLOQUEIA_EDICAO_CAMPO_QTD { get { return "INSUMOAPLICADO_BLOQUEIA_EDICAO_CAMPO_QTD"; } }
        /// <summary>
        /// These two SISTEMASEXTERNOS_ keys form a user and password pair that differs only in the
        /// final word.
        /// </summary>
        public static string SISTEMASEXTERNOS_AGROMETRIKA_USUARIO { get { return "SISTEMASEXTERNOS_AGROMETRIKA_USUARIO"; } }
        public static string SISTEMASEXTERNOS_AGROMETRIKA_SENHA { get { return "SISTEMASEXTERNOS_AGROMETRIKA_SENHA"; } }
        /// <summary>
        /// FORNECEDOR_EXIBIRCLASSEDEPRODUTO and FORNECEDOR_EXIBICAO_CLASSEDEPRODUTO, two lines
        /// down, are different strings, one with EXIBIR and one with EXIBICAO_, so they name
        /// separate settings.
        /// </summary>
        public static string FORNECEDOR_EXIBIRTIPOFORNECEDOR { get { return "FORNECEDOR_EXIBIRTIPOFORNECEDOR"; } }
        public static string FORNECEDOR_EXIBIRSAFRA { get { return "FORNECEDOR_EXIBIRSAFRA"; } }
        public static string FORNECEDOR_EXIBIRCLASSEDEPRODUTO { get { return "FORNECEDOR_EXIBIRCLASSEDEPRODUTO"; } }
        public static string FORNECEDOR_EXIBICAO_CLASSEDEPRODUTO { get { return "FORNECEDOR_EXIBICAO_CLASSEDEPRODUTO"; } }
        public static string CONFIGURADOR_HABILITARTIPOMAQUINA { get { return "CONFIGURADOR_HABILITARTIPOMAQUINA"; } }
        /// <summary>
        /// Four INTEGRADORCHAT keys, for the admin user, the admin password, the URL and the type,
        /// surround APP_URL_BASE and have no underscore after the prefix word.
        /// </summary>
        public static string INTEGRADORCHATUSUARIOADM { get { return "INTEGRADORCHATUSUARIOADM"; } }
        public static string INTEGRADORCHATSENHAADM { get { return "INTEGRADORCHATSENHAADM"; } }
        public static string INTEGRADORCHATURL { get { return "INTEGRADORCHATURL"; } }
        public static string APP_URL_BASE { get { return "APP_URL_BASE"; } }
        public static string INTEGRADORCHATTIPO { get { return "INTEGRADORCHATTIPO"; } }
        public static string OBRIGAR_PRODUTOCONCORRENTE_PARAOPORTUNIDADE_PERDIDA { get { return "OBRIGAR_PRODUTOCONCORRENTE_PARAOPORTUNIDADE_PERDIDA"; } }
        /// <summary>
        /// The three PLANOSAFRA_ keys here return their names unchanged.
        /// </summary>
        public static string PLANOSAFRA_GERARPEDIDOPARA { get { return "PLANOSAFRA_GERARPEDIDOPARA"; } }
        public static string PLANOSAFRA_BLOQUEAREDICAOOUTROSPRODUTOSPEDIDO { get { return "PLANOSAFRA_BLOQUEAREDICAOOUTROSPRODUTOSPEDIDO"; } }
        public static string PLANOSAFRA_BLOQUEAREDICAOQUANTIDADEPRODUTOPEDIDO { get { return "PLANOSAFRA_BLOQUEAREDICAOQUANTIDADEPRODUTOPEDIDO"; } }
        /// <summary>
        /// Eight PARCEIRO_NOMENCLATURA_ and PARCEIRO_EXIBICAO_ keys follow, covering email, work
        /// phone and mobile phone.
        /// </summary>
        public static string PARCEIRO_NOMENCLATURA_EMAIL { get { return "PARCEIRO_NOMENCLATURA_EMAIL"; } }
        public static string PARCEIRO_EXIBICAO_EMAIL { get { return "PARCEIRO_EXIBICAO_EMAIL"; } }
        public static string PARCEIRO_NOMENCLATURA_TELEFONEDETRABALHO { get { return "PARCEIRO_NOMENCLATURA_TELEFONEDETRABALHO"; } }
        public static string PARCEIRO_EXIBICAO_TELEFONEDETRABALHO { get { return "PARCEIRO_EXIBICAO_TELEFONEDETRABALHO"; } }
        public static string PARCEIRO_EXIBICAO_OPERADORADOTELEFONEDETRABALHO { get { return "PARCEIRO_EXIBICAO_OPERADORADOTELEFONEDETRABALHO"; } }
        public static string PARCEIRO_NOMENCLATURA_TELEFONEDECELULAR { get { return "PARCEIRO_NOMENCLATURA_TELEFONEDECELULAR"; } }
        public static string PARCEIRO_EXIBICAO_TELEFONEDECELULAR { get { return "PARCEIRO_EXIBICAO_TELEFONEDECELULAR"; } }
        public static string PARCEIRO_EXIBICAO_OPERADORADOTELEFONEDECELULAR { get { return "PARCEIRO_EXIBICAO_OPERADORADOTELEFONEDECELULAR"; } }
        /// <summary>
        /// Forty-one PARCEIRO_EDICAO keys run from here to PARCEIRO_EDICAOLOCALOBSERVACAO. From
        /// PARCEIRO_EDICAOLOCALDESCRICAO onward, each has EDICAOLOCAL; before that, most lack
        /// LOCAL, except this first one.
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALPADRAO { get { return "PARCEIRO_EDICAOLOCALPADRAO"; } }
        public static string PARCEIRO_EDICAONOME { get { return "PARCEIRO_EDICAONOME"; } }
        public static string PARCEIRO_EDICAOMATRICULA { get { return "PARCEIRO_EDICAOMATRICULA"; } }
        public static string PARCEIRO_EDICAOATIVO { get { return "PARCEIRO_EDICAOATIVO"; } }
        public static string PARCEIRO_EDICAOCLIENTE { get { return "PARCEIRO_EDICAOCLIENTE"; } }
        public static string PARCEIRO_EDICAOPROSPECT { get { return "PARCEIRO_EDICAOPROSPECT"; } }
        public static string PARCEIRO_EDICAODESCRICAO { get { return "PARCEIRO_EDICAODESCRICAO"; } }
        public static string PARCEIRO_EDICAOEMAIL { get { return "PARCEIRO_EDICAOEMAIL"; } }
        public static string PARCEIRO_EDICAOHOMEPAGE { get { return "PARCEIRO_EDICAOHOMEPAGE"; } }
        public static string PARCEIRO_EDICAOFACEBOOK { get { return "PARCEIRO_EDICAOFACEBOOK"; } }
        public static string PARCEIRO_EDICAOINSTAGRAM { get { return "PARCEIRO_EDICAOINSTAGRAM"; } }
        public static string PARCEIRO_EDICAOLINKEDIN { get { return "PARCEIRO_EDICAOLINKEDIN"; } }
        public static string PARCEIRO_EDICAOPARCEIROSUPERIOR { get { return "PARCEIRO_EDICAOPARCEIROSUPERIOR"; } }
        public static string PARCEIRO_EDICAOUTILIZAMAQUINASTERCEIRO { get { return "PARCEIRO_EDICAOUTILIZAMAQUINASTERCEIRO"; } }
        public static string PARCEIRO_EDICAOPRESTAMAQUINASTERCEIRO { get { return "PARCEIRO_EDICAOPRESTAMAQUINASTERCEIRO"; } }
        public static string PARCEIRO_EDICAOOBSERVACAO { get { return "PARCEIRO_EDICAOOBSERVACAO"; } }
        public static string PARCEIRO_EDICAOTELEFONETRABALHO { get { return "PARCEIRO_EDICAOTELEFONETRABALHO"; } }
        public static string PARCEIRO_EDICAOTELEFONEOPERADORATRABALHO { get { return "PARCEIRO_EDICAOTELEFONEOPERADORATRABALHO"; } }
        public static string PARCEIRO_EDICAOTELEFONECELULAR { get { return "PARCEIRO_EDICAOTELEFONECELULAR"; } }
        public static string PARCEIRO_EDICAOTELEFONEOPERADORACELULAR { get { return "PARCEIRO_EDICAOTELEFONEOPERADORACELULAR"; } }
        public static string PARCEIRO_EDICAOLOCALDESCRICAO { get { return "PARCEIRO_EDICAOLOCALDESCRICAO"; } }
        public static string PARCEIRO_EDICAOLOCALCIDADE { get { return "PARCEIRO_EDICAOLOCALCIDADE"; } }
        public static string PARCEIRO_EDICAOLOCALATIVO { get { return "PARCEIRO_EDICAOLOCALATIVO"; } }
        public static string PARCEIRO_EDICAOLOCALDATAENDERECO { get { return "PARCEIRO_EDICAOLOCALDATAENDERECO"; } }
        public static string PARCEIRO_EDICAOLOCALENDERECO { get { return "PARCEIRO_EDICAOLOCALENDERECO"; } }
        public static string PARCEIRO_EDICAOLOCALBAIRRO { get { return "PARCEIRO_EDICAOLOCALBAIRRO"; } }
        public static string PARCEIRO_EDICAOLOCALCEP { get { return "PARCEIRO_EDICAOLOCALCEP"; } }
        public static string PARCEIRO_EDICAOLOCALEMAIL { get { return "PARCEIRO_EDICAOLOCALEMAIL"; } }
        public static string PARCEIRO_EDICAOLOCALTELEFONE { get { return "PARCEIRO_EDICAOLOCALTELEFONE"; } }
        public static string PARCEIRO_EDICAOLOCALFAX { get { return "PARCEIRO_EDICAOLOCALFAX"; } }
        public static string PARCEIRO_EDICAOLOCALLATITUDELONGITUDE { get { return "PARCEIRO_EDICAOLOCALLATITUDELONGITUDE"; } }
        public static string PARCEIRO_EDICAOLOCALDOCUMENTO { get { return "PARCEIRO_EDICAOLOCALDOCUMENTO"; } }
        public static string PARCEIRO_EDICAOLOCALNEMPREGADOS { get { return "PARCEIRO_EDICAOLOCALNEMPREGADOS"; } }
        public static string PARCEIRO_EDICAOLOCALESTADUAL { get { return "PARCEIRO_EDICAOLOCALESTADUAL"; } }
        public static string PARCEIRO_EDICAOLOCALMUNICIPAL { get { return "PARCEIRO_EDICAOLOCALMUNICIPAL"; } }
        public static string PARCEIRO_EDICAOLOCALFILIAL { get { return "PARCEIRO_EDICAOLOCALFILIAL"; } }
        public static string PARCEIRO_EDICAOLOCALLOCALREFERENCIA { get { return "PARCEIRO_EDICAOLOCALLOCALREFERENCIA"; } }
        /// <summary>
        /// PARCEIRO_EDICAOLOCALLOCALCOBRANCA repeats LOCAL and is a different string from
        /// PARCEIRO_EDICAOLOCALCOBRANCA two lines down.
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALLOCALCOBRANCA { get { return "PARCEIRO_EDICAOLOCALLOCALCOBRANCA"; } }
        public static string PARCEIRO_EDICAOLOCALFATURAMENTOENTREGA { get { return "PARCEIRO_EDICAOLOCALFATURAMENTOENTREGA"; } }
        public static string PARCEIRO_EDICAOLOCALCOBRANCA { get { return "PARCEIRO_EDICAOLOCALCOBRANCA"; } }
        public static string PARCEIRO_EDICAOLOCALOBSERVACAO { get { return "PARCEIRO_EDICAOLOCALOBSERVACAO"; } }
        /// <summary>
        /// PARCEIRO_HABILITARSELECAOREGIAOEMNOVOSLOCAIS ends the partner run and has no EDICAO
        /// segment.
        /// </summary>
        public static string PARCEIRO_HABILITARSELECAOREGIAOEMNOVOSLOCAIS { get { return "PARCEIRO_HABILITARSELECAOREGIAOEMNOVOSLOCAIS"; } }
        /// <summary>
        /// Fourteen CONTATO_CVC_ keys follow in NOMENCLATURA and EXIBICAO groups for phone, mobile
        /// and email, each with an _ALT variant whose literal adds _ALT to the base key.
        /// </summary>
        public static string CONTATO_CVC_NOMENCLATURA_TELEFONE { get { return "CONTATO_CVC_NOMENCLATURA_TELEFONE"; } }
        public static string CONTATO_CVC_EXIBICAO_TELEFONE { get { return "CONTATO_CVC_EXIBICAO_TELEFONE"; } }
        public static string CONTATO_CVC_EXIBICAO_OPERADORADOTELEFONE { get { return "CONTATO_CVC_EXIBICAO_OPERADORADOTELEFONE"; } }
        public static string CONTATO_CVC_NOMENCLATURA_TELEFONE_ALT { get { return "CONTATO_CVC_NOMENCLATURA_TELEFONE_ALT"; } }
        public static string CONTATO_CVC_EXIBICAO_TELEFONE_ALT { get { return "CONTATO_CVC_EXIBICAO_TELEFONE_ALT"; } }
        public static string CONTATO_CVC_EXIBICAO_OPERADORADOTELEFONE_ALT { get { return "CONTATO_CVC_EXIBICAO_OPERADORADOTELEFONE_ALT"; } }
        public static string CONTATO_CVC_NOMENCLATURA_CELULAR { get { return "CONTATO_CVC_NOMENCLATURA_CELULAR"; } }
        public static string CONTATO_CVC_EXIBICAO_CELULAR { get { return "CONTATO_CVC_EXIBICAO_CELULAR"; } }
        public static string CONTATO_CVC_EXIBICAO_OPERADORADOCELULAR { get { return "CONTATO_CVC_EXIBICAO_OPERADORADOCELULAR"; } }
        public static string CONTATO_CVC_NOMENCLATURA_CELULAR_ALT { get { return "CONTATO_CVC_NOMENCLATURA_CELULAR_ALT"; } }
        public static string CONTATO_CVC_EXIBICAO_CELULAR_ALT { get { return "CONTATO_CVC_EXIBICAO_CELULAR_ALT"; } }
        public static string CONTATO_CVC_EXIBICAO_OPERADORADOCELULAR_ALT { get { return "CONTATO_CVC_EXIBICAO_OPERADORADOCELULAR_ALT"; } }
        public static string CONTATO_CVC_NOMENCLATURA_EMAIL_ALT { get { return "CONTATO_CVC_NOMENCLATURA_EMAIL_ALT"; } }
        public static string CONTATO_CVC_EXIBICAO_EMAIL_ALT { get { return "CONTATO_CVC_EXIBICAO_EMAIL_ALT"; } }
        public static string CONFIG_MASCARA_NUMERICA { get { return "CONFIG_MASCARA_NUMERICA"; } }
        /// <summary>
        /// CLIENTE is a short key that also appears inside longer keys such as
        /// CONCATENARCLIENTE_LOCALFATURAMENTOENTREGA, so only exact matching finds it alone.
        /// </summary>
        public static string CLIENTE { get { return "CLIENTE"; } }
        public static string NOMENCLATURA_FILIAL { get { return "NOMENCLATURA_FILIAL"; } }
        public static string NUMERO_NIVEIS_CLASSES { get { return "NUMERO_NIVEIS_CLASSES"; } }
        public static string RECORRENCIA_VISITA { get { return "RECORRENCIA_VISITA"; } }
        /// <summary>
        /// TAMANHO_IMAGEM is a prefix of both TAMANHO_IMAGEM_PARCEIRO and TAMANHO_IMAGEM_PIXEL on
        /// the next two lines.
        /// </summary>
        public static string TAMANHO_IMAGEM { get { return "TAMANHO_IMAGEM"; } }
        public static string TAMANHO_IMAGEM_PARCEIRO { get { return "TAMANHO_IMAGEM_PARCEIRO"; } }
        public static string TAMANHO_IMAGEM_PIXEL { get { return "TAMANHO_IMAGEM_PIXEL"; } }
        public static string LIMITE_DIAS_CRIACAO_VIAGEM { get { return "LIMITE_DIAS_CRIACAO_VIAGEM"; } }
        public static string EXIBIR_VEICULO_POR { get { return "EXIBIR_VEICULO_POR"; } }
        public static string ID_DESPESA_COMBUSTIVEL { get { return "ID_DESPESA_COMBUSTIVEL"; } }
        /// <summary>
        /// The two NOMENCLATURA_PARCEIRO_ keys end in GERAL and ASSTECNICA.
        /// </summary>
        public static string NOMENCLATURA_PARCEIRO_GERAL { get { return "NOMENCLATURA_PARCEIRO_GERAL"; } }
        public static string NOMENCLATURA_PARCEIRO_ASSTECNICA { get { return "NOMENCLATURA_PARCEIRO_ASSTECNICA"; } }
        /// <summary>
        /// These five short keys are prefixes of longer ones elsewhere: AREA of AREA_ARRENDADA,
        /// PRODUTIVIDADE of PRODUTIVIDADEPRODUCAOPREVISTA, and SEMEADURA of SEMEADURAAREA. Only
        /// exact comparison tells each short key from its longer neighbour.
        /// </summary>
        public static string AREA { get { return "AREA"; } }
        public static string PRODUTIVIDADE { get { return "PRODUTIVIDADE"; } }
        public static string ESPACAMENTO { get { return "ESPACAMENTO"; } }
        public static string SEMEADURA { get { return "SEMEADURA"; } }
        public static string SEMEADURAAREA { get { return "SEMEADURAAREA"; } }
        /// <summary>
        /// TITULO_RELATORIO_LAUDOVISTORIA and IDGRUPOPARCEIRO_LAUDOVISTORIA share only their
        /// suffix.
        /// </summary>
        public static string TITULO_RELATORIO_LAUDOVISTORIA { get { return "TITULO_RELATORIO_LAUDOVISTORIA"; } }
        public static string IDGRUPOPARCEIRO_LAUDOVISTORIA { get { return "IDGRUPOPARCEIRO_LAUDOVISTORIA"; } }
        /// <summary>
        /// TEMPO_COLETA_PONTO_USUARIO and TEMPO_SINCRONIZACAO share only the TEMPO_ start.
        /// </summary>
        public static string TEMPO_COLETA_PONTO_USUARIO { get { return "TEMPO_COLETA_PONTO_USUARIO"; } }
        public static string TEMPO_SINCRONIZACAO { get { return "TEMPO_SINCRONIZACAO"; } }
        public static string ASSISTENCIATECNICA_INFORMARNIVELTECNOLOGICOPLANTIO { get { return "ASSISTENCIATECNICA_INFORMARNIVELTECNOLOGICOPLANTIO"; } }
        /// <summary>
        /// PLANTIO_CARACTERESMINIMOSOBSERVACAO puts its words in a different order from
        /// COLHEITA_OBSERVACAO_CARACTERESMINIMOS near the end of the class.
        /// </summary>
        public static string PLANTIO_CARACTERESMINIMOSOBSERVACAO { get { return "PLANTIO_CARACTERESMINIMOSOBSERVACAO"; } }
        /// <summary>
        /// Sixteen PLANTIO_EXIBIR keys run from here to PLANTIO_EXIBIRIMAGEM. Three more with that
        /// start are static fields above, and PLANTIO_EXIBIRAREAPLANTIO comes further down.
        /// </summary>
        public static string PLANTIO_EXIBIRPLANOCULTIVO { get { return "PLANTIO_EXIBIRPLANOCULTIVO"; } }
        public static string PLANTIO_EXIBIRVARIEDADE { get { return "PLANTIO_EXIBIRVARIEDADE"; } }
        public static string PLANTIO_EXIBIRTIPOPLANTIO { get { return "PLANTIO_EXIBIRTIPOPLANTIO"; } }
        public static string PLANTIO_EXIBIRDATAINICIOTERMINO { get { return "PLANTIO_EXIBIRDATAINICIOTERMINO"; } }
        public static string PLANTIO_EXIBIRPOTENCIALCOMPRA { get { return "PLANTIO_EXIBIRPOTENCIALCOMPRA"; } }
        public static string PLANTIO_EXIBIRPRODUTIVIDADEPREVISTA { get { return "PLANTIO_EXIBIRPRODUTIVIDADEPREVISTA"; } }
        public static string PLANTIO_EXIBIROBSERVACAO { get { return "PLANTIO_EXIBIROBSERVACAO"; } }
        public static string PLANTIO_EXIBIRSTAND { get { return "PLANTIO_EXIBIRSTAND"; } }
        /// <summary>
        /// PLANTIO_EXIBIRDATASEMEADURA and PLANTIO_EXIBIRSEMEADURA a few lines down are separate
        /// keys; neither is a prefix of the other.
        /// </summary>
        public static string PLANTIO_EXIBIRDATASEMEADURA { get { return "PLANTIO_EXIBIRDATASEMEADURA"; } }
        public static string PLANTIO_EXIBIRESTADIO { get { return "PLANTIO_EXIBIRESTADIO"; } }
        public static string PLANTIO_EXIBIRSEMENTEPORMETRO { get { return "PLANTIO_EXIBIRSEMENTEPORMETRO"; } }
        public static string PLANTIO_EXIBIRPLANTASPORMETRO { get { return "PLANTIO_EXIBIRPLANTASPORMETRO"; } }
        public static string PLANTIO_EXIBIRFLORADA { get { return "PLANTIO_EXIBIRFLORADA"; } }
        public static string PLANTIO_EXIBIRSEMEADURA { get { return "PLANTIO_EXIBIRSEMEADURA"; } }
        public static string PLANTIO_EXIBIRESPACAMENTO { get { return "PLANTIO_EXIBIRESPACAMENTO"; } }
        public static string PLANTIO_EXIBIRIMAGEM { get { return "PLANTIO_EXIBIRIMAGEM"; } }
        /// <summary>
        /// The four MAPAS_ keys each end in an ID of a selected item: talhão físico, propriedade,
        /// safra and parceiro.
        /// </summary>
        public static string MAPAS_IDTALHAOFISICOSELECIONADO { get { return "MAPAS_IDTALHAOFISICOSELECIONADO"; } }
        public static string MAPAS_IDPROPRIEDADESELECIONADA { get { return "MAPAS_IDPROPRIEDADESELECIONADA"; } }
        public static string MAPAS_IDSAFRASELECIONADA { get { return "MAPAS_IDSAFRASELECIONADA"; } }
        public static string MAPAS_IDPARCEIROSELECIONADO { get { return "MAPAS_IDPARCEIROSELECIONADO"; } }
        /// <summary>
        /// The three NOMENCLATURA_ANO_ keys end in ATUAL, SEGUNDO and TERCEIRO.
        /// </summary>
        public static string NOMENCLATURA_ANO_ATUAL { get { return "NOMENCLATURA_ANO_ATUAL"; } }
        public static string NOMENCLATURA_ANO_SEGUNDO { get { return "NOMENCLATURA_ANO_SEGUNDO"; } }
        public static string NOMENCLATURA_ANO_TERCEIRO { get { return "NOMENCLATURA_ANO_TERCEIRO"; } }
        public static string VIAGEM_OBRIGAR_DESTINO { get { return "VIAGEM_OBRIGAR_DESTINO"; } }
        public static string PARCEIRO_EXIBICAOCPF { get { return "PARCEIRO_EXIBICAOCPF"; } }
        public static string CONCATENARCLIENTE_LOCALFATURAMENTOENTREGA { get { return "CONCATENARCLIENTE_LOCALFATURAMENTOENTREGA"; } }
        /// <summary>
        /// The two ATENDIMENTO_ keys here return their names unchanged, like the ATENDIMENTO_ keys
        /// above.
        /// </summary>
        public static string ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES { get { return "ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES"; } }
        public static string ATENDIMENTO_OBRIGARSALVARATENDIMENTOAPOSPLANOINSUMO { get { return "ATENDIMENTO_OBRIGARSALVARATENDIMENTOAPOSPLANOINSUMO"; } }
        public static string DETALHESPRODUTOR_RESUMOFINANCEIRO { get { return "DETALHESPRODUTOR_RESUMOFINANCEIRO"; } }
        public static string PRODUTIVIDADEPRODUCAOPREVISTA { get { return "PRODUTIVIDADEPRODUCAOPREVISTA"; } }
        /// <summary>
        /// The PLANTIO_ decendio keys here have COLHEITA_ counterparts a few lines down with the
        /// same endings.
        /// </summary>
        public static string PLANTIO_EXIBICAO_DECENDIO { get { return "PLANTIO_EXIBICAO_DECENDIO"; } }
        public static string PLANTIO_DECENDIOS_ANTERIORES_BLOQUEADOS { get { return "PLANTIO_DECENDIOS_ANTERIORES_BLOQUEADOS"; } }
        public static string PLANOSAFRA_FORMATODEORIGINACAO { get { return "PLANOSAFRA_FORMATODEORIGINACAO"; } }
        public static string PLANTIO_EXIBICAO_PRODUTIVIDADE { get { return "PLANTIO_EXIBICAO_PRODUTIVIDADE"; } }
        public static string COLHEITA_EXIBICAO_ABAPRODUTIVIDADE { get { return "COLHEITA_EXIBICAO_ABAPRODUTIVIDADE"; } }
        /// <summary>
        /// The COLHEITA_ decendio keys mirror PLANTIO_EXIBICAO_DECENDIO and
        /// PLANTIO_DECENDIOS_ANTERIORES_BLOQUEADOS above; only the prefix differs.
        /// </summary>
        public static string COLHEITA_EXIBICAO_DECENDIO { get { return "COLHEITA_EXIBICAO_DECENDIO"; } }
        public static string COLHEITA_DECENDIOS_ANTERIORES_BLOQUEADOS { get { return "COLHEITA_DECENDIOS_ANTERIORES_BLOQUEADOS"; } }
        public static string AREA_ARRENDADA { get { return "AREA_ARRENDADA"; } }
        public static string NOTIFICAR_BLOQUEIO_PARCEIRO_MOTIVO { get { return "NOTIFICAR_BLOQUEIO_PARCEIRO_MOTIVO"; } }
        public static string PARCEIRO_EXIBICAOPARCEIROSUPERIOR { get { return "PARCEIRO_EXIBICAOPARCEIROSUPERIOR"; } }
        public static string PARCEIRO_EXIBICAOLOCALPADRAO { get { return "PARCEIRO_EXIBICAOLOCALPADRAO"; } }
        public static string VIAGEM_EXIBIRCIDADE { get { return "VIAGEM_EXIBIRCIDADE"; } }
        public static string EXIBIR_OPORTUNIDADES_DE_PARCEIROS_E_LOCAIS_INATIVOS { get { return "EXIBIR_OPORTUNIDADES_DE_PARCEIROS_E_LOCAIS_INATIVOS"; } }
        public static string CRIAR_TABELA_TEMP_PRODUTOSVIGENTESPORUSUARIO { get { return "CRIAR_TABELA_TEMP_PRODUTOSVIGENTESPORUSUARIO"; } }
        /// <summary>
        /// The three COLHEITA_ keys here use no EXIBICAO_ segment, unlike the COLHEITA_EXIBICAO_
        /// keys around them.
        /// </summary>
        public static string COLHEITA_DESCRICAO_MENU { get { return "COLHEITA_DESCRICAO_MENU"; } }
        public static string COLHEITA_PERCENTUALAPLICACAO { get { return "COLHEITA_PERCENTUALAPLICACAO"; } }
        public static string COLHEITA_INFORMAR_CONCORRENTE { get { return "COLHEITA_INFORMAR_CONCORRENTE"; } }
        public static string PLANTIO_EXIBIRAREAPLANTIO { get { return "PLANTIO_EXIBIRAREAPLANTIO"; } }
        /// <summary>
        /// EXIBIR_AREA_A_COLHER, two lines down, is the ending of the two keys before it, so an
        /// EndsWith match on it also hits them.
        /// </summary>
        public static string EXIBIR_ENTREGA_AREA_A_COLHER { get { return "EXIBIR_ENTREGA_AREA_A_COLHER"; } }
        public static string EXIBIR_PRODUTIVIDADE_AREA_A_COLHER { get { return "EXIBIR_PRODUTIVIDADE_AREA_A_COLHER"; } }
        public static string EXIBIR_AREA_A_COLHER { get { return "EXIBIR_AREA_A_COLHER"; } }
        /// <summary>
        /// PESSOA_POLITICAMENTE_EXPOSTA and SOCIO_DATA_SAIDA return their names unchanged.
        /// </summary>
        public static string PESSOA_POLITICAMENTE_EXPOSTA { get { return "PESSOA_POLITICAMENTE_EXPOSTA"; } }
        public static string SOCIO_DATA_SAIDA { get { return "SOCIO_DATA_SAIDA"; } }
        public static string PROPRIEDADE_CALCULARARECROQUI { get { return "PROPRIEDADE_CALCULARARECROQUI"; } }
        /// <summary>
        /// Ten PESSOAJURIDICA keys follow as public static fields, not getters or consts. Like the
        /// earlier fields, they can be reassigned at run time and do not appear in a property-only
        /// reflection scan.
        /// </summary>
        public static string PARCEIRO_NOMENCLATURA_TELEFONE_PESSOAJURIDICA = "PARCEIRO_NOMENCLATURA_TELEFONE_PESSOAJURIDICA";
        public static string PARCEIRO_EXIBICAO_TELEFONE_PESSOAJURIDICA = "PARCEIRO_EXIBICAO_TELEFONE_PESSOAJURIDICA";
        public static string PARCEIRO_EDICAOTELEFONE_PESSOAJURIDICA = "PARCEIRO_EDICAOTELEFONE_PESSOAJURIDICA";
        public static string PARCEIRO_EXIBICAO_OPERADORATELEFONE_PESSOAJURIDICA = "PARCEIRO_EXIBICAO_OPERADORATELEFONE_PESSOAJURIDICA";
        public static string PARCEIRO_EDICAOOPERADORATELEFONE_PESSOAJURIDICA = "PARCEIRO_EDICAOOPERADORATELEFONE_PESSOAJURIDICA";
        public static string PARCEIRO_NOMENCLATURA_TELEFONECELULAR_PESSOAJURIDICA = "PARCEIRO_NOMENCLATURA_TELEFONECELULAR_PESSOAJURIDICA";
        public static string PARCEIRO_EXIBICAO_TELEFONECELULAR_PESSOAJURIDICA = "PARCEIRO_EXIBICAO_TELEFONECELULAR_PESSOAJURIDICA";
        public static string PARCEIRO_EDICAOTELEFONECELULAR_PESSOAJURIDICA = "PARCEIRO_EDICAOTELEFONECELULAR_PESSOAJURIDICA";
        public static string PARCEIRO_EXIBICAO_OPERADORATELEFONECELULAR_PESSOAJURIDICA = "PARCEIRO_EXIBICAO_OPERADORATELEFONECELULAR_PESSOAJURIDICA";
        public static string PARCEIRO_EDICAOOPERADORATELEFONECELULAR_PESSOAJURIDICA = "PARCEIRO_EDICAOOPERADORATELEFONECELULAR_PESSOAJURIDICA";
    
        // Keys named by the app's screens (planting, harvest, service execution, opportunities).
        public static string ATIVAR_PESQUISA_POR_CPF_CNPJ_NOS_ATENDIMENTOS { get { return "ATIVAR_PESQUISA_POR_CPF_CNPJ_NOS_ATENDIMENTOS"; } }
        /// <summary>
        /// Eight COLHEITA_EXIBICAO_ getters run to COLHEITA_EXIBICAO_STAND and return their names
        /// unchanged.
        /// </summary>
        public static string COLHEITA_EXIBICAO_DATAINICIODATATERMINO { get { return "COLHEITA_EXIBICAO_DATAINICIODATATERMINO"; } }
        public static string COLHEITA_EXIBICAO_IMAGEM { get { return "COLHEITA_EXIBICAO_IMAGEM"; } }
        public static string COLHEITA_EXIBICAO_OBSERVACAO { get { return "COLHEITA_EXIBICAO_OBSERVACAO"; } }
        public static string COLHEITA_EXIBICAO_PLANOCULTIVO { get { return "COLHEITA_EXIBICAO_PLANOCULTIVO"; } }
        public static string COLHEITA_EXIBICAO_PLANTASPORMETRO { get { return "COLHEITA_EXIBICAO_PLANTASPORMETRO"; } }
        public static string COLHEITA_EXIBICAO_PRODUCAOTOTAL { get { return "COLHEITA_EXIBICAO_PRODUCAOTOTAL"; } }
        public static string COLHEITA_EXIBICAO_PRODUTIVIDADE { get { return "COLHEITA_EXIBICAO_PRODUTIVIDADE"; } }
        public static string COLHEITA_EXIBICAO_STAND { get { return "COLHEITA_EXIBICAO_STAND"; } }
        /// <summary>
        /// This key's word order, OBSERVACAO before CARACTERESMINIMOS, is the reverse of the
        /// PLANTIO_ key with the same two words.
        /// </summary>
        public static string COLHEITA_OBSERVACAO_CARACTERESMINIMOS { get { return "COLHEITA_OBSERVACAO_CARACTERESMINIMOS"; } }
        /// <summary>
        /// The two ID_ULTIMO_ keys share only that start: one ends in
        /// IDFLUXOATIVIDADEACOMPANHAMENTO and the other in IDTIPODEATENDIMENTO_EXECUCAOSERVICO.
        /// </summary>
        public static string ID_ULTIMO_IDFLUXOATIVIDADEACOMPANHAMENTO { get { return "ID_ULTIMO_IDFLUXOATIVIDADEACOMPANHAMENTO"; } }
        public static string ID_ULTIMO_IDTIPODEATENDIMENTO_EXECUCAOSERVICO { get { return "ID_ULTIMO_IDTIPODEATENDIMENTO_EXECUCAOSERVICO"; } }
        /// <summary>
        /// The three PLANTIO_ keys here, CARREGAR_ASSISTENTE, IRRIGACAO_PADRAO and SEGURO_PADRAO,
        /// return their names unchanged.
        /// </summary>
        public static string PLANTIO_CARREGAR_ASSISTENTE { get { return "PLANTIO_CARREGAR_ASSISTENTE"; } }
        public static string PLANTIO_IRRIGACAO_PADRAO { get { return "PLANTIO_IRRIGACAO_PADRAO"; } }
        public static string PLANTIO_SEGURO_PADRAO { get { return "PLANTIO_SEGURO_PADRAO"; } }
        /// <summary>"0": the visit types only record visits, they are not finished in the app.</summary>
        public static string ATENDIMENTO_PERMITEFINALIZARANDAMENTO { get { return "ATENDIMENTO_PERMITEFINALIZARANDAMENTO"; } }
        /// <summary>"1": the visit's involved parties are confirmed together with its activities.</summary>
        public static string ATENDIMENTO_UTILIZAATIVIDADE { get { return "ATENDIMENTO_UTILIZAATIVIDADE"; } }
        /// <summary>"0": the user's profile may not edit a saved visit (it only views it).</summary>
        public static string PERFIL_PERMITEEDICAOATENDIMENTO { get { return "PERFIL_PERMITEEDICAOATENDIMENTO"; } }
        /// <summary>Where the user's profile records its visit activities (DCOrigemAtividade, as a number).</summary>
        public static string PERFIL_ORIGEMATIVIDADE { get { return "PERFIL_ORIGEMATIVIDADE"; } }
    }

}
