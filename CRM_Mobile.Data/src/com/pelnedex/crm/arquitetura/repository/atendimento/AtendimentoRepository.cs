/*
 * Reads and writes attendance records in the ATENDIMENTO table of the local database, plus the
 * link tables that hang off them. Callers reach one shared object through Instance, and every
 * statement runs through the Select, Execute, Insert, Delete and ExecuteScalar helpers of the
 * Repository base. Writes stamp DATAULTIMAATUALIZACAO from Contexto.Instance.DataHoraAtual, and
 * most queries scope rows with the branch and user from MobileContext.Instance. Listing combines
 * configuration, region and user-location filters into one paged query. Deletion first calls
 * findIsAtendimentoTecnico to refuse linked records, then removes child rows before the record
 * inside one transaction.
 */
using CRM_Mobile.Data;
using Domain = CRM_Mobile.Domain;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.contracts.atendimento;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.dclogstate;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static com.pelnedex.crm.utils.enuns.Attributes;
using CRM_Mobile.Domain;
using com.pelnedex.crm.arquitetura.repository.pedido;

namespace com.pelnedex.crm.arquitetura.repository.atendimento
{
    /// <summary>
    /// Every statement in this class goes through helpers inherited from Repository. SQL parameters
    /// are positional "?" marks, so each object array must list its values in the exact order the
    /// marks appear in the text.
    /// </summary>
    public class AtendimentoRepository : Repository, IAtendimentoRepository
    {
        /// <summary>
        /// Backing field for Instance. It stays null until Instance is first read.
        /// </summary>
        static AtendimentoRepository _Instance;
        /// <summary>
        /// Built on the first read of Instance. Every later read returns that same object.
        /// </summary>
        public static AtendimentoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new AtendimentoRepository();
                }
                return _Instance;
            }
        }

        /// <summary> Insere ou Atualiza o Atendimento no banco de dados </summary>
        /// <param name="atendimento"> Entidade do tipo Atendimento </param>
        /// <returns> Retorna o ID do Atendimento caso a operação seja bem sucedida </returns>
        public long? InsertOrUpdateAtendimento(Atendimento atendimento)
        {
            // tpAcao is set to Updating and then replaced by Inserting just below. From here on,
            // only the existence check can switch it back to Updating.
            DCTipoOperacao tpAcao = DCTipoOperacao.Updating;

            // Verifica se é uma operação de atualizar o registro
            tpAcao = DCTipoOperacao.Inserting;
            // An id of 0 or -1 means the record has no id yet. It then gets the value of getNextID
            // for "ATENDIMENTO", and that value is written back into the entity the caller passed.
            // Any other id is looked up by row count. A match switches the method to UPDATE, and
            // no match keeps INSERT under the caller's id. Example: id 120 with no stored row is
            // inserted with IDATENDIMENTO 120.
            if (atendimento.idAtendimento == 0 || atendimento.idAtendimento == -1)
                atendimento.idAtendimento = DralaTra.getInstance().getNextID("ATENDIMENTO");
            else if (ExecuteScalar<int>("SELECT COUNT(IDATENDIMENTO) FROM ATENDIMENTO WHERE IDATENDIMENTO = ?", atendimento.idAtendimento, "") > 0)
                tpAcao = DCTipoOperacao.Updating;

            // Verifica se o ID do Atendimento é válido
            string strCampo = "";
            // Guards against getNextID handing back 0. No row is written in that case, and the
            // message asks the user to synchronize.
            if (0L.Equals(atendimento.idAtendimento))
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");

            if (tpAcao == DCTipoOperacao.Inserting)
            {
                // IDGRUPODECOMPRA joins the column list only when the entity has one. In that case
                // the VALUES clause gains one more "?" and obj gains one more value, giving 23
                // columns, 23 marks and 23 values instead of 22. A null or empty horaInicio is
                // stored as "00:00". An idViagem or idLocal of -1 is stored as NULL. getIdUsuario
                // fills both IDUSUARIO and IDUSUARIOLOGIN. DataHoraAtual fills both DATACADASTRO
                // and DATAULTIMAATUALIZACAO.
                strCampo = atendimento.IDGrupoDeCompra == null ? "" : " , IDGRUPODECOMPRA ";

                // Parametriza os campos
                object[] obj = new object[]
                {
                    atendimento.idAtendimento,
                    atendimento.dataInicio,
                    !string.IsNullOrEmpty(atendimento.horaInicio) ? atendimento.horaInicio : "00:00",
                    atendimento.dataFim,
                    atendimento.horaFim,
                    atendimento.idParceiro,
                    MobileContext.Instance.getIdFilial(),
                    MobileContext.Instance.getIdUsuario(),
                    atendimento.idViagem == null || atendimento.idViagem == -1 ? (long?)null : atendimento.idViagem,
                    Domain.Contexto.Instance.DataHoraAtual,
                    atendimento.contato,
                    atendimento.idTipoAtendimento,
                    atendimento.latitude,
                    atendimento.longitude,
                    atendimento.altitude,
                    MobileContext.Instance.getIdUsuario(),
                    atendimento.idLocal == null || atendimento.idLocal == -1 ? (long?)null : atendimento.idLocal,
                    atendimento.statusgps,
                    atendimento.endereco,
                    atendimento.assinatura,
                    Domain.Contexto.Instance.DataHoraAtual,
                    atendimento.IDLead
                };

                // The group id has to be the last value, because its column and its "?" are both
                // appended at the end of the INSERT.
                if (atendimento.IDGrupoDeCompra != null)
                {
                    // A fixed-size array cannot grow. It is copied into a list, the group id is
                    // appended, and the list is turned back into an array.
                    List<object> listaDeItens = obj.AsEnumerable().ToList();
                    listaDeItens.Add(atendimento.IDGrupoDeCompra);
                    obj = listaDeItens.ToArray();
                }

                // Insere o registro
                Insert(@"INSERT 
                               INTO ATENDIMENTO (IDATENDIMENTO,
                                                 DATAINICIO,
                                                 HORAINICIO,
                                                 DATAFIM,
                                                 HORAFIM, 
                                                 IDPARCEIRO,
                                                 IDFILIAL,
                                                 IDUSUARIO,
                                                 IDVIAGEM,
                                                 DATACADASTRO,
                                                 CONTATO,
                                                 IDTIPODEATENDIMENTO, 
                                                 LATITUDE,
                                                 LONGITUDE,
                                                 ALTITUDE,
                                                 IDUSUARIOLOGIN,
                                                 IDLOCAL,
                                                 STATUSGPS,
                                                 ENDERECO,
                                                 ASSINATURA,
                                                 DATAULTIMAATUALIZACAO,
                                                 IDLEAD
                                                 " + strCampo + @") 
                             VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? " + (atendimento.IDGrupoDeCompra != null ? ", ? " : "") + ")", 
                             obj, true, true);

                // The change is committed right away through MobileConnection.connection. The
                // returned id is the same value now held in atendimento.idAtendimento.
                MobileConnection.connection.Commit();
                // Retorna que a inserção ocorreu com sucesso
                return atendimento.idAtendimento;
            }
            else
            {
                // For an update, IDGRUPODECOMPRA is set only when present. An existing group id is
                // never cleared to NULL through this path.
                strCampo = atendimento.IDGrupoDeCompra == null ? "" : " , IDGRUPODECOMPRA = ? ";

                // The UPDATE leaves IDPARCEIRO, IDFILIAL, IDUSUARIO, ALTITUDE, IDLEAD and
                // DATACADASTRO untouched. Among the bound values, only idViagem has null or -1
                // turned into NULL. Every other value is stored as given, including an empty
                // horaInicio.
                object[] obj = new object[]
                {
                    atendimento.contato,
                    atendimento.idTipoAtendimento,
                    atendimento.idViagem == null || atendimento.idViagem == -1 ? (long?) null : atendimento.idViagem,
                    atendimento.latitude,
                    atendimento.longitude,
                    atendimento.statusgps,
                    atendimento.endereco,
                    atendimento.dataInicio,
                    atendimento.horaInicio,
                    atendimento.dataFim,
                    atendimento.horaFim,
                    atendimento.idLocal,
                    atendimento.assinatura,
                    Domain.Contexto.Instance.DataHoraAtual
                };
                // A list is used so the optional group id and the key can be appended in SQL
                // order.
                var lstObj = obj.AsEnumerable().ToList();

                // The group id goes in before the key, because its "IDGRUPODECOMPRA = ?" sits
                // before the WHERE clause.
                if (atendimento.IDGrupoDeCompra != null)
                    lstObj.Add(atendimento.IDGrupoDeCompra);

                // The key must be the last value, to match "WHERE IDATENDIMENTO = ?".
                lstObj.Add(atendimento.idAtendimento);

                obj = lstObj.ToArray();

                // The count returned by Execute is not checked. The method returns the id even
                // when no row matched.
                Execute(@"UPDATE ATENDIMENTO 
                                 SET CONTATO = ?, 
                                     IDTIPODEATENDIMENTO = ?, 
                                     IDVIAGEM = ?, 
                                     LATITUDE = ?, 
                                     LONGITUDE = ?, 
                                     STATUSGPS = ?, 
                                     ENDERECO = ?, 
                                     DATAINICIO = ?, 
                                     HORAINICIO = ?, 
                                     DATAFIM = ?, 
                                     HORAFIM  = ?, 
                                     IDLOCAL = ?,
                                     ASSINATURA = ?,
                                     DATAULTIMAATUALIZACAO = ?
                                     " + strCampo + @"
                               WHERE IDATENDIMENTO = ?", obj, true);

                // The update is committed before the id is returned, just as in the insert branch.
                MobileConnection.connection.Commit();
                return atendimento.idAtendimento;
            }
        }


        /// <summary> Insere um novo atendimento </summary>
        /// <param name="atendimento"> Entidade do tipo Atendimento </param>
        /// <returns> Retorna o IDAtendimento caso a operação seja bem sucedida </returns>
        public long? insertAtendimento(Atendimento atendimento)
        {
            // Applies the same id rule as InsertOrUpdateAtendimento but always runs an INSERT and
            // never checks whether a row exists. The chosen id stays local, so the caller's entity
            // keeps 0 or -1. IDLEAD and IDGRUPODECOMPRA are never written here. This method issues
            // no Commit of its own.
            long idAtendimento;
            // Verifica se o id não foi informado
            if (atendimento.idAtendimento == 0 || atendimento.idAtendimento == -1)
                idAtendimento = DralaTra.getInstance().getNextID("ATENDIMENTO");
            else
                idAtendimento = atendimento.idAtendimento;

            // The insert is refused when the chosen id is 0, with the same synchronization message
            // as above.
            if (idAtendimento.Equals(0))
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");


            // Holds 21 values for the 21 columns and marks below, in the same order. It uses the
            // same defaults as InsertOrUpdateAtendimento: "00:00" for an empty start hour, NULL
            // for -1 trip or location ids, and the current time for both timestamps.
            object[] obj = new object[]
            {
                idAtendimento,
                atendimento.dataInicio,
                !string.IsNullOrEmpty(atendimento.horaInicio) ? atendimento.horaInicio : "00:00",
                atendimento.dataFim,
                atendimento.horaFim,
                atendimento.idParceiro,
                MobileContext.Instance.getIdFilial(),
                MobileContext.Instance.getIdUsuario(),
                atendimento.idViagem == null || atendimento.idViagem == -1 ? (long?)null : atendimento.idViagem,
                Domain.Contexto.Instance.DataHoraAtual,
                atendimento.contato,
                atendimento.idTipoAtendimento,
                atendimento.latitude,
                atendimento.longitude,
                atendimento.altitude,
                MobileContext.Instance.getIdUsuario(),
                atendimento.idLocal == null || atendimento.idLocal == -1 ? (long?)null : atendimento.idLocal,
                atendimento.statusgps,
                atendimento.endereco,
                atendimento.assinatura,
                Domain.Contexto.Instance.DataHoraAtual
            };

            // Insere o registro
            Insert(@"INSERT INTO ATENDIMENTO
                                (IDATENDIMENTO, DATAINICIO, HORAINICIO, DATAFIM, HORAFIM, 
                                IDPARCEIRO, IDFILIAL, IDUSUARIO, IDVIAGEM, DATACADASTRO, CONTATO, IDTIPODEATENDIMENTO, 
                                LATITUDE, LONGITUDE, ALTITUDE, IDUSUARIOLOGIN, IDLOCAL, STATUSGPS, ENDERECO, ASSINATURA, DATAULTIMAATUALIZACAO)
                                VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", obj, true, true);

            // Retorna que a inserção ocorreu com sucesso
            return idAtendimento;
        }


        /// <summary> Atualiza uma atendimento </summary>
        /// <param name="entity"> Entidade do tipo Atendimento </param>
        /// <returns> Retorna true caso a atualização seja bem sucedida, caso contrário retorna false </returns>
        public bool updateAtendimento(Atendimento entity)
        {
            // Every field is bound exactly as the entity holds it, so -1 ids and empty hours are
            // stored unchanged. The result is true when Execute reports more than zero. No Commit
            // is issued here.
            return Execute(@"UPDATE ATENDIMENTO SET CONTATO = ?, 
                                                         IDTIPODEATENDIMENTO = ?, 
                                                         IDVIAGEM = ?, 
                                                         LATITUDE = ?, 
                                                         LONGITUDE = ?, 
                                                         STATUSGPS = ?, 
                                                         ENDERECO = ?, 
                                                         DATAINICIO = ?, 
                                                         HORAINICIO = ?, 
                                                         DATAFIM = ?, 
                                                         HORAFIM  = ?, 
                                                         IDLOCAL = ?,
                                                         ASSINATURA = ?,
                                                         DATAULTIMAATUALIZACAO = ?
                                                         WHERE IDATENDIMENTO = ?", new object[]{
                                entity.contato,
                                entity.idTipoAtendimento,
                                entity.idViagem,
                                entity.latitude,
                                entity.longitude,
                                entity.statusgps,
                                entity.endereco,
                                entity.dataInicio,
                                entity.horaInicio,
                                entity.dataFim,
                                entity.horaFim,
                                entity.idLocal,
                                entity.assinatura,
                                Domain.Contexto.Instance.DataHoraAtual,
                                entity.idAtendimento},
                                true) > 0;
        }


        /// <summary>
        /// Records the closing data of an attendance: partner, type, end date, end hour, location
        /// and update time. It returns true only when Execute reports exactly 1.
        /// </summary>
        public bool updateAtendimentoDataHoraTermino(Atendimento atendimento)
        {
            return Execute(@"UPDATE ATENDIMENTO 
                                SET IDPARCEIRO = ?,
                                    IDTIPODEATENDIMENTO = ?, 
                                    DATAFIM = ?, 
                                    HORAFIM  = ?, 
                                    IDLOCAL = ?,
                                    DATAULTIMAATUALIZACAO = ?
                              WHERE IDATENDIMENTO = ?", new object[]
                                                {
                                                    atendimento.idParceiro,
                                                    atendimento.idTipoAtendimento,
                                                    atendimento.dataFim,
                                                    atendimento.horaFim,
                                                    atendimento.idLocal,
                                                    Domain.Contexto.Instance.DataHoraAtual,
                                                    atendimento.idAtendimento
                                                }, true) == 1;
        }


        /// <summary> Obtém os atendimentos existentes </summary>
        /// <returns> Retorna uma lista contendo Atendimento </returns>
        public List<Atendimento> findAtendimentos(DateTime? data, long? idParceiro, int startRowIndex = 0, int maximumRows = 50, long? IDLead = null)
        {
            // Gets the configured visibility condition for attendances, built over the user,
            // partner and location columns passed in. The value "DESATIVADO" is tested below and
            // means no configured condition applies.
            string strFiltroVisualizacaoDados = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_ATENDIMENTO", "USUARIO.IDUSUARIO", "PARCEIRO.IDPARCEIRO", "ATENDIMENTO.IDLOCAL");

            // Varivel que irá contar com as sub consultas SQL
            string sql = "";
            // Values are bound in this order: branch, optional start date, optional partner, then
            // the LIMIT offset and row count. Each branch below rebuilds the array so it keeps
            // this order.
            object[] o = new object[] { MobileContext.Instance.getIdFilial(), startRowIndex, maximumRows };

            // Realiza o filtro de busca na tela principal através da data 
            if (data != null)
            {
                // The date is sent as "yyyy-MM-dd" text with the time dropped, so every attendance
                // starting on or after that day matches. Example: data 5 March with no partner
                // gives o = {branch, "…-03-05", 0, 50}.
                sql += " AND ATENDIMENTO.DATAINICIO >= ? ";
                o = new object[] { MobileContext.Instance.getIdFilial(), data.Value.Date.ToString("yyyy-MM-dd"), startRowIndex, maximumRows };
            }

            // At this point sql is non-empty only if the date branch ran. So data has a value
            // whenever the five-value array is built, and the partner value falls between the date
            // and the paging values.
            if (idParceiro != null)
            {
                if (!sql.Equals(""))
                    o = new object[] { MobileContext.Instance.getIdFilial(), data.Value.Date.ToString("yyyy-MM-dd"), idParceiro.Value, startRowIndex, maximumRows };
                else
                    o = new object[] { MobileContext.Instance.getIdFilial(), idParceiro, startRowIndex, maximumRows };

                sql += " AND ATENDIMENTO.IDPARCEIRO = ? ";
                // The lead filter applies only together with a partner. Its value is written into
                // the SQL text itself, so o gains no entry for it.
                if (IDLead != null)
                {
                    sql += string.Format(" AND ATENDIMENTO.IDLEAD = {0} ", IDLead.Value);
                }
            }

            // The configuration read is inverted here. When the flag ends up true, the query keeps
            // only the current user's records, and only when no configured condition exists. When
            // it ends up false, the location-based filter built below is added instead.
            bool usuarioSoVisualizaLocalSelecionado = !(ConfiguracaoRepository.Instance.GetConfiguracaoBool("PARAM_SERVICO_ATENDIMENTO_TIPO_LISTAGEM", "1"));

            // Either the user filter or the configured SQL condition is ANDed in, the latter
            // wrapped in parentheses, but never both.
            if (strFiltroVisualizacaoDados == "DESATIVADO")
            {
                if (usuarioSoVisualizaLocalSelecionado)
                    sql += string.Format(" AND (USUARIO.IDUSUARIO = {0}) ", MobileContext.Instance.getIdUsuario());
            }
            else
                sql += string.Format(" AND ({0}) ", strFiltroVisualizacaoDados);

            string filtroRegiaoTRR = string.Empty;
            // Applies only when the context holds TRR region ids. The condition comes from
            // FilialRegiaoRepository for the ATENDIMENTO alias. Records that carry a lead pass
            // regardless of region.
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
                filtroRegiaoTRR = " AND ((" + CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao.FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("ATENDIMENTO") + ") OR ATENDIMENTO.IDLEAD IS NOT NULL) ";

            string filtroLocalUsuario = string.Empty;
            if (!usuarioSoVisualizaLocalSelecionado)
            {
                // Keeps partners that own a LOCAL listed by the SP_LOCALPORUSUARIO text. That
                // text's @IDUSUARIO is replaced with the current user id on the next line. Records
                // with a lead pass regardless.
                filtroLocalUsuario = " AND (PARCEIRO.IDPARCEIRO IN (SELECT IDPARCEIRO FROM LOCAL WHERE IDLOCAL IN (" + SP_LOCALPORUSUARIO + ")) OR ATENDIMENTO.IDLEAD IS NOT NULL) ";
                filtroLocalUsuario = filtroLocalUsuario.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
            }

            // Filters are appended after the branch condition in this order: date, partner, lead,
            // visibility, region, user location. The INNER JOINs drop records without a matching
            // partner or user. PARCEIRO_NOME shows the lead name with " (Lead)" when a lead row
            // joins. The ORDER BY and LIMIT go in as Select's third argument, and LIMIT ?,? takes
            // the last two values of o. Example: startRowIndex 50 and maximumRows 50 return rows
            // 51 to 100.
            string script = @"SELECT ATENDIMENTO.IDATENDIMENTO, 
                                                ATENDIMENTO.DATAINICIO, 
                                                ATENDIMENTO.HORAINICIO, 
                                                ATENDIMENTO.DATAFIM, 
                                                ATENDIMENTO.HORAFIM, 
                                                PARCEIRO.IDPARCEIRO, 
                                                CASE WHEN LEAD.IDLEAD IS NOT NULL THEN LEAD.NOME || ' (Lead)' ELSE PARCEIRO.NOME END AS PARCEIRO_NOME, 
                                                ATENDIMENTO.IDUSUARIO, 
                                                ATENDIMENTO.CONTATO, 
                                                ATENDIMENTO.IDTIPODEATENDIMENTO,
                                                TIPODEATENDIMENTO.DESCRICAO AS TIPODEATENDIMENTO_DESCRICAO, 
                                                PARCEIRO.BLOQUEIO, 
                                                ATENDIMENTO.IDLOCAL,
                                                ATENDIMENTO.IDLEAD 
                                           FROM ATENDIMENTO 
                                          INNER JOIN PARCEIRO ON (ATENDIMENTO.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                                          INNER JOIN USUARIO ON (USUARIO.IDUSUARIO = ATENDIMENTO.IDUSUARIO) 
                                           LEFT JOIN TIPODEATENDIMENTO ON (ATENDIMENTO.IDTIPODEATENDIMENTO = TIPODEATENDIMENTO.IDTIPODEATENDIMENTO) 
                                           LEFT JOIN LEAD ON (ATENDIMENTO.IDLEAD = LEAD.IDLEAD)
                                          WHERE (ATENDIMENTO.IDFILIAL = ?) " + sql + filtroRegiaoTRR + filtroLocalUsuario;

            // Obtém o dados da consulta
            return this.Select<Atendimento>(script, o, " ORDER BY ATENDIMENTO.DATAINICIO DESC, ATENDIMENTO.HORAINICIO DESC LIMIT ?,?");
        }


        /// <summary>
        /// Lists the current user's attendances that have no trip. Dates are compared as text, by
        /// joining the date with the hour, for example "2020-01-02 08:30". Results are distinct and
        /// ordered by partner name.
        /// </summary>
        public List<Atendimento> findAtendimentosPorData(DateTime dataInicio, DateTime? dataFim)
        {
            // Without an end date, the full dataInicio value is bound against the joined start
            // date and hour.
            object[] obj = new object[] { dataInicio, MobileContext.Instance.getIdUsuario() };

            string condicao = @"(DATE(ATENDIMENTO.DATAINICIO)||' '||ATENDIMENTO.HORAINICIO) >= ? ";

            if (dataFim != null)
            {
                // With an end date, the start is reduced to its date part. Values are then bound
                // as start, end and user, to match the marks in that order.
                obj = new object[] { dataInicio.Date, dataFim, MobileContext.Instance.getIdUsuario() };
                condicao += " AND (DATE(ATENDIMENTO.DATAFIM)||' '||ATENDIMENTO.HORAFIM) <= ?  ";
            }

            // Only the rows not yet tied to a trip come back. This suits callers that pick records
            // to attach with vinculaViagemAtendimento.
            return this.Select<Atendimento>(string.Format(@"SELECT DISTINCT ATENDIMENTO.DATAINICIO,
                                                              ATENDIMENTO.IDATENDIMENTO AS IDATENDIMENTO,
                                                              ATENDIMENTO.IDVIAGEM AS IDVIAGEM,
                                                              PARCEIRO.IDPARCEIRO AS IDPARCEIRO,
                                                              PARCEIRO.NOME AS PARCEIRO_NOME
                                                        FROM ATENDIMENTO
                                                              INNER JOIN PARCEIRO USING(IDPARCEIRO)
                                                        WHERE {0} 
                                                              AND ATENDIMENTO.IDVIAGEM IS NULL
                                                              AND ATENDIMENTO.IDUSUARIO = ?", condicao), obj, " ORDER BY PARCEIRO.NOME");
        }


        /// <summary>
        /// Binds the same id three times, once per "?". UNION merges the matching ids into at most
        /// one row. The count is therefore 1 when any justification, survey or order references the
        /// attendance, and 0 otherwise.
        /// </summary>
        public bool findIsAtendimentoPedido(long idAtendimento)
        {
            return ExecuteScalar<int>(@"SELECT COUNT(*) FROM (
                              SELECT IDATENDIMENTO FROM JUSTIFICATIVA WHERE IDATENDIMENTO = ? 
                              UNION
                              SELECT IDATENDIMENTO FROM LEVANTAMENTOPEDIDO WHERE IDATENDIMENTO = ? 
                              UNION
                              SELECT IDPEDIDO FROM PEDIDO WHERE IDATENDIMENTO = ?)", new object[] { idAtendimento, idAtendimento, idAtendimento }) > 0;
        }


        /// <summary>
        /// Finds the latest attendance started today for the partner, the current branch and the
        /// current user. It orders by start hour, then by id, descending. It returns null when
        /// nothing matches, because FirstOrDefault of long? gives null.
        /// </summary>
        public long? findAtendimentoNaData(long idParceiro, long? IDLead = null)
        {
            if (IDLead == null)
            {
                // Without a lead, a record counts only when it has no end date, or when it ends
                // after today and its HORAFIM text is later than the current "HH:mm".
                return (from s in Select<Atendimento>(@"SELECT IDATENDIMENTO FROM ATENDIMENTO WHERE Date(DATAINICIO) = Date(?) AND IDPARCEIRO = ? AND ATENDIMENTO.IDFILIAL = ? AND IDUSUARIO = ? AND (ATENDIMENTO.DATAFIM IS NULL OR (ATENDIMENTO.DATAFIM > DATE(?) AND ATENDIMENTO.HORAFIM > ?)) ORDER BY HORAINICIO DESC, IDATENDIMENTO DESC LIMIT 1",
                            new object[] { DateTime.Today, idParceiro, MobileContext.Instance.getIdFilial(), MobileContext.Instance.getIdUsuario(), DateTime.Today, Domain.Contexto.Instance.DataHoraAtual.ToString("HH:mm") }, "")
                        select new long?(s.idAtendimento)).FirstOrDefault();
            }
            else
            {
                // With a lead, no end-time condition applies. Any of today's records for that lead
                // can be returned.
                return (from s in Select<Atendimento>(@"SELECT IDATENDIMENTO FROM ATENDIMENTO WHERE Date(DATAINICIO) = Date(?) AND IDPARCEIRO = ? AND ATENDIMENTO.IDFILIAL = ? AND IDUSUARIO = ? AND ATENDIMENTO.IDLEAD = ? ORDER BY HORAINICIO DESC, IDATENDIMENTO DESC LIMIT 1",
                            new object[] { DateTime.Today, idParceiro, MobileContext.Instance.getIdFilial(), MobileContext.Instance.getIdUsuario(), IDLead.Value }, "")
                        select new long?(s.idAtendimento)).FirstOrDefault();
            }
        }


        /// <summary>
        /// Collects the kinds of record that reference this attendance and returns their labels
        /// through vinculos. Each UNION branch tags its table with a code, and the switch below
        /// turns codes into labels. PLANTIOCOLHEITA gives code 10 or 15 depending on TIPO. Code 22
        /// counts only agenda links whose agenda has IDQUESTIONARIOPOSVENDA. Three tables share
        /// code 12.
        /// </summary>
        public bool findIsAtendimentoTecnico(long idAtendimento, out string vinculos)
        {
            vinculos = "";

            string script = @"SELECT IDATENDIMENTO AS ID, 1 AS CODIGO FROM PLANODEINSUMO WHERE IDATENDIMENTO = @IDATENDIMENTO 
                           UNION 
                           SELECT IDATENDIMENTO AS ID, 2 AS CODIGO FROM PULVERIZACAO WHERE IDATENDIMENTO = @IDATENDIMENTO 
                           UNION 
                           SELECT IDATENDIMENTO AS ID, 3 AS CODIGO FROM RECOMENDACAO WHERE IDATENDIMENTO = @IDATENDIMENTO 
                           UNION 
                           SELECT IDATENDIMENTO AS ID, 4 AS CODIGO FROM INSUMOAPLICADO WHERE IDATENDIMENTO = @IDATENDIMENTO 
                           UNION 
                           SELECT IDATENDIMENTO AS ID, 5 AS CODIGO FROM COLETAAMOSTRA WHERE IDATENDIMENTO = @IDATENDIMENTO 
                           UNION 
                           SELECT IDATENDIMENTO AS ID, 6 AS CODIGO FROM CONDICAOATMOSFERICA WHERE IDATENDIMENTO = @IDATENDIMENTO
                           UNION 
                           SELECT IDATENDIMENTO AS ID, 7 AS CODIGO FROM OCORRENCIAIDENTIFICADA WHERE IDATENDIMENTO = @IDATENDIMENTO 
                           UNION 
                           SELECT IDATENDIMENTO AS ID, 8 AS CODIGO FROM VERIFICACAOGERMINACAO WHERE IDATENDIMENTO = @IDATENDIMENTO 
                           UNION 
                           SELECT IDATENDIMENTO AS ID, 9 AS CODIGO FROM VISTORIA WHERE IDATENDIMENTO = @IDATENDIMENTO 
                           UNION 
                           SELECT IDATENDIMENTO AS ID, 10 AS CODIGO FROM PLANTIOCOLHEITA WHERE IDATENDIMENTO = @IDATENDIMENTO AND TIPO = 0
                           UNION 
                           SELECT IDATENDIMENTO AS ID, 11 AS CODIGO FROM TALHAO WHERE IDATENDIMENTO = @IDATENDIMENTO 
                           UNION 
                           SELECT IDATENDIMENTO AS ID, 12 AS CODIGO FROM QUESTIONARIOAPLICADO WHERE IDATENDIMENTO = @IDATENDIMENTO 
                           UNION 
                           SELECT IDATENDIMENTO AS ID, 13 AS CODIGO FROM CONTROLESANITARIOREBANHO WHERE IDATENDIMENTO = @IDATENDIMENTO 
                           UNION 
                           SELECT IDATENDIMENTO AS ID, 14 AS CODIGO FROM VISTORIAREBANHOLEITEIRO WHERE IDATENDIMENTO = @IDATENDIMENTO
                           UNION 
                           SELECT IDATENDIMENTO AS ID, 15 AS CODIGO FROM PLANTIOCOLHEITA WHERE IDATENDIMENTO = @IDATENDIMENTO AND TIPO = 1
                           UNION 
                           SELECT IDATENDIMENTO AS ID, 16 AS CODIGO FROM SERVICOATENDIMENTO WHERE IDATENDIMENTO = @IDATENDIMENTO
                           UNION 
                           SELECT IDATENDIMENTO AS ID, 17 AS CODIGO FROM JUSTIFICATIVA WHERE IDATENDIMENTO = @IDATENDIMENTO
                           UNION
                           SELECT IDATENDIMENTO AS ID, 18 AS CODIGO FROM LEVANTAMENTOPEDIDO WHERE IDATENDIMENTO = @IDATENDIMENTO
                           UNION
                           SELECT IDATENDIMENTO AS ID, 19 AS CODIGO FROM PEDIDO WHERE IDATENDIMENTO = @IDATENDIMENTO
                           UNION
                           SELECT IDATENDIMENTO AS ID, 20 AS CODIGO FROM PLANODEINSUMOPARCEIRO WHERE IDATENDIMENTO = @IDATENDIMENTO
                           UNION
                           SELECT IDATENDIMENTO AS ID, 21 AS CODIGO FROM PEDIDOVENDA WHERE IDATENDIMENTO = @IDATENDIMENTO
                           UNION 
                           SELECT AGENDAATENDIMENTO.IDATENDIMENTO AS IDATENDIMENTO,  22 AS CODIGO FROM AGENDAATENDIMENTO INNER JOIN AGENDA USING (IDAGENDA) WHERE AGENDA.IDQUESTIONARIOPOSVENDA IS NOT NULL AND AGENDAATENDIMENTO.IDATENDIMENTO = @IDATENDIMENTO
                           UNION
                           SELECT IDATENDIMENTO AS ID, 23 AS CODIGO FROM PREPLANTIO WHERE IDATENDIMENTO = @IDATENDIMENTO
                           UNION
                           SELECT IDATENDIMENTO AS ID, 24 AS CODIGO FROM PVPEDIDO WHERE IDATENDIMENTO = @IDATENDIMENTO
                           UNION
                           SELECT IDATENDIMENTO AS ID, 12 AS CODIGO FROM QUESTIONARIOGERALAPLICADOSERVICO WHERE IDATENDIMENTO = @IDATENDIMENTO
                           UNION
                           SELECT IDATENDIMENTO AS ID, 12 AS CODIGO FROM QUESTIONARIOGERAL_ATENDIMENTO WHERE IDATENDIMENTO = @IDATENDIMENTO
                           UNION
                           SELECT IDATENDIMENTO AS ID, 24 AS CODIGO FROM PVPEDIDO WHERE IDATENDIMENTO = @IDATENDIMENTO
                           UNION
                           SELECT IDATENDIMENTO AS ID, 25 AS CODIGO FROM PULVERIZACAONOVA WHERE IDATENDIMENTO = @IDATENDIMENTO";

            // The id is written into the text in place of each @IDATENDIMENTO, so the query takes
            // no bound values.
            script = script.Replace("@IDATENDIMENTO", idAtendimento.ToString());

            List<string> listaDeVinculos = new List<string>();
            // (object)null is passed because the script has no parameters. Each returned row
            // supplies one codigo.
            List<Item> listaDeCodigos = Select<Item>(script, (object)null, "");
            foreach (var item in listaDeCodigos)
            {
                // Codes without a case add nothing. Codes 2 and 25 map to the same label, so that
                // label can appear twice when both tables have rows.
                switch (item.codigo)
                {
                    case 1: listaDeVinculos.Add("Plano Safra"); break;
                    case 2: listaDeVinculos.Add("Pulverização"); break;
                    case 3: listaDeVinculos.Add("Recomendação"); break;
                    case 4: listaDeVinculos.Add("Insumo Aplicado"); break;
                    case 5: listaDeVinculos.Add("Coleta Amostra"); break;
                    case 6: listaDeVinculos.Add("Condição Atmosférica"); break;
                    case 7: listaDeVinculos.Add("Ocorrência Identificada"); break;
                    case 8: listaDeVinculos.Add("Germinação"); break;
                    case 9: listaDeVinculos.Add("Vistoria"); break;
                    case 10: listaDeVinculos.Add("Colheita"); break;
                    case 11: listaDeVinculos.Add("Plano Cultivo"); break;
                    case 12: listaDeVinculos.Add("Questionário"); break;
                    case 13: listaDeVinculos.Add("Controle Sanitário"); break;
                    case 14: listaDeVinculos.Add("Rebanho"); break;
                    case 15: listaDeVinculos.Add("Plantio"); break;
                    case 16: listaDeVinculos.Add("Serviço"); break;
                    case 17: listaDeVinculos.Add("Justificativa"); break;
                    case 18: listaDeVinculos.Add("Levantamento"); break;
                    case 19: listaDeVinculos.Add("Pedido"); break;
                    case 20: listaDeVinculos.Add("Plano de Insumo"); break;
                    case 21: listaDeVinculos.Add("Pedido Vendas"); break;
                    case 22: listaDeVinculos.Add("Questionário Pós-Vendas"); break;
                    case 23: listaDeVinculos.Add("Pré-Plantio"); break;
                    case 24: listaDeVinculos.Add("Força de Vendas"); break;
                    case 25: listaDeVinculos.Add("Pulverização"); break;
                }
            }

            // Sets the out parameter and tests it in one expression. Example: rows with codes 17
            // and 19 give "Justificativa, Pedido" and return true. No rows give "" and return
            // false.
            return !string.IsNullOrEmpty(vinculos = string.Join(", ", listaDeVinculos));
        }


        /// <summary>
        /// Reads the latest DATAHORAINICIO in DCLOGSTATE. It returns the first row's value, or null
        /// when the query returns no row.
        /// </summary>
        public DateTime? findDataUltimaSincronizacao()
        {
            List<DCLogState> lstLog = Select<DCLogState>("SELECT MAX(DATAHORAINICIO) AS DATAHORAINICIO FROM DCLOGSTATE ", (object)null, "");
            if (lstLog.Count > 0)
                return lstLog.FirstOrDefault().dataHoraInicio;

            return null;
        }


        /// <summary> Obtém os Atendimentos de uma Viagem </summary>
        /// <returns> Retorna uma lista contendo Atendimentos da Viagem </returns>
        public List<Atendimento> GetAtendimentosPorViagem(long idViagem)
        {
            // The single id is passed as the parameter object for the one "?". Rows are ordered by
            // partner name.
            return this.Select<Atendimento>(@"SELECT ATENDIMENTO.DATAINICIO,
                                                ATENDIMENTO.HORAINICIO,
                                                ATENDIMENTO.IDATENDIMENTO,
                                                ATENDIMENTO.IDVIAGEM,
                                                PARCEIRO.IDPARCEIRO,
                                                PARCEIRO.NOME PARCEIRO_NOME
                                           FROM ATENDIMENTO
                                          INNER JOIN PARCEIRO USING(IDPARCEIRO)
                                          WHERE ATENDIMENTO.IDVIAGEM = ?", idViagem, " ORDER BY PARCEIRO.NOME");
        }


        /// <summary>
        /// Uses only the id of the entity passed in. The LEFT JOIN on AGENDAATENDIMENTO can produce
        /// one row per linked agenda, and FirstOrDefault keeps the first. It returns null when no
        /// row exists. Unlike GetPorID, it does not set novo.
        /// </summary>
        public Atendimento findAtendimento(Atendimento atendimento)
        {
            var item = this.Select<Atendimento>(@"SELECT ATENDIMENTO.IDATENDIMENTO AS IDATENDIMENTO, ATENDIMENTO.DATAINICIO AS DATAINICIO, PARCEIRO.NOME AS PARCEIRO_NOME,
                                             ATENDIMENTO.HORAINICIO AS HORAINICIO, ATENDIMENTO.IDPARCEIRO AS IDPARCEIRO,
                                             ATENDIMENTO.CONTATO AS CONTATO, ATENDIMENTO.IDTIPODEATENDIMENTO AS IDTIPODEATENDIMENTO,TIPODEATENDIMENTO.DESCRICAO AS TIPODEATENDIMENTO_DESCRICAO,
                                             PARCEIRO.BLOQUEIO AS PARCEIRO_BLOQUEIO, ATENDIMENTO.IDVIAGEM AS IDVIAGEM, AA.IDAGENDA AS IDAGENDA, ATENDIMENTO.IDLOCAL,
                                             ATENDIMENTO.LATITUDE, ATENDIMENTO.LONGITUDE, ATENDIMENTO.STATUSGPS, ATENDIMENTO.ENDERECO AS ENDERECO, ATENDIMENTO.DATAFIM AS DATAFIM, ATENDIMENTO.HORAFIM AS HORAFIM, 
                                             ATENDIMENTO.ASSINATURA AS ASSINATURA 
                                            FROM ATENDIMENTO
                                             INNER JOIN PARCEIRO ON (ATENDIMENTO.IDPARCEIRO = PARCEIRO.IDPARCEIRO) 
                                             LEFT JOIN VIAGEM ON (VIAGEM.IDVIAGEM = ATENDIMENTO.IDVIAGEM)
                                             LEFT JOIN AGENDAATENDIMENTO AA ON AA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO 
                                             LEFT JOIN TIPODEATENDIMENTO ON (TIPODEATENDIMENTO.IDTIPODEATENDIMENTO = ATENDIMENTO.IDTIPODEATENDIMENTO)
                                            WHERE ATENDIMENTO.IDATENDIMENTO = ? ", atendimento.idAtendimento, "");
            return item.FirstOrDefault();

        }


        /// <summary>
        /// The count is read as decimal and compared with zero.
        /// </summary>
        public bool ExisteAtendimento(long idAtendimento)
        {
            return ExecuteScalar<decimal>(@"SELECT COUNT(1) FROM ATENDIMENTO WHERE IDATENDIMENTO = ?", idAtendimento, "") > 0;
        }


        /// <summary> Vincula a um Atendimento para a Viagem </summary>
        /// <param name="idAtendimento"> ID do Atendimento a ser vinculado </param>
        /// <param name="idViagem"> ID da Viagem a ser vinculada </param>
        public void vinculaViagemAtendimento(long idViagem, long idAtendimento)
        {
            // Links the attendance to a trip and refreshes its update time. The Execute result is
            // ignored, so a missing id passes silently.
            Execute("UPDATE ATENDIMENTO SET IDVIAGEM  = ?, DATAULTIMAATUALIZACAO = ? WHERE IDATENDIMENTO = ?", new object[] { idViagem, Domain.Contexto.Instance.DataHoraAtual, idAtendimento }, true);
        }


        /// <summary>
        /// Not supported. Writes go through InsertOrUpdateAtendimento and the other update methods.
        /// </summary>
        public bool Salvar(Atendimento entity)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Refuses the deletion when findIsAtendimentoTecnico finds any link. The message lists the
        /// labels. Otherwise it deletes children before the parent inside one transaction. Any
        /// failure rolls back and rethrows, so a false return never happens.
        /// </summary>
        public bool Excluir(long IDAtendimento)
        {
            try
            {
                string vinculos;
                if (findIsAtendimentoTecnico(IDAtendimento, out vinculos))
                    throw new Exception("O atendimento possui vínculo com " + vinculos + " e não pode ser removido");

                // The transaction starts only after the link check, so a refused deletion never
                // opens one.
                BeginTransaction();


                // Service images are keyed by service id. They have to go while the services still
                // exist, because after SERVICOATENDIMENTO is cleared this lookup would return
                // nothing.
                List<ServicoAtendimento> lstServicoAtendimento = new ServicoAtendimentoRepository().findServicosDoAtendimento(IDAtendimento);
                if (lstServicoAtendimento != null)
                {
                    foreach (var atendimento in lstServicoAtendimento)
                    {
                        // Services without an id have no images to delete and are skipped.
                        if (atendimento.idServicoAtendimento != null)
                            Delete("SERVICOATENDIMENTOIMAGEM", "IDSERVICOATENDIMENTO", atendimento.idServicoAtendimento.Value, true);
                    }
                }

                // Removes rows that reference the attendance: services, agenda links, attachments
                // and corrective actions. The ATENDIMENTO row itself goes last.
                Delete("SERVICOATENDIMENTO", "IDATENDIMENTO", IDAtendimento, true);
                Delete("AGENDAATENDIMENTO", "IDATENDIMENTO", IDAtendimento, true);
                Delete("ATENDIMENTOANEXO", "IDATENDIMENTO", IDAtendimento, true);
                Delete("ACAOCORRETIVA", "IDATENDIMENTO", IDAtendimento, true);
                Delete("ATENDIMENTO", "IDATENDIMENTO", IDAtendimento, true);

                // Multi-selection order data for this attendance is removed before Commit runs.
                PedidoMultiSelecaoRepository.Instance.ExcluirPorIdAtendimento(IDAtendimento);

                Commit(true);
            }
            catch (Exception ex)
            {
                // Undoes every deletion made so far, then passes the same exception on to the
                // caller.
                Rollback();
                throw ex;
            }
            // Reached only after Commit, so true means every step succeeded.
            return true;
        }


        /// <summary>
        /// Not supported. Callers use findAtendimentos or the lookups by id.
        /// </summary>
        public List<Atendimento> Select()
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Kept for synchronous callers, while the attribute points them to GetPorIDAsync. It does
        /// not read lead data or DATACADASTRO, and the name it returns is always the partner's.
        /// </summary>
        [Obsolete("Use o metodo async")]
        public Atendimento GetPorID(long IDAtendimento)
        {
            Atendimento atendimento = this.Select<Atendimento>(@"SELECT ATENDIMENTO.IDATENDIMENTO AS IDATENDIMENTO, 
                                                                   ATENDIMENTO.DATAINICIO AS DATAINICIO, 
                                                                   PARCEIRO.NOME AS PARCEIRO_NOME,
                                                                   ATENDIMENTO.HORAINICIO AS HORAINICIO,
                                                                   ATENDIMENTO.IDPARCEIRO AS IDPARCEIRO,
                                                                   ATENDIMENTO.CONTATO AS CONTATO, 
                                                                   ATENDIMENTO.IDTIPODEATENDIMENTO AS IDTIPODEATENDIMENTO,
                                                                   TIPODEATENDIMENTO.DESCRICAO AS TIPODEATENDIMENTO_DESCRICAO,
                                                                   PARCEIRO.BLOQUEIO AS PARCEIRO_BLOQUEIO, 
                                                                   PARCEIRO.BLOQUEADO AS PARCEIRO_BLOQUEADO, 
                                                                   ATENDIMENTO.IDVIAGEM AS IDVIAGEM, 
                                                                   AA.IDAGENDA AS IDAGENDA, 
                                                                   ATENDIMENTO.IDLOCAL AS IDLOCAL,
                                                                   ATENDIMENTO.LATITUDE, 
                                                                   ATENDIMENTO.LONGITUDE, 
                                                                   ATENDIMENTO.STATUSGPS, 
                                                                   ATENDIMENTO.ENDERECO AS ENDERECO, 
                                                                   ATENDIMENTO.DATAFIM AS DATAFIM, 
                                                                   ATENDIMENTO.HORAFIM AS HORAFIM,
                                                                   ATENDIMENTO.ASSINATURA AS ASSINATURA,
                                                                   ATENDIMENTO.IDUSUARIO AS IDUSUARIO,
                                                                   ATENDIMENTO.IDGRUPODECOMPRA AS IDGRUPODECOMPRA
                                                              FROM ATENDIMENTO
                                                             INNER JOIN PARCEIRO ON ATENDIMENTO.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                                              LEFT JOIN VIAGEM ON VIAGEM.IDVIAGEM = ATENDIMENTO.IDVIAGEM
                                                              LEFT JOIN AGENDAATENDIMENTO AA ON AA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO
                                                              LEFT JOIN TIPODEATENDIMENTO ON TIPODEATENDIMENTO.IDTIPODEATENDIMENTO = ATENDIMENTO.IDTIPODEATENDIMENTO
                                                             WHERE ATENDIMENTO.IDATENDIMENTO = ? ", IDAtendimento, "").FirstOrDefault();

            // A loaded record is marked as not new. It returns null when the id has no row or no
            // matching partner.
            if (atendimento != null)
                atendimento.novo = false;

            return atendimento;
        }
        /// <summary>
        /// Same lookup as GetPorID, plus the lead join, IDLEAD and DATACADASTRO. PARCEIRO_NOME
        /// becomes the lead name with " (Lead)" when a lead is linked. With several agenda links,
        /// FirstOrDefault keeps one row.
        /// </summary>
        public async Task<Atendimento> GetPorIDAsync(long IDAtendimento)
        {
            Atendimento atendimento = (await this.SelectAsync<Atendimento>(@"SELECT ATENDIMENTO.IDATENDIMENTO AS IDATENDIMENTO, 
                                                                               ATENDIMENTO.DATAINICIO AS DATAINICIO, 
                                                                               CASE WHEN LEAD.IDLEAD IS NOT NULL THEN LEAD.NOME || ' (Lead)' ELSE PARCEIRO.NOME END AS PARCEIRO_NOME,
                                                                               ATENDIMENTO.HORAINICIO AS HORAINICIO,
                                                                               ATENDIMENTO.IDPARCEIRO AS IDPARCEIRO,
                                                                               ATENDIMENTO.CONTATO AS CONTATO, 
                                                                               ATENDIMENTO.IDTIPODEATENDIMENTO AS IDTIPODEATENDIMENTO,
                                                                               TIPODEATENDIMENTO.DESCRICAO AS TIPODEATENDIMENTO_DESCRICAO,
                                                                               PARCEIRO.BLOQUEIO AS PARCEIRO_BLOQUEIO, 
                                                                               PARCEIRO.BLOQUEADO AS PARCEIRO_BLOQUEADO, 
                                                                               ATENDIMENTO.IDVIAGEM AS IDVIAGEM, 
                                                                               AA.IDAGENDA AS IDAGENDA, 
                                                                               ATENDIMENTO.IDLOCAL AS IDLOCAL,
                                                                               ATENDIMENTO.LATITUDE AS LATITUDE, 
                                                                               ATENDIMENTO.LONGITUDE AS LONGITUDE, 
                                                                               ATENDIMENTO.STATUSGPS AS STATUSGPS, 
                                                                               ATENDIMENTO.ENDERECO AS ENDERECO, 
                                                                               ATENDIMENTO.DATAFIM AS DATAFIM, 
                                                                               ATENDIMENTO.HORAFIM AS HORAFIM,
                                                                               ATENDIMENTO.ASSINATURA AS ASSINATURA,
                                                                               ATENDIMENTO.IDUSUARIO AS IDUSUARIO,
                                                                               ATENDIMENTO.IDLEAD AS IDLEAD,
                                                                               ATENDIMENTO.DATACADASTRO AS DATACADASTRO,
                                                                               ATENDIMENTO.IDGRUPODECOMPRA AS IDGRUPODECOMPRA
                                                                          FROM ATENDIMENTO
                                                                         INNER JOIN PARCEIRO ON ATENDIMENTO.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                                                          LEFT JOIN VIAGEM ON VIAGEM.IDVIAGEM = ATENDIMENTO.IDVIAGEM
                                                                          LEFT JOIN AGENDAATENDIMENTO AA ON AA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO
                                                                          LEFT JOIN TIPODEATENDIMENTO ON TIPODEATENDIMENTO.IDTIPODEATENDIMENTO = ATENDIMENTO.IDTIPODEATENDIMENTO
                                                                          LEFT JOIN LEAD ON LEAD.IDLEAD = ATENDIMENTO.IDLEAD 
                                                                         WHERE ATENDIMENTO.IDATENDIMENTO = ? ", IDAtendimento, "")).FirstOrDefault();

            // Marks a found record as already stored, just as the synchronous version does.
            if (atendimento != null)
                atendimento.novo = false;

            return atendimento;
        }


        /// <summary>
        /// Changes only the signature and the update time. The Execute result is not checked.
        /// </summary>
        public void updateAssinaturaAtendimento(Atendimento atendimento)
        {
            Execute("UPDATE ATENDIMENTO SET ASSINATURA = ?, DATAULTIMAATUALIZACAO = ? WHERE IDATENDIMENTO = ?", new object[] 
            { 
                atendimento.assinatura,
                Contexto.Instance.DataHoraAtual,
                atendimento.idAtendimento
            }, true);
        }


        /// <summary>
        /// Returns the data the agenda alert needs for one attendance: partner, location, branch
        /// name, the branch's RECORRENCIA_VISITA value (text "0" when absent) and the working-hour
        /// settings. Each hour defaults to "00:00" when its VALOR is null. When no CONFIGURACOES
        /// row has the key, the subquery yields NULL.
        /// </summary>
        public ConfigAtendimentoAlertaAgenda GetAtendimentoComConfiguracoesAlertaAgenda(long IDAtendimento)
        {
            return this.Select<ConfigAtendimentoAlertaAgenda>(@"SELECT DISTINCT ATENDIMENTO.IDATENDIMENTO,
                                                                  ATENDIMENTO.DATAINICIO,
                                                                  PARCEIRO.IDPARCEIRO,
                                                                  PARCEIRO.NOME AS PARCEIRO,
                                                                  LOCAL.IDLOCAL,
                                                                  LOCAL.DESCRICAO AS LOCAL,
                                                                  LOCAL.ENDERECO,
                                                                  CONFIG_PARAMETROFILIAL.IDFILIAL,
                                                                  LOCF.DESCRICAO AS FILIAL,
                                                                  COALESCE(CONFIG_PARAMETROFILIAL.VALOR, '0') AS VALORPARAMETRO,
                                                                  (SELECT COALESCE(VALOR, '00:00') AS HORARIOINICIO FROM CONFIGURACOES WHERE CHAVE = 'PARAM_HORARIO_INICIO_TRABALHO') AS HORARIOINICIO,
                                                                  (SELECT COALESCE(VALOR, '00:00') AS HORARIOTERMINO FROM CONFIGURACOES WHERE CHAVE = 'PARAM_HORARIO_TERMINO_TRABALHO') AS HORARIOTERMINO
                                                             FROM ATENDIMENTO
                                                               INNER JOIN PARCEIRO ON (ATENDIMENTO.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                                                               INNER JOIN FILIAL ON (ATENDIMENTO.IDFILIAL = FILIAL.IDFILIAL)
                                                               INNER JOIN LOCAL LOCF ON (FILIAL.IDLOCAL = LOCF.IDLOCAL)
                                                                LEFT JOIN LOCAL ON (ATENDIMENTO.IDLOCAL = LOCAL.IDLOCAL)
                                                                LEFT JOIN (SELECT PARAMETRO.IDPARAMETRO,
                                                                                  PARAMETRO.NOME,
                                                                                  PARAMETROFILIAL.IDPARAMETROFILIAL,
                                                                                  PARAMETROFILIAL.IDFILIAL,
                                                                                  PARAMETROFILIAL.VALOR
                                                                           FROM PARAMETRO 
                                                                            INNER JOIN PARAMETROFILIAL ON (PARAMETRO.IDPARAMETRO = PARAMETROFILIAL.IDPARAMETRO)
                                                                           WHERE NOME = 'RECORRENCIA_VISITA') CONFIG_PARAMETROFILIAL ON (ATENDIMENTO.IDFILIAL = CONFIG_PARAMETROFILIAL.IDFILIAL)
                                                           WHERE ATENDIMENTO.IDATENDIMENTO = ?", IDAtendimento, "").FirstOrDefault();
        }


        /// <summary>
        /// Same shape as the attendance version, but built from an opportunity. DATAINICIO is the
        /// database's current date, and the branch comes from OPORTUNIDADE.IDFILIAL.
        /// </summary>
        public ConfigOportunidadeAlertaAgenda GetOportunidadeComConfiguracoesParaAlertaAgenda(long IDOportunidade)
        {
            return this.Select<ConfigOportunidadeAlertaAgenda>(@"SELECT OPORTUNIDADE.IDOPORTUNIDADE,
                                                                   OPORTUNIDADE.DESCRICAO AS OPORTUNIDADE,
                                                                   PARCEIRO.IDPARCEIRO,
                                                                   PARCEIRO.NOME AS PARCEIRO,
                                                                   LOCAL.IDLOCAL,
                                                                   LOCAL.DESCRICAO AS LOCAL,
                                                                   LOCAL.ENDERECO,
                                                                   FILIALCONTEXTO.IDFILIAL,
                                                                   FILIALCONTEXTO.FILIAL,
                                                                   CURRENT_DATE AS DATAINICIO,
                                                                   COALESCE(CONFIG_PARAMETROFILIAL.VALOR, '0') AS VALORPARAMETRO,
                                                                   (SELECT COALESCE(VALOR, '00:00') AS HORARIOINICIO FROM CONFIGURACOES WHERE CHAVE = 'PARAM_HORARIO_INICIO_TRABALHO') AS HORARIOINICIO,
                                                                   (SELECT COALESCE(VALOR, '00:00') AS HORARIOTERMINO FROM CONFIGURACOES WHERE CHAVE = 'PARAM_HORARIO_TERMINO_TRABALHO') AS HORARIOTERMINO
                                                              FROM OPORTUNIDADE
                                                                INNER JOIN PARCEIRO ON (OPORTUNIDADE.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                                                                INNER JOIN (SELECT FILIAL.IDFILIAL,
                                                                                   LOCAL.DESCRICAO AS FILIAL
                                                                              FROM FILIAL
                                                                                INNER JOIN LOCAL ON (FILIAL.IDLOCAL = LOCAL.IDLOCAL)
                                                                            ) FILIALCONTEXTO ON (OPORTUNIDADE.IDFILIAL = FILIALCONTEXTO.IDFILIAL)
                                                                 LEFT JOIN LOCAL ON (OPORTUNIDADE.IDLOCAL = LOCAL.IDLOCAL)
                                                                 LEFT JOIN (SELECT PARAMETRO.IDPARAMETRO,
                                                                                   PARAMETRO.NOME,
                                                                                   PARAMETROFILIAL.IDPARAMETROFILIAL,
                                                                                   PARAMETROFILIAL.IDFILIAL,
                                                                                   PARAMETROFILIAL.VALOR
                                                                            FROM PARAMETRO 
                                                                             INNER JOIN PARAMETROFILIAL ON (PARAMETRO.IDPARAMETRO = PARAMETROFILIAL.IDPARAMETRO)
                                                                            WHERE NOME = 'RECORRENCIA_VISITA') CONFIG_PARAMETROFILIAL ON (FILIALCONTEXTO.IDFILIAL = CONFIG_PARAMETROFILIAL.IDFILIAL)
                                                            WHERE OPORTUNIDADE.IDOPORTUNIDADE = ?", new object[] { IDOportunidade }, "").FirstOrDefault();
        }


        /// <summary>
        /// Loads only the current branch's settings from MobileContext, with today as DATAINICIO.
        /// It returns null when that branch or its LOCAL row is missing.
        /// </summary>
        public ConfigAgendaAlertaAgenda GetConfiguracoesComHorarioParaAlertaDeAgendaDeCancelamento()
        {
            return this.Select<ConfigAgendaAlertaAgenda>(@"SELECT FILIALCONTEXTO.IDFILIAL,
                                                             FILIALCONTEXTO.FILIAL,
                                                             CURRENT_DATE AS DATAINICIO,
                                                             COALESCE(CONFIG_PARAMETROFILIAL.VALOR, '0') AS VALORPARAMETRO,
                                                             (SELECT COALESCE(VALOR, '00:00') AS HORARIOINICIO FROM CONFIGURACOES WHERE CHAVE = 'PARAM_HORARIO_INICIO_TRABALHO') AS HORARIOINICIO,
                                                             (SELECT COALESCE(VALOR, '00:00') AS HORARIOTERMINO FROM CONFIGURACOES WHERE CHAVE = 'PARAM_HORARIO_TERMINO_TRABALHO') AS HORARIOTERMINO
                                                        FROM (SELECT FILIAL.IDFILIAL,
                                                                     LOCAL.DESCRICAO AS FILIAL
                                                                FROM FILIAL
                                                                  INNER JOIN LOCAL ON (FILIAL.IDLOCAL = LOCAL.IDLOCAL)
                                                              WHERE FILIAL.IDFILIAL = ?) FILIALCONTEXTO
                                                           LEFT JOIN (SELECT PARAMETRO.IDPARAMETRO,
                                                                             PARAMETRO.NOME,
                                                                             PARAMETROFILIAL.IDPARAMETROFILIAL,
                                                                             PARAMETROFILIAL.IDFILIAL,
                                                                             PARAMETROFILIAL.VALOR
                                                                      FROM PARAMETRO 
                                                                       INNER JOIN PARAMETROFILIAL ON (PARAMETRO.IDPARAMETRO = PARAMETROFILIAL.IDPARAMETRO)
                                                                      WHERE NOME = 'RECORRENCIA_VISITA') CONFIG_PARAMETROFILIAL ON (FILIALCONTEXTO.IDFILIAL = CONFIG_PARAMETROFILIAL.IDFILIAL)", MobileContext.Instance.getIdFilial(), "").FirstOrDefault();
        }

        private string SP_LOCALPORUSUARIO = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();
    }
}
