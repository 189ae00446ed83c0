/*
 * Records and edits the change history of a sales opportunity, and reads the icon names of
 * services linked to an opportunity or an agenda. GeraHistoricoAlteracao compares an earlier and a
 * newer Oportunidade field by field. For each field that differs, it calls InsertHistorico, which
 * adds one row to OPORTUNIDADE_HISTORICO with the previous and current values written as display
 * text. InsertHistorico stamps each row with a new ID, the current context date-time and the
 * logged-in user. UpdateHistorico rewrites the operation and both values of an existing row. The
 * icon queries read SERVICO through an opportunity's service attendances or through an agenda's
 * services.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CRM_Mobile.Domain;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.contato;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.contracts.oportunidade;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.contato;
using com.pelnedex.crm.arquitetura.seletores;

namespace com.pelnedex.crm.arquitetura.repository.oportunidade
{
    public partial class OportunidadeRepository : Repository<Oportunidade>, IOportunidadeRepository
    {
        /// <summary>
        /// Identifica as propriedades que sofreram alteração na oportunidade e as grava na tabela de histórico.
        /// </summary>
        /// <param name="IDOportunidade">Oportunidade que sofreu alteração.</param>
        /// <param name="ValorAnterior">Valor original armazenado na atual oportunidade de ser alterada.</param>
        /// <param name="ValorAtual">Novo valor que se deseja gravar na oportunidade.</param>
        public void GeraHistoricoAlteracao(long IDOportunidade, object ValorAnterior, object ValorAtual, bool geraHistoricoParaVendaDireta = false)
        {
            // Both arguments arrive as object and are cast with as, so a value of any other type
            // becomes null; when the original is null the method returns without writing any
            // history.
            Oportunidade oportunidadeOriginal = ValorAnterior as Oportunidade;
            Oportunidade oportunidadeAlterada = ValorAtual as Oportunidade;

            if (oportunidadeOriginal == null)
                return;

            // Nullable IDs are coalesced to -1, so null on both sides counts as equal and null
            // against a real ID counts as a change. For example, IDContato null before and 12
            // after compares -1 with 12 and logs the contact names, not the IDs.
            if (!(oportunidadeOriginal.IDContato ?? -1).Equals(oportunidadeAlterada.IDContato ?? -1))
                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_CLIENTE, oportunidadeOriginal.NomeContato ?? "", oportunidadeAlterada?.NomeContato ?? "");
            if (!oportunidadeOriginal.IDParceiro.Equals(oportunidadeAlterada.IDParceiro))
                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_PARCEIRO, oportunidadeOriginal.NomeParceiro ?? "", oportunidadeAlterada?.NomeParceiro ?? "");
            if (!(oportunidadeOriginal.IDLocal ?? -1).Equals(oportunidadeAlterada.IDLocal ?? -1))
                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_LOCAL, oportunidadeOriginal.NomeLocal ?? "", oportunidadeAlterada?.NomeLocal ?? "");
            // Only the calendar date is compared, so a change in time of day alone writes nothing.
            // A null date becomes default(DateTime), so null against any set date is a change. A
            // null date is stored as an empty string, and a set date is stored as dd/MM/yyyy.
            if ((oportunidadeOriginal.DataFechamentoEsperada ?? default(DateTime)).Date !=
              (oportunidadeAlterada.DataFechamentoEsperada ?? default(DateTime)).Date)
                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_DATA_FECHAMENTO_ESPERADA,
                  oportunidadeOriginal.DataFechamentoEsperada?.ToString("dd/MM/yyyy") ?? "",
                  oportunidadeAlterada?.DataFechamentoEsperada?.ToString("dd/MM/yyyy") ?? "");
            if (!oportunidadeOriginal.IDOportunidade_Funil_Etapa.Equals(oportunidadeAlterada.IDOportunidade_Funil_Etapa))
                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_ETAPA_OPORTUNIDADE, oportunidadeOriginal.NomeEtapa ?? "", oportunidadeAlterada?.NomeEtapa ?? "");
            // The "%" is appended to the raw value, so 30 then 50 writes "30%" and "50%". A null
            // probability concatenates as empty and gives just "%".
            if (!(oportunidadeOriginal.ProbabilidadeDeFechamento ?? -1).Equals(oportunidadeAlterada.ProbabilidadeDeFechamento ?? -1))
                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_CHANCE_FECHAMENTO,
                                oportunidadeOriginal.ProbabilidadeDeFechamento + "%", oportunidadeAlterada?.ProbabilidadeDeFechamento + "%");
            // Status codes are turned into descriptions by searching the SituacaoOportunidade
            // selector list, fetched once per side. A code with no match is written as an empty
            // string.
            if (!(oportunidadeOriginal.Situacao).Equals(oportunidadeAlterada.Situacao))
                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_STATUS,
                    SeletorRepository.SituacaoOportunidade().Where<SituacaoOportunidade>(x => x.idSituacaoOportunidade == oportunidadeOriginal.Situacao).FirstOrDefault()?.descricao ?? "",
                    SeletorRepository.SituacaoOportunidade().Where<SituacaoOportunidade>(x => x.idSituacaoOportunidade == (oportunidadeAlterada?.Situacao ?? -1)).FirstOrDefault()?.descricao ?? "");
            // decimal.MinusOne stands in for null, so null on both sides writes nothing. Values
            // are written as currency text, and a null value is written as an empty string.
            if (!(oportunidadeOriginal.Valor ?? decimal.MinusOne).Equals(oportunidadeAlterada.Valor ?? decimal.MinusOne))
            {
                // The monetary format is fetched only when the value actually changed.
                NumberFormatInfo Formato = DCConfiguracoesMonetarias.GetNumberFormatter();

                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_VALOR,
                    oportunidadeOriginal.Valor == null ? "" : string.Format(Formato, "{0:C}", oportunidadeOriginal.Valor.Value),
                    oportunidadeAlterada == null ? "" : (oportunidadeAlterada.Valor == null ? "" : string.Format(Formato, "{0:C}", oportunidadeAlterada.Valor.Value)));
            }
            // The responsible person is compared by name, so two users with the same name count as
            // unchanged.
            if (!(oportunidadeOriginal.NomeResponsavel ?? "").Equals((oportunidadeAlterada.NomeResponsavel ?? "")))
                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_RESPONSAVEL, oportunidadeOriginal.NomeResponsavel ?? "", oportunidadeAlterada?.NomeResponsavel ?? "");
            if (!(oportunidadeOriginal.Descricao ?? "").Equals(oportunidadeAlterada.Descricao ?? ""))
                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_DESCRICAO, oportunidadeOriginal.Descricao ?? "", oportunidadeAlterada?.Descricao ?? "");
            // When geraHistoricoParaVendaDireta is true, a row is written even if the value did
            // not change, so both sides may carry the same description. Each code is looked up in
            // the selector options, and a code with no match gives an empty string.
            if (geraHistoricoParaVendaDireta || !oportunidadeOriginal.VendaDiretaFabrica.Equals(oportunidadeAlterada.VendaDiretaFabrica))
                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_VENDA_DIRETA_FABRICA,
                                SeletorRepository.OpcoesVendaDiretaFabrica().Where(x => x.idVendaDiretaFacricaSeletor == oportunidadeOriginal.VendaDiretaFabrica).FirstOrDefault()?.descricao ?? "",
                                SeletorRepository.OpcoesVendaDiretaFabrica().Where(x => x.idVendaDiretaFacricaSeletor == (oportunidadeAlterada?.VendaDiretaFabrica ?? 0)).FirstOrDefault()?.descricao ?? "");
            // Descriptions come from ToString on the matching GetOportunidadeTipoStatus entry. The
            // new side is looked up only when its ID is non-null; otherwise it is written as an
            // empty string.
            if (!(oportunidadeOriginal.IDOportunidade_Tipo_Status ?? -1).Equals(oportunidadeAlterada.IDOportunidade_Tipo_Status ?? -1))
            {
                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_TIPO_STATUS,
                    GetOportunidadeTipoStatus().Where(x => x.IDOportunidade_Tipo_Status.Equals(oportunidadeOriginal.IDOportunidade_Tipo_Status)).FirstOrDefault()?.ToString() ?? ""
                    , oportunidadeAlterada?.IDOportunidade_Tipo_Status != null ? GetOportunidadeTipoStatus().Where(x => x.IDOportunidade_Tipo_Status.Equals(oportunidadeAlterada.IDOportunidade_Tipo_Status)).First()?.ToString() ?? "" : "");
            }
            // Unlike the expected close date, the whole DateTime is compared here, so a different
            // time on the same day still writes a row, although the stored text shows only the
            // date.
            if (!(oportunidadeOriginal.DataTipoStatus ?? default(DateTime)).Equals((oportunidadeAlterada.DataTipoStatus ?? default(DateTime))))
            {
                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_DATA_TIPO_STATUS, oportunidadeOriginal.DataTipoStatus?.ToString("dd/MM/yyyy") ?? "", oportunidadeAlterada?.DataTipoStatus?.ToString("dd/MM/yyyy") ?? "");
            }
            if (!(oportunidadeOriginal.DataPrevisaoFaturamento ?? default(DateTime)).Equals((oportunidadeAlterada.DataPrevisaoFaturamento ?? default(DateTime))))
            {
                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_DATA_PREVISAO_FATURAMENTO, oportunidadeOriginal.DataPrevisaoFaturamento?.ToString("dd/MM/yyyy") ?? "", oportunidadeAlterada?.DataPrevisaoFaturamento?.ToString("dd/MM/yyyy") ?? "");
            }
            if (!oportunidadeOriginal.IDRevenda.Equals(oportunidadeAlterada.IDRevenda))
                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_REVENDA, oportunidadeOriginal.NomeRevenda ?? "", oportunidadeAlterada?.NomeRevenda ?? "");
            // String fields are coalesced to empty, so null and "" count as equal. string.Equals
            // is ordinal, so a change only in letter case is still logged.
            if (!(oportunidadeOriginal.VendedorRevenda ?? "").Equals(oportunidadeAlterada.VendedorRevenda ?? ""))
                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_VENDEDOR_REVENDA, oportunidadeOriginal.VendedorRevenda ?? "", oportunidadeAlterada?.VendedorRevenda ?? "");
            if (!(oportunidadeOriginal.TelefoneVendedorRevenda ?? "").Equals(oportunidadeAlterada.TelefoneVendedorRevenda?? ""))
                InsertHistorico(IDOportunidade, TipoOperacaoOportunidade.ALTERACAO_TELEFONE_VENDEDOR_REVENDA, oportunidadeOriginal.TelefoneVendedorRevenda ?? "", oportunidadeAlterada?.TelefoneVendedorRevenda ?? "");
        }

       /// <summary>
       /// Returns each distinct icon of services that have a SERVICOATENDIMENTO row for this
       /// opportunity; the WHERE on SAT keeps only services with such a row. It returns null if
       /// Select returns null.
       /// </summary>
       public List<string> GetIconesServicos(long IDOportunidade)
        {
            // Rows are mapped into ServicoAtendimento only to carry the ICONE column; other fields
            // stay unset.
            List<ServicoAtendimento> lista = Select<ServicoAtendimento>
                 (@"SELECT DISTINCT S.ICONE 
                                                  FROM SERVICO S
                                                  LEFT JOIN SERVICOATENDIMENTO SAT ON SAT.IDSERVICO = S.IDSERVICO  
                                                 WHERE SAT.IDOPORTUNIDADE = ?", IDOportunidade);
            return lista?.Select(x => x.icone).ToList();
        }

        /// <summary>
        /// Returns true only when Execute reports exactly one affected row. IDObjeto defaults to
        /// null, and GeraHistoricoAlteracao never passes it.
        /// </summary>
        public bool InsertHistorico(long IDOportunidade, TipoOperacaoOportunidade TipoOperacao, string ValorAnterior, string ValorAtual, long? IDObjeto = null)
        {
            // The order of these values must match the column list of the INSERT, because
            // parameters bind by position to the ? placeholders.
            List<object> procedure = new List<object>();
            // The primary key comes from getNextID with the table name, so each call takes a new
            // ID even if the insert then fails.
            procedure.Add(DralaTra.getInstance().getNextID("OPORTUNIDADE_HISTORICO"));
            procedure.Add(IDOportunidade);
            // The timestamp and user come from shared singletons, so every row written in one pass
            // records the same session user.
            procedure.Add(Contexto.Instance.DataHoraAtual);
            procedure.Add(MobileContext.Instance.getIdUsuario());
            procedure.Add(IDObjeto);
            procedure.Add((int)TipoOperacao);
            procedure.Add(ValorAnterior);
            procedure.Add(ValorAtual);
            return Execute(@"INSERT 
                               INTO OPORTUNIDADE_HISTORICO (IDOPORTUNIDADE_HISTORICO,
                                                            IDOPORTUNIDADE,
                                                            DATAHORA,
                                                            IDUSUARIO,
                                                            IDOBJETO,
                                                            TIPO_OPERACAO,
                                                            VALOR_ANTERIOR,
                                                            VALOR_ATUAL)
                             VALUES (?,?,?,?,?,?,?,?)", procedure.ToArray()) == 1;
        }

        /// <summary>
        /// Only the operation and the two values change; the opportunity, date-time and user of the
        /// row stay as first written. Returns true only when exactly one row matched the ID.
        /// </summary>
        public bool UpdateHistorico(long IDOportunidadeHistorico, TipoOperacaoOportunidade TipoOperacao, string ValorAnterior, string ValorAtual)
        {
            List<object> procedure = new List<object>();
            procedure.Add((int)TipoOperacao);
            procedure.Add(ValorAnterior);
            procedure.Add(ValorAtual);
            // The ID is bound last, to match the WHERE placeholder after the three SET
            // placeholders, and is converted to int before binding.
            procedure.Add((int)IDOportunidadeHistorico);
            return Execute(@"UPDATE OPORTUNIDADE_HISTORICO 
                                SET TIPO_OPERACAO = ?,
                                    VALOR_ANTERIOR = ?,
                                    VALOR_ATUAL = ?
                              WHERE IDOPORTUNIDADE_HISTORICO = ?", procedure.ToArray()) == 1;
        }

        /// <summary>
        /// Pega os icones de uma agenda
        /// </summary>
        /// <param name="realizado">flag informa se tem que buscar pelo seriço da agenda ou pelo serviço do atendimemto</param>
        private List<string> GetIconServicosAgenda(long idAgenda, bool realizado)
        {
            // When realizado is false, the icons come from the services planned on the agenda.
            // When it is true, a service counts only if an attendance linked to the agenda
            // recorded that same service.
            if (!realizado)
            {
                List<ServicoAtendimento> lista = Select<ServicoAtendimento>(
                @"SELECT ICONE 
                                                      FROM AGENDASERVICO
                                                     INNER JOIN SERVICO USING(IDSERVICO)
                                                     WHERE IDAGENDA = ?", idAgenda);
                return lista?.Select(x => x.icone).ToList();
            }
            else
            {
                // There is no DISTINCT here, so a service recorded by several attendances of the
                // same agenda returns its icon once per attendance.
                List<ServicoAtendimento> lista = Select<ServicoAtendimento>(
                @"SELECT S.ICONE 
                                                  FROM AGENDASERVICO AGS
                                                 INNER JOIN AGENDAATENDIMENTO AGT ON AGT.IDAGENDA = AGS.IDAGENDA
                                                 INNER JOIN ATENDIMENTO ATE ON ATE.IDATENDIMENTO = AGT.IDATENDIMENTO
                                                 INNER JOIN SERVICOATENDIMENTO SA ON SA.IDATENDIMENTO = ATE.IDATENDIMENTO 
                                                                                 AND SA.IDSERVICO = AGS.IDSERVICO
                                                 INNER JOIN SERVICO S ON S.IDSERVICO = SA.IDSERVICO
                                                 WHERE AGS.IDAGENDA = ?", idAgenda);
                return lista?.Select(x => x.icone).ToList();
            }
        }

    }
}
