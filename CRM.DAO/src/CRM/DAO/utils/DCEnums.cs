/*
 * Collects the program's fixed code lists as enums nested in one class, and gives each member a
 * KeyValueAttribute that pairs a key string with text. For most enums the key is "Descricao" and
 * the text is a Portuguese label for the member. The explicit integer on each member fixes which
 * number that choice carries, so the numbers, not the order, are what must stay stable. The
 * Procedures enum uses the same attribute to carry SQL query text instead of a label, so a member
 * selects a query and its key selects which piece of text to read. The file holds declarations
 * only, with no methods.
 */
using CRM.DAO.utils.Attributes;
using System;

namespace CRM.DAO.utils
{
    /// <summary>
    /// Has no fields or methods of its own and only scopes the nested types, so each one is named
    /// through it, as in DCEnums.TipoRadio.Cidade or DCEnums.FaixaPrecoFrete.Tipo.Empresa.
    /// </summary>
    public class DCEnums
    {
        /// <summary>
        /// Values run 1 to 9 with no member for 0, so default(Atendimento) or an uninitialized
        /// field holds 0, which names no member and has no Descricao label.
        /// </summary>
        public enum Atendimento
        {
            /// <summary>
            /// The label is independent of the member name, as with Insumo_Aplicado labelled
            /// "Insumo Aplicado", so renaming a member leaves its displayed text unchanged and the
            /// other way round.
            /// </summary>
            [KeyValueAttribute("Descricao", "Vistoria")]
            Vistoria = 1,
            [KeyValueAttribute("Descricao", "Ocorrência")]
            Ocorrencia = 2,
            [KeyValueAttribute("Descricao", "Recomendação")]
            Recomendacao = 3,
            [KeyValueAttribute("Descricao", "Colheita ")]
            Colheita = 4,
            [KeyValueAttribute("Descricao", "Insumo Aplicado")]
            Insumo_Aplicado = 5,
            [KeyValueAttribute("Descricao", "Plantio")]
            Plantio = 6,
            [KeyValueAttribute("Descricao", "Plano Cultivo")]
            Plano_Cultivo = 7,
            /// <summary>
            /// This member shares the enum's own name, which C# permits; outside the enum it is
            /// written DCEnums.Atendimento.Atendimento and its value is 8.
            /// </summary>
            [KeyValueAttribute("Descricao", "Atendimento")]
            Atendimento = 8,
            [KeyValueAttribute("Descricao", "Questionário")]
            Questionario = 9
        }
        /// <summary>
        /// Nenhum is 0, so a freshly created field or default(EstadoAgenda) reads as Nenhum; the
        /// other members take 1 to 5 in declaration order. TipoRadio.EstadoAgenda is an unrelated
        /// number, 24.
        /// </summary>
        public enum EstadoAgenda
        {
            [KeyValueAttribute("Descricao", "Nenhum")]
            Nenhum = 0,
            [KeyValueAttribute("Descricao", "Pendente")]
            Pendente = 1,
            [KeyValueAttribute("Descricao", "Cancelada")]
            Cancelada = 2,
            [KeyValueAttribute("Descricao", "Realizada")]
            Realizada = 3,
            [KeyValueAttribute("Descricao", "Particular")]
            Particular = 4,
            [KeyValueAttribute("Descricao", "Compartilhada")]
            Compartilhada = 5
        }

        public enum Procedures
        {
            [KeyValueAttribute("Descricao", @" SELECT DISTINCT L.IDLOCAL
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
                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0")]
            SP_LOCALPORUSUARIO = 1,

            [KeyValueAttribute("Descricao", @" (SELECT DISTINCT P.IDPARCEIRO,
                                                                    L.IDLOCAL,
                                                                    P.IDGRUPOEMPRESARIAL
                                                      FROM PARCEIRO P
                                                     INNER JOIN LOCAL L ON P.IDPARCEIRO = L.IDPARCEIRO
                                                     INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = L.IDLOCAL 
                                                     INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                     WHERE (UL.DATAFIMVIGENCIA > CURRENT_DATE OR UL.DATAFIMVIGENCIA IS NULL)
                                                       AND U.IDUSUARIO = @IDUSUARIO
                                                       AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                         AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE))
                                                         OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                         AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                                                       AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                    UNION
                                                    SELECT DISTINCT P.IDPARCEIRO,
                                                                    L.IDLOCAL,
                                                                    P.IDGRUPOEMPRESARIAL
                                                      FROM PARCEIRO P
                                                     INNER JOIN LOCAL L ON P.IDPARCEIRO = L.IDPARCEIRO
                                                     INNER JOIN CIDADEREGIAO CR ON L.IDCIDADE = CR.IDCIDADE
                                                     INNER JOIN REGIAO R ON CR.IDREGIAO = R.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                                     INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO 
                                                     INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                     WHERE CR.ENVIAPARCEIROS = 1
                                                       AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                       AND (UR.DATAFIMVIGENCIA > CURRENT_DATE OR UR.DATAFIMVIGENCIA IS NULL)
                                                       AND U.IDUSUARIO = @IDUSUARIO
                                                       AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                         AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE))
                                                         OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                         AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                                                       AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                    UNION
                                                    SELECT DISTINCT P.IDPARCEIRO,
                                                                    L.IDLOCAL,
                                                                    P.IDGRUPOEMPRESARIAL
                                                      FROM USUARIOREGIAO UR
                                                     INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = UR.IDREGIAO
                                                     INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                                     INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                                     INNER JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                                                     INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                     WHERE (UR.DATAFIMVIGENCIA > CURRENT_DATE OR UR.DATAFIMVIGENCIA IS NULL)
                                                       AND CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                       AND U.IDUSUARIO = @IDUSUARIO
                                                       AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                         AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE))
                                                         OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                         AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                                                       AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                    UNION
                                                    SELECT DISTINCT P.IDPARCEIRO,
                                                                    L.IDLOCAL,
                                                                    P.IDGRUPOEMPRESARIAL
                                                      FROM USUARIOFILIAL UF 
                                                     INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                                     INNER JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                                                     INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                     WHERE UF.ENVIAUSUARIOS = 1 
                                                       AND CURRENT_DATE BETWEEN UF.DATAINICIOVIGENCIA AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                       AND U.IDUSUARIO = @IDUSUARIO
                                                       AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                         AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE))
                                                         OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                         AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                                                       AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                    UNION
                                                    SELECT DISTINCT P.IDPARCEIRO,
                                                                    -1 AS IDLOCAL,
                                                                    P.IDGRUPOEMPRESARIAL
                                                      FROM EMPRESA 
                                                     INNER JOIN PARCEIRO P ON P.IDPARCEIRO = EMPRESA.IDPARCEIRO
                                                    UNION
                                                    SELECT DISTINCT P.IDPARCEIRO,
                                                                    L.IDLOCAL AS IDLOCAL,
                                                                    P.IDGRUPOEMPRESARIAL
                                                      FROM FILIAL F
                                                     INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL
                                                     INNER JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                                                     WHERE COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                    UNION
                                                    SELECT DISTINCT P.IDPARCEIRO,
                                                                    -1 AS IDLOCAL,
                                                                    P.IDGRUPOEMPRESARIAL
                                                      FROM BANCO B
                                                     INNER JOIN PARCEIRO P ON P.IDPARCEIRO = B.IDBANCO
                                                    UNION
                                                    SELECT DISTINCT P.IDPARCEIRO,
                                                                    -1 AS IDLOCAL,
                                                                    P.IDGRUPOEMPRESARIAL
                                                      FROM PARCEIRO P 
                                                     INNER JOIN PARCEIROTIPOAPROVADOR PTA ON P.IDPARCEIRO = PTA.IDPARCEIRO
                                                    UNION
                                                    SELECT DISTINCT P.IDPARCEIRO,
                                                                    -1 AS IDLOCAL,
                                                                    -99 AS IDGRUPOEMPRESARIAL
                                                      FROM USUARIO U
                                                     INNER JOIN PARCEIRO P ON P.IDPARCEIRO = U.IDPARCEIRO 
                                                     WHERE U.IDUSUARIO = @IDUSUARIO
                                                    UNION
                                                    SELECT DISTINCT P.IDPARCEIRO,
                                                                    -1 AS IDLOCAL,
                                                                    P.IDGRUPOEMPRESARIAL
                                                      FROM PARCEIRO P 
                                                     INNER JOIN VIAGEM V USING(IDPARCEIRO) 
                                                     WHERE V.DATASAIDA >= (CURRENT_DATE - @PERIODOEMDIAS)
                                                       AND V.IDUSUARIO = @IDUSUARIO
                                                    UNION
                                                    SELECT DISTINCT P.IDPARCEIRO,
                                                                    -1 AS IDLOCAL,
                                                                    P.IDGRUPOEMPRESARIAL
                                                      FROM ATENDIMENTO A
                                                     INNER JOIN PARCEIRO P USING(IDPARCEIRO)
                                                     WHERE A.DATAINICIO >= (CURRENT_DATE - @PERIODOEMDIAS)
                                                       AND A.IDUSUARIO = @IDUSUARIO
                                                    UNION
                                                    SELECT DISTINCT PAR.IDPARCEIRO,
                                                                    LF.IDLOCAL,
                                                                    PAR.IDGRUPOEMPRESARIAL
                                                      FROM ATENDIMENTO A
                                                     INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = A.IDPARCEIRO
                                                     INNER JOIN PEDIDO P ON A.IDATENDIMENTO = P.IDATENDIMENTO 
                                                     INNER JOIN LOCAL LF ON LF.IDLOCAL = P.IDLOCALFATURAMENTO
                                                     WHERE A.DATAINICIO >= (CURRENT_DATE - @PERIODOEMDIAS)
                                                       AND A.IDUSUARIO = @IDUSUARIO
                                                       AND COALESCE(LF.ATIVO, 1) = 1 AND LF.ELIMINADO = 0
                                                    UNION
                                                    SELECT DISTINCT PAR.IDPARCEIRO,
                                                                    LE.IDLOCAL,
                                                                    PAR.IDGRUPOEMPRESARIAL
                                                      FROM ATENDIMENTO A 
                                                     INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = A.IDPARCEIRO
                                                     INNER JOIN PEDIDO P ON A.IDATENDIMENTO = P.IDATENDIMENTO 
                                                     INNER JOIN LOCAL LE ON LE.IDLOCAL = P.IDLOCALENTREGA
                                                       AND COALESCE(LE.ATIVO, 1) = 1 AND LE.ELIMINADO = 0
                                                       AND A.IDUSUARIO = @IDUSUARIO
                                                       AND A.DATAINICIO >= (CURRENT_DATE - @PERIODOEMDIAS)) AS PT ")]
            SP_LOCALPARCEIROGRUPOPORUSUARIO = 2,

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

            /// <summary>
            /// Uses the same four paths and date rules as SP_LOCALPORUSUARIO, except that
            /// restricted regions are kept, and each row carries RESTRITO: 0 on the direct and
            /// branch paths, and R.RESTRITO on the region paths, where it may be null because it is
            /// not coalesced. UNION removes duplicate (IDLOCAL, RESTRITO) pairs rather than
            /// duplicate IDLOCAL values. So a location reached directly and also through a region
            /// whose RESTRITO is 1 comes back as two rows, (id, 0) and (id, 1).
            /// </summary>
            [KeyValueAttribute("Descricao", @" SELECT DISTINCT L.IDLOCAL, 0 AS RESTRITO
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

               SELECT DISTINCT L.IDLOCAL, R.RESTRITO
                 FROM CIDADEREGIAO CR
                INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                INNER JOIN REGIAO R ON CR.IDREGIAO = R.IDREGIAO 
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

                SELECT DISTINCT L.IDLOCAL, R.RESTRITO
                 FROM REGIAOLOCAL RL 
                INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO 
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

                SELECT DISTINCT L.IDLOCAL, 0 as RESTRITO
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
                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0")]
            SP_LOCALPORUSUARIO_SEMRESTRICAO = 4
        }

        /// <summary>
        /// Freight price ranges (FAIXAPRECOFRETE) by the kind of their table
        /// (TABELAPRECOFRETE.TIPOFRETE); the city search offers the cities of company tables.
        /// </summary>
        public class FaixaPrecoFrete
        {
            /// <summary>
            /// Declared inside FaixaPrecoFrete rather than directly in DCEnums, so it is written
            /// DCEnums.FaixaPrecoFrete.Tipo. Its only member is 1, which leaves 0 and every other
            /// number with no member or label.
            /// </summary>
            public enum Tipo
            {
                [KeyValueAttribute("Descricao", "Empresa")]
                Empresa = 1
            }
        }

        /// <summary>
        /// Ativa is 0, so an unset value reads as Ativa; Ganha, Perdida and Excluida follow as 1 to
        /// 3.
        /// </summary>
        public enum SituacaoOportunidade
        {
            [KeyValueAttribute("Descricao", "Ativa")]
            Ativa = 0,
            [KeyValueAttribute("Descricao", "Ganha")]
            Ganha = 1,
            [KeyValueAttribute("Descricao", "Perdida")]
            Perdida = 2,
            [KeyValueAttribute("Descricao", "Excluída")]
            Excluida = 3
        }
        /// <summary>
        /// Carries no KeyValueAttribute, so its members have no Descricao text. The names and the
        /// values 1 and 2 are all it defines, and 0 is not a member.
        /// </summary>
        public enum TipoBuscaAgenda
        {
            AGENDA = 1,
            PLANEJAMENTOSERVICO = 2
        }

        /// <summary>
        /// Parceiro (2) and ParceiroCanal (4) have identical Descricao text, so the label alone
        /// cannot tell them apart and only the number can.
        /// </summary>
        public enum TipoCheckbox
        {
            [KeyValueAttribute("Descricao", "Serviço(s)")]
            Servico = 0,
            /// <summary>
            /// Atendimento is 1 here, while the member of the same name in the Atendimento enum is
            /// 8, so a number taken from one enum cannot be read through the other.
            /// </summary>
            [KeyValueAttribute("Descricao", "Atendimento(s)")]
            Atendimento = 1,
            [KeyValueAttribute("Descricao", "Parceiro(s) ")]
            Parceiro = 2,
            [KeyValueAttribute("Descricao", "Fornecedor(es) ")]
            ParceiroFornecedor = 3,
            [KeyValueAttribute("Descricao", "Parceiro(s) ")]
            ParceiroCanal = 4,
            [KeyValueAttribute("Descricao", "Participante(s) ")]
            Participante = 5,
            /// <summary>
            /// GrupoDeProduto is 6 here, while TipoRadio.GrupoDeProduto, with the same label, is
            /// 70.
            /// </summary>
            [KeyValueAttribute("Descricao", "Grupo(s) de Produto")]
            GrupoDeProduto = 6,
            [KeyValueAttribute("Descricao", "Produto(s)")]
            Produto = 7

        }
        /// <summary>
        /// Has no labels. For members with the same names its numbers differ from the Atendimento
        /// enum's: Ocorrencia is 0 here and 2 there, and Vistoria is 1 in both. Casting a number
        /// from one enum to the other therefore changes Ocorrencia's meaning.
        /// </summary>
        public enum TipoEventoOcorrenciaVistoria
        {
            Ocorrencia = 0,
            Vistoria = 1
        }
        /// <summary>
        /// Juridica is 0 and Fisica 1 here. TipoPessoaIndiceSelected has Fisica 0 and Juridica 1,
        /// and TipoPessoaImpostoTroca has Fisica 2 and Juridica 1. A number from one of these three
        /// enums therefore cannot be reused in another; only the member name carries over.
        /// default(TipoPessoaBanco) is Juridica.
        /// </summary>
        public enum TipoPessoaBanco
        {
            [KeyValueAttribute("Descricao", "Pessoa Física")]
            Fisica = 1,
            [KeyValueAttribute("Descricao", "Pessoa Jurídica")]
            Juridica = 0
        }
        /// <summary>
        /// Ambas, which covers both kinds, is 0 and so is the default; a value of 1 or 2 narrows
        /// the choice to a single kind.
        /// </summary>
        public enum TipoPessoaImpostoTroca
        {
            [KeyValueAttribute("Descricao", "Pessoa Física e Jurídica")]
            Ambas = 0,
            [KeyValueAttribute("Descricao", "Pessoa Jurídica")]
            Juridica = 1,
            [KeyValueAttribute("Descricao", "Pessoa Física")]
            Fisica = 2
        }

        /// <summary>
        /// Numbered 0 and 1 in declaration order with Fisica first, the reverse of TipoPessoaBanco.
        /// </summary>
        public enum TipoPessoaIndiceSelected
        {
            [KeyValueAttribute("Descricao", "Pessoa Física")]
            Fisica = 0,
            [KeyValueAttribute("Descricao", "Pessoa Jurídica")]
            Juridica = 1
        }
        /// <summary>
        /// Values run from 0 to 70 without gaps. Labels repeat: Estado and EstadoAgenda both read
        /// "Estado"; StatusAgenda, Status and TipoStatus read "Status"; and PlanoCultivo and Talhao
        /// read "Plano Cultivo". A label therefore does not identify a single member. These numbers
        /// are separate from the standalone enums with similar names, such as the EstadoAgenda and
        /// ValuesRadioTipoBombeamento enums.
        /// </summary>
        public enum TipoRadio
        {
            [KeyValueAttribute("Descricao", "Estado")]
            Estado = 0,
            [KeyValueAttribute("Descricao", "Cidade")]
            Cidade = 1,
            [KeyValueAttribute("Descricao", "Cultura")]
            Cultura = 2,
            [KeyValueAttribute("Descricao", "Status")]
            StatusAgenda = 3,
            [KeyValueAttribute("Descricao", "Tipo Bem")]
            TipoBem = 4,
            [KeyValueAttribute("Descricao", "Situação Bem")]
            SituacaoBem = 5,
            [KeyValueAttribute("Descricao", "Atividade Econômica")]
            AtividadeEconomica = 6,
            [KeyValueAttribute("Descricao", "Empresa")]
            Empresa = 7,
            [KeyValueAttribute("Descricao", "Filial")]
            Filial = 8,
            [KeyValueAttribute("Descricao", "Parceiro")]
            Parceiro = 9,
            [KeyValueAttribute("Descricao", "Tipo de Atendimento")]
            TipoAtendimento = 10,
            [KeyValueAttribute("Descricao", "Usuário")]
            Usuario = 11,
            [KeyValueAttribute("Descricao", "Veículo")]
            Veiculo = 12,
            [KeyValueAttribute("Descricao", "Safra")]
            Safra = 13,
            [KeyValueAttribute("Descricao", "Propriedade")]
            Propriedade = 14,
            [KeyValueAttribute("Descricao", "Nível Tecnológico")]
            NivelTecnologico = 15,
            [KeyValueAttribute("Descricao", "Tipo de Viagem")]
            TipoViagem = 16,
            [KeyValueAttribute("Descricao", "Despesa")]
            Despesa = 17,
            [KeyValueAttribute("Descricao", "Produto")]
            Produto = 18,
            [KeyValueAttribute("Descricao", "Pacote")]
            Pacote = 19,
            [KeyValueAttribute("Descricao", "Contato")]
            Contato = 20,
            [KeyValueAttribute("Descricao", "Grau de Influência")]
            GrauInfluencia = 21,
            [KeyValueAttribute("Descricao", "Local")]
            Local = 22,
            [KeyValueAttribute("Descricao", "Lembrete")]
            Lembrete = 23,
            [KeyValueAttribute("Descricao", "Estado")]
            EstadoAgenda = 24,
            [KeyValueAttribute("Descricao", "Tipo de Propriedade")]
            TipoPropriedade = 25,
            [KeyValueAttribute("Descricao", "Tipo de Propriedade Tanque")]
            TipoPropriedadeTanque = 26,
            [KeyValueAttribute("Descricao", "Tipo de Bombeamento")]
            TipoBombeamento = 27,
            [KeyValueAttribute("Descricao", "Tipo Área")]
            TipoArea = 28,
            [KeyValueAttribute("Descricao", "Área")]
            Area = 29,
            [KeyValueAttribute("Descricao", "Tipo Plantio")]
            TipoPlantio = 30,
            [KeyValueAttribute("Descricao", "Cultivar")]
            Cultivar = 31,
            [KeyValueAttribute("Descricao", "Agenda")]
            Agenda = 32,
            [KeyValueAttribute("Descricao", "Item Questionario")]
            ItemQuestionario = 33,
            [KeyValueAttribute("Descricao", "Ação Corretiva")]
            AcaoCorretiva = 34,
            [KeyValueAttribute("Descricao", "Status")]
            Status = 35,
            [KeyValueAttribute("Descricao", "Plano Safra")]
            PlanoSafra = 36,
            [KeyValueAttribute("Descricao", "Plano Cultivo")]
            PlanoCultivo = 37,
            [KeyValueAttribute("Descricao", "Produção Entregue")]
            ProducaoEntregue = 38,
            [KeyValueAttribute("Descricao", "Insumo Adquirido")]
            InsumoAdquirido = 39,
            [KeyValueAttribute("Descricao", "Plano Cultivo")]
            Talhao = 40,
            [KeyValueAttribute("Descricao", "Arrendamento")]
            Arrendamento = 41,
            [KeyValueAttribute("Descricao", "Classe de Produto")]
            ClasseProduto = 42,
            [KeyValueAttribute("Descricao", "Stand")]
            Stand = 43,
            [KeyValueAttribute("Descricao", "Uniformidade")]
            Uniformidade = 44,
            [KeyValueAttribute("Descricao", "Desenvolvimento")]
            Desenvolvimento = 45,
            [KeyValueAttribute("Descricao", "Estádio")]
            Estadio = 46,
            [KeyValueAttribute("Descricao", "Recomendação")]
            Recomendacao = 47,
            [KeyValueAttribute("Descricao", "Insumo Planejado")]
            InsumoPlanejado = 48,
            [KeyValueAttribute("Descricao", "Time")]
            TimeFutebol = 49,
            /// <summary>
            /// Four members, 50 to 53, share the label "Operadora"; only their names and numbers
            /// tell them apart.
            /// </summary>
            [KeyValueAttribute("Descricao", "Operadora")]
            Operadora = 50,
            [KeyValueAttribute("Descricao", "Operadora")]
            OperadoraTelefone2 = 51,
            [KeyValueAttribute("Descricao", "Operadora")]
            OperadoraCelular = 52,
            [KeyValueAttribute("Descricao", "Operadora")]
            OperadoraCelular2 = 53,
            [KeyValueAttribute("Descricao", "Estado Civil")]
            EstadoCivil = 54,
            [KeyValueAttribute("Descricao", "Segmentação")]
            Segmentacao = 55,
            [KeyValueAttribute("Descricao", "Grau de Escolaridade")]
            GrauEscolaridade = 56,
            [KeyValueAttribute("Descricao", "Funil")]
            Funil = 57,
            [KeyValueAttribute("Descricao", "Situação")]
            Situacao = 58,
            [KeyValueAttribute("Descricao", "Etapa")]
            Etapa = 59,
            [KeyValueAttribute("Descricao", "Motivo")]
            Motivo = 60,
            [KeyValueAttribute("Descricao", "Fabricante")]
            Fabricante = 61,
            [KeyValueAttribute("Descricao", "Produto Superior")]
            ProdutoSuperior = 62,
            [KeyValueAttribute("Descricao", "Condição de Pagamento")]
            CondicaoPagamento = 63,
            [KeyValueAttribute("Descricao", "Oportunidade")]
            Oportunidade = 64,
            [KeyValueAttribute("Descricao", "Serviço")]
            Servico = 65,
            [KeyValueAttribute("Descricao", "Máquina")]
            Maquina = 66,
            [KeyValueAttribute("Descricao", "Status")]
            TipoStatus = 67,
            [KeyValueAttribute("Descricao", "Tipo de Reservatório")]
            TipoReservatorio = 68,
            [KeyValueAttribute("Descricao", "Participação")]
            Participacao = 69,
            [KeyValueAttribute("Descricao", "Grupo(s) de Produto")]
            GrupoDeProduto = 70
        }

        /// <summary>
        /// Hora (2) and HoraCustom (4) share the label "Hora". Default is 0 and is also the value
        /// of an unset field.
        /// </summary>
        public enum TipoTextField
        {
            [KeyValueAttribute("Descricao", "Default")]
            Default = 0,
            [KeyValueAttribute("Descricao", "Data")]
            Data = 1,
            [KeyValueAttribute("Descricao", "Hora")]
            Hora = 2,
            [KeyValueAttribute("Descricao", "Seletor")]
            Seletor = 3,
            [KeyValueAttribute("Descricao", "Hora")]
            HoraCustom = 4,
            [KeyValueAttribute("Descricao", "Telefone")]
            Telefone = 5
        }

        /// <summary>
        /// Default, 0, is the unset value; Decimal, Inteiro and Monetario take 1 to 3 in
        /// declaration order.
        /// </summary>
        public enum TipoValorTextField
        {
            [KeyValueAttribute("Descricao", "Default")]
            Default = 0,
            [KeyValueAttribute("Descricao", "Decimal")]
            Decimal = 1,
            [KeyValueAttribute("Descricao", "Inteiro")]
            Inteiro = 2,
            [KeyValueAttribute("Descricao", "Monetário")]
            Monetario = 3
        }

        /// <summary>
        /// Sim is 0 and Nao is 1, the reverse of a flag where 0 means false and 1 means true.
        /// Converting to or from a bool by number therefore flips the meaning, and an unset value
        /// reads as Sim.
        /// </summary>
        public enum UtilizaInseminacao
        {
            [KeyValueAttribute("Descricao", "Sim")]
            Sim = 0,
            [KeyValueAttribute("Descricao", "Não")]
            Nao = 1
        }

        /// <summary>
        /// The numbers are positions, not day counts: SeteDias is 0 and TrintaDias is 2, and the
        /// span appears only in the name and label. Personalizado, 4, carries no fixed span at all.
        /// </summary>
        public enum ValuesRadioDataAberturaOportunidade
        {
            [KeyValueAttribute("Descricao", "7 Dias")]
            SeteDias = 0,
            [KeyValueAttribute("Descricao", "15 Dias")]
            QuinzeDias = 1,
            [KeyValueAttribute("Descricao", "30 Dias")]
            TrintaDias = 2,
            [KeyValueAttribute("Descricao", "60 Dias")]
            SessentaDias = 3,
            [KeyValueAttribute("Descricao", "Personalizado")]
            Personalizado = 4
        }

        /// <summary>
        /// The numbers are positions 0 to 7, not durations: UmaHora is 5 and UmDia is 6. An offset
        /// in minutes or days therefore has to come from which member is chosen, not from its
        /// value. NaoLembrar is 0, the unset default, and the trailing comma after DoisDias is
        /// valid C#.
        /// </summary>
        public enum ValuesRadioLembrete
        {
            [KeyValueAttribute("Descricao", "Não Lembrar")]
            NaoLembrar = 0,
            [KeyValueAttribute("Descricao", "Na Hora")]
            NaHora = 1,
            [KeyValueAttribute("Descricao", "5 Minutos")]
            CincoMinutos = 2,
            [KeyValueAttribute("Descricao", "15 Minutos")]
            QuinzeMinutos = 3,
            [KeyValueAttribute("Descricao", "30 Minutos")]
            TrintaMinutos = 4,
            [KeyValueAttribute("Descricao", "1 Hora")]
            UmaHora = 5,
            [KeyValueAttribute("Descricao", "1 Dia")]
            UmDia = 6,
            [KeyValueAttribute("Descricao", "2 Dias")]
            DoisDias = 7,
        }

        /// <summary>
        /// NaoParticiparei is 0, so an unset value reads as not taking part; Participarei is 1.
        /// </summary>
        public enum ValuesRadioParticipacao
        {
            [KeyValueAttribute("Descricao", "Não participarei")]
            NaoParticiparei = 0,
            [KeyValueAttribute("Descricao", "Participarei")]
            Participarei = 1
        }

        /// <summary>
        /// Starts at 1, so 0 names no member. These numbers are separate from
        /// TipoRadio.TipoBombeamento, which is 27.
        /// </summary>
        public enum ValuesRadioTipoBombeamento
        {
            [KeyValueAttribute("Descricao", "Bombeado")]
            Bombeado = 1,
            [KeyValueAttribute("Descricao", "Gravidade")]
            Gravidade = 2
        }

        /// <summary>
        /// Starts at 1, so 0 has no member or label. TipoRadio.TipoPropriedade is a separate value,
        /// 25.
        /// </summary>
        public enum ValuesRadioTipoPropriedade
        {
            [KeyValueAttribute("Descricao", "Arrendatário")]
            Arrendatario = 1,
            [KeyValueAttribute("Descricao", "Proprietário")]
            Proprietario = 2
        }

        /// <summary>
        /// Proprio is 1 and Terceiro is 2; 0 has no member or label.
        /// TipoRadio.TipoPropriedadeTanque is a separate value, 26.
        /// </summary>
        public enum ValuesRadioTipoPropriedadeTanque
        {
            [KeyValueAttribute("Descricao", "Próprio")]
            Proprio = 1,
            [KeyValueAttribute("Descricao", "Terceiro")]
            Terceiro = 2
        }
    }
}
