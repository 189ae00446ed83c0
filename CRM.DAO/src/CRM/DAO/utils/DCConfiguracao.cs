using System;

namespace CRM.DAO.utils
{
    /// <summary>
    /// Central list of the names under which each configurable setting is stored. Every member
    /// returns a fixed string, and callers use that string to look up the setting's value. The
    /// string is what is matched against stored data, so renaming a member is harmless, but editing
    /// a returned string detaches the setting from any value already saved under the old name. Most
    /// members are static getters that build no state, so reading one has no side effects.
    /// </summary>
    public class DCConfiguracao
    {
        #region CULTURA_SAFRA_POR_CONDICAODEPAGAMENTO
        /// <summary>
        /// Unlike most parameter keys here, this one has no "PARAM_" prefix. The prefix is part of
        /// the stored name, so it must not be added or removed without also moving the saved
        /// values.
        /// </summary>
        public static string CULTURA_SAFRA_POR_CONDICAODEPAGAMENTO
        {
            get
            {
                return "CULTURA_SAFRA_POR_CONDICAODEPAGAMENTO";
            }
        }
        #endregion

        #region IDPROCESSO_PROPOSTACREDITO
        /// <summary>
        /// The member name drops the "PARAM_" prefix that the returned key carries. Callers rely on
        /// the returned string, not on the member name.
        /// </summary>
        public static string IDPROCESSO_PROPOSTACREDITO
        {
            get
            {
                return "PARAM_IDPROCESSO_PROPOSTACREDITO";
            }
        }
        #endregion

        #region URL_WEBSERVICE_PROPOSTADECREDITO
        public static string URL_WEBSERVICE_PROPOSTADECREDITO
        {
            get
            {
                return "PARAM_URL_WEBSERVICE_PROPOSTADECREDITO";
            }
        }
        #endregion

        #region URL_WEBSERVICE_RELATORIOONLINE
        public static string URL_WEBSERVICE_RELATORIOONLINE
        {
            get
            {
                return "PARAM_URL_WEBSERVICE_RELATORIOONLINE";
            }
        }
        #endregion

        #region URL_WEBSERVICE_COLETAPONTO
        public static string URL_WEBSERVICE_COLETAPONTO
        {
            get
            {
                return "PARAM_URL_WEBSERVICE_COLETAPONTO";
            }
        }
        #endregion

        #region URL_API_COLETAPONTO
        public static string URL_API_COLETAPONTO
        {
            get
            {
                return "PARAM_URL_API_COLETAPONTO";
            }
        }
        #endregion

        #region URL_WEBSERVICE_WSO2
        public static string URL_WEBSERVICE_WSO2
        {
            get
            {
                return "PARAM_URL_WEBSERVICE_WSO2";
            }
        }
        #endregion

        #region URL_WEBSERVICE_WSO2_SENHA
        /// <summary>
        /// Only the key name lives here. The value stored under it is a credential, so nothing in
        /// this class ever holds or returns the secret itself.
        /// </summary>
        public static string URL_WEBSERVICE_WSO2_SENHA
        {
            get
            {
                return "PARAM_URL_WEBSERVICE_WSO2_SENHA";
            }
        }
        #endregion

        #region CANCELAR_PROPOSTACREDITO_REPROVADA
        public static string CANCELAR_PROPOSTACREDITO_REPROVADA
        {
            get
            {
                return "PARAM_CANCELAR_PROPOSTACREDITO_REPROVADA";
            }
        }
        #endregion

        #region Viagens Exportadas
        public static string VIAGENSEXPORTADAS_TITULO
        {
            get
            {
                return "VIAGENSEXPORTADAS_TITULO";
            }
        }
        #endregion


        #region Viagens Exportadas Texto
        public static string VIAGENSEXPORTADAS_TEXTO
        {
            get
            {
                return "VIAGENSEXPORTADAS_TEXTO";
            }
        }
        #endregion

        #region Exportacao em Viagem
        /// <summary>
        /// The stored key carries the "PARAM_" prefix even though the member name does not.
        /// </summary>
        public static string EXPORTACAOVIAGEM
        {
            get
            {
                return "PARAM_EXPORTACAOVIAGEM";
            }
        }
        #endregion

        #region IDATENDIMENTO_PEDIDOMULTISELECAO
        public static string IDATENDIMENTO_PEDIDOMULTISELECAO
        {
            get
            {
                return "PARAM_IDATENDIMENTO_PEDIDOMULTISELECAO";
            }
        }
        #endregion

        #region TEMPO BLOQUEIO
        /// <summary>
        /// The four security keys below share the "_CONFIGURACAOSEGURANCA" suffix. They are looked
        /// up independently, and none of them implies another.
        /// </summary>
        public static string TEMPOBLOQUEIO_CONFIGURACAOSEGURANCA
        {
            get
            {
                return "TEMPOBLOQUEIO_CONFIGURACAOSEGURANCA";
            }
        }
        #endregion
        
        #region QUANTIDADE TENTATIVAS
        public static string QUANTIDADETENTATIVAS_CONFIGURACAOSEGURANCA
        {
            get
            {
                return "QUANTIDADETENTATIVAS_CONFIGURACAOSEGURANCA";
            }
        }
        #endregion

        #region TAMANHO MINIMO SENHA
        public static string TAMANHOMINIMOSENHA_CONFIGURACAOSEGURANCA
        {
            get
            {
                return "TAMANHOMINIMOSENHA_CONFIGURACAOSEGURANCA";
            }
        }
        #endregion

        #region USAR_LETRAS_MAISCULAS
        public static string USARLETRASMAIUSCULAS_CONFIGURACAOSEGURANCA
        {
            get
            {
                return "USARLETRASMAIUSCULAS_CONFIGURACAOSEGURANCA";
            }
        }
        #endregion
        #region USAR_CARACTERES_ESPECIAIS
        public static string USARCARACTERESESPECIAIS_CONFIGURACAOSEGURANCA
        {
            get
            {
                return "USARCARACTERESESPECIAIS_CONFIGURACAOSEGURANCA";
            }
        }
        #endregion
        #region USAR_NUMEROS
        public static string USARNUMEROS_CONFIGURACAOSEGURANCA
        {
            get
            {
                return "USARNUMEROS_CONFIGURACAOSEGURANCA";
            }
        }
        #endregion

        #region HORARIO DE TRABALHO
        /// <summary>
        /// The working-hour keys that follow are separate settings for start, end and lunch.
        /// Callers that combine them must handle any one of them being absent on its own.
        /// </summary>
        public static string HORARIO_INICIO_TRABALHO
        {
            get
            {
                return "PARAM_HORARIO_INICIO_TRABALHO";
            }
        }
        #endregion

        #region HORARIO DE TRABALHO
        public static string HORARIO_TERMINO_TRABALHO
        {
            get
            {
                return "PARAM_HORARIO_TERMINO_TRABALHO";
            }
        }
        #endregion

        #region HORARIO DE TRABALHO
        public static string HORARIO_INICIO_ALMOCO
        {
            get
            {
                return "PARAM_HORARIO_INICIO_ALMOCO";
            }
        }
        #endregion

        #region HORARIO DE TRABALHO
        public static string HORARIO_TERMINO_ALMOCO
        {
            get
            {
                return "PARAM_HORARIO_TERMINO_ALMOCO";
            }
        }
        #endregion

        /// <summary>
        /// There is one key per weekday, from Sunday to Saturday. A caller that walks the week
        /// needs all seven, and the keys are not derived from a day index.
        /// </summary>
        public static string HORARIO_SEMANA_DOMINGO
        {
            get
            {
                return "PARAM_HORARIO_SEMANA_DOMINGO";
            }
        }
        #region PARAM_HORARIO_SEMANA_SEGUNDA
        public static string HORARIO_SEMANA_SEGUNDA
        {
            get
            {
                return "PARAM_HORARIO_SEMANA_SEGUNDA";
            }
        }
        public static string HORARIO_SEMANA_TERCA
        {
            get
            {
                return "PARAM_HORARIO_SEMANA_TERCA";
            }
        }

        public static string HORARIO_SEMANA_QUARTA
        {
            get
            {
                return "PARAM_HORARIO_SEMANA_QUARTA";
            }
        }
        public static string HORARIO_SEMANA_QUINTA
        {
            get
            {
                return "PARAM_HORARIO_SEMANA_QUINTA";
            }
        }
        public static string HORARIO_SEMANA_SEXTA
        {
            get
            {
                return "PARAM_HORARIO_SEMANA_SEXTA";
            }
        }
        public static string HORARIO_SEMANA_SABADO
        {
            get
            {
                return "PARAM_HORARIO_SEMANA_SABADO";
            }
        }
        #endregion

        #region PLANEJAMENTOSERVICO_EXPANDIDO
        public static string PLANEJAMENTOSERVICO_EXPANDIDO
        {
            get
            {
                return "PLANEJAMENTOSERVICO_EXPANDIDO";
            }
        }
        #endregion

        #region PLANEJAMENTOSERVICO_PAGINAR
        public static string PLANEJAMENTOSERVICO_PAGINAR
        {
            get
            {
                return "PLANEJAMENTOSERVICO_PAGINAR";
            }
        }
        #endregion

        #region AGENDA_OCULTAR_REALIZADA
        public static string AGENDA_OCULTAR_REALIZADA
        {
            get
            {
                return "AGENDA_OCULTAR_REALIZADA";
            }
        }
        #endregion

        #region OPORTUNIDADE_REQUER_PRODUTO
        public static string OPORTUNIDADE_REQUER_PRODUTO
        {
            get
            {
                return "PARAM_OPORTUNIDADE_REQUER_PRODUTO";
            }
        }
        #endregion

        #region OPORTUNIDADE_MAQUINAS_USADAS
        public static string OPORTUNIDADE_MAQUINAS_USADAS
        {
            get
            {
                return "PARAM_OPORTUNIDADE_MAQUINAS_USADAS";
            }
        }
        #endregion

        #region OPORTUNIDADE_DESATUALIZADA_ALERTA
        public static string OPORTUNIDADE_DESATUALIZADA_ALERTA
        {
            get
            {
                return "PARAM_OPORTUNIDADE_DESATUALIZADA_ALERTA";
            }
        }
        #endregion

        #region OPORTUNIDADE_BLOQUEAR_SISTEMA
        public static string OPORTUNIDADE_BLOQUEAR_SISTEMA
        {
            get
            {
                return "PARAM_OPORTUNIDADE_BLOQUEAR_SISTEMA";
            }
        }
        #endregion

        #region OPORTUNIDADE_NOMENCLATURA_REGIONAL
        /// <summary>
        /// TerritÛrio
        /// </summary>
        public static string OPORTUNIDADE_NOMENCLATURA_REGIONAL
        {
            get
            {
                return "OPORTUNIDADE_NOMENCLATURA_REGIONAL";
            }
        }
        #endregion

        #region NivelSeletorDeGrupo
        public static string NIVEL_SELETORDEGRUPO
        {
            get
            {
                return "NIVEL_SELETORDEGRUPO";
            }
        }
        #endregion

        #region NivelSeletorVertical
        public static string NIVEL_SELETORVERTICAL
        {
            get
            {
                return "NIVEL_SELETORVERTICAL";
            }
        }
        #endregion

        #region NivelSeletorHorizontal
        public static string NIVEL_SELETORHORIZONTAL
        {
            get
            {
                return "NIVEL_SELETORHORIZONTAL";
            }
        }
        #endregion

        #region METAVENDA_QUANTIDADE_FILTROS
        /// <summary>
        /// Quantidade de filtros personalizados da nomenclatura Meta de Venda
        /// </summary>
        public static string METAVENDA_QUANTIDADE_FILTROS
        {
            get
            {
                return "METAVENDA_QUANTIDADE_FILTROS";
            }
        }
        #endregion

        #region METAVENDA_NOMENCLATURA_FILTRO1
        /// <summary>
        /// Nomenclaturas que irão substituir os filtros do relatório nomenclatura meta venda
        /// </summary>
        public static string METAVENDA_NOMENCLATURA_FILTRO1
        {
            get
            {
                return "METAVENDA_NOMENCLATURA_FILTRO1";
            }
        }
        #endregion

        #region METAVENDA_EXIBICAO_FILTRO1
        /// <summary>
        /// Nomenclaturas que irão substituir os filtros do relatório nomenclatura meta venda
        /// </summary>
        public static string METAVENDA_EXIBICAO_FILTRO1
        {
            get
            {
                return "METAVENDA_EXIBICAO_FILTRO1";
            }
        }
        #endregion

        #region METAVENDA_NOMENCLATURA_FILTRO2
        /// <summary>
        /// Nomenclaturas que irão substituir os filtros do relatório nomenclatura meta venda
        /// </summary>
        public static string METAVENDA_NOMENCLATURA_FILTRO2
        {
            get
            {
                return "METAVENDA_NOMENCLATURA_FILTRO2";
            }
        }
        #endregion

        #region METAVENDA_EXIBICAO_FILTRO2
        /// <summary>
        /// Nomenclaturas que irão substituir os filtros do relatório nomenclatura meta venda
        /// </summary>
        public static string METAVENDA_EXIBICAO_FILTRO2
        {
            get
            {
                return "METAVENDA_EXIBICAO_FILTRO2";
            }
        }
        #endregion

        #region METAVENDA_NOMENCLATURA_FILTRO3
        /// <summary>
        /// Nomenclaturas que irão substituir os filtros do relatório nomenclatura meta venda
        /// </summary>
        public static string METAVENDA_NOMENCLATURA_FILTRO3
        {
            get
            {
                return "METAVENDA_NOMENCLATURA_FILTRO3";
            }
        }
        #endregion

        #region METAVENDA_EXIBICAO_FILTRO3
        /// <summary>
        /// Nomenclaturas que irão substituir os filtros do relatório nomenclatura meta venda
        /// </summary>
        public static string METAVENDA_EXIBICAO_FILTRO3
        {
            get
            {
                return "METAVENDA_EXIBICAO_FILTRO3";
            }
        }
        #endregion

        #region METAVENDA_NOMENCLATURA_FILTRO4
        /// <summary>
        /// Nomenclaturas que irão substituir os filtros do relatório nomenclatura meta venda
        /// </summary>
        public static string METAVENDA_NOMENCLATURA_FILTRO4
        {
            get
            {
                return "METAVENDA_NOMENCLATURA_FILTRO4";
            }
        }
        #endregion

        #region METAVENDA_EXIBICAO_FILTRO4
        /// <summary>
        /// Nomenclaturas que irão substituir os filtros do relatório nomenclatura meta venda
        /// </summary>
        public static string METAVENDA_EXIBICAO_FILTRO4
        {
            get
            {
                return "METAVENDA_EXIBICAO_FILTRO4";
            }
        }
        #endregion

        #region METAVENDA_NOMENCLATURA_FILTRO5
        /// <summary>
        /// Nomenclaturas que irão substituir os filtros do relatório nomenclatura meta venda
        /// </summary>
        public static string METAVENDA_NOMENCLATURA_FILTRO5
        {
            get
            {
                return "METAVENDA_NOMENCLATURA_FILTRO5";
            }
        }
        #endregion

        #region METAVENDA_EXIBICAO_FILTRO5
        /// <summary>
        /// Nomenclaturas que irão substituir os filtros do relatório nomenclatura meta venda
        /// </summary>
        public static string METAVENDA_EXIBICAO_FILTRO5
        {
            get
            {
                return "METAVENDA_EXIBICAO_FILTRO5";
            }
        }
        #endregion

        #region PEDIDODEVENDA_TITULO
        /// <summary>
        /// Tela de Pedido de Venda
        /// </summary>
        public static string PEDIDODEVENDA_TITULO
        {
            get
            {
                return "PEDIDODEVENDA_TITULO";
            }
        }
        #endregion

        #region PEDIDODEVENDA_SUBTITULO
        /// <summary>
        /// Tela de Pedido de Venda
        /// </summary>
        public static string PEDIDODEVENDA_SUBTITULO
        {
            get
            {
                return "PEDIDODEVENDA_SUBTITULO";
            }
        }
        #endregion

        #region PEDIDODEVENDA_OBSERVACOES
        /// <summary>
        /// Tela de observaçıes do pedido
        /// </summary>
        public static string PEDIDODEVENDA_CONDICOESGERAISDEVENDA
        {
            get
            {
                return "PEDIDODEVENDA_CONDICOESGERAISDEVENDA";
            }
        }
        #endregion

        #region PEDIDODEVENDA_MODELO
        /// <summary>
        /// Tela de Pedido de Venda
        /// </summary>
        public static string PEDIDODEVENDA_MODELO
        {
            get
            {
                return "PEDIDODEVENDA_MODELO";
            }
        }
        #endregion

        #region PEDIDODEVENDA_CONSULTOR
        /// <summary>
        /// Tela de Pedido de Venda
        /// </summary>
        public static string PEDIDODEVENDA_CONSULTOR
        {
            get
            {
                return "PEDIDODEVENDA_CONSULTOR";
            }
        }
        #endregion
        #region PEDIDODEVENDA_AREASEMPROPRIEDADE
        /// <summary>
        /// Pedido de Venda: Habilita calculo de area em propriedade
        /// </summary>
        public static string PEDIDODEVENDA_AREASEMPROPRIEDADE
        {
            get
            {
                return "PEDIDODEVENDA_AREASEMPROPRIEDADE";
            }
        }
        #endregion

        #region PEDIDOVENDA_EXIBIROBSERVACOES
        /// <summary>
        /// Pedido de Venda: exibe ou nao na tela de pedido, os botões Dados Gerais, Items, Totais e Observaçőes
        /// </summary>
        public static string PEDIDOVENDA_EXIBIROBSERVACOES
        {
            get
            {
                return "PEDIDOVENDA_EXIBIROBSERVACOES";
            }
        }
        #endregion

        #region PEDIDOVENDA_EXIBIRVENCIMENTOS
        /// <summary>
        /// Pedido de Venda: exibe ou nao na tela de pedido, os botőes Dados Gerais, Items, Totais e Vencimentos
        /// </summary>
        public static string PEDIDOVENDA_EXIBIRVENCIMENTOS
        {
            get
            {
                return "PEDIDOVENDA_EXIBIRVENCIMENTOS";
            }
        }
        #endregion

        #region PEDIDODEVENDA_EXIBIRCONDICOESGERAISCLASSEPRODUTO
        /// <summary>
        /// The region label says "PEDIDODEVENDA_", while the member and key both use the
        /// "PEDIDOVENDA_" spelling. The key text is what is stored.
        /// </summary>
        public static string PEDIDOVENDA_EXIBIRCONDICOESGERAISCLASSEPRODUTO
        {
            get
            {
                return "PEDIDOVENDA_EXIBIRCONDICOESGERAISCLASSEPRODUTO";
            }
        }
        #endregion

        #region Pedido de Venda BARTER
        #region PEDIDODEVENDABARTER_TITULO
        /// <summary>
        /// Tela de Pedido de Venda
        /// </summary>
        public static string PEDIDODEVENDABARTER_TITULO
        {
            get
            {
                return "PEDIDODEVENDABARTER_TITULO";
            }
        }
        #endregion

        #region PEDIDODEVENDA_CONDICOESGERAISDEVENDABARTER
        /// <summary>
        /// Tela de CondicoesGeraisdeVenda do pedido
        /// </summary>
        public static string PEDIDODEVENDABARTER_CONDICOESGERAISDEVENDA
        {
            get
            {
                return "PEDIDODEVENDABARTER_CONDICOESGERAISDEVENDA";
            }
        }
        #endregion

        #region PEDIDODEVENDA_IDCONDICOESGERAISPORITEM
        /// <summary>
        /// Tela de CondicoesGeraisdeVenda do pedido
        /// </summary>
        public static string PEDIDODEVENDABARTER_IDCONDICOESGERAISPORITEM
        {
            get
            {
                return "PEDIDODEVENDABARTER_IDCONDICOESGERAISPORITEM";
            }
        }
        #endregion

        #region PEDIDODEVENDA_CONDICOESGERAISPORITEMBARTER
        /// <summary>
        /// Tela de CondicoesGeraisdeVenda do pedido
        /// </summary>
        public static string PEDIDODEVENDABARTER_CONDICOESGERAISPORITEM
        {
            get
            {
                return "PEDIDODEVENDABARTER_CONDICOESGERAISPORITEM";
            }
        }
        #endregion
        #endregion


        #region IDTIPODEATENDIMENTO_PADRAO_INTEGRACAO_CAMPODESEMENTE
        /// <summary>
        /// Tela de Campo de Semente - Parceiro
        /// </summary>
        public static string IDTIPODEATENDIMENTO_PADRAO_INTEGRACAO_CAMPODESEMENTE
        {
            get
            {
                return "IDTIPODEATENDIMENTO_PADRAO_INTEGRACAO_CAMPODESEMENTE";
            }
        }
        #endregion

        #region IDTIPODEAREA_PADRAO_INTEGRACAO_CAMPODESEMENTE
        /// <summary>
        /// Tela de Campo de Semente - Parceiro
        /// </summary>
        public static string IDTIPODEAREA_PADRAO_INTEGRACAO_CAMPODESEMENTE
        {
            get
            {
                return "IDTIPODEAREA_PADRAO_INTEGRACAO_CAMPODESEMENTE";
            }
        }
        #endregion

        #region SERVICO_OBS_QTDE_CARACTERES_MINIMA
        /// <summary>
        /// Servicos Tela de Servico
        /// </summary>
        public static string SERVICO_OBS_QTDE_CARACTERES_MINIMA
        {
            get
            {
                return "PARAM_SERVICO_OBS_QTDE_CARACTERES_MINIMA";
            }
        }
        #endregion

        #region SERVICO_OBS_QTDE_CARACTERES_MAXIMA
        /// <summary>
        /// Servicos Tela de Servico
        /// </summary>
        public static string SERVICO_OBS_QTDE_CARACTERES_MAXIMA
        {
            get
            {
                return "PARAM_SERVICO_OBS_QTDE_CARACTERES_MAXIMA";
            }
        }
        #endregion

        #region SERVICO_OBS_IMAGEM_QTDE_CARACTERES_MINIMA
        /// <summary>
        /// Servicos Tela de Servico
        /// </summary>
        public static string SERVICO_OBS_IMAGEM_QTDE_CARACTERES_MINIMA
        {
            get
            {
                return "PARAM_SERVICO_OBS_IMAGEM_QTDE_CARACTERES_MINIMA";
            }
        }
        #endregion

        #region SERVICO_OBS_IMAGEM_QTDE_CARACTERES_MAXIMA
        /// <summary>
        /// Servicos Tela de Servico
        /// </summary>
        public static string SERVICO_OBS_IMAGEM_QTDE_CARACTERES_MAXIMA
        {
            get
            {
                return "PARAM_SERVICO_OBS_IMAGEM_QTDE_CARACTERES_MAXIMA";
            }
        }
        #endregion

        #region SERVICO_ATENDIMENTO_TIPO_LISTAGEM
        /// <summary>
        /// Servicos Tela de Servico
        /// </summary>
        public static string SERVICO_ATENDIMENTO_TIPO_LISTAGEM
        {
            get
            {
                return "PARAM_SERVICO_ATENDIMENTO_TIPO_LISTAGEM";
            }
        }
        #endregion
        
        #region SERVICO_EXIBIR_PROGRAMAS_DO_GOVERNO
        /// <summary>
        /// Servicos Tela de Servico
        /// </summary>
        public static string SERVICO_EXIBIR_PROGRAMAS_DO_GOVERNO
        {
            get
            {
                return "PARAM_SERVICO_EXIBIR_PROGRAMAS_DO_GOVERNO";
            }
        }
        #endregion

        #region SERVICO_EXIBIR_ABA_PRODUTOS_CADASTRO_SERVICO
        /// <summary>
        /// Servicos Tela de Servico
        /// </summary>
        public static string SERVICO_EXIBIR_ABA_PRODUTOS_CADASTRO_SERVICO
        {
            get
            {
                return "PARAM_SERVICO_EXIBIR_ABA_PRODUTOS_CADASTRO_SERVICO";
            }
        }
        #endregion

        #region AGRUPAMENTOCROQUI_EXPORTARKMLCOMDESCRICAO
        /// <summary>
        /// Param que habilita/desabilita descriçăo do agrupamento nas exportaçőes do kml.
        /// </summary>
        public static string AGRUPAMENTOCROQUI_EXPORTARKMLCOMDESCRICAO
        {
            get
            {
                return "AGRUPAMENTOCROQUI_EXPORTARKMLCOMDESCRICAO";
            }
        }
        #endregion

        #region AGRUPAMENTOCROQUI_RESTRINGIRPARCEIRO
        /// <summary>
        /// Param que habilita/desabilita filtro pelo parceiro do agrupamento nos sistemas de origens externas.
        /// </summary>
        public static string AGRUPAMENTOCROQUI_RESTRINGIRPARCEIRO
        {
            get
            {
                return "AGRUPAMENTOCROQUI_RESTRINGIRPARCEIRO";
            }
        }
        #endregion

        /// <summary>
        /// Chave que implementa a nomenclatura sobre o alerta referente a obrigatoriedade do cadastro da área de negócio dos CulturasSafra
        /// OBSEVAÇĂO: um campo open pode acrescentar um ajuste ao tamanho de fonte. Isso ocasiona uma "brusca" quebra de linha para letras como p,q e y
        /// isso pode ser contornado adicionando " " na string. Mexer com cuidado nessa atualizaçăo, pois nem sempre o efeito visual esperado é aplicado.
        /// </summary>
        #region ALERTAR_CLASSEDEPRODUTO_SEM_AREADENEGOCIO
        public static string ALERTAR_CLASSEDEPRODUTO_SEM_AREADENEGOCIO
        {
            get
            {
                return "ALERTAR_CLASSEDEPRODUTO_SEM_AREADENEGOCIO";
            }
        }
        #endregion
        /// <summary>
        /// Chave que implementa a nomenclatura sobre o alerta referente a obrigatoriedade do cadastro da área de negócio dos CulturasSafra
        /// OBSEVAÇĂO: um campo open pode acrescentar um ajuste ao tamanho de fonte. Isso ocasiona uma "brusca" quebra de linha para letras como p,q e y
        /// isso pode ser contornado adicionando " " na string. Mexer com cuidado nessa atualizaçăo, pois nem sempre o efeito visual esperado é aplicado.
        /// </summary>
        #region ALERTAR_CULTURA_SEM_AREADENEGOCIO
        public static string ALERTAR_CULTURA_SEM_AREADENEGOCIO
        {
            get
            {
                return "ALERTAR_CULTURA_SEM_AREADENEGOCIO";
            }
        }
        #endregion

        #region Chave que implementa a Exibiçăo da "Área de negócio" na tela de agenda e atendimento.    
        /// <summary>
        /// Returns the same stored key as MOSTRAR_AREA_NEGOCIO_AGENDA_ATENDIMENTO further down.
        /// Both members read and write one setting.
        /// </summary>
        public static string MOSTRARAREADENEGOCIONAAGENDAEATENDIMENTO
        {
            get
            {
                return "MOSTRAR_AREA_NEGOCIO_AGENDA_ATENDIMENTO";
            }
        }
        #endregion


        /// <summary>
        /// Chave que implementa a nomenclatura sobre o alerta referente a obrigatoriedade do cadastro da área de negócio do Serviços
        /// OBSEVAÇĂO: um campo open pode acrescentar um ajuste ao tamanho de fonte. Isso ocasiona uma "brusca" quebra de linha para letras como p,q e y
        /// isso pode ser contornado adicionando " " na string. Mexer com cuidado nessa atualizaçăo, pois nem sempre o efeito visual esperado é aplicado.
        /// </summary>
        #region ALERTAR_SERVICOS_SEM_AREADENEGOCIO
        public static string ALERTAR_SERVICOS_SEM_AREADENEGOCIO
        {
            get
            {
                return "ALERTAR_SERVICOS_SEM_AREADENEGOCIO";
            }
        }
        #endregion
        #region
        /// <summary>
        /// Tela de Parceiro opçăo de visibilidade do campo Enviar para Parceiro na tela do usuario filial
        /// </summary>
        public static string EXIBIR_ENVIARPARCEIRO_CADASTROUSUARIO_FILIAL
        {
            get
            {
                return "EXIBIR_ENVIARPARCEIRO_CADASTROUSUARIO_FILIAL";
            }
        }
        #endregion

        #region Visualizaçăo dos dados para a tela de Parceiro
        public static string VISUALIZACAODADOS_PARCEIRO
        {
            get
            {
                return "VISUALIZACAODADOS_PARCEIRO";
            }
        }
        #endregion

        #region Visualizaçăo dos dados para a tela de Serviços
        public static string VISUALIZACAODADOS_SERVICO
        {
            get
            {
                return "VISUALIZACAODADOS_SERVICO";
            }
        }
        #endregion

        #region Visualizaçăo dos dados para a tela de Plano de Safra
        public static string VISUALIZACAODADOS_PLANOSAFRA
        {
            get
            {
                return "VISUALIZACAODADOS_PLANOSAFRA";
            }
        }
        #endregion

        #region Visualizaçăo dos dados para a tela de Assitęncia técnica
        public static string VISUALIZACAODADOS_ASSISTENCIATECNICA
        {
            get
            {
                return "VISUALIZACAODADOS_ASSISTENCIATECNICA";
            }
        }
        #endregion

        #region Visualizaçăo dos dados para a tela de Oportunidade
        public static string VISUALIZACAODADOS_OPORTUNIDADE
        {
            get
            {
                return "VISUALIZACAODADOS_OPORTUNIDADE";
            }
        }
        #endregion

        #region Visualizaçăo dos dados para a tela de Pedidos
        public static string VISUALIZACAODADOS_PEDIDOS
        {
            get
            {
                return "VISUALIZACAODADOS_PEDIDOS";
            }
        }
        #endregion

        /// <summary>
        /// Tipo de moeda sendo usada
        /// </summary>
        #region CONFIG_MONETARIA_MOEDA
        public static string CONFIG_MONETARIA_MOEDA
        {
            get
            {
                return "CONFIG_MONETARIA_MOEDA";
            }
        }
        #endregion
        /// <summary>
        /// Quantidade de casas decimais que será exibido nos campos monetarios
        /// </summary>
        #region CONFIG_MONETARIA_CASAS_DECIMAIS
        public static string CONFIG_MONETARIA_CASAS_DECIMAIS
        {
            get
            {
                return "CONFIG_MONETARIA_CASAS_DECIMAIS";
            }
        }
        #endregion
        /// <summary>
        /// Contém a quantidade de casas decimais que será exibido nos campos "(%)Casas Decimias Maior que 0.99" e "(%) Casas Decimais Menor que 0.50" do card Forçar negociaçőes
        /// </summary>
        #region CONFIG_MONETARIA_CASAS_DECIMAIS_FORCADEVENDAS
        public const string CONFIG_MONETARIA_CASAS_DECIMAIS_FORCADEVENDAS = "CONFIG_MONETARIA_CASAS_DECIMAIS_FORCADEVENDAS";
        #endregion

        #region CONFIG_MONETARIA_CONSIDERARCASASDECIMAIS_FORCADEVENDAS
        /// <summary>
        /// This and CONFIG_MONETARIA_CASAS_DECIMAIS_FORCADEVENDAS are declared as const, not as
        /// getters. The compiler copies a const into every assembly that uses it, so changing the
        /// text requires rebuilding those callers. A const can also appear in switch cases and
        /// attribute arguments, which the getter members cannot.
        /// </summary>
        public const string CONFIG_MONETARIA_CONSIDERARCASASDECIMAIS_FORCADEVENDAS = "CONFIG_MONETARIA_CONSIDERARCASASDECIMAIS_FORCADEVENDAS";
        #endregion
        /// <summary>
        /// Contém o valor das casas decimais em percentual que siginifica 1 centavo nas casas decimais que será exibido nos campos forçar vendas
        /// </summary>
        #region CONFIG_MONETARIA_CASAS_DECIMAIS_FORCADEVENDAS_PERCENTUAL
        public static string CONFIG_MONETARIA_CASAS_DECIMAIS_FORCADEVENDAS_PERCENTUAL
        {
            get
            {
                return "CONFIG_MONETARIA_CASAS_DECIMAIS_FORCADEVENDAS_PERCENTUAL";
            }
        }
        #endregion
        /// <summary>
        /// Contém o valor das casas decimais em percentual que respectivamente significa, maior que 0.99 e maior que 0.50 nas casas decimais que será exibido nos campos forçar vendas
        /// </summary>
        #region CONFIG_MONETARIA_CONSIDERARCASASDECIMAIS_FORCADEVENDAS_PERCENTUAL
        public static string CONFIG_MONETARIA_CONSIDERARCASASDECIMAIS_FORCADEVENDAS_PERCENTUAL
        {
            get
            {
                return "CONFIG_MONETARIA_CONSIDERARCASASDECIMAIS_FORCADEVENDAS_PERCENTUAL";
            }
        }
        #endregion

        /// <summary>
        /// Tipo de moeda da viagem sendo usada
        /// </summary>
        #region CONFIG_MONETARIA_MOEDA_VIAGEM
        public static string CONFIG_MONETARIA_MOEDA_VIAGEM
        {
            get
            {
                return "CONFIG_MONETARIA_MOEDA_VIAGEM";
            }
        }
        #endregion

        /// <summary>
        /// Tipo de casas decimais da viagem sendo usado
        /// </summary>
        #region CONFIG_MONETARIA_CASAS_DECIMAIS_VIAGEM
        public static string CONFIG_MONETARIA_CASAS_DECIMAIS_VIAGEM
        {
            get
            {
                return "CONFIG_MONETARIA_CASAS_DECIMAIS_VIAGEM";
            }
        }
        #endregion

        /// <summary>
        /// Tipo de moeda sendo usada no pedido
        /// </summary>
        #region CONFIG_MONETARIA_MOEDA_PEDIDO
        public static string CONFIG_MONETARIA_MOEDA_PEDIDO
        {
            get
            {
                return "CONFIG_MONETARIA_MOEDA_PEDIDO";
            }
        }
        #endregion
        /// <summary>
        /// Casas decimais sendo usada no pedido
        /// </summary>
        #region CONFIG_MONETARIA_CASAS_DECIMAIS_PEDIDO
        public static string CONFIG_MONETARIA_CASAS_DECIMAIS_PEDIDO
        {
            get
            {
                return "CONFIG_MONETARIA_CASAS_DECIMAIS_PEDIDO";
            }
        }
        #endregion

        /// <summary>
        /// Tipo de moeda sendo usada no relatorio de vendas por filial
        /// </summary>
        #region CONFIG_MONETARIA_MOEDA_RELATORIO_VENDAS_FILIAL
        public static string CONFIG_MONETARIA_MOEDA_RELATORIO_VENDAS_FILIAL
        {
            get
            {
                return "CONFIG_MONETARIA_MOEDA_RELATORIO_VENDAS_FILIAL";
            }
        }
        #endregion
        /// <summary>
        /// Casas decimais sendo usada no relatorio de vendas por filial
        /// </summary>
        #region CONFIG_MONETARIA_CASAS_DECIMAIS_RELATORIO_VENDAS_FILIAL
        public static string CONFIG_MONETARIA_CASAS_DECIMAIS_RELATORIO_VENDAS_FILIAL
        {
            get
            {
                return "CONFIG_MONETARIA_CASAS_DECIMAIS_RELATORIO_VENDAS_FILIAL";
            }
        }
        #endregion

        /// <summary>
        /// The second argument, true, makes any use of this member a compile error rather than a
        /// warning. The key string stays only so stored rows under that name remain identifiable.
        /// </summary>
        [Obsolete("agora a configuração monetária é por Campanha de Troca", true)]
        #region CONFIG_MONETARIA_MOEDA_CAMPANHASIMULACAOTROCA
        public static string CONFIG_MONETARIA_MOEDA_CAMPANHASIMULACAOTROCA
        {
            get
            {
                return "CONFIG_MONETARIA_MOEDA_CAMPANHASIMULACAOTROCA";
            }
        }
        #endregion
        /// <summary>
        /// This works the same way as the attribute above: any reference to the member fails the
        /// build.
        /// </summary>
        [Obsolete("agora a configuração monetária é por Campanha de Troca", true)]
        #region CONFIG_MONETARIA_CASAS_DECIMAIS_CAMPANHASIMULACAOTROCA
        public static string CONFIG_MONETARIA_CASAS_DECIMAIS_CAMPANHASIMULACAOTROCA
        {
            get
            {
                return "CONFIG_MONETARIA_CASAS_DECIMAIS_CAMPANHASIMULACAOTROCA";
            }
        }
        #endregion

        #region EXIBIR_TRF_SALDO_SAIDAS_PREVISTAS
        public static string EXIBIR_TRF_SALDO_SAIDAS_PREVISTAS
        {
            get
            {
                return "PARAM_EXIBIR_TRF_SALDO_SAIDAS_PREVISTAS";
            }
        }
        #endregion

        /// <summary>
        /// Forca o calculo de anticipacao ou postecipacao por produtos, mesmo quando o produto nao possue o indicador anticipacao ou postecipacao
        /// </summary>
        #region CALCULARANTECIPACAOPOSTECIPACAOPRODUTO
        public static string CALCULARANTECIPACAOPOSTECIPACAOPRODUTO
        {
            get
            {
                return "PARAM_CALCULARANTECIPACAOPOSTECIPACAOPRODUTO";
            }
        }
        #endregion

        #region EXIBIR_PERCENTUALJUROS_DATAVENCIMENTO
        public static string EXIBIR_PERCENTUALJUROS_DATAVENCIMENTO
        {
            get
            {
                return "PARAM_EXIBIR_PERCENTUALJUROS_DATAVENCIMENTO";
            }
        }
        #endregion

        #region ESTOQUE_HABILITARSALDOFISICODISPONIVEL
        public static string ESTOQUE_HABILITARSALDOFISICODISPONIVEL
        {
            get
            {
                return "ESTOQUE_HABILITARSALDOFISICODISPONIVEL";
            }
        }
        #endregion

        #region SENHA_GERAL_GERACAO_DE_BASE
        /// <summary>
        /// Only the key name lives here. The value stored under it is a credential.
        /// </summary>
        public static string SENHA_GERAL_GERACAO_DE_BASE
        {
            get
            {
                return "PARAM_SENHA_GERAL_GERACAO_DE_BASE";
            }
        }
        #endregion

        #region OPORTUNIDADE_QTDE_MAX_PRODUTOS
        public static string OPORTUNIDADE_QTDE_MAX_PRODUTOS
        {
            get
            {
                return "OPORTUNIDADE_QTDE_MAX_PRODUTOS";
            }
        }
        #endregion

        #region IMPRIMIR_ASSINATURA_ATENDIMENTO_SOLMERA
        public static string IMPRIMIR_ASSINATURA_ATENDIMENTO_SOLMERA
        {
            get
            {
                return "PARAM_IMPRIMIR_ASSINATURA_ATENDIMENTO_SOLMERA";
            }
        }
        #endregion

        #region CONSULTAPRODUTO_ORDENACAO_PRODUTO
        public static string CONSULTAPRODUTO_ORDENACAO_PRODUTO
        {
            get
            {
                return "CONSULTAPRODUTO_ORDENACAO_PRODUTO";
            }
        }
        #endregion

        /// <summary>
        /// Configurar o Croqui AreaDeAtuacao para propriedadevendas = true; propriedadentregadeproducao = true e outros
        /// fluxo:
        /// -> verifica Configuracao Customizada, se n„o existir
        /// -> verifica Configuracao PadrĂo
        /// -> caso n„o exista insere as configuraĂ§Ă”es como default (HardCod)
        /// </summary>
        #region CROQUIAREADEATUACAO_PROPRIEDADEVENDAS
        public static string CROQUIAREADEATUACAO_PROPRIEDADEVENDAS
        {
            get
            {
                return "CROQUIAREADEATUACAO_PROPRIEDADEVENDAS";
            }
        }
        #endregion

        #region CROQUIAREADEATUACAO_PROPRIEDADEENTREGADEPRODUCAO
        public static string CROQUIAREADEATUACAO_PROPRIEDADEENTREGADEPRODUCAO
        {
            get
            {
                return "CROQUIAREADEATUACAO_PROPRIEDADEENTREGADEPRODUCAO";
            }
        }
        #endregion

        #region CROQUIAREADEATUACAO_DIASRETROATIVOS
        public static string CROQUIAREADEATUACAO_DIASRETROATIVOS
        {
            get
            {
                return "CROQUIAREADEATUACAO_DIASRETROATIVOS";
            }
        }
        #endregion
    
        #region CROQUIAREADEATUACAO_PROPRIEDADECLIENTECOMNEGOCIO
        public static string CROQUIAREADEATUACAO_PROPRIEDADECLIENTECOMNEGOCIO
        {
            get
            {
                return "CROQUIAREADEATUACAO_PROPRIEDADECLIENTECOMNEGOCIO";
            }
        }
        #endregion

        #region CROQUIAREADEATUACAO_PROPRIEDADECLIENTESEMNEGOCIO
        public static string CROQUIAREADEATUACAO_PROPRIEDADECLIENTESEMNEGOCIO
        {
            get
            {
                return "CROQUIAREADEATUACAO_PROPRIEDADECLIENTESEMNEGOCIO";
            }
        }
        #endregion

        #region CROQUIAREADEATUACAO_FILIAL
        public static string CROQUIAREADEATUACAO_FILIAL
        {
            get
            {
                return "CROQUIAREADEATUACAO_FILIAL";
            }
        }
        #endregion

        #region METASDEVENDA_MULTIPLICARVALORPELAQUANTIDADE        
        public static string METASDEVENDA_MULTIPLICARVALORPELAQUANTIDADE
        {
            get
            {
                return "METASDEVENDA_MULTIPLICARVALORPELAQUANTIDADE";
            }
        }
        #endregion

        #region  METASDEVENDA_DISTRIBUICAOMETA
        public static string METASDEVENDA_DISTRIBUICAOMETA
        {
            get
            {
                return "METASDEVENDA_DISTRIBUICAOMETA";
            }
        }
        #endregion

        #region  METASDEVENDA_TIPOLANCAMENTO
        public static string METASDEVENDA_TIPOLANCAMENTO
        {
            get
            {
                return "METASDEVENDA_TIPOLANCAMENTO";
            }
        }
        #endregion

        #region  METASDEVENDA_FORMALANCAMENTO
        public static string METASDEVENDA_FORMALANCAMENTO
        {
            get
            {
                return "METASDEVENDA_FORMALANCAMENTO";
            }
        }
        #endregion

        #region  METASDEVENDA_FILIALOBRIGATORIA
        public static string METASDEVENDA_FILIALOBRIGATORIA
        {
            get
            {
                return "METASDEVENDA_FILIALOBRIGATORIA";
            }
        }
        #endregion

        #region  METASDEVENDA_VALIDARQTDEDISPONIVEL
        public static string METASDEVENDA_VALIDARQTDEDISPONIVEL
        {
            get
            {
                return "METASDEVENDA_VALIDARQTDEDISPONIVEL";
            }
        }
        #endregion

        #region  METASDEVENDA_UTILIZARMOEDA
        public static string METASDEVENDA_UTILIZARMOEDA
        {
            get
            {
                return "METASDEVENDA_UTILIZARMOEDA";
            }
        }
        #endregion

        #region METASDEVENDA_EXIBIRFILTROFABRICANTE
        public static string METASDEVENDA_EXIBIRFILTROFABRICANTE
        {
            get
            {
                return "METASDEVENDA_EXIBIRFILTROFABRICANTE";
            }
        }
        #endregion
        #region NOMENCLATURA_FILTROFABRICANTE
        public static string NOMENCLATURA_FILTROFABRICANTE
        {
            get
            {
                return "NOMENCLATURA_FILTROFABRICANTE";
            }
        }
        #endregion


        #region APLICATIVO
        public static string APLICATIVO
        {
            get
            {
                return "PARAM_APLICATIVO";
            }
        }
        #endregion

        #region SIMULACAOTROCA_HABILITARPRAZOS
        public static string SIMULACAOTROCA_HABILITARPRAZOS
        {
            get
            {
                return "SIMULACAOTROCA_HABILITARPRAZOS";
            }
        }
        #endregion

        #region NOMENCLATURA_GRAU_DE_INFLUENCIA
        public static string NOMENCLATURA_GRAU_DE_INFLUENCIA
        {
            get
            {
                return "NOMENCLATURA_GRAU_DE_INFLUENCIA";
            }
        }
        #endregion

        #region NOMENCLATURA_PEDIDOFINALIZADO_TRAVADO
        /// <summary>
        /// Nomenclatura para Pedido Travado.
        /// </summary>
        public static string NOMENCLATURA_PEDIDOFINALIZADO_TRAVADO
        {
            get
            {
                return "NOMENCLATURA_PEDIDOFINALIZADO_TRAVADO";
            }
        }
        #endregion

        #region PEDIDO_TIPODENEGOCIACAOPADRAO
        /// <summary>
        /// Tipo de negociaçăo padrăo a ser selecionada ao criar um novo pedido.
        /// </summary>
        public static string PEDIDO_TIPODENEGOCIACAOPADRAO
        {
            get
            {
                return "PEDIDO_TIPODENEGOCIACAOPADRAO";
            }
        }
        #endregion

        #region PEDIDO_DIASDEENTREGAPADRAO
        public static string PEDIDO_DIASDEENTREGAPADRAO
        {
            get
            {
                return "PEDIDO_DIASDEENTREGAPADRAO";
            }
        }
        #endregion

        #region PEDIDO_CAMPOFEIRA
        /// <summary>
        /// Colocar o campo feira como obrigatório
        /// </summary>
        public static string PEDIDO_CAMPOFEIRA
        {
            get
            {
                return "PEDIDO_CAMPOFEIRA";
            }
        }
        #endregion

        #region HABILITAR_COLETA_PONTO_GPS
        public static string HABILITAR_COLETA_PONTO_GPS
        {
            get
            {
                return "HABILITAR_COLETA_PONTO_GPS";
            }
        }
        #endregion

        #region BLOQUEAR_PEDIDO_CAMPOFEIRA
        /// <summary>
        /// bloquear  o campo feira preenchido no sistema 
        /// </summary>
        public static string BLOQUEAR_PEDIDO_CAMPOFEIRA
        {
            get
            {
                return "BLOQUEAR_PEDIDO_CAMPOFEIRA";
            }
        }
        #endregion


        #region PEDIDO_EXIBIR_INFORMACOES_COMMODITIES
        public static string PEDIDO_EXIBIR_INFORMACOES_COMMODITIES
        {
            get
            {
                return "PEDIDO_EXIBIR_INFORMACOES_COMMODITIES";
            }
        }
        #endregion

         #region PEDIDO_BLOQUEIA_PARCEIROSEMCHAVEERP
        public static string PEDIDO_BLOQUEIA_PARCEIROSEMCHAVEERP
        {
            get
            {
                return "PEDIDO_BLOQUEIA_PARCEIROSEMCHAVEERP";
            }
        }
        #endregion

        #region PEDIDO_HABILITARCAMPOFEIRA
        public static string PEDIDO_HABILITARCAMPOFEIRA
        {
            get
            {
                return "PEDIDO_HABILITARCAMPOFEIRA";
            }
        }
        #endregion 

        #region URL_DO_SISTEMA
        public static string URL_DO_SISTEMA
        {
            get
            {
                return "URL_DO_SISTEMA";
            }
        }
        #endregion

        #region EXIBIR_PREMIACAO_ITEMPEDIDO
        public static string EXIBIR_PREMIACAO_ITEMPEDIDO
        {
            get
            {
                return "EXIBIR_PREMIACAO_ITEMPEDIDO";
            }
        }
        #endregion

        #region EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO
        public static string EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO
        {
            get
            {
                return "EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO";
            }
        }
        #endregion

        #region EXIBIR_EMBALAGEM_ITEMPEDIDO
        public static string EXIBIR_EMBALAGEM_ITEMPEDIDO
        {
            get
            {
                return "EXIBIR_EMBALAGEM_ITEMPEDIDO";
            }
        }
        #endregion

        #region QUANTIDADEITENSPEDIDOBUSCAPRODUTO
        /// <summary>
        /// Quantidade de itens configurados na tela de busca de produto para serem importados para o pedido
        /// </summary>
        public static string QUANTIDADEITENSPEDIDOBUSCAPRODUTO
        {
            get
            {
                return "QUANTIDADEITENSPEDIDOBUSCAPRODUTO";
            }
        }
        #endregion

        #region SALVAR_ULTIMA_CONSULTA
        /// <summary>
        /// Retém as informaçőes da busca anterior
        /// </summary>
        public static string SALVAR_ULTIMA_CONSULTA
        {
            get
            {
                return "SALVAR_ULTIMA_CONSULTA";
            }
        }
        #endregion

        #region EXIBIR_ADICIONARMULTIPRODUTOS_ITEMPEDIDO
        public static string EXIBIR_ADICIONARMULTIPRODUTOS_ITEMPEDIDO
        {
            get
            {
                return "EXIBIR_ADICIONARMULTIPRODUTOS_ITEMPEDIDO";
            }
        }
        #endregion

        #region ENVIARSTATUSPEDIDOCONSULTOR
        public static string ENVIARSTATUSPEDIDOCONSULTOR
        {
            get
            {
                return "ENVIARSTATUSPEDIDOCONSULTOR";
            }
        }
        #endregion

        #region ENVIARSTATUSPEDIDOPARCEIRO
        public static string ENVIARSTATUSPEDIDOPARCEIRO
        {
            get
            {
                return "ENVIARSTATUSPEDIDOPARCEIRO";
            }
        }
        #endregion

        #region STATUSENVIARSTATUSPEDIDOPARCEIRO
        public static string STATUSENVIARSTATUSPEDIDOPARCEIRO
        {
            get
            {
                return "STATUSENVIARSTATUSPEDIDOPARCEIRO";
            }
        }
        #endregion

        #region PEDIDO_TIPONEGOCIACAO_VALIDACFOP
        public static string PEDIDO_TIPONEGOCIACAO_VALIDACFOP
        {
            get
            {
                return "PEDIDO_TIPONEGOCIACAO_VALIDACFOP";
            }
        }
        #endregion


        #region IDPROCESSO_APROVACAOPEDIDOS
        /// <summary>
        /// IDPROCESSO_APROVACAOPEDIDOS returns this same string, so both members address one
        /// setting.
        /// </summary>
        public static string PARAM_IDPROCESSO_APROVACAOPEDIDOS
        {
            get
            {
                return "PARAM_IDPROCESSO_APROVACAOPEDIDOS";
            }
        }
        #endregion

        #region PEDIDO_OCULTAR_COLUNA_CPFCNPJ
        public static string PEDIDO_OCULTAR_COLUNA_CPFCNPJ
        {
            get
            {
                return "PEDIDO_OCULTAR_COLUNA_CPFCNPJ";
            }
        }
        #endregion

        #region PEDIDO_OCULTAR_COLUNA_PESO
        public static string PEDIDO_OCULTAR_COLUNA_PESO
        {
            get
            {
                return "PEDIDO_OCULTAR_COLUNA_PESO";
            }
        }
        #endregion

        #region PEDIDO_HABILITAR_CONSULTA_AVANCADA
        public static string PEDIDO_HABILITAR_CONSULTA_AVANCADA
        {
            get
            {
                return "PEDIDO_HABILITAR_CONSULTA_AVANCADA";
            }
        }
        #endregion

        #region Calcular corretamente o valor do frete por item do pedido
        public static string PARAM_AJUSTAR_CALCULOS_FRETE
        {
            get
            {
                return "PARAM_AJUSTAR_CALCULOS_FRETE";
            }
        }
        #endregion

        #region Alterar nomenclatura de fixo do frete
        /// <summary>
        /// The same stored key is also returned by ALTERAR_NOMENCLATURA_FRETE. In the same way,
        /// PARAM_NOMENCLATURA_CIF and PARAM_NOMENCLATURA_FOB match NOMENCLATURA_CIF and
        /// NOMENCLATURA_FOB.
        /// </summary>
        public static string PARAM_ALTERAR_NOMENCLATURA_FRETE
        {
            get
            {
                return "PARAM_ALTERAR_NOMENCLATURA_FRETE";
            }
        }
        /// <summary>
        /// This returns the same key as NOMENCLATURA_CIF.
        /// </summary>
        public static string PARAM_NOMENCLATURA_CIF
        {
            get
            {
                return "PARAM_NOMENCLATURA_CIF";
            }
        }
        /// <summary>
        /// This returns the same key as NOMENCLATURA_FOB.
        /// </summary>
        public static string PARAM_NOMENCLATURA_FOB
        {
            get
            {
                return "PARAM_NOMENCLATURA_FOB";
            }
        }

        #endregion

        #region PARAM_NOMENCLATURA_VALOR_FRETE
        public static string PARAM_NOMENCLATURA_VALOR_FRETE
        {
            get
            {
                return "PARAM_NOMENCLATURA_VALOR_FRETE";
            }
        }
        #endregion

        #region PEDIDO_HABILITAROCAMPOVALORPARAEDICAONAABAFRETE
        public static string PEDIDO_HABILITAROCAMPOVALORPARAEDICAONAABAFRETE
        {
            get
            {
                return "PEDIDO_HABILITAROCAMPOVALORPARAEDICAONAABAFRETE";
            }
        }
        #endregion

        #region PEDIDO_FRETECIFNOTIFICARVALORZERADO
        public static string PEDIDO_FRETECIFNOTIFICARVALORZERADO
        {
            get
            {
                return "PEDIDO_FRETECIFNOTIFICARVALORZERADO";
            }
        }
        #endregion

        #region PEDIDO_ADICIONARINFOVALORCALCULADO
        public static string PEDIDO_ADICIONARINFOVALORCALCULADO
        {
            get
            {
                return "PEDIDO_ADICIONARINFOVALORCALCULADO";
            }
        }
        #endregion
        #region FORMATO_EXIBICAO_LATITUDE_LONGITUDE
        public static string FORMATO_EXIBICAO_LATITUDE_LONGITUDE
        {
            get
            {
                return "FORMATO_EXIBICAO_LATITUDE_LONGITUDE";
            }
        }
        #endregion
        #region PEDIDO_QUANTIDADEMAXIMAITENS
        /// <summary>
        /// Quantidade máxima de itens que podem ser inseridos no pedido
        /// </summary>
        public static string PEDIDO_QUANTIDADEMAXIMAITENS
        {
            get
            {
                return "PEDIDO_QUANTIDADEMAXIMAITENS";
            }
        }
        #endregion

        #region ATENDIMENTO_TIPODEATENDIMENTOPADRAO
        public static string ATENDIMENTO_TIPODEATENDIMENTOPADRAO
        {
            get
            {
                return "ATENDIMENTO_TIPODEATENDIMENTOPADRAO";
            }
        }
        #endregion

        #region ATENDIMENTO_EXIBIRDIASRETROREALIZARATENDIMENTO
        public static string ATENDIMENTO_EXIBIRDIASRETROREALIZARATENDIMENTO
        {
            get
            {
                return "ATENDIMENTO_EXIBIRDIASRETROREALIZARATENDIMENTO";
            }
        }
        #endregion

        #region ATENDIMENTO_QUANTDIASRETROREALIZARATENDIMENTO
        public static string ATENDIMENTO_QUANTDIASRETROREALIZARATENDIMENTO
        {
            get
            {
                return "ATENDIMENTO_QUANTDIASRETROREALIZARATENDIMENTO";
            }
        }
        #endregion

        #region ATENDIMENTO_VALIDARLOCALATENDIMENTOPARABLOQUEARDISTANCIA
        public static string ATENDIMENTO_VALIDARLOCALATENDIMENTOPARABLOQUEARDISTANCIA
        {
            get
            {
                return "ATENDIMENTO_VALIDARLOCALATENDIMENTOPARABLOQUEARDISTANCIA";
            }
        }
        #endregion

        #region ATENDIMENTO_EXIBIRFILTROCIDADES
        public static string ATENDIMENTO_EXIBIRFILTROCIDADES
        {
            get
            {
                return "ATENDIMENTO_EXIBIRFILTROCIDADES";
            }
        }
        #endregion

        #region ATENDIMENTO_BLOQUEARDATAINICIO
        public static string ATENDIMENTO_BLOQUEARDATAINICIO
        {
            get
            {
                return "ATENDIMENTO_BLOQUEARDATAINICIO";
            }
        }
        #endregion

        #region EXIBIR_TRF_PROPRIODISPONIVEL
        public static string EXIBIR_TRF_PROPRIODISPONIVEL
        {
            get
            {
                return "PARAM_EXIBIR_TRF_PROPRIODISPONIVEL";
            }
        }
        #endregion

        #region ASSISTENCIATECNICA_INFORMARNIVELTECNOLOGICOPLANTIO
        public static string ASSISTENCIATECNICA_INFORMARNIVELTECNOLOGICOPLANTIO
        {
            get
            {
                return "ASSISTENCIATECNICA_INFORMARNIVELTECNOLOGICOPLANTIO";
            }
        }
        #endregion

        #region ASSISTENCIATECNICA_CALCULATVOLUMEPLANOSAFRA
        public static string ASSISTENCIATECNICA_CALCULATVOLUMEPLANOSAFRA
        {
            get
            {
                return "ASSISTENCIATECNICA_CALCULATVOLUMEPLANOSAFRA";
            }
        }
        #endregion

        #region ASSISTENCIATECNICA_ESCALONAMENTOPLANOINSUMO
        public static string ASSISTENCIATECNICA_ESCALONAMENTOPLANOINSUMO
        {
            get
            {
                return "ASSISTENCIATECNICA_ESCALONAMENTOPLANOINSUMO";
            }
        }
        #endregion

        #region PLANOSAFRA_OCULTARPOTENCIAISEMDOLAR
        public static string PLANOSAFRA_OCULTARPOTENCIAISEMDOLAR
        {
            get
            {
                return "PLANOSAFRA_OCULTARPOTENCIAISEMDOLAR";
            }
        }
        #endregion

        #region E-mail

        #region EMAIL_ADM
        /// <summary>
        /// The e-mail keys in this region are looked up one by one. Server, port, SSL/TLS flags and
        /// credentials are separate entries, and nothing here checks that they agree.
        /// </summary>
        public static string EMAIL_ADM
        {
            get
            {
                return "EMAIL_ADM";
            }
        }
        #endregion

        #region EMAIL_ALERTA_PARCEIRO
        public static string EMAIL_ALERTA_PARCEIRO
        {
            get
            {
                return "EMAIL_ALERTA_PARCEIRO";
            }
        }
        #endregion

        #region EMAIL_ASSUNTO
        public static string EMAIL_ASSUNTO
        {
            get
            {
                return "EMAIL_ASSUNTO";
            }
        }
        #endregion

        #region EMAIL_AUTENTICAR
        public static string EMAIL_AUTENTICAR
        {
            get
            {
                return "EMAIL_AUTENTICAR";
            }
        }
        #endregion

        #region EMAIL_DESTINATARIO
        public static string EMAIL_DESTINATARIO
        {
            get
            {
                return "EMAIL_DESTINATARIO";
            }
        }
        #endregion

        #region EMAIL_DESTINATARIO_EXPORTACAO
        public static string EMAIL_DESTINATARIO_EXPORTACAO
        {
            get
            {
                return "EMAIL_DESTINATARIO_EXPORTACAO";
            }
        }
        #endregion
        #region EMAIL_HABILITADO
        public static string EMAIL_HABILITADO
        {
            get
            {
                return "EMAIL_HABILITADO";
            }
        }
        #endregion

        #region EMAIL_NOME_REMETENTE
        public static string EMAIL_NOME_REMETENTE
        {
            get
            {
                return "EMAIL_NOME_REMETENTE";
            }
        }
        #endregion

        #region EMAIL_REMETENTE
        public static string EMAIL_REMETENTE
        {
            get
            {
                return "EMAIL_REMETENTE";
            }
        }
        #endregion

        #region EMAIL_SENHA
        /// <summary>
        /// Only the key name lives here. The value stored under it is a credential.
        /// </summary>
        public static string EMAIL_SENHA
        {
            get
            {
                return "EMAIL_SENHA";
            }
        }
        #endregion

        #region EMAIL_SMTP
        public static string EMAIL_SMTP
        {
            get
            {
                return "EMAIL_SMTP";
            }
        }
        #endregion

        #region EMAIL_SMTP_PORT
        public static string EMAIL_SMTP_PORT
        {
            get
            {
                return "EMAIL_SMTP_PORT";
            }
        }
        #endregion

        #region EMAIL_SSL
        public static string EMAIL_SSL
        {
            get
            {
                return "EMAIL_SSL";
            }
        }
        #endregion

        #region EMAIL_SUPORTE
        public static string EMAIL_SUPORTE
        {
            get
            {
                return "EMAIL_SUPORTE";
            }
        }
        #endregion

        #region EMAIL_TLS
        public static string EMAIL_TLS
        {
            get
            {
                return "EMAIL_TLS";
            }
        }
        #endregion

        #region EMAIL_USUARIO
        public static string EMAIL_USUARIO
        {
            get
            {
                return "EMAIL_USUARIO";
            }
        }
        #endregion
        #endregion

        #region CHAVE_API
        /// <summary>
        /// The returned key keeps the "PARAM_" prefix that the member name leaves out.
        /// </summary>
        public static string CHAVE_API
        {
            get
            {
                return "PARAM_CHAVE_API";
            }
        }
        #endregion

        #region PROXY_SENHA
        /// <summary>
        /// Only the key name lives here. The value stored under it is a credential.
        /// </summary>
        public static string PROXY_SENHA
        {
            get
            {
                return "PARAM_PROXY_SENHA";
            }
        }
        #endregion

        #region PROXY_SERVIDOR
        public static string PROXY_SERVIDOR
        {
            get
            {
                return "PARAM_PROXY_SERVIDOR";
            }
        }
        #endregion

        #region PROXY_USUARIO
        public static string PROXY_USUARIO
        {
            get
            {
                return "PARAM_PROXY_USUARIO";
            }
        }
        #endregion

        #region VERSAOMINIMA
        /// <summary>
        /// There is a general minimum-version key plus one key per platform. They are distinct
        /// stored settings, and this class does not make one fall back to another.
        /// </summary>
        public static string VERSAOMINIMA
        {
            get
            {
                return "PARAM_VERSAOMINIMA";
            }
        }
        #endregion
      
        #region VERSAOMINIMA_ANDROID
        public static string VERSAOMINIMA_ANDROID
        {
            get
            {
                return "PARAM_VERSAOMINIMA_ANDROID";
            }
        }
        #endregion

        #region VERSAOMINIMA_IOS
        public static string VERSAOMINIMA_IOS
        {
            get
            {
                return "PARAM_VERSAOMINIMA_IOS";
            }
        }
        #endregion

        #region VERSAOMINIMA_WP
        public static string VERSAOMINIMA_WP
        {
            get
            {
                return "PARAM_VERSAOMINIMA_WP";
            }
        }
        #endregion

        #region CONFLITO_DE_CADASTROS
        public static string CONFLITO_DE_CADASTROS
        {
            get
            {
                return "CONFLITO_DE_CADASTROS";
            }
        }
        #endregion

        #region ANALITICO_URL_INTERNO
        public static string ANALITICO_URL_INTERNO
        {
            get
            {
                return "PARAM_ANALITICO_URL_INTERNO";
            }
        }
        #endregion

        #region ANALITICO_URL_EXTERNO
        public static string ANALITICO_URL_EXTERNO
        {
            get
            {
                return "PARAM_ANALITICO_URL_EXTERNO";
            }
        }
        #endregion

        #region ANALITICO_URL_INTEGRACAO_VALLERIX
        public static string ANALITICO_URL_INTEGRACAO_VALLERIX
        {
            get
            {
                return "PARAM_ANALITICO_URL_INTEGRACAO_VALLERIX";
            }
        }
        #endregion

        #region SIMULACAOTROCA_HABILITAPEDIDO
        public static string SIMULACAOTROCA_HABILITAPEDIDO
        {
            get
            {
                return "SIMULACAOTROCA_HABILITAPEDIDO";
            }
        }
        #endregion

        #region SIMULACAOTROCA_HABILITATRAVAPEDIDO
        public static string SIMULACAOTROCA_HABILITATRAVAPEDIDO
        {
            get
            {
                return "SIMULACAOTROCA_HABILITATRAVAPEDIDO";
            }
        }
        #endregion

        #region SIMULACAOTROCA_UFLOCALENTREGAIGUALFATURAMENTO
        public static string SIMULACAOTROCA_UFLOCALENTREGAIGUALFATURAMENTO
        {
            get
            {
                return "SIMULACAOTROCA_UFLOCALENTREGAIGUALFATURAMENTO";
            }
        }
        #endregion

        #region CONSULTATABELAPRECO_OCULTARCAMPOSADICIONAIS
        public static string CONSULTATABELAPRECO_OCULTARCAMPOSADICIONAIS
        {
            get
            {
                return "CONSULTATABELAPRECO_OCULTARCAMPOSADICIONAIS";
            }
        }
        #endregion

        #region MAQUINAUSADA_NIVEL_GRUPO
        public static string NIVEL_MAQUINA_GRUPO
        {
            get
            {
                return "PARAM_NIVEL_MAQUINA_GRUPO";
            }
        }
        #endregion

        #region MAQUINAUSADA_NIVEL_MARCA
        public static string NIVEL_MAQUINA_MARCA
        {
            get
            {
                return "PARAM_NIVEL_MAQUINA_MARCA";
            }
        }
        #endregion

        #region MAQUINAUSADA_NIVEL_LINHA
        public static string NIVEL_MAQUINA_LINHA
        {
            get
            {
                return "PARAM_NIVEL_MAQUINA_LINHA";
            }
        }
        #endregion

        #region MAQUINAUSADA_NIVEL_FAMILIA
        public static string NIVEL_MAQUINA_FAMILIA
        {
            get
            {
                return "PARAM_NIVEL_MAQUINA_FAMILIA";
            }
        }
        #endregion

        #region APROVACAOVIAGEM_TIPOAPROVACAO
        public static string APROVACAOVIAGEM_TIPOAPROVACAO
        {
            get
            {
                return "PARAM_APROVACAOVIAGEM_TIPOAPROVACAO";
            }
        }
        #endregion

        #region APROVACAOVIAGEM_TIPOAPROVACAOMODO
        /// <summary>
        /// The member name orders its words differently from the key. The stored key is
        /// "APROVACAOVIAGEM_MODO_TIPOAPROVACAO", and unlike the neighbouring approval key it has no
        /// "PARAM_" prefix.
        /// </summary>
        public static string APROVACAOVIAGEM_MODO_TIPOAPROVACAO
        {
            get
            {
                return "APROVACAOVIAGEM_MODO_TIPOAPROVACAO";
            }
        }
        #endregion

        #region APROVACAOVIAGEM_OCULTARCOPIAPOREMAIL
        public static string APROVACAOVIAGEM_OCULTARCOPIAPOREMAIL
        {
            get
            {
                return "PARAM_APROVACAOVIAGEM_OCULTARCOPIAPOREMAIL";
            }
        }
        #endregion

        #region EXIBIR_ALERTA_TITULOSVENCIDOS_PEDIDO
        public static string EXIBIR_ALERTA_TITULOSVENCIDOS_PEDIDO
        {
            get
            {
                return "EXIBIR_ALERTA_TITULOSVENCIDOS_PEDIDO";
            }
        }
        #endregion

        #region PREENCHER_LOCAL_FATURAMENTO_PEDIDO
        public static string PREENCHER_LOCAL_FATURAMENTO_PEDIDO
        {
            get
            {
                return "PREENCHER_LOCAL_FATURAMENTO_PEDIDO";
            }
        }
        #endregion

        #region ID_ULTIMA_FILIAL_USUARIO
        /// <summary>
        /// ID da filial preenchido na tela de Filial do Usuario
        /// </summary>
        public static string ID_ULTIMA_FILIAL_USUARIO
        {
            get
            {
                return "ID_ULTIMA_FILIAL_USUARIO";
            }
        }
        #endregion

        #region ID_ULTIMA_FILIAL_USUARIO_MOVEL
        /// <summary>
        /// ID da filial preenchido na tela de Filial do Usuario
        /// </summary>
        public static string ID_ULTIMA_FILIAL_USUARIO_MOVEL
        {
            get
            {
                return "ID_ULTIMA_FILIAL_USUARIO_MOVEL";
            }
        }
        #endregion

        #region PROPRIEDADE_DISTRIBUIRAREASENTREVINCULOSVIGENTES
        /// <summary>
        /// Novas propriedades săo preenchidas de acordo com a propriedade atual ligada pelo vinculo vigente.
        /// </summary>
        public static string PROPRIEDADE_DISTRIBUIRAREASENTREVINCULOSVIGENTES
        {
            get
            {
                return "PROPRIEDADE_DISTRIBUIRAREASENTREVINCULOSVIGENTES";
            }
        }
        #endregion

        #region PROPRIEDADE_EXIBIRAPENASLOCAISDEFATURAMENTOENTREGA
        /// <summary>
        /// Exibe na tela de propriedade, do parceiro, exibir apenas locais que sejam de faturamento ou entrega
        /// </summary>
        public static string PROPRIEDADE_EXIBIRAPENASLOCAISDEFATURAMENTOENTREGA
        {
            get
            {
                return "PROPRIEDADE_EXIBIRAPENASLOCAISDEFATURAMENTOENTREGA";
            }
        }
        #endregion

        #region PROPRIEDADE_BLOQUEARINFORMACAOEDICAOCIDADE
        /// <summary>
        /// Bloqueia a inserçăo e ediçăo da Propriedade com Local.
        /// </summary>
        public static string PROPRIEDADE_BLOQUEARINFORMACAOEDICAOCIDADE
        {
            get
            {
                return "PROPRIEDADE_BLOQUEARINFORMACAOEDICAOCIDADE";
            }
        }
        #endregion

        #region PROPRIEDADE_NAOVALIDARAREAPASTAGEM
        /// <summary>
        /// NĂŁo valida a área de pastagem.
        /// </summary>
        public static string PROPRIEDADE_NAOVALIDARAREAPASTAGEM
        {
            get
            {
                return "PROPRIEDADE_NAOVALIDARAREAPASTAGEM";
            }
        }
        #endregion

        #region PROPRIEDADE_TIPODEATENDIMENTOPADRAOCADASTROREBANHO
        /// <summary>
        /// Define o tipo de atendimento quando inserido um Cadastro Rebanho pelo Mobile.
        /// </summary>
        public static string PROPRIEDADE_TIPODEATENDIMENTOPADRAOCADASTROREBANHO
        {
            // The region opened above this member is closed only after
            // FILTRA_FILIAL_USUARIOPRODUTO, so the two members fold together in the editor. That
            // nesting has no effect at run time.
            get
            {
                return "PROPRIEDADE_TIPODEATENDIMENTOPADRAOCADASTROREBANHO";
            }
        }

        #region FILTRA_FILIAL_USUARIOPRODUTO
        /// <summary>
        /// Faz o filtro da filial do usuario na busca de produtos no tela de Parceiro na aba Area por cultura
        /// </summary>
        public static string FILTRA_FILIAL_USUARIOPRODUTO
        {
            get
            {
                return "FILTRA_FILIAL_USUARIOPRODUTO";
            }
        }
        #endregion
        #endregion

        #region TIPO_RELACIONAMENTO_CLASSE_USUARIOS
        public static string TIPO_RELACIONAMENTO_CLASSE_USUARIOS
        {
            get
            {
                return "TIPO_RELACIONAMENTO_CLASSE_USUARIOS";
            }
        }
        #endregion

        #region PLANEJAMENTO_AGENDA_COR1
        public static string PLANEJAMENTO_AGENDA_COR1
        {
            get
            {
                return "PLANEJAMENTO_AGENDA_COR1";
            }
        }
        #endregion

        #region PLANEJAMENTO_AGENDA_COR2
        public static string PLANEJAMENTO_AGENDA_COR2
        {
            get
            {
                return "PLANEJAMENTO_AGENDA_COR2";
            }
        }
        #endregion

        #region PLANEJAMENTO_AGENDA_COR3
        public static string PLANEJAMENTO_AGENDA_COR3
        {
            get
            {
                return "PLANEJAMENTO_AGENDA_COR3";
            }
        }
        #endregion

        #region PLANEJAMENTO_AGENDA_0_ATE
        /// <summary>
        /// PLANEJAMENTO_AGENDA_0_ATE, _DE and _DE_ATE are separate keys, and this class does not
        /// relate them to the three colour keys above.
        /// </summary>
        public static string PLANEJAMENTO_AGENDA_0_ATE
        {
            get
            {
                return "PLANEJAMENTO_AGENDA_0_ATE";
            }
        }
        #endregion

        #region PLANEJAMENTO_AGENDA_DE
        public static string PLANEJAMENTO_AGENDA_DE
        {
            get
            {
                return "PLANEJAMENTO_AGENDA_DE";
            }
        }
        #endregion

        #region PLANEJAMENTO_AGENDA_DE_ATE
        public static string PLANEJAMENTO_AGENDA_DE_ATE
        {
            get
            {
                return "PLANEJAMENTO_AGENDA_DE_ATE";
            }
        }
        #endregion

        #region ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL
        public static string ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL
        {
            get
            {
                return "ATENDIMENTO_EXIBIRCIDADENADESCRICAOLOCAL";
            }
        }
        #endregion

        #region VALIDAR_EXISTENCIA_VIAGEM_ABERTO
        /// <summary>
        /// Parametro usado para validar a existencia de viagem em aberta.
        /// </summary>
        public static string VALIDAR_EXISTENCIA_VIAGEM_ABERTO
        {
            get
            {
                return "VALIDAR_EXISTENCIA_VIAGEM_ABERTO";
            }
        }
        #endregion

        #region ATENDIMENTO_EXIBIRLOCALPROPRIEDADE
        /// <summary>
        /// Exibir na tela de atendimento, Local Propriedade e Busca Propriedade.
        /// </summary>
        public static string ATENDIMENTO_EXIBIRLOCALPROPRIEDADE
        {
            get
            {
                return "ATENDIMENTO_EXIBIRLOCALPROPRIEDADE";
            }
        }
        #endregion

        #region PREVISAODEVENDAS_LIMITEDESAFRA
        public static string PREVISAODEVENDAS_LIMITEDESAFRA
        {
            get
            {
                return "PREVISAODEVENDAS_LIMITEDESAFRA";
            }
        }
        #endregion

        #region AGENDA_HABILITARMENSAGEMNOVAAGENDA
        public static string AGENDA_HABILITARMENSAGEMNOVAAGENDA
        {
            get
            {
                return "AGENDA_HABILITARMENSAGEMNOVAAGENDA";
            }
        }
        #endregion

        #region AGENDA_HABILITARPARTICIPANTES
        public static string AGENDA_HABILITARPARTICIPANTES
        {
            get
            {
                return "AGENDA_HABILITARPARTICIPANTES";
            }
        }
        #endregion

        #region AGENDA_LIMITEDIASVINCULARATENDIMENTO
        public static string AGENDA_LIMITEDIASVINCULARATENDIMENTO
        {
            get
            {
                return "AGENDA_LIMITEDIASVINCULARATENDIMENTO";
            }
        }
        #endregion

        #region AGENDA_HABILITARABAMAPA
        /// <summary>
        /// Habilitar a aba Mapa caso seja IT ou usuario mestre
        /// </summary>
        public static string AGENDA_HABILITARABAMAPA
        {
            get
            {
                return "AGENDA_HABILITARABAMAPA";
            }
        }
        #endregion

        #region AGENDA_GEOLOCALIZACAO
        public static string AGENDA_GEOLOCALIZACAO
        {
            get
            {
                return "AGENDA_GEOLOCALIZACAO";
            }
        }
        #endregion

        #region PROPRIEDADE_DESCRICAOCAMPOPASTAGEM
        /// <summary>
        /// Parametro que armazena as informaçőes da descriçăo do campo pastagem que sşo exibidas na tela de propriedade
        /// </summary>
        public static string PROPRIEDADE_DESCRICAOCAMPOPASTAGEM
        {
            get
            {
                return "PROPRIEDADE_DESCRICAOCAMPOPASTAGEM";
            }
        }
        #endregion

        #region PREVISAODEVENDAS_TIPOLANCAMENTO
        public static string PREVISAODEVENDAS_TIPOLANCAMENTO
        {
            get
            {
                return "PREVISAODEVENDAS_TIPOLANCAMENTO";
            }
        }
        #endregion

        #region PREVISAODEVENDAS_TIPOQUANTIDADE
        public static string PREVISAODEVENDAS_TIPOQUANTIDADE
        {
            get
            {
                return "PREVISAODEVENDAS_TIPOQUANTIDADE";
            }
        }
        #endregion

        #region ABRIRNOVASAGENDAS_COMHORARIOSEMBRANCOS
        public static string ABRIRNOVASAGENDAS_COMHORARIOSEMBRANCOS
        {
            get
            {
                return "ABRIRNOVASAGENDAS_COMHORARIOSEMBRANCOS";
            }
        }
        #endregion

        #region REBANHO_HABILITAVALORPADRAOUA
        /// <summary>
        /// Exibe a UA com um valor preenchido automaticamente.
        /// </summary>
        public static string REBANHO_HABILITAVALORPADRAOUA
        {
            get
            {
                return "REBANHO_HABILITAVALORPADRAOUA";
            }
        }
        #endregion

        #region REBANHO_HABILITAPOTENCIALPLANTEL
        /// <summary>
        /// Exibe o campo PotencialPlantel 
        /// </summary>
        public static string REBANHO_HABILITAPOTENCIALPLANTEL
        {
            get
            {
                return "REBANHO_HABILITAPOTENCIALPLANTEL";
            }
        }
        #endregion

        #region REBANHO_VALORPADRAOUA
        /// <summary>
        /// Define o Valor unidade animal quando inserido em um cadastro rebanho.
        /// </summary>
        public static string REBANHO_VALORPADRAOUA
        {
            get
            {
                return "REBANHO_VALORPADRAOUA";
            }
        }
        #endregion

        #region REBANHO_HABILITASISTEMAPRODUCAO
        /// <summary>
        /// Exibe o autocomplete do sistema de produçăo
        /// </summary>
        public static string REBANHO_HABILITASISTEMAPRODUCAO
        {
            get
            {
                return "REBANHO_HABILITASISTEMAPRODUCAO";
            }
        }
        #endregion

        #region PREVISAODEVENDAS_PERMITIRAJUSTARVALOR
        /// <summary>
        /// Lliberar a aba de produtos e exportar o com os valores da tabela SafraFilialProduto
        /// </summary>
        public static string PREVISAODEVENDAS_PERMITIRAJUSTARVALOR
        {
            get
            {
                return "PREVISAODEVENDAS_PERMITIRAJUSTARVALOR";
            }
        }
        #endregion

        #region PREVISAODEVENDAS_ALTERARCASASDECIMAIS
        /// <summary>
        /// Possibilita a edicao da quantide de casas decimais que do TotalSaida do Planejamento (Previsăo de venda).
        /// Este apenas visual, sem interferencias nos pedidos.
        /// </summary>
        public static string PREVISAODEVENDAS_ALTERARCASASDECIMAIS
        {
            get
            {
                return "PREVISAODEVENDAS_ALTERARCASASDECIMAIS";
            }
        }
        #endregion

        #region PREVISAODEVENDAS_QUANTIDADECASASDECIMAIS
        /// <summary>
        /// Quantidade de casas decimais máximas exibidas na previsăo de venda
        /// </summary>
        public static string PREVISAODEVENDAS_QUANTIDADECASASDECIMAIS
        {
            get
            {
                return "PREVISAODEVENDAS_QUANTIDADECASASDECIMAIS";
            }
        }
        #endregion

        #region PREVISAODEVENDAS_GERARHISTORICO
        /// <summary>
        /// Gera historico no campo Descriçăo das atividades, sempre que realizar uma manipulaçăo do planejamento de vendas.
        /// </summary>
        public static string PREVISAODEVENDAS_GERARHISTORICO
        {
            get
            {
                return "PREVISAODEVENDAS_GERARHISTORICO";
            }
        }
        #endregion

        #region RELATORIO_DESPESAS_VIAGENS_FINALIZADAS
        public static string RELATORIO_DESPESAS_VIAGENS_FINALIZADAS
        {
            get
            {
                return "RELATORIO_DESPESAS_VIAGENS_FINALIZADAS";
            }
        }
        #endregion

        #region RELATORIO_DESPESAS_HABILITAR_VIAGENS
        public static string RELATORIO_DESPESAS_HABILITAR_VIAGENS
        {
            get
            {
                return "RELATORIO_DESPESAS_HABILITAR_VIAGENS";
            }
        }
        #endregion

        #region DESCRICAOLOCAL_EXIBIRFATURAMENTOENTREGANADESCRICAOLOCAL
        public static string DESCRICAOLOCAL_EXIBIRFATURAMENTOENTREGANADESCRICAOLOCAL
        {
            get
            {
                return "DESCRICAOLOCAL_EXIBIRFATURAMENTOENTREGANADESCRICAOLOCAL";
            }
        }
        #endregion

        #region CONDICAODEPAGAMENTO_TIPO
        public static string CONDICAODEPAGAMENTO_TIPO
        {
            get
            {
                return "CONDICAODEPAGAMENTO_TIPO";
            }
        }
        #endregion

        #region PACOTE_PLANOINSUMOS_RESTRINGIR_FILIAL
        public static string PACOTE_PLANOINSUMOS_RESTRINGIR_FILIAL
        {
            get
            {
                return "PACOTE_PLANOINSUMOS_RESTRINGIR_FILIAL";
            }
        }
        #endregion

        #region CONDICAOTABELAPRECO_HABILITAR_TROCA_CAMPANHA_COMISSAO
        public static string CONDICAOTABELAPRECO_HABILITAR_TROCA_CAMPANHA_COMISSAO
        {
            get
            {
                return "CONDICAOTABELAPRECO_HABILITAR_TROCA_CAMPANHA_COMISSAO";
            }
        }
        #endregion

        #region ACOMPANHAMENTOCOMISSOES_OBSERVACAO
        /// <summary>
        /// Obriga a inclusăo de obervaçăo nos processos do Acompanhamento das Comissőes
        /// </summary>
        public static string ACOMPANHAMENTOCOMISSOES_OBSERVACAO
        {
            get
            {
                return "ACOMPANHAMENTOCOMISSOES_OBSERVACAO";
            }
        }
        #endregion

        #region SIMULACAOTROCA_NOMENCLATURADOSE
        /// <summary>
        /// Nomenclatura que possibilita alteraçăo a exibiçăo na unidade do campo Dose no Plano de Insumo
        /// </summary>
        public static string SIMULACAOTROCA_NOMENCLATURADOSE
        {
            get
            {
                return "SIMULACAOTROCA_NOMENCLATURADOSE";
            }
        }
        #endregion

        #region GERAL_UNIDADEKG
        public static string GERAL_UNIDADEKG
        {
            get
            {
                return "GERAL_UNIDADEKG";
            }
        }
        #endregion

        #region GERAL_NOMENCLATURA_TIPONEGOCIACAO
        public static string GERAL_NOMENCLATURA_TIPONEGOCIACAO
        {
            get
            {
                return "GERAL_NOMENCLATURA_TIPONEGOCIACAO";
            }
        }
        #endregion

        #region GERAL_NOMENCLATURA_FILIALENTREGA
        public static string GERAL_NOMENCLATURA_FILIALENTREGA
        {
            get
            {
                return "GERAL_NOMENCLATURA_FILIALENTREGA";
            }
        }
        #endregion

        #region  GERAL_NOMENCLATURA_CLASSEPRODUTO
        public static string GERAL_NOMENCLATURA_CLASSEPRODUTO
        {
            get
            {
                return "GERAL_NOMENCLATURA_CLASSEPRODUTO";
            }
        }
        #endregion

        #region GERAL_NOMENCLATURA_DATAENTREGA
        public static string GERAL_NOMENCLATURA_DATAENTREGA
        {
            get
            {
                return "GERAL_NOMENCLATURA_DATAENTREGA";
            }
        }
        #endregion

        #region GERAL_NOMENCLATURA_FILIALPEDIDO
        public static string GERAL_NOMENCLATURA_FILIALPEDIDO
        {
            get
            {
                return "GERAL_NOMENCLATURA_FILIALPEDIDO";
            }
        }
        #endregion

        #region COTACAO_UNIDADEMEDIDA
        /// <summary>
        /// Habilita / desabilita edicao de Unidade de Medida das cotaçőes
        /// </summary>
        public static string COTACAO_UNIDADEMEDIDA
        {
            get
            {
                return "COTACAO_UNIDADEMEDIDA";
            }
        }
        #endregion

        #region COTACAO_CONDICAOPAGAMENTO
        /// <summary>
        /// Habilita / desabilita edicao de Condiçăo de Pagamento de cotaçőes
        /// </summary>
        public static string COTACAO_CONDICAOPAGAMENTO
        {
            get
            {
                return "COTACAO_CONDICAOPAGAMENTO";
            }
        }
        #endregion

        #region COTACAO_VALIDADECOTACAO
        /// <summary>
        /// Habilita / desabilita edicao de Validade de Cotaçăo, que irá para aprovaçăo
        /// </summary>
        public static string COTACAO_VALIDADECOTACAO
        {
            get
            {
                return "COTACAO_VALIDADECOTACAO";
            }
        }
        #endregion

        #region COTACAO_VALIDADEPEDIDO
        /// <summary>
        /// Habilita / desabilita edicao de Validade de Pedido, que irá para aprovaçăo
        /// </summary>
        public static string COTACAO_VALIDADEPEDIDO
        {
            get
            {
                return "COTACAO_VALIDADEPEDIDO";
            }
        }
        #endregion

        #region COTACAO_TIPODOCUMENTOCOBRANCA
        /// <summary>
        /// Habilita / desabilita edicao do Tipo de Documento de Cobraça, que irá para aprovaçăo
        /// </summary>
        public static string COTACAO_TIPODOCUMENTOCOBRANCA
        {
            get
            {
                return "COTACAO_TIPODOCUMENTOCOBRANCA";
            }
        }
        #endregion

        #region COTACAO_PROCESSO_APROVACAO
        /// <summary>
        /// Habilita / desabilita edicao do id + CodigoProcesso de aprovaçăo de cotaçăo/pedido
        /// </summary>
        public static string COTACAO_PROCESSO_APROVACAO
        {
            get
            {
                return "COTACAO_PROCESSO_APROVACAO";
            }
        }
        #endregion

        #region PEDIDO_COTACAO_LOCALFATURAMENTO_IGUAL_LOCALENTREGA
        /// <summary>
        /// Habilita / desabilita a verificaçăo se Local Faturamento seja igual ao local de entrega
        /// </summary>
        public static string PEDIDO_COTACAO_LOCALFATURAMENTO_IGUAL_LOCALENTREGA
        {
            get
            {
                return "PEDIDO_COTACAO_LOCALFATURAMENTO_IGUAL_LOCALENTREGA";
            }
        }
        #endregion

        #region PEDIDO_COTACAO_EXIBE_FILIAL
        /// <summary>
        /// Habilita / desabilita a Filial nas cotaçőes
        /// </summary>
        public static string PEDIDO_COTACAO_EXIBE_FILIAL
        {
            get
            {
                return "PEDIDO_COTACAO_EXIBE_FILIAL";
            }
        }
        #endregion

        #region PEDIDO_COTACAO_EXIBE_PERCENTUALCOMISSAOAGENTE
        public static string PEDIDO_COTACAO_EXIBE_PERCENTUALCOMISSAOAGENTE
        {
            get
            {
                return "PEDIDO_COTACAO_EXIBE_PERCENTUALCOMISSAOAGENTE";
            }
        }
        #endregion

        #region PEDIDO_COTACAO_EXIBE_VALORCOMISSAOAGENTE
        public static string PEDIDO_COTACAO_EXIBE_VALORCOMISSAOAGENTE
        {
            get
            {
                return "PEDIDO_COTACAO_EXIBE_VALORCOMISSAOAGENTE";
            }
        }
        #endregion

        #region PEDIDO_COTACAO_EXIBE_FRETEPORITEM
        /// <summary>
        /// Habilita / desabilita exibe frete por item
        /// </summary>
        public static string PEDIDO_COTACAO_EXIBE_FRETEPORITEM
        {
            get
            {
                return "PEDIDO_COTACAO_EXIBE_FRETEPORITEM";
            }
        }
        #endregion

        #region PEDIDO_COTACAO_EXIBE_FILIALENTREGA
        /// <summary>
        /// Habilita / desabilita exibe Filial Entrega
        /// </summary>
        public static string PEDIDO_COTACAO_EXIBE_FILIALENTREGA
        {
            get
            {
                return "PEDIDO_COTACAO_EXIBE_FILIALENTREGA";
            }
        }
        #endregion

        #region PEDIDO_COTACAO_EXIBE_LOCALCOBRANCA
        /// <summary>
        /// Habilita / desabilita Local de Cobraça
        /// </summary>
        public static string PEDIDO_COTACAO_EXIBE_LOCALCOBRANCA
        {
            get
            {
                return "PEDIDO_COTACAO_EXIBE_LOCALCOBRANCA";
            }
        }
        #endregion

        #region PEDIDO_COTACAO_EXIBE_DATAVALIDADE
        /// <summary>
        /// Habilita / desabilita Data Validade
        /// </summary>
        public static string PEDIDO_COTACAO_EXIBE_DATAVALIDADE
        {
            get
            {
                return "PEDIDO_COTACAO_EXIBE_DATAVALIDADE";
            }
        }
        #endregion

        #region PEDIDO_COTACAO_EXIBE_MOEDA
        /// <summary>
        /// Habilita / desabilita Moeda
        /// </summary>
        public static string PEDIDO_COTACAO_EXIBE_MOEDA
        {
            get
            {
                return "PEDIDO_COTACAO_EXIBE_MOEDA";
            }
        }
        #endregion

        public static string PEDIDO_COTACAO_EXIBE_EMBALAGEM
        {
            get
            {
                return "PEDIDO_COTACAO_EXIBE_EMBALAGEM";
            }
        }
        public static string PEDIDO_COTACAO_EXIBE_NAOAGRICOLA
        {
            get
            {
                return "PEDIDO_COTACAO_EXIBE_NAOAGRICOLA";
            }
        }
        public static string PEDIDO_COTACAO_CONTROLA_VALIDADE
        {
            get
            {
                return "PEDIDO_COTACAO_CONTROLA_VALIDADE";
            }
        }
        public static string PEDIDO_COTACAO_INFORMA_ITENS_FORMULADOR
        {
            get
            {
                return "PEDIDO_COTACAO_INFORMA_ITENS_FORMULADOR";
            }
        }
        public static string PEDIDO_COTACAO_EXIBE_CLASSEDEPRODUTO
        {
            get
            {
                return "PEDIDO_COTACAO_EXIBE_CLASSEDEPRODUTO";
            }
        }
        public static string PEDIDO_COTACAO_TIPO_NUMERACAO
        {
            get
            {
                return "PEDIDO_COTACAO_TIPO_NUMERACAO";
            }
        }
        public static string PEDIDO_COTACAO_PERMITE_INFORMAR_AGENTE
        {
            get
            {
                return "PEDIDO_COTACAO_PERMITE_INFORMAR_AGENTE";
            }
        }
        public static string PEDIDO_COTACAO_PERMITE_CANCELAR
        {
            get
            {
                return "PEDIDO_COTACAO_PERMITE_CANCELAR";
            }
        }
        public static string PEDIDO_COTACAO_PEDATENDIDO_EXIBE_NOME_CLIENTE
        {
            get
            {
                return "PEDIDO_COTACAO_PEDATENDIDO_EXIBE_NOME_CLIENTE";
            }
        }
        public static string PEDIDO_COTACAO_PEDATENDIDO_EXIBE_LOTE
        {
            get
            {
                return "PEDIDO_COTACAO_PEDATENDIDO_EXIBE_LOTE";
            }
        }
        public static string PEDIDO_COTACAO_PEDATENDIDO_EXIBE_LOCAL_REMESSA
        {
            get
            {
                return "PEDIDO_COTACAO_PEDATENDIDO_EXIBE_LOCAL_REMESSA";
            }
        }
        public static string TABELAPRECO_PORFILIAL_E_UFDESTINO
        {
            get
            {
                return "TABELAPRECO_PORFILIAL_E_UFDESTINO";
            }
        }
        public static string COMISSAO_SELETOR_TABELA_PRECO
        {
            get
            {
                return "COMISSAO_SELETOR_TABELA_PRECO";
            }
        }
        public static string PVTABELAPRECO_MAXITENSPAGINA
        {
            get
            {
                return "PVTABELAPRECO_MAXITENSPAGINA";
            }
        }
        public static string PVTABELAPRECO_MAXITENS
        {
            get
            {
                return "PVTABELAPRECO_MAXITENS";
            }
        }
        public static string TABELADEPRECO_EXIBIRDOLAR
        {
            get
            {
                return "TABELADEPRECO_EXIBIRDOLAR";
            }
        }
        public static string TABELADEPRECO_HABILITAREXCECAOCLASSEDEPRODUTO
        {
            get
            {
                return "TABELADEPRECO_HABILITAREXCECAOCLASSEDEPRODUTO";
            }
        }
        public static string TABELADEPRECO_HABILITARDATALIMITEANTECIPACAO
        {
            get
            {
                return "TABELADEPRECO_HABILITARDATALIMITEANTECIPACAO";
            }
        }
        public static string DESPESAVIAGEM_OCULTARPONTODEMILHAR
        {
            get
            {
                return "DESPESAVIAGEM_OCULTARPONTODEMILHAR";
            }
        }
        public static string VIAGEM_PREAPROVACAO
        {
            get
            {
                return "VIAGEM_PREAPROVACAO";
            }
        }
        public static string VIAGEM_FORNECEDOR_OBRIGATORIO
        {
            get
            {
                return "VIAGEM_FORNECEDOR_OBRIGATORIO";
            }
        }
        public static string DESPESAVIAGEM_PERMITEINFORMARRATEIO
        {
            get
            {
                return "DESPESAVIAGEM_PERMITEINFORMARRATEIO";
            }
        }
        public static string DESPESAVIAGEM_PERMITE_INFROMAR_LEIDOBEM
        {
            get
            {
                return "DESPESAVIAGEM_PERMITE_INFROMAR_LEIDOBEM";
            }
        }
        public static string DESPESAVIAGEM_PERMITEINFORMARMOEDA
        {
            get
            {
                return "DESPESAVIAGEM_PERMITEINFORMARMOEDA";
            }
        }
        public static string NOTIFICACAO_ANIVERSARIO
        {
            get
            {
                return "NOTIFICACAO_ANIVERSARIO";
            }
        }
        /// <summary>
        /// MOSTRARAREADENEGOCIONAAGENDAEATENDIMENTO returns this same string.
        /// </summary>
        public static string MOSTRAR_AREA_NEGOCIO_AGENDA_ATENDIMENTO
        {
            get
            {
                return "MOSTRAR_AREA_NEGOCIO_AGENDA_ATENDIMENTO";
            }
        }
        public static string IDATENDIMENTO_PRODUTOR
        {
            get
            {
                return "PARAM_IDATENDIMENTO_PRODUTOR";
            }
        }
        /// <summary>
        /// Only the key name lives here. The value stored under it is a credential.
        /// </summary>
        public static string SENHA_SERVER
        {
            get
            {
                return "SENHA_SERVER";
            }
        }
        public static string GOOGLEMAPS_BLOQUEARALTITUDE
        {
            get
            {
                return "GOOGLEMAPS_BLOQUEARALTITUDE";
            }
        }
        public static string VEICULO_NOMENCLATURARENAVAM
        {
            get
            {
                return "VEICULO_NOMENCLATURARENAVAM";
            }
        }
        public static string DESPESAVIAGEM_RELATORIO_MODELO
        {
            get
            {
                return "DESPESAVIAGEM_RELATORIO_MODELO";
            }
        }
        public static string TRANSMISSAODEBASE_DESABILITARCOMPACTACAOBANCODEDADOS
        {
            get
            {
                return "TRANSMISSAODEBASE_DESABILITARCOMPACTACAOBANCODEDADOS";
            }
        }
        public static string CONSULTATABELAPRECO_EXIBIRCUSTO
        {
            get
            {
                return "CONSULTATABELAPRECO_EXIBIRCUSTO";
            }
        }
        public static string NOMENCLATURA_TIPOANIMAL
        {
            get
            {
                return "NOMENCLATURA_TIPOANIMAL";
            }
        }
        public static string PLANOSAFRA_HABILITAROPCAOGERARPEDIDOPLANOSAFRA
        {
            get
            {
                return "PLANOSAFRA_HABILITAROPCAOGERARPEDIDOPLANOSAFRA";
            }
        }
        public static string PLANOSAFRA_RESTRINGIRSAFRAENIVELTECNOLOGICO
        {
            get
            {
                return "PLANOSAFRA_RESTRINGIRSAFRAENIVELTECNOLOGICO";
            }
        }
        public static string PLANOSAFRA_PERMITIRALTERACAOPLANOSAFRAOUTROUSUARIO
        {
            get
            {
                return "PLANOSAFRA_PERMITIRALTERACAOPLANOSAFRAOUTROUSUARIO";
            }
        }
        public static string PLANOSAFRA_PERMITEEDITARVALORINSUMOPLANOSAFRA
        {
            get
            {
                return "PLANOSAFRA_PERMITEEDITARVALORINSUMOPLANOSAFRA";
            }
        }
        public static string PLANOSAFRA_HABILITARCALCULADORADESEMENTES
        {
            get
            {
                return "PLANOSAFRA_HABILITARCALCULADORADESEMENTES";
            }
        }
        public static string PLANOSAFRA_BLOQUEAREDICAODAPRODUTVIDADEPREVISTA
        {
            get
            {
                return "PLANOSAFRA_BLOQUEAREDICAODAPRODUTVIDADEPREVISTA";
            }
        }
        public static string PLANOSAFRA_BLOQUEAREDICAODOPOTENCIALDEDCOMPRA
        {
            get
            {
                return "PLANOSAFRA_BLOQUEAREDICAODOPOTENCIALDEDCOMPRA";
            }
        }
        public static string PLANOSAFRA_NOMENCLATURADOCAMPOPOTENCIALDECOMPRA
        {
            get
            {
                return "PLANOSAFRA_NOMENCLATURADOCAMPOPOTENCIALDECOMPRA";
            }
        }
        public static string PLANOSAFRA_LIMITEPERCENTUALPORCLASSEAVISO
        {
            get
            {
                return "PLANOSAFRA_LIMITEPERCENTUALPORCLASSEAVISO";
            }
        }
        public static string PLANOSAFRA_BLOQUEARATUALIZACAODECALCULODOCAMPODOSEINSUMOS
        {
            get
            {
                return "PLANOSAFRA_BLOQUEARATUALIZACAODECALCULODOCAMPODOSEINSUMOS";
            }
        }
        public static string PLANOSAFRA_FORMATODEORIGINACAO
        {
            get
            {
                return "PLANOSAFRA_FORMATODEORIGINACAO";
            }
        }
        public static string CONTATO_CPF
        {
            get
            {
                return "CONTATO_CPF";
            }
        }
        public static string CONTATO_LOCAL
        {
            get
            {
                return "CONTATO_LOCAL";
            }
        }
        public static string CONTATO_GRAUINFLUENCIA
        {
            get
            {
                return "CONTATO_GRAUINFLUENCIA";
            }
        }
        public static string CONTATO_IDIOMA
        {
            get
            {
                return "CONTATO_IDIOMA";
            }
        }
        public static string CONTATO_ESTADOCIVIL
        {
            get
            {
                return "CONTATO_ESTADOCIVIL";
            }
        }
        public static string CONTATO_TIME
        {
            get
            {
                return "CONTATO_TIME";
            }
        }
        public static string CONTATO_HOBBY
        {
            get
            {
                return "CONTATO_HOBBY";
            }
        }
        public static string CONTATO_EMAIL
        {
            get
            {
                return "CONTATO_EMAIL";
            }
        }
        public static string CONTATO_EMAILALTERNATIVO
        {
            get
            {
                return "CONTATO_EMAILALTERNATIVO";
            }
        }
        public static string CONTATO_CARGO
        {
            get
            {
                return "CONTATO_CARGO";
            }
        }
        public static string CONTATO_DATANASCIMENTO
        {
            get
            {
                return "CONTATO_DATANASCIMENTO";
            }
        }
        public static string CONTATO_GRAUESCOLARIDADE
        {
            get
            {
                return "CONTATO_GRAUESCOLARIDADE";
            }
        }
        public static string CONTATO_OBSERVACAO
        {
            get
            {
                return "CONTATO_OBSERVACAO";
            }
        }
        public static string DESPESAVIAGEM_OBRIGAR_INFORMAR_DESPESA
        {
            get
            {
                return "DESPESAVIAGEM_OBRIGAR_INFORMAR_DESPESA";
            }
        }
        public static string CONSULTAPRODUTO_NOMENCLATURA_FABRICANTE
        {
            get
            {
                return "CONSULTAPRODUTO_NOMENCLATURA_FABRICANTE";
            }
        }
        public static string CONSULTAPRODUTO_HABILITAR_DATAVENCIMENTO
        {
            get
            {
                return "CONSULTAPRODUTO_HABILITAR_DATAVENCIMENTO";
            }
        }
        public static string CONSULTAPRODUTO_DESABILITAR_DESCRICAOFILIAL
        {
            get
            {
                return "CONSULTAPRODUTO_DESABILITAR_DESCRICAOFILIAL";
            }
        }
        public static string CONSULTAPRODUTO_DESABILITAR_DESCTABELAPRECO
        {
            get
            {
                return "CONSULTAPRODUTO_DESABILITAR_DESCTABELAPRECO";
            }
        }
        public static string CONSULTAPRODUTO_EXIBIR_MARGEM
        {
            get
            {
                return "CONSULTAPRODUTO_EXIBIR_MARGEM";
            }
        }
        public static string SINCRONIZACAO_TEMPO_INTERVALOVERIFICACAOREDE
        {
            get
            {
                return "SINCRONIZACAO_TEMPO_INTERVALOVERIFICACAOREDE";
            }
        }
        public static string SINCRONIZACAO_TEMPO_INTERVALOTENTATIVASSINCRONIZACAO
        {
            get
            {
                return "SINCRONIZACAO_TEMPO_INTERVALOTENTATIVASSINCRONIZACAO";
            }
        }
        public static string PROCESSOSEMREAISDOLAR_NIVELTECNOLOGICO
        {
            get
            {
                return "PROCESSOSEMREAISDOLAR_NIVELTECNOLOGICO";
            }
        }
        public static string PROCESSOSEMREAISDOLAR_PLANOSAFRA
        {
            get
            {
                return "PROCESSOSEMREAISDOLAR_PLANOSAFRA";
            }
        }
        public static string PROCESSOSEMREAISDOLAR_SEGMENTACAO
        {
            get
            {
                return "PROCESSOSEMREAISDOLAR_SEGMENTACAO";
            }
        }
        public static string PLANOSAFRA_GERARPEDIDOPARA
        {
            get
            {
                return "PLANOSAFRA_GERARPEDIDOPARA";
            }
        }
        public static string PLANOSAFRA_BLOQUEAREDICAOOUTROSPRODUTOSPEDIDO
        {
            get
            {
                return "PLANOSAFRA_BLOQUEAREDICAOOUTROSPRODUTOSPEDIDO";
            }
        }
        public static string PLANOSAFRA_BLOQUEAREDICAOQUANTIDADEPRODUTOPEDIDO
        {
            get
            {
                return "PLANOSAFRA_BLOQUEAREDICAOQUANTIDADEPRODUTOPEDIDO";
            }
        }
        public static string PLANOSAFRA_BLOQUEARADICAOEDICAOPRODUTOAPOSPEDIDOEXPORTADO
        {
            get
            {
                return "PLANOSAFRA_BLOQUEARADICAOEDICAOPRODUTOAPOSPEDIDOEXPORTADO";
            }
        }
        public static string ATIVAR_RUC
        {
            get
            {
                return "ATIVAR_RUC";
            }
        }
        public static string BLOQUEAREDICAO_CPF_CNPJ
        {
            get
            {
                return "PARAM_BLOQUEAREDICAO_CPF_CNPJ";
            }
        }
        /// <summary>
        /// The key text is spelled exactly as returned here. DESABILITAR_MASCARA_TELEFONE returns
        /// this same string, so both members resolve to one setting.
        /// </summary>
        public static string DESABILIAR_MASCARA_TELEFONE
        {
            get
            {
                return "DESABILIAR_MASCARA_TELEFONE";
            }
        }
        public static string DESABILITAR_MASCARA_CEP
        {
            get
            {
                return "DESABILITAR_MASCARA_CEP";
            }
        }
        public static string URL_WEBSERVICE_CADASTROCLIENTE
        {
            get
            {
                return "PARAM_URL_WEBSERVICE_CADASTROCLIENTE";
            }
        }
        public static string TIPOPARCEIRO_COR_PARCEIRO_SEM_TIPOPARCEIRO
        {
            get
            {
                return "TIPOPARCEIRO_COR_PARCEIRO_SEM_TIPOPARCEIRO";
            }
        }
        public static string NOMENCLATURA_TIPOPARCEIRO
        {
            get
            {
                return "NOMENCLATURA_TIPOPARCEIRO";
            }
        }
        public static string LANCAMENTO_DE_RECEITA
        {
            get
            {
                return "LANCAMENTO_DE_RECEITA";
            }
        }
        public static string RECEITA_OBRIGATORIA
        {
            get
            {
                return "RECEITA_OBRIGATORIA";
            }
        }
        public static string DESPESA_OBRIGATORIA
        {
            get
            {
                return "DESPESA_OBRIGATORIA";
            }
        }
        public static string EXIBIR_TIPO_PARCEIRO
        {
            get
            {
                return "EXIBIR_TIPO_PARCEIRO";
            }
        }
        public static string DIAS_ALERTA_PRE_VENCIMENTO_CADASTRO
        {
            get
            {
                return "DIAS_ALERTA_PRE_VENCIMENTO_CADASTRO";
            }
        }
        /// <summary>
        /// This member name and key contain the non-ASCII characters Ç and Ã. A stored key must
        /// match these exact characters, so lookups depend on the text being saved and compared
        /// with the same encoding.
        /// </summary>
        public static string OBRIGA_INFORMAR_APLICAÇÃO_EQUIPAMENTO
        {
            get
            {
                return "OBRIGA_INFORMAR_APLICAÇÃO_EQUIPAMENTO";
            }
        }
        public static string OBRIGA_INFORMAR_CHASSI_AVALIACAO_MAQUINA
        {
            get
            {
                return "OBRIGA_INFORMAR_CHASSI_AVALIACAO_MAQUINA";
            }
        }
        public static string DIAS_ALERTA_DAP
        {
            get
            {
                return "DIAS_ALERTA_DAP";
            }
        }
        public static string GESTAOOPORTUNIDADE_ALTERACAOSITUACAO
        {
            get
            {
                return "GESTAOOPORTUNIDADE_ALTERACAOSITUACAO";
            }
        }
        public static string GESTAOOPORTUNIDADE_EXIBIRCODIGOPRODUTO
        {
            get
            {
                return "GESTAOOPORTUNIDADE_EXIBIRCODIGOPRODUTO";
            }
        }
        public static string COTACAOPTAX_SAFRA
        {
            get
            {
                return "COTACAOPTAX_SAFRA";
            }
        }
        public static string IMPORTARARQUISHAPEFILE
        {
            get
            {
                return "IMPORTARARQUISHAPEFILE";
            }
        }
        public static string ATENDIMENTO_DIASRETROATIVOSEDITAR
        {
            get
            {
                return "ATENDIMENTO_DIASRETROATIVOSEDITAR";
            }
        }
        /// <summary>
        /// The member name is spelled out in full, but it returns "DESABILIAR_MASCARA_TELEFONE",
        /// the same key as DESABILIAR_MASCARA_TELEFONE.
        /// </summary>
        public static string DESABILITAR_MASCARA_TELEFONE
        {
            get
            {
                return "DESABILIAR_MASCARA_TELEFONE";
            }
        }
        public static string HABILITAR_LOG_JSON
        {
            get
            {
                return "HABILITAR_LOG_JSON";
            }
        }
        public static string LOG_RECUPERAR
        {
            get
            {
                return "LOG_RECUPERAR";
            }
        }
        public static string PEDIDO_COTACAO_EXIBE_TABELA_COMISSAO
        {
            get
            {
                return "PEDIDO_COTACAO_EXIBE_TABELA_COMISSAO";
            }
        }
        public static string PEDIDO_COTACAO_EXIBE_VALORES_FRETE
        {
            get
            {
                return "PEDIDO_COTACAO_EXIBE_VALORES_FRETE";
            }
        }
        public static string PEDIDO_COTACAO_EXIBE_VALOR_COMISSAO
        {
            get
            {
                return "PEDIDO_COTACAO_EXIBE_VALOR_COMISSAO";
            }
        }
        /// <summary>
        /// This returns "SALVAR_ULTIMA_CONSULTA", the same key as SALVAR_ULTIMA_CONSULTA. Despite
        /// the suffix in its name, it has no separate setting.
        /// </summary>
        public static string SALVAR_ULTIMA_CONSULTA_ITENS
        {
            get
            {
                return "SALVAR_ULTIMA_CONSULTA";
            }
        }
        public static string DRARATOR_MOBILE
        {
            get
            {
                return "DRARATOR_MOBILE";
            }
        }
        public static string EXIBIR_EXECUTESQL
        {
            get
            {
                return "PARAM_EXIBIR_EXECUTESQL";
            }
        }
        public static string NOMENCLATURA_CATEGORIA
        {
            get
            {
                return "NOMENCLATURA_CATEGORIA";
            }
        }
        public static string NOMENCLATURA_RACA
        {
            get
            {
                return "NOMENCLATURA_RACA";
            }
        }
        public static string UTILIZA_SEMAFORO
        {
            get
            {
                return "UTILIZA_SEMAFORO";
            }
        }
        public static string DIAS_PENDENTES_VERDE
        {
            get
            {
                return "DIAS_PENDENTES_VERDE";
            }
        }
        public static string DIAS_PENDENTES_AMARELO
        {
            get
            {
                return "DIAS_PENDENTES_AMARELO";
            }
        }
        public static string DIAS_PENDENTES_VERMELHO
        {
            get
            {
                return "DIAS_PENDENTES_VERMELHO";
            }
        }
        public static string PARAM_TIPO_DE_MARGEM_GERAL_DO_SISTEMA
        {
            get
            {
                return "PARAM_TIPO_DE_MARGEM_GERAL_DO_SISTEMA";
            }
        }
        public static string ETAPAPROCESSOQUANTIDADECASASDECIMAIS
        {
            get
            {
                return "ETAPAPROCESSOQUANTIDADECASASDECIMAIS";
            }
        }
        /// <summary>
        /// The member name leaves out the "PARAM_OPORTUNIDADE_" part of the stored key.
        /// </summary>
        public static string HABILITARSELETOR_GERARPEDIDO
        {
            get
            {
                return "PARAM_OPORTUNIDADE_HABILITARSELETOR_GERARPEDIDO";
            }
        }
        public static string TIPO_NEGOCIACAO_PADRAO
        {
            get
            {
                return "TIPO_NEGOCIACAO_PADRAO";
            }
        }
        public static string TIPO_DE_ATENDIMENTO_PADRAO_PEDIDO_VENDA
        {
            get
            {
                return "TIPO_DE_ATENDIMENTO_PADRAO_PEDIDO_VENDA";
            }
        }
        public static string OCULTAR_TIPO_DE_ATENDIMENTO_PEDIDO_VENDA
        {
            get
            {
                return "OCULTAR_TIPO_DE_ATENDIMENTO_PEDIDO_VENDA";
            }
        }
        public static string EXIBIR_HORAINICIO_DATATERMINO_HORATERMINO
        {
            get
            {
                return "EXIBIR_HORAINICIO_DATATERMINO_HORATERMINO";
            }
        }
        public static string MARGEMLUCRO_CONSIDERARFRETENOITEM
        {
            get
            {
                return "MARGEMLUCRO_CONSIDERARFRETENOITEM";
            }
        }
        public static string SIMULACAOTROCA_MENSAGEM_ALERTA_DE_FINALIZACAO
        {
            get
            {
                return "SIMULACAOTROCA_MENSAGEM_ALERTA_DE_FINALIZACAO";
            }
        }
        public static string MARGEMLUCRO_MARGEMPORITEM
        {
            get
            {
                return "MARGEMLUCRO_MARGEMPORITEM";
            }
        }
        public static string MARGEMLUCRO_MARGEMGERAL
        {
            get
            {
                return "MARGEMLUCRO_MARGEMGERAL";
            }
        }
        public static string MARGEMLUCRO_MARGEMPORCLASSEDEPRODUTOS
        {
            get
            {
                return "MARGEMLUCRO_MARGEMPORCLASSEDEPRODUTOS";
            }
        }
        public static string VERSAO_SINCRONIZADOR
        {
            get
            {
                return "VERSAO_SINCRONIZADOR";
            }
        }
        /// <summary>
        /// This returns the same key as PARAM_ALTERAR_NOMENCLATURA_FRETE.
        /// </summary>
        public static string ALTERAR_NOMENCLATURA_FRETE
        {
            get
            {
                return "PARAM_ALTERAR_NOMENCLATURA_FRETE";
            }
        }
        /// <summary>
        /// This returns the same key as PARAM_NOMENCLATURA_CIF.
        /// </summary>
        public static string NOMENCLATURA_CIF
        {
            get
            {
                return "PARAM_NOMENCLATURA_CIF";
            }
        }
        /// <summary>
        /// This returns the same key as PARAM_NOMENCLATURA_FOB.
        /// </summary>
        public static string NOMENCLATURA_FOB
        {
            get
            {
                return "PARAM_NOMENCLATURA_FOB";
            }
        }
        /// <summary>
        /// This returns the same key as PARAM_IDPROCESSO_APROVACAOPEDIDOS.
        /// </summary>
        public static string IDPROCESSO_APROVACAOPEDIDOS
        {
            get
            {
                return "PARAM_IDPROCESSO_APROVACAOPEDIDOS";
            }
        }
        public static string CANCELAMENTO_PEDIDO_FINALIZADO_NAOINTEGRADO
        {
            get
            {
                return "CANCELAMENTO_PEDIDO_FINALIZADO_NAOINTEGRADO";
            }
        }
        public static string PLANOSAFRA_EXIBIRCOLUNAPOTENCIALVOLUME
        {
            get
            {
                return "PLANOSAFRA_EXIBIRCOLUNAPOTENCIALVOLUME";
            }
        }
        public static string PLANEJAMENTOSERVICO_EXIBIR_POTENCIALVOL_E_FATURAMENTOVOL
        {
            get
            {
                return "PLANEJAMENTOSERVICO_EXIBIR_POTENCIALVOL_E_FATURAMENTOVOL";
            }
        }
        public static string PLANEJAMENTOSERVICO_HABILITAR_VALIDACAO_COBERTURA
        {
            get
            {
                return "PLANEJAMENTOSERVICO_HABILITAR_VALIDACAO_COBERTURA";
            }
        }
        public static string QUANTIDADE_CASAS_DECIMAIS_PEDIDOMULTISELECAO
        {
            get
            {
                return "QUANTIDADE_CASAS_DECIMAIS_PEDIDOMULTISELECAO";
            }
        }
        public static string MES_ANO_ENTREGA_FERTILIZANTES
        {
            get
            {
                return "MES_ANO_ENTREGA_FERTILIZANTES";
            }
        }
        public static string PERMITEAJUSTARVALORITENSESTOQUEPORPARCEIRO
        {
            get
            {
                return "PERMITEAJUSTARVALORITENSESTOQUEPORPARCEIRO";
            }
        }
        public static string ID_ULTIMO_IDFLUXOATIVIDADEACOMPANHAMENTO
        {
            get
            {
                return "ID_ULTIMO_IDFLUXOATIVIDADEACOMPANHAMENTO";
            }
        }
        public static string PEDIDOVENDA_QUANTIDADE_MINIMA_OBSERVACAO
        {
            get
            {
                return "PEDIDOVENDA_QUANTIDADE_MINIMA_OBSERVACAO";
            }
        }
        public static string PEDIDOVENDA_HABILITAR_OBRIGATORIEDADE_OBSERVACAO
        {
            get
            {
                return "PEDIDOVENDA_HABILITAR_OBRIGATORIEDADE_OBSERVACAO";
            }
        }
        public static string PEDIDOVENDA_HABILITAR_UTILIZACAO_COTA
        {
            get
            {
                return "PEDIDOVENDA_HABILITAR_UTILIZACAO_COTA";
            }
        }
        public static string PEDIDOVENDA_ENVIAR_EMAIL_PEDIDO_REABERTO_COTA
        {
            get
            {
                return "PEDIDOVENDA_ENVIAR_EMAIL_PEDIDO_REABERTO_COTA";
            }
        }
        public static string PEDIDOVENDA_ENVIAR_NOTIFICACAO_PEDIDO_REABERTO_COTA
        {
            get
            {
                return "PEDIDOVENDA_ENVIAR_NOTIFICACAO_PEDIDO_REABERTO_COTA";
            }
        }
        public static string PEDIDOVENDA_NUMERO_DIAS_INICIO_DATA_ENTREGA
        {
            get
            {
                return "PEDIDOVENDA_NUMERO_DIAS_INICIO_DATA_ENTREGA";
            }
        }
        public static string ID_ULTIMO_IDTIPODEATENDIMENTO_EXECUCAOSERVICO
        {
            get
            {
                return "ID_ULTIMO_IDTIPODEATENDIMENTO_EXECUCAOSERVICO";
            }
        }
        public static string DISPOSITIVOCONEHECIDOSINCRONIZACAOMOBILE
        {
            get
            {
                return "DISPOSITIVOCONEHECIDOSINCRONIZACAOMOBILE";
            }
        }
        public static string ACOMPANHAMENTOSAFRAULTIMOSLANCAMENTOS
        {
            get
            {
                return "ACOMPANHAMENTOSAFRAULTIMOSLANCAMENTOS";
            }
        }
        public static string VIAGEM_EXIBIR_DATATERMINO_NA_APROVACAO
        {
            get
            {
                return "VIAGEM_EXIBIR_DATATERMINO_NA_APROVACAO";
            }
        }
        public static string VIAGEM_EXIBIR_INFORMACOES_KM
        {
            get
            {
                return "VIAGEM_EXIBIR_INFORMACOES_KM";
            }
        }
        public static string INSUMOAPLICADO_BLOQUEIA_ATUALIZACAO_CAMPO_DOSE
        {
            get
            {
                return "INSUMOAPLICADO_BLOQUEIA_ATUALIZACAO_CAMPO_DOSE";
            }
        }
        public static string INSUMOAPLICADO_BLOQUEIA_EDICAO_CAMPO_QTD
        {
            get
            {
                return "INSUMOAPLICADO_BLOQUEIA_EDICAO_CAMPO_QTD";
            }
        }
        public static string SISTEMASEXTERNOS_AGROMETRIKA_USUARIO
        {
            get
            {
                return "SISTEMASEXTERNOS_AGROMETRIKA_USUARIO";
            }
        }
        /// <summary>
        /// Only the key name lives here. The value stored under it is a credential.
        /// </summary>
        public static string SISTEMASEXTERNOS_AGROMETRIKA_SENHA
        {
            get
            {
                return "SISTEMASEXTERNOS_AGROMETRIKA_SENHA";
            }
        }
        public static string FORNECEDOR_EXIBIRTIPOFORNECEDOR
        {
            get
            {
                return "FORNECEDOR_EXIBIRTIPOFORNECEDOR";
            }
        }
        public static string FORNECEDOR_EXIBIRSAFRA
        {
            get
            {
                return "FORNECEDOR_EXIBIRSAFRA";
            }
        }
        public static string FORNECEDOR_EXIBIRCLASSEDEPRODUTO
        {
            get
            {
                return "FORNECEDOR_EXIBIRCLASSEDEPRODUTO";
            }
        }
        public static string FORNECEDOR_EXIBICAO_CLASSEDEPRODUTO
        {
            get
            {
                return "FORNECEDOR_EXIBICAO_CLASSEDEPRODUTO";
            }
        }

        #region CONFIGURADOR_HABILITARTIPOMAQUINA
        /// <summary>
        /// Habilita se os produtos possuem ou nŃo a opcŃo de configurar o TipoMaquina.
        /// </summary>
        public static string CONFIGURADOR_HABILITARTIPOMAQUINA
        {
            get
            {
                return "CONFIGURADOR_HABILITARTIPOMAQUINA";
            }
        }
        #endregion

        #region INTEGRADORCHATUSUARIOADM
        public static string INTEGRADORCHATUSUARIOADM
        {
            get
            {
                return "INTEGRADORCHATUSUARIOADM";
            }
        }
        #endregion

        #region INTEGRADORCHATSENHAADM
        /// <summary>
        /// Only the key name lives here. The value stored under it is a credential.
        /// </summary>
        public static string INTEGRADORCHATSENHAADM
        {
            get
            {
                return "INTEGRADORCHATSENHAADM";
            }
        }
        #endregion

        #region INTEGRADORCHATURL
        public static string INTEGRADORCHATURL
        {
            get
            {
                return "INTEGRADORCHATURL";
            }
        }
        #endregion

        #region INTEGRADORCHATTIPO
        public static string INTEGRADORCHATTIPO
        {
            get
            {
                return "INTEGRADORCHATTIPO";
            }
        }
        #endregion

        #region OBRIGAR_PRODUTOCONCORRENTE_PARAOPORTUNIDADE_PERDIDA
        public static string OBRIGAR_PRODUTOCONCORRENTE_PARAOPORTUNIDADE_PERDIDA
        {
            get
            {
                return "OBRIGAR_PRODUTOCONCORRENTE_PARAOPORTUNIDADE_PERDIDA";
            }
        }
        #endregion

        #region CHAVE_INSTALACAO
        /// <summary>
        /// The licensing keys from here to URL_CENTRAL_LICENCIAMENTO are separate entries. This
        /// class keeps no link between them.
        /// </summary>
        public static string CHAVE_INSTALACAO
        {
            get
            {
                return "CHAVE_INSTALACAO";
            }
        }
        #endregion

        #region CHAVE_ATIVACAO
        public static string CHAVE_ATIVACAO
        {
            get
            {
                return "CHAVE_ATIVACAO";
            }
        }
        #endregion

        #region ULTIMO_CONTATO_CENTRAL
        public static string ULTIMO_CONTATO_CENTRAL
        {
            get
            {
                return "ULTIMO_CONTATO_CENTRAL";
            }
        }
        #endregion

        #region IDENTIFICACAO_CLIENTE_CENTRAL
        public static string IDENTIFICACAO_CLIENTE_CENTRAL
        {
            get
            {
                return "IDENTIFICACAO_CLIENTE_CENTRAL";
            }
        }
        #endregion

        #region DATAINICIO_TOLERANCIA_LICENCIAMENTO
        public static string DATAINICIO_TOLERANCIA_LICENCIAMENTO
        {
            get
            {
                return "DATAINICIO_TOLERANCIA_LICENCIAMENTO";
            }
        }
        #endregion

        #region URL_CENTRAL_LICENCIAMENTO
        public static string URL_CENTRAL_LICENCIAMENTO
        {
            get
            {
                return "URL_CENTRAL_LICENCIAMENTO";
            }
        }
        #endregion

        #region SEGMENTACAO_EXIBIR_POTENCIALFATURAMENTOANUAL
        /// <summary>
        /// Exibe a coluna Potencial de Faturamento Anual no relatório de exportaçăo da segmentaçăo. Valor do tipo boleano
        /// </summary>
        public static string SEGMENTACAO_EXIBIR_POTENCIALFATURAMENTOANUAL
        {
            get
            {
                return "SEGMENTACAO_EXIBIR_POTENCIALFATURAMENTOANUAL";
            }
        }
        #endregion

        #region PARCEIRO_NOMENCLATURA_EMAIL
        /// <summary>
        /// Nomenclatura do email da propriedade na tela de parceiro
        /// </summary>
        public static string PARCEIRO_NOMENCLATURA_EMAIL
        {
            get
            {
                return "PARCEIRO_NOMENCLATURA_EMAIL";
            }
        }
        #endregion

        #region PARCEIRO_EXIBICAO_EMAIL
        /// <summary>
        /// Exibiçăo do email da propriedade na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EXIBICAO_EMAIL
        {
            get
            {
                return "PARCEIRO_EXIBICAO_EMAIL";
            }
        }
        #endregion

        #region PARCEIRO_NOMENCLATURA_TELEFONEDETRABALHO
        /// <summary>
        /// Nomenclatura do telefone de trabalho na tela de parceiro
        /// </summary>
        public static string PARCEIRO_NOMENCLATURA_TELEFONEDETRABALHO
        {
            get
            {
                return "PARCEIRO_NOMENCLATURA_TELEFONEDETRABALHO";
            }
        }
        #endregion

        #region PARCEIRO_EXIBICAO_TELEFONEDETRABALHO
        /// <summary>
        /// Exibiçăo do telefone de trabalho na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EXIBICAO_TELEFONEDETRABALHO
        {
            get
            {
                return "PARCEIRO_EXIBICAO_TELEFONEDETRABALHO";
            }
        }
        #endregion

        #region PARCEIRO_EXIBICAO_OPERADORADOTELEFONEDETRABALHO
        /// <summary>
        ///  Exibiçăo da Operadora do telefone de trabalho na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EXIBICAO_OPERADORADOTELEFONEDETRABALHO
        {
            get
            {
                return "PARCEIRO_EXIBICAO_OPERADORADOTELEFONEDETRABALHO";
            }
        }
        #endregion

        #region PARCEIRO_NOMENCLATURA_TELEFONEDECELULAR
        /// <summary>
        /// Nomenclatura do telefone de celular na tela de parceiro
        /// </summary>
        public static string PARCEIRO_NOMENCLATURA_TELEFONEDECELULAR
        {
            get
            {
                return "PARCEIRO_NOMENCLATURA_TELEFONEDECELULAR";
            }
        }
        #endregion

        #region PARCEIRO_EXIBICAO_TELEFONEDECELULAR
        /// <summary>
        /// Exibiçăo do telefone de telefone de celular na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EXIBICAO_TELEFONEDECELULAR
        {
            get
            {
                return "PARCEIRO_EXIBICAO_TELEFONEDECELULAR";
            }
        }
        #endregion

        #region PARCEIRO_EXIBICAO_OPERADORADOTELEFONEDECELULAR
        /// <summary>
        /// Exibiçăo da Operadora do telefone de celular na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EXIBICAO_OPERADORADOTELEFONEDECELULAR
        {
            get
            {
                return "PARCEIRO_EXIBICAO_OPERADORADOTELEFONEDECELULAR";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALPADRAO
        /// <summary>
        /// Exibiçăo do campo Local Padrăo na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALPADRAO
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALPADRAO";
            }
        }
        #endregion

        #region PARCEIRO_EXIBICAOCPF
        /// <summary>
        /// Exibiçăo do campo CPF na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EXIBICAOCPF
        {
            get
            {
                return "PARCEIRO_EXIBICAOCPF";
            }
        }
        #endregion



        #region PARCEIRO_EDICAONOME
        /// <summary>
        /// Exibiçăo do campo Nome (Razao Social) na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAONOME
        {
            get
            {
                return "PARCEIRO_EDICAONOME";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOMATRICULA

        public static string PARCEIRO_EDICAOMATRICULA
        {
            get
            {
                return "PARCEIRO_EDICAOMATRICULA";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOATIVO
        /// <summary>
        /// Exibiçăo do campo Ativo na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOATIVO
        {
            get
            {
                return "PARCEIRO_EDICAOATIVO";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOCLIENTE
        /// <summary>
        /// Exibiçăo do campo Cliente na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOCLIENTE
        {
            get
            {
                return "PARCEIRO_EDICAOCLIENTE";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOPROSPECT
        /// <summary>
        /// Exibiçăo do campo Prospect na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOPROSPECT
        {
            get
            {
                return "PARCEIRO_EDICAOPROSPECT";
            }
        }
        #endregion

        #region PARCEIRO_EDICAODESCRICAO
        /// <summary>
        /// Exibiçăo do campo Descriçăo na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAODESCRICAO
        {
            get
            {
                return "PARCEIRO_EDICAODESCRICAO";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOEMAIL
        /// <summary>
        /// Exibiçăo do campo Email na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOEMAIL
        {
            get
            {
                return "PARCEIRO_EDICAOEMAIL";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOHOMEPAGE
        /// <summary>
        /// Exibiçăo do campo Homepage na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOHOMEPAGE
        {
            get
            {
                return "PARCEIRO_EDICAOHOMEPAGE";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOFACEBOOK
        /// <summary>
        /// Exibiçăo do campo Facebook na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOFACEBOOK
        {
            get
            {
                return "PARCEIRO_EDICAOFACEBOOK";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOINSTAGRAM
        /// <summary>
        /// Exibiçăo do campo Instagram na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOINSTAGRAM
        {
            get
            {
                return "PARCEIRO_EDICAOINSTAGRAM";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLINKEDIN
        /// <summary>
        /// Exibiçăo do campo Linkedin na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLINKEDIN
        {
            get
            {
                return "PARCEIRO_EDICAOLINKEDIN";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOPARCEIROSUPERIOR
        /// <summary>
        /// Exibiçăo do campo Parceiro Superior na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOPARCEIROSUPERIOR
        {
            get
            {
                return "PARCEIRO_EDICAOPARCEIROSUPERIOR";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOUTILIZAMAQUINASTERCEIRO
        /// <summary>
        /// Exibiçăo do campo Utiliza Máquinas de Terceiros na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOUTILIZAMAQUINASTERCEIRO
        {
            get
            {
                return "PARCEIRO_EDICAOUTILIZAMAQUINASTERCEIRO";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOPRESTAMAQUINASTERCEIRO
        /// <summary>
        /// Exibiçăo do campo Presta Máquinas para Terceiro na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOPRESTAMAQUINASTERCEIRO
        {
            get
            {
                return "PARCEIRO_EDICAOPRESTAMAQUINASTERCEIRO";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOOBSERVACAO
        /// <summary>
        /// Exibiçăo do campo Observaçăo na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOOBSERVACAO
        {
            get
            {
                return "PARCEIRO_EDICAOOBSERVACAO";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOTELEFONETRABALHO
        /// <summary>
        /// Exibiçăo do campo Telefone de Trabalho na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOTELEFONETRABALHO
        {
            get
            {
                return "PARCEIRO_EDICAOTELEFONETRABALHO";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOTELEFONEOPERADORATRABALHO
        /// <summary>
        /// Exibiçăo do campo Telefone de Trabalho na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOTELEFONEOPERADORATRABALHO
        {
            get
            {
                return "PARCEIRO_EDICAOTELEFONEOPERADORATRABALHO";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOTELEFONECELULAR
        /// <summary>
        /// Exibiçăo do campo Telefone de Celular na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOTELEFONECELULAR
        {
            get
            {
                return "PARCEIRO_EDICAOTELEFONECELULAR";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOTELEFONEOPERADORACELULAR
        /// <summary>
        /// Exibiçăo do campo Telefone de Celular na tela de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOTELEFONEOPERADORACELULAR
        {
            get
            {
                return "PARCEIRO_EDICAOTELEFONEOPERADORACELULAR";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALDESCRICAO
        /// <summary>
        /// Exibiçăo do campo Descriçăo na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALDESCRICAO
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALDESCRICAO";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALCIDADE
        /// <summary>
        /// Exibiçăo do campo Cidade na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALCIDADE
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALCIDADE";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALATIVO
        /// <summary>
        /// Exibiçăo do campo Ativo na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALATIVO
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALATIVO";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALDATAENDERECO
        /// <summary>
        /// Exibiçăo do campo Data de Endereço na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALDATAENDERECO
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALDATAENDERECO";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALENDERECO
        /// <summary>
        /// Exibiçăo do campo Endereço na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALENDERECO
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALENDERECO";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALBAIRRO
        /// <summary>
        /// Exibiçăo do campo Bairro na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALBAIRRO
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALBAIRRO";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALCEP
        /// <summary>
        /// Exibiçăo do campo Cep na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALCEP
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALCEP";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALEMAIL
        /// <summary>
        /// Exibiçăo do campo Email na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALEMAIL
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALEMAIL";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALTELEFONE
        /// <summary>
        /// Exibiçăo do campo Telefone na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALTELEFONE
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALTELEFONE";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALFAX
        /// <summary>
        /// Exibiçăo do campo Fax na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALFAX
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALFAX";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALLATITUDELONGITUDE
        /// <summary>
        /// Exibiçăo do campo Latitude/Longitude na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALLATITUDELONGITUDE
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALLATITUDELONGITUDE";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALDOCUMENTO
        /// <summary>
        /// Exibiçăo do campo Documento na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALDOCUMENTO
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALDOCUMENTO";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALNEMPREGADOS
        /// <summary>
        /// Exibiçăo do campo N° Empregados na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALNEMPREGADOS
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALNEMPREGADOS";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALESTADUAL
        /// <summary>
        /// Exibiçăo do campo Estadual na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALESTADUAL
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALESTADUAL";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALMUNICIPAL
        /// <summary>
        /// Exibiçăo do campo Municipal na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALMUNICIPAL
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALMUNICIPAL";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALFILIAL
        /// <summary>
        /// Exibiçăo do campo Filial na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALFILIAL
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALFILIAL";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALLOCALREFERENCIA
        /// <summary>
        /// Exibiçăo do campo Local de Referęncia na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALLOCALREFERENCIA
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALLOCALREFERENCIA";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALLOCALCOBRANCA
        /// <summary>
        /// Exibiçăo do campo Local de Cobrança na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALLOCALCOBRANCA
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALLOCALCOBRANCA";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALFATURAMENTOENTREGA
        /// <summary>
        /// Exibiçăo do campo Local de Faturamento na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALFATURAMENTOENTREGA
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALFATURAMENTOENTREGA";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALCOBRANCA
        /// <summary>
        /// Exibiçăo do campo Local de Cobrança na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALCOBRANCA
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALCOBRANCA";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOLOCALOBSERVACAO
        /// <summary>
        /// Exibiçăo do campo Observaçăo na tela de local de parceiro
        /// </summary>
        public static string PARCEIRO_EDICAOLOCALOBSERVACAO
        {
            get
            {
                return "PARCEIRO_EDICAOLOCALOBSERVACAO";
            }
        }
        #endregion

        #region PARCEIRO_HABILITARSELECAOREGIAOEMNOVOSLOCAIS
        /// <summary>
        /// Exibe o campo de preenchimento da Regiăo Geográfica no cadastro de locais.
        /// </summary>
        public static string PARCEIRO_HABILITARSELECAOREGIAOEMNOVOSLOCAIS
        {
            get
            {
                return "PARCEIRO_HABILITARSELECAOREGIAOEMNOVOSLOCAIS";
            }
        }
        #endregion

        #region PARCEIRO_NOMENCLATURA_TELEFONE_PESSOAJURIDICA
        /// <summary>
        /// Nomenclatura do campo Telefone - Pessoa Jurídica
        /// </summary>
        public static string PARCEIRO_NOMENCLATURA_TELEFONE_PESSOAJURIDICA
        {
            get
            {
                return "PARCEIRO_NOMENCLATURA_TELEFONE_PESSOAJURIDICA";
            }
        }
        #endregion

        #region PARCEIRO_EXIBICAO_TELEFONE_PESSOAJURIDICA
        /// <summary>
        /// Exibiçăo do campo Telefone - Pessoa Jurídica
        /// </summary>
        public static string PARCEIRO_EXIBICAO_TELEFONE_PESSOAJURIDICA
        {
            get
            {
                return "PARCEIRO_EXIBICAO_TELEFONE_PESSOAJURIDICA";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOTELEFONE_PESSOAJURIDICA
        /// <summary>
        /// Ediçăo do campo Telefone - Pessoa Jurídica
        /// </summary>
        public static string PARCEIRO_EDICAOTELEFONE_PESSOAJURIDICA
        {
            get
            {
                return "PARCEIRO_EDICAOTELEFONE_PESSOAJURIDICA";
            }
        }
        #endregion

        #region PARCEIRO_EXIBICAO_OPERADORATELEFONE_PESSOAJURIDICA
        /// <summary>
        /// Exibiçăo do campo Operadora Telefone - Pessoa Jurídica
        /// </summary>
        public static string PARCEIRO_EXIBICAO_OPERADORATELEFONE_PESSOAJURIDICA
        {
            get
            {
                return "PARCEIRO_EXIBICAO_OPERADORATELEFONE_PESSOAJURIDICA";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOOPERADORATELEFONE_PESSOAJURIDICA
        /// <summary>
        /// Ediçăo do campo Operadora Telefone - Pessoa Jurídica
        /// </summary>
        public static string PARCEIRO_EDICAOOPERADORATELEFONE_PESSOAJURIDICA
        {
            get
            {
                return "PARCEIRO_EDICAOOPERADORATELEFONE_PESSOAJURIDICA";
            }
        }
        #endregion

        #region PARCEIRO_NOMENCLATURA_TELEFONECELULAR_PESSOAJURIDICA
        /// <summary>
        /// Nomenclatura do campo Telefone Celular - Pessoa Jurídica
        /// </summary>
        public static string PARCEIRO_NOMENCLATURA_TELEFONECELULAR_PESSOAJURIDICA
        {
            get
            {
                return "PARCEIRO_NOMENCLATURA_TELEFONECELULAR_PESSOAJURIDICA";
            }
        }
        #endregion

        #region PARCEIRO_EXIBICAO_TELEFONECELULAR_PESSOAJURIDICA
        /// <summary>
        /// Exibiçăo do campo Telefone Celular - Pessoa Jurídica
        /// </summary>
        public static string PARCEIRO_EXIBICAO_TELEFONECELULAR_PESSOAJURIDICA
        {
            get
            {
                return "PARCEIRO_EXIBICAO_TELEFONECELULAR_PESSOAJURIDICA";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOTELEFONECELULAR_PESSOAJURIDICA
        /// <summary>
        /// Ediçăo do campo Telefone Celular - Pessoa Jurídica
        /// </summary>
        public static string PARCEIRO_EDICAOTELEFONECELULAR_PESSOAJURIDICA
        {
            get
            {
                return "PARCEIRO_EDICAOTELEFONECELULAR_PESSOAJURIDICA";
            }
        }
        #endregion

        #region PARCEIRO_EXIBICAO_OPERADORATELEFONECELULAR_PESSOAJURIDICA
        /// <summary>
        /// Exibiçăo do campo Operadora Telefone Celular - Pessoa Jurídica
        /// </summary>
        public static string PARCEIRO_EXIBICAO_OPERADORATELEFONECELULAR_PESSOAJURIDICA
        {
            get
            {
                return "PARCEIRO_EXIBICAO_OPERADORATELEFONECELULAR_PESSOAJURIDICA";
            }
        }
        #endregion

        #region PARCEIRO_EDICAOOPERADORATELEFONECELULAR_PESSOAJURIDICA
        /// <summary>
        /// Ediçăo do campo Operadora Telefone Celular - Pessoa Jurídica
        /// </summary>
        public static string PARCEIRO_EDICAOOPERADORATELEFONECELULAR_PESSOAJURIDICA
        {
            get
            {
                return "PARCEIRO_EDICAOOPERADORATELEFONECELULAR_PESSOAJURIDICA";
            }
        }
        #endregion

        #region CONTATO_CVC_NOMENCLATURA_TELEFONE
        /// <summary>
        /// Nomenclatura do campo Telefone no cadastro de contato no centro de valor de cliente
        /// </summary>
        public static string CONTATO_CVC_NOMENCLATURA_TELEFONE
        {
            get
            {
                return "CONTATO_CVC_NOMENCLATURA_TELEFONE";
            }
        }
        #endregion

        #region CONTATO_CVC_EXIBICAO_TELEFONE
        /// <summary>
        /// Exibiçăo do campo Telefone no cadastro de contato no centro de valor de cliente
        /// </summary>
        public static string CONTATO_CVC_EXIBICAO_TELEFONE
        {
            get
            {
                return "CONTATO_CVC_EXIBICAO_TELEFONE";
            }
        }
        #endregion

        #region CONTATO_CVC_EXIBICAO_OPERADORADOTELEFONE
        /// <summary>
        /// Exibiçăo do campo Operadora do Telefone no cadastro de contato no centro de valor de cliente
        /// </summary>
        public static string CONTATO_CVC_EXIBICAO_OPERADORADOTELEFONE
        {
            get
            {
                return "CONTATO_CVC_EXIBICAO_OPERADORADOTELEFONE";
            }
        }
        #endregion

        #region CONTATO_CVC_NOMENCLATURA_TELEFONE_ALT
        /// <summary>
        /// Nomenclatura do campo Telefone Alternativo no cadastro de contato no centro de valor de cliente
        /// </summary>
        public static string CONTATO_CVC_NOMENCLATURA_TELEFONE_ALT
        {
            get
            {
                return "CONTATO_CVC_NOMENCLATURA_TELEFONE_ALT";
            }
        }
        #endregion

        #region CONTATO_CVC_EXIBICAO_TELEFONE_ALT
        /// <summary>
        /// Exibiçăo do campo Telefone Alternativo no cadastro de contato no centro de valor de cliente
        /// </summary>
        public static string CONTATO_CVC_EXIBICAO_TELEFONE_ALT
        {
            get
            {
                return "CONTATO_CVC_EXIBICAO_TELEFONE_ALT";
            }
        }
        #endregion

        #region CONTATO_CVC_EXIBICAO_OPERADORADOTELEFONE_ALT
        /// <summary>
        /// Exibiçăo do campo Operadora do Telefone Alternativo no cadastro de contato no centro de valor de cliente
        /// </summary>
        public static string CONTATO_CVC_EXIBICAO_OPERADORADOTELEFONE_ALT
        {
            get
            {
                return "CONTATO_CVC_EXIBICAO_OPERADORADOTELEFONE_ALT";
            }
        }
        #endregion

        #region CONTATO_CVC_NOMENCLATURA_CELULAR
        /// <summary>
        /// Nomenclatura do campo Celular no cadastro de contato no centro de valor de cliente
        /// </summary>
        public static string CONTATO_CVC_NOMENCLATURA_CELULAR
        {
            get
            {
                return "CONTATO_CVC_NOMENCLATURA_CELULAR";
            }
        }
        #endregion

        #region CONTATO_CVC_EXIBICAO_CELULAR
        /// <summary>
        /// Exibiçăo do campo Celular no cadastro de contato no centro de valor de cliente
        /// </summary>
        public static string CONTATO_CVC_EXIBICAO_CELULAR
        {
            get
            {
                return "CONTATO_CVC_EXIBICAO_CELULAR";
            }
        }
        #endregion

        #region CONTATO_CVC_EXIBICAO_OPERADORADOCELULAR
        /// <summary>
        /// Exibiçăo do campo Operadora do Celular no cadastro de contato no centro de valor de cliente
        /// </summary>
        public static string CONTATO_CVC_EXIBICAO_OPERADORADOCELULAR
        {
            get
            {
                return "CONTATO_CVC_EXIBICAO_OPERADORADOCELULAR";
            }
        }
        #endregion

        #region CONTATO_CVC_NOMENCLATURA_CELULAR_ALT
        /// <summary>
        /// Nomenclatura do campo Celular Alternativo no cadastro de contato no centro de valor de cliente
        /// </summary>
        public static string CONTATO_CVC_NOMENCLATURA_CELULAR_ALT
        {
            get
            {
                return "CONTATO_CVC_NOMENCLATURA_CELULAR_ALT";
            }
        }
        #endregion

        #region CONTATO_CVC_EXIBICAO_CELULAR_ALT
        /// <summary>
        /// Exibiçăo do campo Celular Alternativo no cadastro de contato no centro de valor de cliente
        /// </summary>
        public static string CONTATO_CVC_EXIBICAO_CELULAR_ALT
        {
            get
            {
                return "CONTATO_CVC_EXIBICAO_CELULAR_ALT";
            }
        }
        #endregion

        #region 
        /// <summary>
        /// Exibiçăo do campo Operadora do Celular Alternativo no cadastro de contato no centro de valor de cliente
        /// </summary>
        public static string CONTATO_CVC_EXIBICAO_OPERADORADOCELULAR_ALT
        {
            get
            {
                return "CONTATO_CVC_EXIBICAO_OPERADORADOCELULAR_ALT";
            }
        }
        #endregion

        #region CONTATO_CVC_NOMENCLATURA_EMAIL_ALT
        /// <summary>
        /// Nomenclatura do campo E-mail Alternativo no cadastro de contato no centro de valor de cliente
        /// </summary>
        public static string CONTATO_CVC_NOMENCLATURA_EMAIL_ALT
        {
            get
            {
                return "CONTATO_CVC_NOMENCLATURA_EMAIL_ALT";
            }
        }
        #endregion

        #region CONTATO_CVC_EXIBICAO_EMAIL_ALT
        /// <summary>
        /// Exibiçăo do campo E-mail Alternativo no cadastro de contato no centro de valor de cliente
        /// </summary>
        public static string CONTATO_CVC_EXIBICAO_EMAIL_ALT
        {
            get
            {
                return "CONTATO_CVC_EXIBICAO_EMAIL_ALT";
            }
        }
        #endregion

        #region CONFIG_MASCARA_NUMERICA
        /// <summary>
        /// Mascara para valores numéricos
        /// </summary>
        public static string CONFIG_MASCARA_NUMERICA
        {
            get
            {
                return "CONFIG_MASCARA_NUMERICA";
            }
        }
        #endregion


        #region PRAZOCONSULTAPRECO
        public static string PRAZOCONSULTAPRECO
        {
            get
            {
                return "PRAZOCONSULTAPRECO";
            }
        }
        #endregion
		
        #region CLIENTE
        public static string CLIENTE
        {
            get
            {
                return "CLIENTE";
            }
        }
        #endregion
        #region NOMENCLATURA_FILIAL
        /// <summary>
        /// A nomenclatura para a Filial.
        /// </summary>
        public static string NOMENCLATURA_FILIAL
        {
            get
            {
                return "NOMENCLATURA_FILIAL";
            }
        }
        #endregion
        #region NUMERO_NIVEIS_CLASSES
        /// <summary>
        /// A quantidade de níveis para exibiçăo das classes da Consulta Tabela Preço..
        /// </summary>
        public static string NUMERO_NIVEIS_CLASSES
        {
            get
            {
                return "NUMERO_NIVEIS_CLASSES";
            }
        }
        #endregion
        #region RECORRENCIA_VISITA
        /// <summary>
        /// Propridade usada define a criaçăo de um atendimento de visita na data de retorno.
        /// </summary>
        public static string RECORRENCIA_VISITA
        {
            get
            {
                return "RECORRENCIA_VISITA";
            }
        }
        #endregion

        #region TAMANHO_IMAGEM
        /// <summary>
        /// Propriedade que varia o tamanho da imagem para ser informada/
        /// </summary>
        public static string TAMANHO_IMAGEM
        {
            get
            {
                return "TAMANHO_IMAGEM";
            }
        }
        #endregion

        #region TAMANHO_IMAGEM_PARCEIRO
        /// <summary>
        /// Propriedade que varia o tamanho da imagem para ser informada/
        /// </summary>
        public static string TAMANHO_IMAGEM_PARCEIRO
        {
            get
            {
                return "TAMANHO_IMAGEM_PARCEIRO";
            }
        }
        #endregion

        #region TAMANHO_IMAGEM_PIXEL
        /// <summary>
        /// Propriedade que varia o tamanho da imagem para ser informada.
        /// </summary>
        public static string TAMANHO_IMAGEM_PIXEL
        {
            get
            {
                return "TAMANHO_IMAGEM_PIXEL";
            }
        }
        #endregion

        #region TAMANHO_IMAGEM_QUALIDADE
        public static string TAMANHO_IMAGEM_QUALIDADE
        {
            get
            {
                return "TAMANHO_IMAGEM_QUALIDADE";
            }
        }
        #endregion

        #region EXIBIR_VEICULO_POR

        /// <summary>
        /// Exibiçăo linked de propriedade.
        /// </summary>
        public static string EXIBIR_VEICULO_POR
        {
            get
            {
                return "EXIBIR_VEICULO_POR";
            }
        }
        #endregion

        #region LIMITE_DIAS_CRIACAO_VIAGEM

        /// <summary>
        /// Paramętro usado para limitar os dias de criaçăo de uma viagem. 
        /// </summary>
        public static string LIMITE_DIAS_CRIACAO_VIAGEM
        {
            get
            {
                return "LIMITE_DIAS_CRIACAO_VIAGEM";
            }
        }
        #endregion

        #region ID_DESPESA_COMBUSTIVEL

        /// <summary>
        /// Paramero que informa o id da despesa de combustivel.
        /// </summary>
        public static string ID_DESPESA_COMBUSTIVEL
        {
            get
            {
                return "ID_DESPESA_COMBUSTIVEL";
            }
        }
        #endregion

        #region NOMENCLATURA_PARCEIRO_GERAL

        /// <summary>
        /// Use esta propriedade para definir a nomenclatura para o campo Parceiro Geral, no atendimento de visita tipo Profissional Técnico.
        /// </summary>
        public static string NOMENCLATURA_PARCEIRO_GERAL
        {
            get
            {
                return "NOMENCLATURA_PARCEIRO_GERAL";
            }
        }
        #endregion

        #region NOMENCLATURA_PARCEIRO_ASSTECNICA

        /// <summary>
        /// Use esta propriedade para definir a nomenclatura para o campo Parceiro Assistencia Técnica, no atendimento de visita tipo Profissional Técnico.
        /// </summary>
        public static string NOMENCLATURA_PARCEIRO_ASSTECNICA
        {
            get
            {
                return "NOMENCLATURA_PARCEIRO_ASSTECNICA";
            }
        }
        #endregion

        #region AREA

        /// <summary>
        /// Use esta propriedade para definir se no plantio de vistoria o campo área será obrigatório.
        /// </summary>
        public static string AREA
        {
            get
            {
                return "AREA";
            }
        }
        #endregion

        #region PRODUTIVIDADE

        /// <summary>
        /// Use esta propriedade para definir se no plantio de vistoria o campo produtividade será obrigatório.
        /// </summary>
        public static string PRODUTIVIDADE
        {
            get
            {
                return "PRODUTIVIDADE";
            }
        }
        #endregion

        #region ESPACAMENTO

        /// <summary>
        /// Use esta propriedade para definir se no plantio de vistoria o campo espaçamento será obrigatório.
        /// </summary>
        public static string ESPACAMENTO
        {
            get
            {
                return "ESPACAMENTO";
            }
        }
        #endregion

        #region SEMEADURA

        /// <summary>
        /// Use esta propriedade para definir se no plantio de vistoria o campo semeadura será obrigatório.
        /// </summary>
        public static string SEMEADURA
        {
            get
            {
                return "SEMEADURA";
            }
        }
        #endregion

        #region SEMEADURAAREA

        /// <summary>
        /// Use esta propriedade para definir se no plantio de vistoria o campo semeadura será obrigatório.
        /// </summary>
        public static string SEMEADURAAREA
        {
            get
            {
                return "SEMEADURAAREA";
            }
        }
        #endregion

        #region TITULO_RELATORIO_LAUDOVISTORIA

        /// <summary>
        /// Use esta propriedade para alterar o título do relatório Laudo Vistoria.
        /// </summary>
        public static string TITULO_RELATORIO_LAUDOVISTORIA
        {
            get
            {
                return "TITULO_RELATORIO_LAUDOVISTORIA";
            }
        }
        #endregion

        #region IDGRUPOPARCEIRO_LAUDOVISTORIA

        /// <summary>
        /// Use esta propriedade para filtrar os parceiros do local do relatório Laudo Vistoria.
        /// </summary>
        public static string IDGRUPOPARCEIRO_LAUDOVISTORIA
        {
            get
            {
                return "IDGRUPOPARCEIRO_LAUDOVISTORIA";
            }
        }
        #endregion

        #region TEMPO_COLETA_PONTO_USUARIO
        /// <summary>
        /// Use esta propriedade para obter a frequęncia na qual o ponto do usuário serč capturado.
        /// </summary>
        public static string TEMPO_COLETA_PONTO_USUARIO
        {
            get
            {
                return "TEMPO_COLETA_PONTO_USUARIO";
            }
        }
        #endregion

        #region TEMPO_SINCRONIZACAO
        /// <summary>
        /// Use esta propriedade para obter a frequęncia na sincronizaçăo automática no aplicativo.
        /// </summary>
        public static string TEMPO_SINCRONIZACAO
        {
            get
            {
                return "TEMPO_SINCRONIZACAO";
            }
        }
        #endregion

        #region VISTORIA_EXIBICAO_PLANOCULTIVO
        /// <summary>
        /// Exibiçăo do campo plano de cultivo na tela de vistoria
        /// </summary>
        public static string VISTORIA_EXIBICAO_PLANOCULTIVO
        {
            get
            {
                return "VISTORIA_EXIBICAO_PLANOCULTIVO";
            }
        }
        #endregion
        #region VISTORIA_EXIBICAO_STAND
        /// <summary>
        /// Exibiçăo do campo Stand na tela de vistoria
        /// </summary>
        public static string VISTORIA_EXIBICAO_STAND
        {
            get
            {
                return "VISTORIA_EXIBICAO_STAND";
            }
        }
        #endregion
        #region VISTORIA_EXIBICAO_UNIFORMIDADE
        /// <summary>
        /// Exibiçăo do campo Uniformidade na tela de vistoria
        /// </summary>
        public static string VISTORIA_EXIBICAO_UNIFORMIDADE
        {
            get
            {
                return "VISTORIA_EXIBICAO_UNIFORMIDADE";
            }
        }
        #endregion
        #region VISTORIA_EXIBICAO_DESENVOLVIMENTO
        /// <summary>
        /// Exibiçăo do campo Desenvovimento na tela de vistoria
        /// </summary>
        public static string VISTORIA_EXIBICAO_DESENVOLVIMENTO
        {
            get
            {
                return "VISTORIA_EXIBICAO_DESENVOLVIMENTO";
            }
        }
        #endregion
        #region VISTORIA_EXIBICAO_ESTADIO
        /// <summary>
        /// Exibiçăo do campo Estadio na tela de vistoria
        /// </summary>
        public static string VISTORIA_EXIBICAO_ESTADIO
        {
            get
            {
                return "VISTORIA_EXIBICAO_ESTADIO";
            }
        }
        #endregion
        #region VISTORIA_EXIBICAO_PREVISAOCOLHEITA
        /// <summary>
        /// Exibiçăo do campo Previsăo Colheita na tela de vistoria
        /// </summary>
        public static string VISTORIA_EXIBICAO_PREVISAOCOLHEITA
        {
            get
            {
                return "VISTORIA_EXIBICAO_PREVISAOCOLHEITA";
            }
        }
        #endregion
        #region VISTORIA_EXIBICAO_GERMINACAO
        /// <summary>
        /// Exibiçăo do campo Germinaçăo na tela de vistoria
        /// </summary>
        public static string VISTORIA_EXIBICAO_GERMINACAO
        {
            get
            {
                return "VISTORIA_EXIBICAO_GERMINACAO";
            }
        }
        #endregion
        #region VISTORIA_EXIBICAO_STANDQUANTIDADE
        /// <summary>
        /// Exibiçăo do campo Quantidade Stand na tela de vistoria
        /// </summary>
        public static string VISTORIA_EXIBICAO_STANDQUANTIDADE
        {
            get
            {
                return "VISTORIA_EXIBICAO_STANDQUANTIDADE";
            }
        }
        #endregion
        #region VISTORIA_EXIBICAO_OBSERVACAO
        /// <summary>
        /// Exibiçăo do campo Observaçăo na tela de vistoria
        /// </summary>
        public static string VISTORIA_EXIBICAO_OBSERVACAO
        {
            get
            {
                return "VISTORIA_EXIBICAO_OBSERVACAO";
            }
        }
        #endregion
        #region VISTORIA_OBSERVACAO_CARACTERESMINIMOS
        public static string VISTORIA_OBSERVACAO_CARACTERESMINIMOS
        {
            get
            {
                return "VISTORIA_OBSERVACAO_CARACTERESMINIMOS";
            }
        }
        #endregion
        #region VISTORIA_EXIBICAO_PLANTASPORMETRO
        public static string VISTORIA_EXIBICAO_PLANTASPORMETRO
        {
            get
            {
                return "VISTORIA_EXIBICAO_PLANTASPORMETRO";
            }
        }
        #endregion
        #region VISTORIA_EXIBICAO_IMAGEM
        /// <summary>
        /// Exibiçăo do campo Imagem na tela de vistoria
        /// </summary>
        public static string VISTORIA_EXIBICAO_IMAGEM
        {
            get
            {
                return "VISTORIA_EXIBICAO_IMAGEM";
            }
        }
        #endregion
        #region VISTORIA_EXIBICAO_IMAGEMQTDMINIMA
        /// <summary>
        /// Exibiçăo opcional de imagens obrigatórias, 0 desabilita validaçăo
        /// </summary>
        public static string VISTORIA_EXIBICAO_IMAGEMQTDMINIMA
        {
            get
            {
                return "VISTORIA_EXIBICAO_IMAGEMQTDMINIMA";
            }
        }
        #endregion

        #region COLHEITA_EXIBICAO_PLANOCULTIVO
        /// <summary>
        /// Exibiçăo do campo Plano Cultivo na tela de colheita
        /// </summary>
        public static string COLHEITA_EXIBICAO_PLANOCULTIVO
        {
            get
            {
                return "COLHEITA_EXIBICAO_PLANOCULTIVO";
            }
        }
        #endregion

        #region COLHEITA_EXIBICAO_STAND
        /// <summary>
        /// Exibiçăo do campo Stand na tela de colheita
        /// </summary>
        public static string COLHEITA_EXIBICAO_STAND
        {
            get
            {
                return "COLHEITA_EXIBICAO_STAND";
            }
        }
        #endregion

        #region COLHEITA_EXIBICAO_DATAINICIODATATERMINO
        /// <summary>
        /// Exibiçăo dos campos DataInicio e DataTermino na tela de colheita
        /// </summary>
        public static string COLHEITA_EXIBICAO_DATAINICIODATATERMINO
        {
            get
            {
                return "COLHEITA_EXIBICAO_DATAINICIODATATERMINO";
            }
        }
        #endregion

        #region COLHEITA_EXIBICAO_PLANTASPORMETRO
        /// <summary>
        /// Exibiçăo do campo PlantasPorMetro na tela de colheita
        /// </summary>
        public static string COLHEITA_EXIBICAO_PLANTASPORMETRO
        {
            get
            {
                return "COLHEITA_EXIBICAO_PLANTASPORMETRO";
            }
        }
        #endregion

        #region COLHEITA_EXIBICAO_OBSERVACAO
        /// <summary>
        /// Exibiçăo do campo Observaçăo na tela de colheita
        /// </summary>
        public static string COLHEITA_EXIBICAO_OBSERVACAO
        {
            get
            {
                return "COLHEITA_EXIBICAO_OBSERVACAO";
            }
        }
        #endregion

        #region COLHEITA_OBSERVACAO_CARACTERESMINIMOS
        public static string COLHEITA_OBSERVACAO_CARACTERESMINIMOS
        {
            get
            {
                return "COLHEITA_OBSERVACAO_CARACTERESMINIMOS";
            }
        }
        #endregion

        #region COLHEITA_EXIBICAO_IMAGEM
        /// <summary>
        /// Exibiçăo do campo Imagem na tela de colheita
        /// </summary>
        public static string COLHEITA_EXIBICAO_IMAGEM
        {
            get
            {
                return "COLHEITA_EXIBICAO_IMAGEM";
            }
        }
        #endregion

        #region COLHEITA_EXIBICAO_DECENDIO
        /// <summary>
        /// Exibiçăo do campo Decendio na tela de colheita
        /// </summary>
        public static string COLHEITA_EXIBICAO_DECENDIO
        {
            get
            {
                return "COLHEITA_EXIBICAO_DECENDIO";
            }
        }
        #endregion

        #region COLHEITA_DECENDIOS_ANTERIORES_BLOQUEADOS
        /// <summary>
        /// Bloqueia decendios anteriores ao exibido no aplicativo
        /// </summary>
        public static string COLHEITA_DECENDIOS_ANTERIORES_BLOQUEADOS
        {
            get
            {
                return "COLHEITA_DECENDIOS_ANTERIORES_BLOQUEADOS";
            }
        }
        #endregion
        #region COLHEITA_EXIBICAO_IMAGEMQTDMINIMA
        /// <summary>
        /// Exibiçăo opcional de imagens obrigatórias, 0 desabilita validaçăo
        /// </summary>
        public static string COLHEITA_EXIBICAO_IMAGEMQTDMINIMA
        {
            get
            {
                return "COLHEITA_EXIBICAO_IMAGEMQTDMINIMA";
            }
        }
        #endregion

        #region REGRA_APROVACAO_SOLICITACAO_ESQUECIMENTO

        /// <summary>
        /// Use esta propridade para definir se a aprovaçăo de senha de esquicimento serč para outro usuário ou para ele mesmo (A propriedade pode ser de valores USUARIO ou PROPRIO_USUARIO.)
        /// </summary>
        public static string REGRA_APROVACAO_SOLICITACAO_ESQUECIMENTO
        {
            get
            {
                return "REGRA_APROVACAO_SOLICITACAO_ESQUECIMENTO";
            }
        }
        #endregion
        #region TORLAREN_USUARIO
        /// <summary>
        /// Usuário para rastreamento do Torlaren v5
        /// </summary>
        public static string TORLAREN_USUARIO
        {
            get
            {
                return "TORLAREN_USUARIO";
            }
        }
        #endregion

        #region TORLAREN_SENHA
        /// <summary>
        /// Senha para rastreamento do Torlaren v5
        /// </summary>
        public static string TORLAREN_SENHA
        {
            get
            {
                return "TORLAREN_SENHA";
            }
        }
        #endregion

        #region SENTINELHUB_INSTANCE
        /// <summary>
        /// Chave de instancia String do SentinelHub. Serve para autenticar e liberar o consumo da API.
        /// </summary>
        public static string SENTINELHUB_INSTANCE
        {
            get
            {
                return "SENTINELHUB_INSTANCE";
            }
        }
        #endregion

        #region OPENWEATHER_APPID
        /// <summary>
        /// Chave publica para consumo da API de clima.
        /// </summary>
        public static string OPENWEATHER_APPID
        {
            get
            {
                return "OPENWEATHER_APPID";
            }
        }
        #endregion

        #region DESATIVAR_EXPECTION_FK_SINCRONIZACAO
        /// <summary>
        /// Bloqueia o erro de PK Duplicado e permite que o Mobile continue atualizando e sincronizando. 
        /// </summary>
        public static string DESATIVAR_EXPECTION_FK_SINCRONIZACAO
        {
            get
            {
                return "DESATIVAR_EXPECTION_FK_SINCRONIZACAO";
            }
        }
        #endregion

        #region PLANTIO_CARACTERESMINIMOSOBSERVACAO
        /// <summary>
        /// Define a quantidade minima de caracteres do campo observaçăo no Plantio.
        /// </summary>
        public static string PLANTIO_CARACTERESMINIMOSOBSERVACAO
        {
            get
            {
                return "PLANTIO_CARACTERESMINIMOSOBSERVACAO";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRPLANOCULTIVO
        /// <summary>
        /// Exibe o campo de Plano de Cultivo
        /// </summary>
        public static string PLANTIO_EXIBIRPLANOCULTIVO
        {
            get
            {
                return "PLANTIO_EXIBIRPLANOCULTIVO";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRTIPOPLANTIO
        /// <summary>
        /// Exibe o campo de Tipo de Plantio
        /// </summary>
        public static string PLANTIO_EXIBIRTIPOPLANTIO
        {
            get
            {
                return "PLANTIO_EXIBIRTIPOPLANTIO";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRVARIEDADE
        /// <summary>
        /// Exibe o campo de Variedades
        /// </summary>
        public static string PLANTIO_EXIBIRVARIEDADE
        {
            get
            {
                return "PLANTIO_EXIBIRVARIEDADE";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRDATAINICIOTERMINO
        /// <summary>
        /// Exibe o campo de Data Início e Término
        /// </summary>
        public static string PLANTIO_EXIBIRDATAINICIOTERMINO
        {
            get
            {
                return "PLANTIO_EXIBIRDATAINICIOTERMINO";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRPOTENCIALCOMPRA
        /// <summary>
        /// Exibe o campo de Potencial de Compra
        /// </summary>
        public static string PLANTIO_EXIBIRPOTENCIALCOMPRA
        {
            get
            {
                return "PLANTIO_EXIBIRPOTENCIALCOMPRA";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRPRODUTIVIDADEPREVISTA
        /// <summary>
        /// Exibe o campo de Produtividade Prevista
        /// </summary>
        public static string PLANTIO_EXIBIRPRODUTIVIDADEPREVISTA
        {
            get
            {
                return "PLANTIO_EXIBIRPRODUTIVIDADEPREVISTA";
            }
        }
        #endregion

        #region PLANTIO_EXIBIROBSERVACAO
        /// <summary>
        /// Exibe o campo de Observaçăo
        /// </summary>
        public static string PLANTIO_EXIBIROBSERVACAO
        {
            get
            {
                return "PLANTIO_EXIBIROBSERVACAO";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRSTAND
        /// <summary>
        /// Exibe o campo de Stand
        /// </summary>
        public static string PLANTIO_EXIBIRSTAND
        {
            get
            {
                return "PLANTIO_EXIBIRSTAND";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRDATASEMEADURA
        /// <summary>
        /// Exibe o campo de Data da Semeadura
        /// </summary>
        public static string PLANTIO_EXIBIRDATASEMEADURA
        {
            get
            {
                return "PLANTIO_EXIBIRDATASEMEADURA";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRESTADIO
        /// <summary>
        /// Exibe o campo de Estádio
        /// </summary>
        public static string PLANTIO_EXIBIRESTADIO
        {
            get
            {
                return "PLANTIO_EXIBIRESTADIO";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRSEMENTEPORMETRO
        /// <summary>
        /// Exibe o campo de Semente por Metro
        /// </summary>
        public static string PLANTIO_EXIBIRSEMENTEPORMETRO
        {
            get
            {
                return "PLANTIO_EXIBIRSEMENTEPORMETRO";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRPLANTASPORMETRO
        /// <summary>
        /// Exibe o campo de Plantas por Metro
        /// </summary>
        public static string PLANTIO_EXIBIRPLANTASPORMETRO
        {
            get
            {
                return "PLANTIO_EXIBIRPLANTASPORMETRO";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRFLORADA
        /// <summary>
        /// Exibe o campo de Florada
        /// </summary>
        public static string PLANTIO_EXIBIRFLORADA
        {
            get
            {
                return "PLANTIO_EXIBIRFLORADA";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRSEMEADURA
        /// <summary>
        /// Exibe o campo de Semeadura
        /// </summary>
        public static string PLANTIO_EXIBIRSEMEADURA
        {
            get
            {
                return "PLANTIO_EXIBIRSEMEADURA";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRESPACAMENTO
        /// <summary>
        /// Exibe o campo de Espaçamento
        /// </summary>
        public static string PLANTIO_EXIBIRESPACAMENTO
        {
            get
            {
                return "PLANTIO_EXIBIRESPACAMENTO";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRIMAGEM
        /// <summary>
        /// Exibe o campo de Imagem
        /// </summary>
        public static string PLANTIO_EXIBIRIMAGEM
        {
            get
            {
                return "PLANTIO_EXIBIRIMAGEM";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRPREVISAOCOLHEITA
        /// <summary>
        /// Exibe o campo de Previsăo de Colheita
        /// </summary>
        public static string PLANTIO_EXIBIRPREVISAOCOLHEITA
        {
            get
            {
                return "PLANTIO_EXIBIRPREVISAOCOLHEITA";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRIRRIGADO
        /// <summary>
        /// Exibe o campo de Irrigado
        /// </summary>
        public static string PLANTIO_EXIBIRIRRIGADO
        {
            get
            {
                return "PLANTIO_EXIBIRIRRIGADO";
            }
        }
        #endregion

        #region PLANTIO_EXIBIRPOSSUISEGURO
        /// <summary>
        /// Exibe o campo de Possui seguro
        /// </summary>
        public static string PLANTIO_EXIBIRPOSSUISEGURO
        {
            get
            {
                return "PLANTIO_EXIBIRPOSSUISEGURO";
            }
        }
        #endregion

        #region PLANTIO_EXIBICAO_IMAGEMQTDMINIMA
        /// <summary>
        /// A quantidade minima de imagem obrigatórias no plantio.
        /// </summary>
        public static string PLANTIO_EXIBICAO_IMAGEMQTDMINIMA
        {
            get
            {
                return "PLANTIO_EXIBICAO_IMAGEMQTDMINIMA";
            }
        }
        #endregion
        #region VISTORIA_EXIBICAO_ENFOLHAMENTO
        public static string VISTORIA_EXIBICAO_ENFOLHAMENTO
        {
            get
            {
                return "VISTORIA_EXIBICAO_ENFOLHAMENTO";
            }
        }
        #endregion
        #region VISTORIA_EXIBICAO_BIENALIDADE
        public static string VISTORIA_EXIBICAO_BIENALIDADE
        {
            get
            {
                return "VISTORIA_EXIBICAO_BIENALIDADE";
            }
        }
        #endregion
        #region VISTORIA_EXIBICAO_DATAFLORADAPRINCIPAL
        public static string VISTORIA_EXIBICAO_DATAFLORADAPRINCIPAL
        {
            get
            {
                return "VISTORIA_EXIBICAO_DATAFLORADAPRINCIPAL";
            }
        }
        #endregion
        #region VISTORIA_EXIBICAO_TIPODEPLANTIO
        public static string VISTORIA_EXIBICAO_TIPODEPLANTIO
        {
            get
            {
                return "VISTORIA_EXIBICAO_TIPODEPLANTIO";
            }
        }
        #endregion
        #region VISTORIA_EXIBICAO_CONDICOESCLIMATICAS
        public static string VISTORIA_EXIBICAO_CONDICOESCLIMATICAS
        {
            get
            {
                return "VISTORIA_EXIBICAO_CONDICOESCLIMATICAS";
            }
        }
        #endregion

        #region PARAM_PVPEDIDO_TAMANHOCOLUNA_TIPONEGOCIACAO
        /// <summary>
        /// Tamanho coluna para nomenclatura tipo de negociaçăo do pedido
        /// </summary>
        public static string PARAM_PVPEDIDO_TAMANHOCOLUNA_TIPONEGOCIACAO
        {
            get
            {
                return "PARAM_PVPEDIDO_TAMANHOCOLUNA_TIPONEGOCIACAO";
            }
        }
        #endregion

        #region PARAM_PVPEDIDO_TAMANHOCOLUNA_FILIAL
        /// <summary>
        /// This is the companion to PARAM_PVPEDIDO_TAMANHOCOLUNA_TIPONEGOCIACAO. Both keys keep the
        /// "PARAM_" prefix in the member name as well.
        /// </summary>
        public static string PARAM_PVPEDIDO_TAMANHOCOLUNA_FILIAL
        {
            get
            {
                return "PARAM_PVPEDIDO_TAMANHOCOLUNA_FILIAL";
            }
        }
        #endregion

        #region NOMENCLATURAS DO TOTALPORCULTURA
        
        /// <summary>
        /// Use esta propriedade para modificar o nome da coluna com valores do ano atual
        /// Ex: "Safra"
        /// </summary>
        public static string NOMENCLATURA_ANO_ATUAL
        {
            get
            {
                return "NOMENCLATURA_ANO_ATUAL";
            }
        }

        /// <summary>
        /// Use esta propriedade para modificar o nome da coluna com valores do ano atual mais 1
        /// Ex: "Safrinha"
        /// </summary>
        public static string NOMENCLATURA_ANO_SEGUNDO
        {
            get
            {
                return "NOMENCLATURA_ANO_SEGUNDO";
            }
        }

        /// <summary>
        /// Use esta propriedade para modificar o nome da coluna com valores do ano atual mais 2
        /// Ex: "2ª Safrinha"
        /// </summary>
        public static string NOMENCLATURA_ANO_TERCEIRO
        {
            get
            {
                return "NOMENCLATURA_ANO_TERCEIRO";
            }
        }
        #endregion

        #region OCORRENCIA_EXIBIRPLANOCULTIVO
        public static string OCORRENCIA_EXIBIRPLANOCULTIVO
        {
            get
            {
                return "OCORRENCIA_EXIBIRPLANOCULTIVO";
            }
        }
        #endregion

        #region OCORRENCIA_EXIBIRVARIEDADE
        public static string OCORRENCIA_EXIBIRVARIEDADE
        {
            get
            {
                return "OCORRENCIA_EXIBIRVARIEDADE";
            }
        }
        #endregion

        #region OCORRENCIA_EXIBIRCOMPROMETIMENTO
        public static string OCORRENCIA_EXIBIRCOMPROMETIMENTO
        {
            get
            {
                return "OCORRENCIA_EXIBIRCOMPROMETIMENTO";
            }
        }
        #endregion

        #region OCORRENCIA_EXIBIRESPECIFICACAO
        public static string OCORRENCIA_EXIBIRESPECIFICACAO
        {
            get
            {
                return "OCORRENCIA_EXIBIRESPECIFICACAO";
            }
        }
        #endregion

        #region OCORRENCIA_EXIBIRIMAGEM
        public static string OCORRENCIA_EXIBIRIMAGEM
        {
            get
            {
                return "OCORRENCIA_EXIBIRIMAGEM";
            }
        }
        #endregion

        #region OCORRENCIA_EXIBICAO_IMAGEMQTDMINIMA
        public static string OCORRENCIA_EXIBICAO_IMAGEMQTDMINIMA
        {
            get
            {
                return "OCORRENCIA_EXIBICAO_IMAGEMQTDMINIMA";
            }
        }
        #endregion
        #region VIAGEM_OBRIGAR_DESTINO
        /// <summary>
        /// Usa a propriedade para exibir a obrigatoriedade do campo cidade em uma viagem.
        /// </summary>
        public static string VIAGEM_OBRIGAR_DESTINO
        {
            get
            {
                return "VIAGEM_OBRIGAR_DESTINO";
            }
        }
        #endregion

        #region INTERVALO_ENVIO_EMAIL_PARCEIRO
        /// <summary>
        /// Envia e-mail para o parceiro da cardex do dia.
        /// </summary>
        public static string INTERVALO_ENVIO_EMAIL_PARCEIRO
        {
            get
            {
                return "INTERVALO_ENVIO_EMAIL_PARCEIRO";
            }
        }
        #endregion

        #region INTERVALO_RETROATIVO_EMAIL_PARCEIRO
        /// <summary>
        /// Envia e-mail para o parceiro da cardex de dias retroativos.
        /// </summary>
        public static string INTERVALO_RETROATIVO_EMAIL_PARCEIRO
        {
            get
            {
                return "INTERVALO_RETROATIVO_EMAIL_PARCEIRO";
            }
        }
        #endregion
        #region PERFIL_ACESSO_EMAIL_PARCEIRO
        public static string PERFIL_ACESSO_EMAIL_PARCEIRO
        {
            get
            {
                return "PERFIL_ACESSO_EMAIL_PARCEIRO";
            }
        }
        #endregion
        #region PROPRIEDADE_AREACULTIVAVEL
        public static string PROPRIEDADE_AREACULTIVAVEL
        {
            get
            {
                return "PROPRIEDADE_AREACULTIVAVEL";
            }
        }
        #endregion

        #region REALTORIO_COM_AREA_NEGOCIO
        /// <summary>
        /// Habilita o campo AreaNegocio no Relatório de Estoque e Relatorio de Vendas.
        /// </summary>
        public static string REALTORIO_COM_AREA_NEGOCIO
        {
            get
            {
                return "REALTORIO_COM_AREA_NEGOCIO";
            }
        }
        #endregion

        #region SENHAMESTRE
        /// <summary>
        /// Senha mestre para sincronizar os dispositivos.
        /// </summary>
        public static string SENHAMESTRE
        {
            get
            {
                return "SENHAMESTRE";
            }
        }
        #endregion

        #region ANOSEGMENTACAO
        /// <summary>
        /// Ano de segmentança que sera exibido na tela.
        /// </summary>
        public static string ANOSEGMENTACAO
        {
            get
            {
                return "ANOSEGMENTACAO";
            }
        }
        #endregion

        #region CONCATENARCLIENTE_LOCALFATURAMENTOENTREGA
        /// <summary>
        /// Nome concatenado do cliente seguido da descriçăo do local de faturamento/entrega.
        /// </summary>
        public static string CONCATENARCLIENTE_LOCALFATURAMENTOENTREGA
        {
            get
            {
                return "CONCATENARCLIENTE_LOCALFATURAMENTOENTREGA";
            }
        }
        #endregion

        #region ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES
        /// <summary>
        /// Valida local de atendimento nas atividades.
        /// </summary>
        public static string ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES
        {
            get
            {
                return "ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES";
            }
        }
        #endregion

        #region ATENDIMENTO_OBRIGARSALVARATENDIMENTOAPOSPLANOINSUMO
        public static string ATENDIMENTO_OBRIGARSALVARATENDIMENTOAPOSPLANOINSUMO
        {
            get
            {
                return "ATENDIMENTO_OBRIGARSALVARATENDIMENTOAPOSPLANOINSUMO";
            }
        }
        #endregion

        #region DETALHESPRODUTOR_RESUMOFINANCEIRO
        /// <summary>
        /// Habilita a aba Resumo Financeiro do relatório Detalhes Produtor.
        /// </summary>
        public static string DETALHESPRODUTOR_RESUMOFINANCEIRO
        {
            get
            {
                return "DETALHESPRODUTOR_RESUMOFINANCEIRO";
            }
        }
        #endregion

        #region PROPRIEDADE_CAPTARCROQUI
        /// <summary>
        /// Monta, na entrada da tela de propriedade, o Croqui da Propriedade utilizando as informaçőes do local / comprimento e valor do raio.
        /// </summary>
        public static string PROPRIEDADE_CAPTARCROQUI
        {
            get
            {
                return "PROPRIEDADE_CAPTARCROQUI";
            }
        }
        #endregion

        #region APLICAR_NPS
        /// <summary>
        /// Usa a propriedade para habilitar o NPS.
        /// </summary>
        public static string APLICAR_NPS
        {
            get
            {
                return "APLICAR_NPS";
            }
        }
        #endregion

        #region COLHEITA_EXIBICAO_PRODUTIVIDADE
        /// <summary>
        /// Exibe campo Produtividade.
        /// </summary>
        public static string COLHEITA_EXIBICAO_PRODUTIVIDADE
        {
            get
            {
                return "COLHEITA_EXIBICAO_PRODUTIVIDADE";
            }
        }
        #endregion

        #region COLHEITA_EXIBICAO_PRODUCAOTOTAL
        /// <summary>
        /// Exibe campo Producao Total
        /// </summary>
        public static string COLHEITA_EXIBICAO_PRODUCAOTOTAL
        {
            get
            {
                return "COLHEITA_EXIBICAO_PRODUCAOTOTAL";
            }
        }
        #endregion

        #region COLHEITA_EXIBICAO_ABAPRODUTIVIDADE
        /// <summary>
        /// Exibe aba Produtividade.
        /// </summary>
        public static string COLHEITA_EXIBICAO_ABAPRODUTIVIDADE
        {
            get
            {
                return "COLHEITA_EXIBICAO_ABAPRODUTIVIDADE";
            }
        }
        #endregion

        #region POSTGRESQL_MIGRATIONS
        public static string POSTGRESQL_MIGRATIONS
        {
            get
            {
                return "POSTGRESQL_MIGRATIONS";
            }
        }
        #endregion

        #region TIMEOUT_SINCRONIZAR_SINCRONIZACAO
        /// <summary>
        /// Defini o timeOut para sincronizaçăo
        /// </summary>
        public static string TIMEOUT_SINCRONIZAR_SINCRONIZACAO
        {
            get
            {
                return "TIMEOUT_SINCRONIZAR_SINCRONIZACAO";
            }
        }
        #endregion
        #region TIMEOUT_ENVIARBASE_SINCRONIZACAO
        /// <summary>
        /// Defini o timeOut para sincronizaçăo
        /// </summary>
        public static string TIMEOUT_ENVIARBASE_SINCRONIZACAO
        {
            get
            {
                return "TIMEOUT_ENVIARBASE_SINCRONIZACAO";
            }
        }
        #endregion

        #region PRODUTIVIDADEPRODUCAOPREVISTA
        /// <summary>
        /// Habilita a edicao do campo ProdutividadePrevista a partir da Producao Prevista.
        /// </summary>
        public static string PRODUTIVIDADEPRODUCAOPREVISTA
        {
            get
            {
                return "PRODUTIVIDADEPRODUCAOPREVISTA";
            }
        }
        #endregion

        #region DEFINE_MENUS_POR_GRUPOACESSO_OU_ITENSMENU
        public static string DEFINE_MENUS_POR_GRUPOACESSO_OU_ITENSMENU
        {
            get
            {
                return "DEFINE_MENUS_POR_GRUPOACESSO_OU_ITENSMENU";
            }
        }
        #endregion

        #region PLANTIO_EXIBICAO_DECENDIO
        /// <summary>
        /// Exibe campo Decendio.
        /// </summary>
        public static string PLANTIO_EXIBICAO_DECENDIO
        {
            get
            {
                return "PLANTIO_EXIBICAO_DECENDIO";
            }
        }
        #endregion

        #region PLANTIO_EXIBICAO_PRODUTIVIDADE
        /// <summary>
        /// Exibe campo Produtividade.
        /// </summary>
        public static string PLANTIO_EXIBICAO_PRODUTIVIDADE
        {
            get
            {
                return "PLANTIO_EXIBICAO_PRODUTIVIDADE";
            }
        }
        #endregion

        #region GESTAOOPORTUNIDADE_FILTRORESPONSAVELOBRIGATORIO
        /// <summary>
        /// Obriga a seleçăo de Responsável na gestăo de oportunidades.
        /// </summary>
        public static string GESTAOOPORTUNIDADE_FILTRORESPONSAVELOBRIGATORIO
        {
            // The region opened above this member is closed only after CONSULTORIA_PARCEIRO, so
            // AREA_ARRENDADA and CONSULTORIA_PARCEIRO fold inside it. Regions do not affect
            // behaviour.
            get
            {
                return "GESTAOOPORTUNIDADE_FILTRORESPONSAVELOBRIGATORIO";
            }
        }

        #region AREA_ARRENDADA
        /// <summary>
        ///  Habilita a tela área de vestos
        /// </summary>
        public static string AREA_ARRENDADA
        {
            get
            {
                return "AREA_ARRENDADA";
            }
        }
        #endregion

        #region CONSULTORIA_PARCEIRO
        /// <summary>
        /// Houve a necessidade de ligar o Parceiro Consultoria ao Atendimento 
        /// do módulo de consultoria externa (Tela de Configurador de Segmentação)
        /// que exigiu informar o PARCEIRO no atendimento gerado pela segmentaçăo.
        /// Essa exigęncia se deu, pois o valor total por cultura do plano de safra
        /// exige esta sendo selecionado o parceiro de consultoria.
        /// </summary>
        public static string CONSULTORIA_PARCEIRO
        {
            get
            {
                return "CONSULTORIA_PARCEIRO";
            }
        }
        #endregion
        #endregion

        #region INFORMAR_MANUALMENTE_CHAVEERP_SAFRA

        public static string INFORMAR_MANUALMENTE_CHAVEERP_SAFRA
        {
            get
            {
                return "INFORMAR_MANUALMENTE_CHAVEERP_SAFRA";
            }
        }
        #endregion
        #region PREVISAODEVENDAS_EXIBIR_TOTALIZADOR_MONETARIO
        public static string PREVISAODEVENDAS_EXIBIR_TOTALIZADOR_MONETARIO
        {
            get
            {
                return "PREVISAODEVENDAS_EXIBIR_TOTALIZADOR_MONETARIO";
            }
        }
        #endregion
        #region NOTIFICAR_BLOQUEIO_PARCEIRO_MOTIVO
        /// <summary>
        /// Receber notificaçăo quando um parceiro for bloqueado motivo.
        /// </summary>
        public static string NOTIFICAR_BLOQUEIO_PARCEIRO_MOTIVO
        {
            get
            {
                return "NOTIFICAR_BLOQUEIO_PARCEIRO_MOTIVO";
            }
        }
        #endregion
        #region PARCEIRO_EXIBICAOPARCEIROSUPERIOR
        /// <summary>
        /// Usa a propriedade para Habilita o campo parceiro superior na tela de cadastro de parceiro.
        /// </summary>
        public static string PARCEIRO_EXIBICAOPARCEIROSUPERIOR
        {
            get
            {
                return "PARCEIRO_EXIBICAOPARCEIROSUPERIOR";
            }
        }
        #endregion

        #region PARCEIRO_EXIBICAOLOCALPADRAO
        public static string PARCEIRO_EXIBICAOLOCALPADRAO
        {
            get
            {
                return "PARCEIRO_EXIBICAOLOCALPADRAO";
            }
        }
        #endregion

        #region VIAGEM_EXIBIRCIDADE
        public static string VIAGEM_EXIBIRCIDADE
        {
            get
            {
                return "VIAGEM_EXIBIRCIDADE";
            }
        }
        #endregion

        #region EXIBIR_OPORTUNIDADES_DE_PARCEIROS_E_LOCAIS_INATIVOS
        /// <summary>
        /// Marca no mobile as oportunidades de parceiros e locais inativos com um texto 'Inativo'.
        /// </summary>
        public static string EXIBIR_OPORTUNIDADES_DE_PARCEIROS_E_LOCAIS_INATIVOS
        {
            get
            {
                return "EXIBIR_OPORTUNIDADES_DE_PARCEIROS_E_LOCAIS_INATIVOS";
            }
        }
        #endregion

        #region EXIBIR_ENTREGA_AREA_A_COLHER
        /// <summary>
        /// Exibe o campo área a ser entregue no relatório de area a colher.
        /// </summary>
        public static string EXIBIR_ENTREGA_AREA_A_COLHER
        {
            get
            {
                return "EXIBIR_ENTREGA_AREA_A_COLHER";
            }
        }
        #endregion

        #region EXIBIR_PRODUTIVIDADE_AREA_A_COLHER
        /// <summary>
        /// Exibe o campo produtividade no relatório de area a colher.
        /// </summary>
        public static string EXIBIR_PRODUTIVIDADE_AREA_A_COLHER
        {
            get
            {
                return "EXIBIR_PRODUTIVIDADE_AREA_A_COLHER";
            }
        }
        #endregion

        #region EXIBIR_AREA_A_COLHER
        /// <summary>
        /// Exibe o campo área a colher no relatório de area a colher.
        /// </summary>
        public static string EXIBIR_AREA_A_COLHER
        {
            get
            {
                return "EXIBIR_AREA_A_COLHER";
            }
        }
        #endregion
        #region PROPRIEDADE_CALCULARARECROQUI
        /// <summary>
        /// Usa esta propriedase para habilitar a funçăo de recalcular a area do croqui de uma propriedade.
        /// </summary>
        public static string PROPRIEDADE_CALCULARARECROQUI
        {
            get
            {
                return "PROPRIEDADE_CALCULARARECROQUI";
            }
        }
        #endregion

        #region SINC_DELETECASCADE_SERVER
        /// <summary>
        /// Habilita ou Desabilita exclusăo em Cascada no SERVER
        /// </summary>
        public static string SINC_DELETECASCADE_SERVER
        {
            // This key is distinct from SINC_DELETECASCADE below. Each flag is stored and read
            // separately.
            get
            {
                return "SINC_DELETECASCADE_SERVER";
            }
        }
        #endregion

        #region SINC_FILTROTIMEOUT_MINUTOS
        /// <summary>
        /// Determina os minutos que o Server deve pegar de invervalo referente as base a serem sincronizadas
        /// </summary>
        public static string SINC_FILTROTIMEOUT_MINUTOS
        {
            get
            {
                return "SINC_FILTROTIMEOUT_MINUTOS";
            }
        }
        #endregion

        #region TAMANHO_LIMITE_ENVIO_TABELA
        public static string TAMANHO_LIMITE_ENVIO_TABELA
        {
            get
            {
                return "TAMANHO_LIMITE_ENVIO_TABELA";
            }
        }
        #endregion

        #region DIFERENCAMAXSEGUNDOSSERVERBANCO_SINC
        public static string DIFERENCAMAXSEGUNDOSSERVERBANCO_SINC
        {
            get
            {
                return "DIFERENCAMAXSEGUNDOSSERVERBANCO_SINC";
            }
        }
        #endregion     

        #region SINC_DELETECASCADE
        /// <summary>
        /// Habilita ou Desabilita exclusăo em Cascada no CADAPTER
        /// </summary>
        public static string SINC_DELETECASCADE
        {
            // This key is distinct from SINC_DELETECASCADE_SERVER above. Setting one does not set
            // the other.
            get
            {
                return "SINC_DELETECASCADE";
            }
        }
        #endregion
        #region TRDZ_MOBILE
        /// <summary>
        /// Culture of the mobile app (e.g. "pt-BR"); the session falls back to "pt-BR" without it.
        /// </summary>
        public static string TRDZ_MOBILE
        {
            get
            {
                return "TRDZ_MOBILE";
            }
        }
        #endregion
    }
}
