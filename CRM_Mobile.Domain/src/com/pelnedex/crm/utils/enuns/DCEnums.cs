using static com.pelnedex.crm.utils.enuns.Attributes;

namespace com.pelnedex.crm.utils.enuns
{
    /// <summary>
    /// Container of the lookup enums of the older data stack. Captions are read from the
    /// KeyValueAttribute keyed "Descricao"; the Procedures members hold query text under the keys
    /// "Descricao", "FILTRO" and "CORPO_SP".
    /// </summary>
    public class DCEnums
    {
        /// <summary>
        /// Kinds of crop-service records; the caption names the record in the messages that block
        /// removing a record that others still point at.
        /// </summary>
        public enum Atendimento
        {
            [KeyValueAttribute("Descricao", "Vistoria")]
            Vistoria = 1,
            [KeyValueAttribute("Descricao", "Ocorrência")]
            Ocorrencia = 2,
            [KeyValueAttribute("Descricao", "Recomendação")]
            Recomendacao = 3,
            [KeyValueAttribute("Descricao", "Colheita")]
            Colheita = 4,
            [KeyValueAttribute("Descricao", "Insumo Aplicado")]
            InsumoAplicado = 5,
            [KeyValueAttribute("Descricao", "Plantio")]
            Plantio = 6,
            [KeyValueAttribute("Descricao", "Plano Cultivo")]
            planocultivo = 7,
            [KeyValueAttribute("Descricao", "Atendimento")]
            atendimento = 8,
            [KeyValueAttribute("Descricao", "Questionário")]
            Questionario = 9,
            [KeyValueAttribute("Descricao", "Planejamento de Plantio")]
            Plan_Plantio = 10,
            [KeyValueAttribute("Descricao", "Visita")]
            visita = 11,
            [KeyValueAttribute("Descricao", "Amostra de Solo")]
            amostrasolo = 12,
            [KeyValueAttribute("Descricao", "Óleo Diesel")]
            oleodiesel = 13,
            [KeyValueAttribute("Descricao", "Plano Técnico")]
            planotecnico = 14,
            [KeyValueAttribute("Descricao", "Folha")]
            folha = 15,
            [KeyValueAttribute("Descricao", "Matéria Orgânica")]
            materiaorganica = 16
        }

        /// <summary>
        /// Selects which agenda search runs.
        /// </summary>
        public enum TipoBuscaAgenda
        {
            AGENDA = 1,
            REALIZADO = 2,
            REALIZAR = 3,
            agendamentoProdutor = 4,
            do_dia = 5,
            servicoAgenda = 6
        }

        /// <summary>
        /// Which event an occurrence/inspection image belongs to.
        /// </summary>
        public enum TipoEventoOcorrenciaVistoria
        {
            OCORRENCIA_IDENTIFICADA = 0,
            VISTORIA = 1,
            divergencia = 2,
            Vistoria = VISTORIA
        }

        /// <summary>
        /// Machine list filter: new, used, or both.
        /// </summary>
        public enum TipoMaquinaFiltro
        {
            NOVAS = 1,
            USADAS = 2,
            NOVAS_OU_USADAS = 3
        }

        /// <summary>
        /// Each value names a query stored as attribute text rather than a database procedure. The
        /// numbers only identify the entry, and callers read the SQL through the attribute keys
        /// ("Descricao", "FILTRO", "CORPO_SP"). The texts are those of CRM.DAO.utils.DCEnums.Procedures;
        /// SP_IDPARCEIRO_CARTEIRA is the partner-portfolio query that the older stack calls
        /// SP_PARCEIROPORUSUARIO.
        /// </summary>
        /// <summary>
        /// Sites the user (@IDUSUARIO) may see: the site list of SP_LOCALPORUSUARIO and of the
        /// visit ruler (ProcReguaVisita).
        /// </summary>
        private const string SqlLocaisDoUsuario = @" SELECT DISTINCT L.IDLOCAL
                 FROM USUARIOLOCAL UL
                INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                    AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE))
                                      OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                WHERE CURRENT_DATE BETWEEN DATE(COALESCE(UL.DATAINICIOVIGENCIA, CURRENT_DATE)) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                  AND U.IDUSUARIO = @IDUSUARIO
                  AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0

               UNION 

               SELECT DISTINCT L.IDLOCAL
                 FROM CIDADEREGIAO CR
                INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                INNER JOIN REGIAO R ON CR.IDREGIAO = R.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                           AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA,CURRENT_DATE)
                INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO 
                                    AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE))
                                      OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                WHERE CR.ENVIAPARCEIROS = 1
                  AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                  AND U.IDUSUARIO = @IDUSUARIO
                  AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0

               UNION

                SELECT DISTINCT L.IDLOCAL
                 FROM REGIAOLOCAL RL 
                INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                           AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(DATE(UR.DATAFIMVIGENCIA),CURRENT_DATE)
                INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                    AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE))
                                      OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                     AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                WHERE CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                  AND U.IDUSUARIO = @IDUSUARIO
                  AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0

                UNION 

                SELECT DISTINCT L.IDLOCAL 
                  FROM USUARIOFILIAL UF 
                 INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                     AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                       AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE))
                                       OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                       AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                 WHERE UF.ENVIAUSUARIOS = 1 
                   AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                   AND U.IDUSUARIO = @IDUSUARIO
                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0";

        /// <summary>
        /// Sites of the user (@IDUSUARIO) for the opportunity lists: tied to the user directly or
        /// through a branch that sends its users, not eliminated; @LOCALATIVO is replaced by the
        /// active-site condition or by nothing.
        /// </summary>
        private const string SqlLocaisOportunidade = @"SELECT L.IDLOCAL
                 FROM USUARIOLOCAL UL
                INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                WHERE UL.IDUSUARIO = @IDUSUARIO
                  AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                  AND L.ELIMINADO = 0 @LOCALATIVO
                UNION
               SELECT L.IDLOCAL
                 FROM USUARIOFILIAL UF
                INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                WHERE UF.IDUSUARIO = @IDUSUARIO AND UF.ENVIAUSUARIOS = 1
                  AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                  AND L.ELIMINADO = 0 @LOCALATIVO";

        public enum ProceduresOportunidade
        {
            [KeyValueAttribute("Descricao", SqlLocaisOportunidade)]
            sp_oportunidades_tipo_ativo = 1,

            [KeyValueAttribute("Descricao", SqlLocaisOportunidade)]
            getOportunidades = 2
        }

        /// <summary>
        /// Opportunity products by their link to orders: none, some, or ordered with quantity left.
        /// </summary>
        public enum FILTRO_VINCULO_OPORTUNIDADE_PEDIDO
        {
            SEM_VINCULO = 1,
            COM_VINCULO = 2,
            COM_SALDO = 3
        }

        public enum Procedures
        {
            [KeyValueAttribute("Descricao", SqlLocaisDoUsuario)]
            SP_LOCALPORUSUARIO = 1,

            [KeyValueAttribute("Descricao", SqlLocaisDoUsuario)]
            ProcReguaVisita = 100,

            // The same site list where the repositories splice "the user's sites".
            [KeyValueAttribute("Descricao", SqlLocaisDoUsuario)]
            DESCRICAOLOCAL = 101,

            [KeyValueAttribute("Descricao", SqlLocaisDoUsuario)]
            USUARIO_SUPERVISOR = 102,

            [KeyValueAttribute("Descricao", SqlLocaisDoUsuario)]
            sp_getlocaisasshierarchyenabled = 103,

            /// <summary>
            /// The user's sites with their RESTRITO flag (a site the user reaches is not restricted
            /// to the user).
            /// </summary>
            [KeyValueAttribute("Descricao", "SELECT LR.IDLOCAL, 0 AS RESTRITO FROM LOCAL LR WHERE LR.IDLOCAL IN (" + SqlLocaisDoUsuario + ")")]
            SECURITYEVENT = 104,

            /// <summary>
            /// Branches the user (@IDUSUARIO) is tied to today.
            /// </summary>
            [KeyValueAttribute("Descricao", @"SELECT UF.IDFILIAL FROM USUARIOFILIAL UF
                WHERE UF.IDUSUARIO = @IDUSUARIO
                  AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)")]
            Get_Filiais_Usuario = 105,

            [KeyValueAttribute("FILTRO", @"(SELECT P.IDPARCEIRO 
                                               FROM PARCEIRO P
                                            INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO
                                             WHERE L.IDLOCAL IN (@SP_LOCALPORUSUARIO))")]
            [KeyValueAttribute("CORPO_SP", @"SELECT F.IDPARCEIRO FROM @FILTRO F
                                                                        UNION
                                                                        SELECT PS.IDPARCEIRO
                                                                          FROM PARCEIRO P
                                                                         INNER JOIN PARCEIRO PS ON PS.IDPARCEIRO = P.IDPARCEIROSUPERIOR
                                                                         WHERE P.IDPARCEIRO IN (SELECT F.IDPARCEIRO FROM @FILTRO F)")]
            SP_PARCEIROPORUSUARIO = 3,

            [KeyValueAttribute("FILTRO", @"(SELECT P.IDPARCEIRO 
                                               FROM PARCEIRO P
                                            INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO
                                             WHERE L.IDLOCAL IN (@SP_LOCALPORUSUARIO))")]
            [KeyValueAttribute("CORPO_SP", @"SELECT F.IDPARCEIRO FROM @FILTRO F
                                                                        UNION
                                                                        SELECT PS.IDPARCEIRO
                                                                          FROM PARCEIRO P
                                                                         INNER JOIN PARCEIRO PS ON PS.IDPARCEIRO = P.IDPARCEIROSUPERIOR
                                                                         WHERE P.IDPARCEIRO IN (SELECT F.IDPARCEIRO FROM @FILTRO F)")]
            SP_IDPARCEIRO_CARTEIRA = 5
        }
    }
}
