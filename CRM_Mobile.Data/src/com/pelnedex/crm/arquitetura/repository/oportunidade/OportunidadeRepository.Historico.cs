/*
 * Reads and writes opportunity data in the local database through the repository's Select,
 * SelectAsync, Insert and Execute helpers, always with positional "?" parameters. Three history
 * queries merge field-change records, notes, completed activities and schedule entries into one
 * Oportunidade_Historico list, then attach service icons to the schedule rows. Other methods list
 * overdue opportunities, manage machines and equipment applications linked to an opportunity, and
 * read status, partner and origin-type lookups. Adding or removing a machine also writes a history
 * entry through InsertHistorico, so machine changes appear in the history lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.funil;
using com.pelnedex.crm.contracts.funil;
using com.pelnedex.crm.contracts.oportunidade;
using com.pelnedex.crm.domain.aplicacaoequipamento;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.domain.tipoorigemclienteoportunidade;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.arquitetura.repository.oportunidade
{
    public partial class OportunidadeRepository : Repository<Oportunidade>, IOportunidadeRepository
    {
        #region Histórico

        /// <summary>
        /// Builds the full timeline of one opportunity from three sources joined with UNION ALL, so
        /// every row is kept, even duplicates. Rows from OPORTUNIDADE_HISTORICO keep their own
        /// TIPO_OPERACAO. Notes get type 30. Non-cancelled schedule entries get type 120, whether
        /// they were done or not.
        /// </summary>
        public List<Oportunidade_Historico> GetOportunidade_Historico(long idOportunidade)
        {
            // The query has three "?" placeholders, one per union branch, and they are bound in
            // order. So the same id is repeated three times.
            object[] o = new object[] { idOportunidade, idOportunidade, idOportunidade };

            // string.Format puts the literal type codes 30 and 120 into {0} and {1}. For schedule
            // rows, the first column is the linked attendance id, or 0 when no attendance exists.
            // DATAHORA is the scheduled time when there is no attendance, otherwise the
            // attendance's registration date. For example, an entry scheduled for the 10th and
            // attended on the 12th sorts under the 12th. Sorting is done in memory by DataHora,
            // newest first. OrderByDescending is stable, so rows with the same time keep the order
            // the database returned.
            var opHistoricoList = Select<Oportunidade_Historico>(string.Format(

                @"SELECT OPH.IDOPORTUNIDADE_HISTORICO,
                        OPH.DATAHORA,
                        OPH.TIPO_OPERACAO,
                        OPH.VALOR_ANTERIOR,
                        OPH.VALOR_ATUAL,
                        OPH.IDOBJETO,
                        0 AS REALIZADA,
                        0 AS CANCELADA
                   FROM OPORTUNIDADE_HISTORICO OPH
                  WHERE OPH.IDOPORTUNIDADE = ?
                 UNION ALL
                 SELECT OPN.IDOPORTUNIDADE_NOTA,
                        OPN.DATAHORA,
                        {0} AS TIPO_OPERACAO,
                        '' AS VALOR_ANTERIOR,
                        OPN.DESCRICAO AS VALOR_ATUAL,                                          
                        OPN.IDOPORTUNIDADE_NOTA AS IDOBJETO,
                        0 AS REALIZADA,
                        0 AS CANCELADA
                   FROM OPORTUNIDADE_NOTA OPN
                  WHERE OPN.IDOPORTUNIDADE = ?
                 UNION ALL
                 SELECT COALESCE(IDAGENDAATENDIMENTO, 0) AS IDOPORTUNIDADE_HISTORICO,
                        CASE 
                          WHEN COALESCE(IDAGENDAATENDIMENTO, 0) = 0
                          THEN A.DATAHORAAGENDAMENTO
                          ELSE AT.DATACADASTRO
                        END AS DATAHORA,
                        {1} AS TIPO_OPERACAO,
                        '' AS VALOR_ANTERIOR,
                        A.DESCRICAO AS VALOR_ATUAL,                                                   
                        A.IDAGENDA AS IDOBJETO,
                        A.REALIZADA AS REALIZADA,
                        A.CANCELADA AS CANCELADA
                   FROM AGENDA A                                                   
                   LEFT JOIN AGENDAATENDIMENTO USING(IDAGENDA)                                                   
                   LEFT JOIN ATENDIMENTO AT USING(IDATENDIMENTO)
                  WHERE A.IDOPORTUNIDADE = ?
                    AND A.CANCELADA = 0 
                    AND A.CANCELADA != 1",
                    30,
                    120), o).ToList().OrderByDescending(s => s.DataHora).ToList();

            // Only schedule rows (type 120) with a non-zero object id get icons. For those rows
            // idObjeto holds IDAGENDA, so other row types never reach GetIconServicosAgenda.
            foreach (Oportunidade_Historico history in opHistoricoList.Where(h => h.TipoOperacao == 120 && h.idObjeto != 0))
            {
                // The flag is true when the row's first column is non-zero. In the schedule branch
                // that column is the attendance id, so the flag shows whether the entry has an
                // attendance record. For example, an entry with IDAGENDAATENDIMENTO 0 passes
                // false.
                history.ServicoIcons = GetIconServicosAgenda((long)history.idObjeto,
                    history.IDOportunidade_Historico != 0);
            }

            // The list is mutated in place by the icon loop and returned without copying.
            return opHistoricoList;
        }


        /// <summary>
        /// Returns only work already done. This covers field-change history, notes (type 30),
        /// activities flagged as concluded (type 20) and schedule entries marked REALIZADA = 1
        /// (type 120). Every row carries the name of the user involved.
        /// </summary>
        public List<Oportunidade_Historico> GetOportunidade_HistoricoRealizado(long idOportunidade)
        {
            // There are four "?" placeholders: three inside the derived table A and one in the
            // schedule branch. All four take the same opportunity id.
            object[] o = new object[] { idOportunidade, idOportunidade, idOportunidade, idOportunidade };

            // Result column names come from the first SELECT of each UNION, so the differing
            // aliases in the note and activity branches (IDOPORTUNIDADE_NOTA, DESCRICAO,
            // IDOPORTUNIDADE_ATIVIDADE) do not change the mapping. UNION, unlike UNION ALL, drops
            // rows that are identical in every column. The derived table is LEFT JOINed to
            // USUARIO, so its rows survive without a user. Schedule rows use an INNER JOIN, so
            // entries whose user is missing are left out. A NULL CONCLUIDA counts as not
            // concluded. The final ORDER BY covers the whole union: newest first, then by higher
            // type code. At the same timestamp, a schedule row (120) comes before a note (30),
            // which comes before an activity (20).
            var opHistoricoRealizadoList = Select<Oportunidade_Historico>(string.Format(@"SELECT A.IDOPORTUNIDADE_HISTORICO AS IDOPORTUNIDADE_HISTORICO, 
                                                                                       A.DATAHORA AS DATAHORA, 
                                                                                       A.IDUSUARIO AS IDUSUARIO,
                                                                                       A.ORIGEM AS TIPO_OPERACAO, 
                                                                                       A.VALOR_ANTERIOR AS VALOR_ANTERIOR, 
                                                                                       A.VALOR_ATUAL AS VALOR_ATUAL,                                                   
                                                                                       A.IDOBJETO AS IDOBJETO, 
                                                                                       USUARIO.NOME AS USUARIO
                                                                                  FROM (SELECT IDOPORTUNIDADE_HISTORICO AS IDOPORTUNIDADE_HISTORICO,
                                                                                               DATAHORA AS DATAHORA,
                                                                                               IDUSUARIO AS IDUSUARIO,
                                                                                               TIPO_OPERACAO AS ORIGEM,
                                                                                               VALOR_ANTERIOR AS VALOR_ANTERIOR,
                                                                                               VALOR_ATUAL AS VALOR_ATUAL,
                                                                                               IDOBJETO AS IDOBJETO
                                                                                          FROM OPORTUNIDADE_HISTORICO 
                                                                                         WHERE IDOPORTUNIDADE = ?
                                                                                        UNION
                                                                                        SELECT IDOPORTUNIDADE_NOTA AS IDOPORTUNIDADE_NOTA,
                                                                                               DATAHORA AS DATAHORA,
                                                                                               IDUSUARIO AS IDUSUARIO,
                                                                                               {0} AS TIPO_OPERACAO,
                                                                                               '' AS VALOR_ANTERIOR,
                                                                                               DESCRICAO AS DESCRICAO,
                                                                                               IDOPORTUNIDADE_NOTA AS IDOBJETO     
                                                                                          FROM OPORTUNIDADE_NOTA
                                                                                         WHERE IDOPORTUNIDADE = ?
                                                                                        UNION 
                                                                                        SELECT IDOPORTUNIDADE_ATIVIDADE AS IDOPORTUNIDADE_ATIVIDADE,
                                                                                               DATAHORA AS DATAHORA,
                                                                                               IDUSUARIO AS IDUSUARIO,
                                                                                               {1} AS TIPO_OPERACAO,
                                                                                               '' AS VALOR_ANTERIOR,
                                                                                               '' AS VALOR_ATUAL,
                                                                                               IDOPORTUNIDADE_ATIVIDADE AS IDOBJETO
                                                                                          FROM OPORTUNIDADE_ATIVIDADE 
                                                                                         WHERE IDOPORTUNIDADE = ?
                                                                                            AND COALESCE(CONCLUIDA, 0) = 1) AS A                
                                                                                  LEFT JOIN USUARIO USING(IDUSUARIO)
                                                                                UNION
                                                                                SELECT COALESCE(IDAGENDAATENDIMENTO, 0) AS IDOPORTUNIDADE_HISTORICO,
                                                                                       CASE 
                                                                                         WHEN COALESCE(IDAGENDAATENDIMENTO, 0) = 0 THEN A.DATAHORAAGENDAMENTO
                                                                                         ELSE AT.DATACADASTRO
                                                                                       END AS DATAHORA,
                                                                                       A.IDUSUARIO AS IDUSUARIO,
                                                                                       {2} AS ORIGEM,
                                                                                       '' AS VALOR_ANTERIOR,
                                                                                       A.DESCRICAO AS VALOR_ATUAL,                                                   
                                                                                       A.IDAGENDA AS IDOBJETO,
                                                                                       NOME AS USUARIO
                                                                                  FROM AGENDA A      
                                                                                 INNER JOIN USUARIO USING(IDUSUARIO)                                             
                                                                                  LEFT JOIN AGENDAATENDIMENTO USING(IDAGENDA)                                                   
                                                                                  LEFT JOIN ATENDIMENTO AT USING(IDATENDIMENTO)
                                                                                 WHERE A.IDOPORTUNIDADE = ? 
                                                                                   AND A.REALIZADA = 1
                                                                                 ORDER BY DATAHORA DESC, TIPO_OPERACAO DESC",
                                                                              30,
                                                                              20,
                                                                              120), o).ToList();

            // Same icon step as in GetOportunidade_Historico. The database already sorted the
            // list, and the loop only sets ServicoIcons, so the order is kept.
            foreach (Oportunidade_Historico history in opHistoricoRealizadoList.Where(h => h.TipoOperacao == 120 && h.idObjeto != 0))
            {
                history.ServicoIcons = GetIconServicosAgenda((long)history.idObjeto,
                    history.IDOportunidade_Historico != 0);
            }

            return opHistoricoRealizadoList;
        }

        /// <summary>
        /// Lists schedule entries still pending for the opportunity: not done and not cancelled,
        /// oldest first. Only schedule rows are read, each with type 120.
        /// </summary>
        public List<Oportunidade_Historico> GetOportunidade_HistoricoPlanejado(long idOportunidade)
        {
            // DATAHORA is the entry's start time when it is set, otherwise the linked attendance's
            // registration date. The single "?" is bound directly to idOportunidade, so no
            // parameter array is needed. The variable name is reused from the realized-history
            // method, but it holds pending entries here.
            List<Oportunidade_Historico> opHistoricoRealizadoList = Select<Oportunidade_Historico>(string.Format(@"SELECT AA.IDAGENDAATENDIMENTO AS IDORIGEM,
                                                                                       COALESCE(A.DATAHORAINICIO, AT.DATACADASTRO) AS DATAHORA,
                                                                                       A.IDUSUARIO,
                                                                                       {0} AS TIPO_OPERACAO,
                                                                                       '' AS VALOR_ANTERIOR,
                                                                                       A.DESCRICAO AS VALOR_ATUAL,                                                   
                                                                                       A.IDAGENDA AS IDOBJETO,
                                                                                       NOME AS USUARIO
                                                                                  FROM AGENDA A      
                                                                                 INNER JOIN USUARIO USING(IDUSUARIO)                                             
                                                                                  LEFT JOIN AGENDAATENDIMENTO AA USING(IDAGENDA)                                                   
                                                                                  LEFT JOIN ATENDIMENTO AT USING(IDATENDIMENTO)
                                                                                 WHERE A.IDOPORTUNIDADE = ?
                                                                                   AND A.REALIZADA = 0
                                                                                   AND A.CANCELADA = 0
                                                                                 ORDER BY DATAHORA ",
                                                                              120), idOportunidade).ToList();

            // Every row here has type 120, so the filter only skips rows whose IDAGENDA maps to
            // zero.
            foreach (Oportunidade_Historico history in opHistoricoRealizadoList.Where(o => o.TipoOperacao == 120 && o.idObjeto != 0)) //AGENDAMENTO
            {
                history.ServicoIcons = GetIconServicosAgenda((long)history.idObjeto, history.IDOportunidade_Historico != 0);
            }

            return opHistoricoRealizadoList;
        }

        #endregion

        #region Oportunidade

        /// <summary>
        /// Finds the current user's open opportunities whose expected closing date has passed. The
        /// results are limited to locations the user may access and to funnels offered by the
        /// funnel selector for the user and branch.
        /// </summary>
        public async Task<List<Oportunidade>> GetOportunidadesDesatualizadasAsync()
        {
            // The SQL text for the user's allowed locations is read from the KeyValueAttribute
            // "Descricao" of the SP_LOCALPORUSUARIO enum member. The "@IDUSUARIO" token is then
            // replaced with the logged-in user's id. The result is pasted into "IN ({0})", so it
            // must be a query or list that yields location ids.
            string SP_LOCALPORUSUARIO = Attributes.KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();
            SP_LOCALPORUSUARIO = SP_LOCALPORUSUARIO.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
            FunilRepository oportunidadeFunilRepository = new FunilRepository();
            // The funnel lookup must finish before the main query, because its ids become the
            // "IN({1})" list. For example, funnels 3 and 7 produce the text "3,7".
            List<Oportunidade_Funil> idsOportunidade_FunilDisponiveis = await oportunidadeFunilRepository.findFunisSeletorOportunidadeAsync(MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdFilial());
            var idsOportunidade_FunilDisponiveisQuery = string.Join(",", idsOportunidade_FunilDisponiveis.Select(x => x.IDOportunidade_Funil));
            // The location and funnel lists are inserted as text, and only the user id is a bound
            // parameter. Open means SITUACAO is NULL or 0. For example, an opportunity expected to
            // close yesterday with SITUACAO NULL is returned, and one with SITUACAO 1 is not.
            List<Oportunidade> opList = await SelectAsync<Oportunidade>(string.Format(
                                @"SELECT A.IDOPORTUNIDADE_FUNIL_ETAPA,
                                                  A.IDOPORTUNIDADE,
                                                  A.DESCRICAO,
                                                  A.VALOR,
                                                  A.DATAFECHAMENTOESPERADA,
                                                  B.DIASTOLERANCIA,
                                                  B.NOME AS ETAPA
                                             FROM OPORTUNIDADE A 
                                                  INNER JOIN OPORTUNIDADE_FUNIL_ETAPA B USING(IDOPORTUNIDADE_FUNIL_ETAPA)   
                                                 INNER JOIN OPORTUNIDADE_FUNIL C ON B.IDOPORTUNIDADE_FUNIL = C.IDOPORTUNIDADE_FUNIL AND C.IDOPORTUNIDADE_FUNIL IN({1})
                                            WHERE A.DATAFECHAMENTOESPERADA < current_date 
                                            AND (COALESCE(A.SITUACAO, 0) = 0 ) 
                                            AND A.IDLOCAL IN ({0})
                                            AND A.IDUSUARIO = ?", SP_LOCALPORUSUARIO, idsOportunidade_FunilDisponiveisQuery),
                                MobileContext.Instance.getIdUsuario());

            return opList;

        }

        /// <summary>
        /// Synchronous version with fewer filters. It keeps the overdue date, open-situation and
        /// current-user conditions, but has no location or funnel restriction. It can therefore
        /// return opportunities that the async version excludes.
        /// </summary>
        public List<Oportunidade> GetOportunidadesDesatualizadas() => Select<Oportunidade>(@"SELECT A.IDOPORTUNIDADE_FUNIL_ETAPA,
                                                  A.IDOPORTUNIDADE,
                                                  A.DESCRICAO,
                                                  A.VALOR,
                                                  A.DATAFECHAMENTOESPERADA,
                                                  B.DIASTOLERANCIA,
                                                  B.NOME AS ETAPA
                                             FROM OPORTUNIDADE A INNER JOIN OPORTUNIDADE_FUNIL_ETAPA B USING(IDOPORTUNIDADE_FUNIL_ETAPA)                                       
                                            WHERE A.DATAFECHAMENTOESPERADA < current_date 
                                            AND (COALESCE(A.SITUACAO, 0) = 0 ) 
                                            AND A.IDUSUARIO = ?", MobileContext.Instance.getIdUsuario());

        #endregion


        #region Oportunidade Máquina


        /// <summary>
        /// Lists the machines linked to an opportunity, with the product description as the machine
        /// name and a currency-formatted value.
        /// </summary>
        public List<OportunidadeMaquina> GetMaquinasOportunidade(long IDOportunidade)
        {
            // An id of -1 returns a new empty list without querying, so callers can pass it for an
            // opportunity that has no id yet.
            if (IDOportunidade == -1)
                return new List<OportunidadeMaquina>();

            // The INNER JOINs drop links whose machine or product row is missing.
            List<OportunidadeMaquina> werksList = Select<OportunidadeMaquina>(@"SELECT OM.IDOPORTUNIDADEMAQUINA, 
                                                                                   OM.IDOPORTUNIDADE, 
                                                                                   MAQUINA.IDMAQUINA, 
                                                                                   PRODUTO.IDPRODUTO, 
                                                                                   PRODUTO.DESCRICAO AS MAQUINA, 
                                                                                   MAQUINA.ANO, 
                                                                                   MAQUINA.VALOR
                                                                              FROM OPORTUNIDADE_MAQUINA OM
                                                                             INNER JOIN MAQUINA USING(IDMAQUINA)
                                                                             INNER JOIN PRODUTO USING(IDPRODUTO)
                                                                             WHERE OM.IDOPORTUNIDADE = ?", IDOportunidade);

            // Each value is formatted with the "C" currency specifier using the formatter from
            // DCConfiguracoesMonetarias. For a Valor of 1500, the text depends entirely on that
            // formatter's currency settings.
            foreach (OportunidadeMaquina maq in werksList)
            {
                try
                {
                    maq.ValorFormatado = string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(),
                                                   "{0:C}", maq.Valor);
                }
                catch
                {
                    // If formatting throws, that machine gets an empty string. The exception is
                    // not passed on, so one bad value does not stop the rest of the list from
                    // loading.
                    maq.ValorFormatado = string.Empty;
                }
            }

            return werksList;
        }


        /// <summary>
        /// Lists the machines a partner currently holds, to choose from when linking machines to an
        /// opportunity. A link counts when its start date, date part only, is on or before today.
        /// Its end date must be today or later; a NULL end date is treated as today, so open-ended
        /// links always qualify.
        /// </summary>
        public List<OportunidadeMaquina> GetMaquinasOportunidadeParceiro(long IDParceiro)
        {
            if (IDParceiro == -1)
                return new List<OportunidadeMaquina>();

            // DISTINCT collapses a machine that has several valid PARCEIROMAQUINA rows into one
            // row. The rows carry no opportunity ids, so IDOportunidade and IDOportunidadeMaquina
            // are left unset on the results.
            List<OportunidadeMaquina> werksList = Select<OportunidadeMaquina>(@"SELECT DISTINCT MAQUINA.IDMAQUINA, 
                                                                                   PRODUTO.IDPRODUTO, 
                                                                                   PRODUTO.DESCRICAO AS MAQUINA, 
                                                                                   MAQUINA.ANO, 
                                                                                   MAQUINA.VALOR
                                                                              FROM MAQUINA 
                                                                             INNER JOIN PRODUTO USING(IDPRODUTO)
                                                                             INNER JOIN PARCEIROMAQUINA PM ON PM.IDMAQUINA = MAQUINA.IDMAQUINA
                                                                             WHERE PM.IDPARCEIRO = ?
                                                                            AND DATE(PM.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                                                            AND COALESCE(PM.DATAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE", IDParceiro);

            // Same currency formatting as in GetMaquinasOportunidade. An exception on one machine
            // leaves only that machine's ValorFormatado empty.
            foreach (OportunidadeMaquina maq in werksList)
            {
                try
                {
                    maq.ValorFormatado = string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(),
                                                   "{0:C}", maq.Valor);
                }
                catch
                {
                    maq.ValorFormatado = string.Empty;
                }
            }

            return werksList;
        }



        /// <summary>
        /// Only DCTipoOperacao.Incluir is handled. Any other operation returns false and does not
        /// touch the database.
        /// </summary>
        public bool SalvarMaquinaOportunidade(OportunidadeMaquina maquina, DCTipoOperacao operacao)
        {
            if (operacao == DCTipoOperacao.Incluir)
            {
                List<object> objeto = new List<object>();
                // The key is taken from DralaTra.getInstance().getNextID for the
                // OPORTUNIDADE_MAQUINA table and is not read back from the caller. Because of
                // that, the passed maquina's IDOportunidadeMaquina is not updated by this method.
                objeto.Add(DralaTra.getInstance().getNextID("OPORTUNIDADE_MAQUINA"));
                objeto.Add(maquina.IDOportunidade);
                objeto.Add(maquina.IDMaquina);
                // The list order must match the column order in the INSERT: key, opportunity,
                // machine.
                var retorno = Insert(@"INSERT 
                                                   INTO OPORTUNIDADE_MAQUINA (IDOPORTUNIDADEMAQUINA, IDOPORTUNIDADE, IDMAQUINA)
                                                 VALUES (?, ?, ?)", objeto.ToArray());

                // History is written only after exactly one row was inserted, so a failed insert
                // leaves no history entry. The machine name goes in as the current value with an
                // empty previous value, and retorno (1 here) is passed as the last argument.
                if (retorno == 1)
                    InsertHistorico(maquina.IDOportunidade, TipoOperacaoOportunidade.OportunidadeMaquina, string.Empty, maquina.NomeMaquina, retorno);

                return retorno == 1;

            }

            return false;
        }

        /// <summary>
        /// Deletes one machine link by its key and logs the removal in the opportunity history.
        /// </summary>
        public bool RemoverMaquinarioOportunidade(OportunidadeMaquina maquina)
        {
            var retorno = Execute(@"DELETE FROM OPORTUNIDADE_MAQUINA WHERE IDOPORTUNIDADEMAQUINA = ?",
                                    maquina.IDOportunidadeMaquina);

            // For a removal, the machine name is logged as the previous value and the current
            // value is empty, the reverse of an addition. No entry is written when nothing was
            // deleted.
            if (retorno == 1)
                InsertHistorico(maquina.IDOportunidade, TipoOperacaoOportunidade.ExcluirOportunidadeMaquina, maquina.NomeMaquina, string.Empty);

            return retorno == 1;

        }
        #endregion

        #region Status

        /// <summary>
        /// Returns every status type when called with no argument or with -1, otherwise only the
        /// matching one.
        /// </summary>
        public List<Oportunidade_Tipo_Status> GetOportunidadeTipoStatus(long IDTipoStatus = -1)
        {
            string query = "SELECT * FROM OPORTUNIDADE_TIPO_STATUS";
            // The WHERE clause with its "?" is added only when an id is given, so the placeholder
            // count matches the argument passed in the next step.
            query += IDTipoStatus != -1 ? " WHERE IDOPORTUNIDADE_TIPO_STATUS = ?" : string.Empty;
            return Select<Oportunidade_Tipo_Status>(query, IDTipoStatus != -1 ? (object)IDTipoStatus : null);
        }

        /// <summary>
        /// Async twin of GetOportunidadeTipoStatus with the same -1 rule and the same query text.
        /// </summary>
        public async Task<List<Oportunidade_Tipo_Status>> GetOportunidade_Tipo_StatusAsync(long IDTipoStatus = -1)
        {
            string query = "SELECT * FROM OPORTUNIDADE_TIPO_STATUS";
            query += IDTipoStatus != -1 ? " WHERE IDOPORTUNIDADE_TIPO_STATUS = ?" : string.Empty;
            return await SelectAsync<Oportunidade_Tipo_Status>(query, IDTipoStatus != -1 ? (object)IDTipoStatus : null);
        }

        #endregion

        #region Parceiro

        /// <summary>
        /// Lists all opportunities of one partner with display names from related tables. The INNER
        /// JOINs to stage and funnel leave out opportunities whose stage or funnel row is missing.
        /// The LEFT JOINs keep opportunities without a contact, user, location or reason. The
        /// influence level comes through the contact, so it is NULL whenever the contact is. Rows
        /// are ordered by SITUACAO.
        /// </summary>
        public List<Oportunidade> GetOportunidadesPorParceiro(long IDParceiro)
        {
            return Select<Oportunidade>(@"SELECT A.IDOPORTUNIDADE,
                                                 A.IDPARCEIRO,
                                                 A.IDCONTATO,
                                                 A.IDOPORTUNIDADE_FUNIL_ETAPA,
                                                 A.DESCRICAO,
                                                 A.VALOR,
                                                 A.DATAHORA,
                                                 A.DATAFECHAMENTOESPERADA,
                                                 A.SITUACAO,
                                                 A.IDUSUARIO,
                                                 A.PERC_PROBABILIDADE_FECHAMENTO,
                                                 A.IDLOCAL,
                                                 A.IDOPORTUNIDADE_MOTIVO,
                                                 A.DESCRICAOMOTIVONAOFECHAMENTO,
                                                 B.IDOPORTUNIDADE_FUNIL,
                                                 B.NOME AS ETAPA,
                                                 C.NOME AS PARCEIRO,
                                                 D.NOME AS CONTATO,
                                                 E.NOME AS USUARIO,
                                                 F.DESCRICAO AS LOCAL,
                                                 G.DESCRICAO AS MOTIV,
                                                 H.DESCRICAO AS GRAUDEINFLUENCIA,
                                                 OF.NOME AS FUNIL
                                            FROM OPORTUNIDADE A
                                           INNER JOIN OPORTUNIDADE_FUNIL_ETAPA B USING(IDOPORTUNIDADE_FUNIL_ETAPA)
                                           INNER JOIN OPORTUNIDADE_FUNIL OF ON B.IDOPORTUNIDADE_FUNIL = OF.IDOPORTUNIDADE_FUNIL
                                            LEFT JOIN PARCEIRO C USING(IDPARCEIRO)
                                            LEFT JOIN CONTATO D ON D.IDCONTATO = A.IDCONTATO
                                            LEFT JOIN USUARIO E ON E.IDUSUARIO = A.IDUSUARIO
                                            LEFT JOIN LOCAL F ON F.IDLOCAL = A.IDLOCAL
                                            LEFT JOIN OPORTUNIDADE_MOTIVO G USING(IDOPORTUNIDADE_MOTIVO)
                                            LEFT JOIN GRAUDEINFLUENCIA H ON H.IDGRAUDEINFLUENCIA = D.IDGRAUDEINFLUENCIA
                                           WHERE A.IDPARCEIRO = ?
                                           ORDER BY A.SITUACAO", IDParceiro);
        }

        #endregion
        #region Aplicacao 

        /// <summary>
        /// The caller must fill IDOportunidadeProdutoAplicacaoEquipamento before calling, because
        /// this method does not generate the key. It returns true only when exactly one row was
        /// inserted, and it writes no history entry.
        /// </summary>
        public bool SalvarAplicacao(OportunidadeProdutoAplicacaoEquipamento Produto)
        {
            int retorno = Execute(@"INSERT 
                               INTO OPORTUNIDADE_PRODUTO_APLICACAOEQUIPAMENTO (IDOPORTUNIDADE_PRODUTO_APLICACAOEQUIPAMENTO, IDOPORTUNIDADE_PRODUTO, IDAPLICACAOEQUIPAMENTO)
                             VALUES (?, ?, ?)",
                        new object[]
                        {
                            Produto.IDOportunidadeProdutoAplicacaoEquipamento,
                            Produto.IDOportunidadeProduto,
                            Produto.IDAplicacaoEquipamento
                        });

            return retorno == 1;
        }

        /// <summary>
        /// Any non-negative count counts as success, so deleting a key that does not exist still
        /// returns true.
        /// </summary>
        public bool RemoverAplicacao(long IDOportunidadeProdutoAplicacaoEquipamento)
        {
            int retorno = Execute(@"DELETE 
                               FROM OPORTUNIDADE_PRODUTO_APLICACAOEQUIPAMENTO 
                              WHERE IDOPORTUNIDADE_PRODUTO_APLICACAOEQUIPAMENTO = ?", IDOportunidadeProdutoAplicacaoEquipamento);

            return retorno >= 0;
        }

        /// <summary>
        /// Retorna as Aplicações por Equipamento
        /// </summary>
        public List<OportunidadeProdutoAplicacaoEquipamento> GetAplicacoesPorProdutoOportunidade(long IDOportunidadeProduto)
        {
            // The INNER JOIN keeps only links whose application row still exists. It supplies that
            // application's description as APLICACAOEQUIPAMENTO.
            return Select<OportunidadeProdutoAplicacaoEquipamento>(@"SELECT OP.IDOPORTUNIDADE_PRODUTO_APLICACAOEQUIPAMENTO,
                                                                            OP.IDOPORTUNIDADE_PRODUTO, 
                                                                            AE.IDAPLICACAOEQUIPAMENTO,
                                                                            AE.DESCRICAO AS APLICACAOEQUIPAMENTO
                                                                       FROM OPORTUNIDADE_PRODUTO_APLICACAOEQUIPAMENTO OP
                                                                      INNER JOIN APLICACAOEQUIPAMENTO AE USING (IDAPLICACAOEQUIPAMENTO)
                                                                      WHERE IDOPORTUNIDADE_PRODUTO = ?", IDOportunidadeProduto);
        }


        /// <summary>
        /// Returns the applications allowed for a product, sorted by description, to choose from
        /// when creating links with SalvarAplicacao. A NULL ATIVO is treated as inactive, so only
        /// applications marked 1 are returned. The join to PRODUTO also requires the product row to
        /// exist.
        /// </summary>
        public List<AplicacaoEquipamento> GetProdutoAplicacaoEquipamentos(long IDProduto)
        {
            return Select<AplicacaoEquipamento>(@"SELECT AE.IDAPLICACAOEQUIPAMENTO,
                                                          AE.DESCRICAO
                                                     FROM PRODUTOAPLICACAOEQUIPAMENTO P 
                                                    INNER JOIN PRODUTO PR USING (IDPRODUTO)
                                                    INNER JOIN APLICACAOEQUIPAMENTO AE USING (IDAPLICACAOEQUIPAMENTO)
                                                    WHERE P.IDPRODUTO = ?
                                                      AND COALESCE(AE.ATIVO, 0) = 1
                                                    ORDER BY AE.DESCRICAO", IDProduto);
        }

        #endregion

        #region TipoOrigemClienteOportunidade

        /// <summary>
        /// Loads the origin types offered for opportunities. Here a NULL in OPORTUNIDADE or ATIVO
        /// counts as 1, so such rows are included, which is the opposite of the ATIVO rule in
        /// GetProdutoAplicacaoEquipamentos. DISTINCT removes rows that repeat the same id,
        /// description and ATIVO.
        /// </summary>
        public async Task<List<TipoOrigemClienteOportunidade>> GetTiposOrigemOportunidade()
        {
            List<TipoOrigemClienteOportunidade> tptoList = await SelectAsync<TipoOrigemClienteOportunidade>(@"SELECT DISTINCT IDTIPOORIGEMCLIENTEOPORTUNIDADE,
                                                                             DESCRICAO,
                                                                             ATIVO
                                                                        FROM TIPOORIGEMCLIENTEOPORTUNIDADE 
                                                                      WHERE COALESCE(OPORTUNIDADE, 1) = 1
                                                                        AND COALESCE(ATIVO, 1) = 1");
            return tptoList;
        }

        #endregion
    }
}
