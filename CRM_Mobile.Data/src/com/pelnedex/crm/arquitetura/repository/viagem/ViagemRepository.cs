/*
 * Reads and writes trips (VIAGEM) and the rows that hang off them: expenses, their attachments and
 * cost splits, km tariff rows, occupants, approvals and linked visits. All of it goes through SQL
 * strings run by the inherited Repository<Viagem> helpers, reached through the lazily created
 * Instance singleton. New keys come from DralaTra.getNextID, and an ID of 0 is treated as a
 * failure. Removals delete child rows before parent rows, and ExcluirAsync wraps a whole trip
 * removal in BeginTransaction, Commit and Rollback. Shared state is read from RegraViagem.viagem
 * (the trip being edited and its in-memory expenses), MobileContext (user, branch, company, group)
 * and Contexto (current date and time).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.adiantamentoviagem;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.contracts.viagem;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.despesa;
using com.pelnedex.crm.domain.despesaanexo;
using com.pelnedex.crm.domain.despesaviagem;
using com.pelnedex.crm.domain.tipopavimentacao;
using com.pelnedex.crm.domain.tipoviagem;
using com.pelnedex.crm.domain.veiculo;
using com.pelnedex.crm.domain.viagem;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;

namespace com.pelnedex.crm.arquitetura.repository.viagem {
    /// <summary>
    /// Singleton repository for trip data. Each method builds its SQL inline and hands it to the
    /// inherited Select, SelectAsync, Insert, Execute, ExecuteScalar or Delete helpers, so the
    /// class keeps no instance fields of its own.
    /// </summary>
    public class ViagemRepository : Repository<Viagem>, IViagemRepository {
        /// <summary>
        /// Backing field for the shared instance; it stays null until Instance is first read.
        /// </summary>
        private static ViagemRepository _Instance;
        public static ViagemRepository Instance {
            get {
                // The first read creates the repository and every later read returns that same
                // object, so all callers work through one repository instance.
                if (_Instance == null) {
                    _Instance = new ViagemRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Deletes one trip expense and its dependent rows, then commits. It returns true when the
        /// expense is already gone, and false as soon as any delete reports failure. In that case
        /// the later deletes and the Commit are skipped.
        /// </summary>
        public bool deleteDespesaViagem(long idDespesaViagem) {
            // A null lookup means there is no DESPESAVIAGEM row with this ID, which counts as
            // success with nothing to delete.
            if (isExisteDespesaViagem(idDespesaViagem) == null) {
                return true;
            }

            // Attachments, cost splits and DESPESALEIDOBEM rows are keyed by IDDESPESAVIAGEM, so
            // they are removed before the DESPESAVIAGEM row they point to.
            var resultDeleteDespesaViagemAnexo = this.Delete(
                "DESPESAANEXO", "IDDESPESAVIAGEM", idDespesaViagem, true);

            if (!resultDeleteDespesaViagemAnexo) {
                return false;
            }

            var resultDeleteRateioDespesaViagem = this.Delete(
                "RATEIODESPESAVIAGEM", "IDDESPESAVIAGEM", idDespesaViagem, true);

            if (!resultDeleteRateioDespesaViagem) {
                return false;
            }

            var resultDeleteDespesaViagem = this.Delete(
                "DESPESALEIDOBEM", "IDDESPESAVIAGEM", idDespesaViagem, true);

            if (!resultDeleteDespesaViagem) {
                return false;
            }

            // The expense row itself goes last, after every table that references it has been
            // cleared.
            var resultDelete = this.Delete(
                "DESPESAVIAGEM", "IDDESPESAVIAGEM", idDespesaViagem, true);

            if (!resultDelete) {
                return false;
            }

            // Reached only when all four deletes returned true.
            this.Commit(true);

            return true;
        }

        /// <summary>
        /// Removes a trip and everything tied to it as one transaction. Any step that reports
        /// failure throws, so control jumps to the catch, which rolls back and returns false. It
        /// returns true only after the final Commit.
        /// </summary>
        public async Task<bool> ExcluirAsync(long IDViagem) {
            // The transaction must be open before the first write so that the Rollback in the
            // catch can undo every step, including the ones that already succeeded.
            this.BeginTransaction();
            try {
                // Clears the trip link on its visits before anything else. A false result throws a
                // bare Exception, which is used only to reach the rollback path.
                if (!this.Update("ATENDIMENTO", "IDVIAGEM", IDViagem, null)) {
                    throw new Exception();
                }

                // Approval records reference the trip, so they are removed before the VIAGEM row.
                if (!this.Delete("APROVACAODEVIAGEM", "IDVIAGEM", IDViagem, true)) {
                    throw new Exception();
                }

                // Each advance returned for the trip is removed from ADIANTAMENTO as well as from
                // the link table, so the links are read before they are deleted.
                var itensAdiantamentoViagem = await AdiantamentoViagemRepository.Instance.GetAdiantamentoViagemPorViagem(IDViagem);

                // The link rows are removed only after GetAdiantamentoViagemPorViagem has read
                // them into memory, because their IDADIANTAMENTO values are needed by the loop
                // below.
                if (!this.Delete("ADIANTAMENTOVIAGEM", "IDVIAGEM", IDViagem, true)) {
                    throw new Exception();
                }

                // Each advance that was linked to the trip is deleted by its own key. A failure on
                // any one of them aborts the whole removal.
                foreach (var item in itensAdiantamentoViagem) {
                    if (!this.Delete("ADIANTAMENTO", "IDADIANTAMENTO", item.idAdiantamento, true)) {
                        throw new Exception();
                    }
                }

                // This can return the in-memory expenses from RegraViagem.viagem rather than
                // reading the table. If it returns null, the foreach throws, and the catch rolls
                // everything back.
                var itensDespesa = await this.findDespesasViagemAsync(IDViagem);

                // For each expense, its attachments, cost splits and DESPESALEIDOBEM rows are
                // removed first, because the expense rows are deleted in bulk right after the
                // loop.
                foreach (var item in itensDespesa) {
                    if (!this.Delete("DESPESAANEXO", "IDDESPESAVIAGEM", item.idDespesaViagem, true)) {
                        throw new Exception();
                    }

                    if (!this.Delete("RATEIODESPESAVIAGEM", "IDDESPESAVIAGEM", item.idDespesaViagem, true)) {
                        throw new Exception();
                    }
                    if (!this.Delete("DESPESALEIDOBEM", "IDDESPESAVIAGEM", item.idDespesaViagem, true)) {
                        throw new Exception();
                    }
                }

                // Deletes all expense rows of the trip in one statement, now that none of their
                // child rows remain.
                if (!this.Delete("DESPESAVIAGEM", "IDVIAGEM", IDViagem, true)) {
                    throw new Exception();
                }

                // Km tariff rows and occupants reference IDVIAGEM directly and are cleared before
                // the trip row.
                if (!this.Delete("TABELAKMVIAGEM", "IDVIAGEM", IDViagem, true)) {
                    throw new Exception();
                }

                if (!this.Delete("OCUPANTEVIAGEM", "IDVIAGEM", IDViagem, true)) {
                    throw new Exception();
                }

                // The values returned here come from the IDVIAGEM column of the linked ATENDIMENTO
                // rows, one entry per row.
                var itemViagem = this.findIDsAtendimentosViagem(IDViagem);

                foreach (var item in itemViagem) {
                    // Unlike the Delete steps, the result of Execute is not checked here. Only an
                    // exception thrown by Execute would abort the removal.
                    this.Execute("UPDATE ATENDIMENTO SET IDVIAGEM = ? WHERE IDATENDIMENTO = ? ",
                       new object[] { null, item }, true);
                }

                // The trip row is deleted last, once every table that references it has been
                // cleared.
                if (!this.Delete("VIAGEM", "IDVIAGEM", IDViagem, true)) {
                    throw new Exception();
                }

                this.Commit(true);

                return true;
            } catch (Exception) {

                this.Rollback();
                return false;
            }
        }

        /// <summary>
        /// Returns one entry per ATENDIMENTO row linked to the trip, or an empty list when there
        /// are none or when Select returns null.
        /// </summary>
        public List<long> findIDsAtendimentosViagem(long IDViagem) {
            var viagemAtendimento = this.Select<Atendimento>(@"SELECT IDVIAGEM FROM ATENDIMENTO WHERE IDVIAGEM = ?", IDViagem);

            // With a null result, the null-conditional comparison yields null > 0, which is false,
            // so execution falls through to the empty list.
            if (viagemAtendimento?.Count() > 0) {
                // The WHERE clause only matches rows whose IDVIAGEM equals the argument, so .Value
                // is not reached on a null column.
                return viagemAtendimento.Select(s => s.idViagem.Value).ToList();
            }

            return new List<long>();
        }

        /// <summary>
        /// Inserts one trip expense and returns its new IDDESPESAVIAGEM. The row is bound to
        /// idViagem, and rateioManual is stored as 1 or 0.
        /// </summary>
        public long? insertDespesaViagem(long idDespesa, string numeroDocumento, decimal quantidade, 
            string fornecedor, decimal valor, DateTime? data, long idViagem, string observacao, decimal? kmAtual, string moeda,
            decimal? cambio, bool rateioManual, int novoFornecedor, long? idfornecedor, long? idCidade) {

            // A 0 from getNextID means no key is available. The insert is refused with a message
            // asking the user to synchronize.
            var id = DralaTra.getInstance().getNextID("DESPESAVIAGEM");

            if (id.Equals(0L)) {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }

            // The value array matches the sixteen columns in order. kmAtual goes into KM, and
            // idfornecedor and idCidade may be null.
            this.Insert(@"INSERT 
                       INTO DESPESAVIAGEM (IDDESPESAVIAGEM, 
                                           IDDESPESA, 
                                           NUMERODOCUMENTO, 
                                           QUANTIDADE, 
                                           FORNECEDOR, 
                                           VALOR, 
                                           DATA, 
                                           IDVIAGEM, 
                                           OBSERVACAO, 
                                           KM, 
                                           MOEDA, 
                                           CAMBIO,
                                           RATEIOMANUAL, 
                                           NOVOFORNECEDOR, 
                                           IDFORNECEDOR, 
                                           IDCIDADE) 
                     VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                 new object[] { id, idDespesa, numeroDocumento, quantidade, fornecedor, valor, data,
                 idViagem, observacao, kmAtual, moeda, cambio, rateioManual ? 1 : 0, novoFornecedor, idfornecedor, idCidade }, true, true);

            // Returns the same ID that was written, so the caller can attach attachments or cost
            // splits to the new expense.
            return id;
        }


        /// <summary>
        /// Inserts a trip plus one OCUPANTEVIAGEM row per checked occupant, and returns the trip ID
        /// used. That ID may come from the trip held in RegraViagem.viagem rather than a fresh key.
        /// </summary>
        public long? insertViagem(long idUsuarioViagem, long idVeiculo, DateTime? dataSaida, DateTime? dataChegada, string horaSaida,
            string horaChegada, decimal? kmSaida, decimal? kmChegada, string observacao, decimal? valor, string origem, string destino,
            string latitudeSaida, string longitudeSaida, string latitudeChegada, string longitudeChegada, long? idTipoDeViagem, bool requisicao, bool requisicaofechada, bool requisicaocancelada, long? idviagemrequisicao,
            List<IMultiSeletor> Ocupantes) {

            var id = 0L;

            // null, 0 and -1 on the in-memory trip all mean it has no key yet, so a new one is
            // taken from getNextID. Any other value is reused as the row key.
            if (RegraViagem.viagem.idViagem == null || RegraViagem.viagem.idViagem == 0 || RegraViagem.viagem.idViagem == -1) {
                id = DralaTra.getInstance().getNextID("VIAGEM");
            } else {
                id = (long)RegraViagem.viagem.idViagem;
            }

            // This rejects both a failed getNextID and a reused in-memory key that happens to be
            // 0, before anything is written.
            if (id.Equals(0L)) {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }

            // Coordinates are stored with a dot as the decimal separator. For example, "-23,5505"
            // becomes "-23.5505". Null or empty strings are left untouched.
            if (!latitudeSaida.IsNullOrEmpty()) {
                latitudeSaida = latitudeSaida.Replace(",", ".");
            }

            if (!latitudeChegada.IsNullOrEmpty()) {
                latitudeChegada = latitudeChegada.Replace(",", ".");
            }

            if (!longitudeSaida.IsNullOrEmpty()) {
                longitudeSaida = longitudeSaida.Replace(",", ".");
            }

            if (!longitudeChegada.IsNullOrEmpty()) {
                longitudeChegada = longitudeChegada.Replace(",", ".");
            }

            // Twenty-six columns and twenty-six placeholders; the value array below must keep the
            // same order. IDFILIAL and IDUSUARIO come from MobileContext, not from the parameters.
            var sqlSalvarViagem = @"INSERT 
                       INTO VIAGEM (IDVIAGEM, IDUSUARIOVIAGEM, IDFILIAL, IDVEICULO, DATASAIDA, DATACHEGADA, HORASAIDA, HORACHEGADA, KMSAIDA, KMCHEGADA, OBSERVACAO, VALOR, ORIGEM, DESTINO, IDUSUARIO, DATACADASTRO, LATITUDESAIDA, LONGITUDESAIDA, LATITUDECHEGADA, LONGITUDECHEGADA, IDTIPODEVIAGEM, DATAULTIMAATUALIZACAO, REQUISICAO, REQUISICAOFECHADA, REQUISICAOCANCELADA, IDVIAGEMREQUISICAO) 
                     VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?) ";

            // Requisition trips are always stored without a departure km, whatever kmSaida holds.
            // updateViagem applies the same rule.
            var kmSaidaadd = requisicao ? null : kmSaida;

            // DATACADASTRO and DATAULTIMAATUALIZACAO both receive Contexto.Instance.DataHoraAtual.
            // The three requisition flags are stored as 1 or 0.
            this.Insert(sqlSalvarViagem,
                new object[] {
                id, idUsuarioViagem, MobileContext.Instance.getIdFilial(),
                idVeiculo, dataSaida, dataChegada, horaSaida, horaChegada, kmSaidaadd, kmChegada, observacao,
                valor, origem, destino, MobileContext.Instance.getIdUsuario(), Contexto.Instance.DataHoraAtual, latitudeSaida, longitudeSaida, latitudeChegada, longitudeChegada,
                idTipoDeViagem, Contexto.Instance.DataHoraAtual, requisicao ? 1 : 0, requisicaofechada ? 1 : 0, requisicaocancelada ? 1 : 0, idviagemrequisicao
                },
                true, true
                );

            // Only checked entries are inserted, and each one gets its own key from getNextID.
            // item.Id is written as the occupant's IDUSUARIO.
            foreach (var item in Ocupantes.Where(w => w.Checked)) {
                Insert(@"INSERT INTO OCUPANTEVIAGEM (IDOCUPANTEVIAGEM, IDVIAGEM, IDUSUARIO) VALUES (?, ?, ?)",
                    new object[] { DralaTra.getInstance().getNextID("OCUPANTEVIAGEM"), id, item.Id }, true, true
                    );
            }

            // This may be the reused in-memory ID rather than a new one, depending on the branch
            // above.
            return id;
        }

        /// <summary>
        /// Overwrites every editable column of one trip expense, located by idDespesaViagem.
        /// IDVIAGEM is not part of the SET list, so an expense cannot be moved to another trip
        /// through this method.
        /// </summary>
        public void updateDespesaViagem(long idDespesa, string numeroDocumento, decimal quantidade, string fornecedor, decimal valor, DateTime? data,
            string observacao, decimal? kmAtual, long idDespesaViagem, string moeda, decimal? cambio, bool rateioManual, int novoFornecedor, long? idFornecedor, long? idCidade) {

            var sql = @"UPDATE DESPESAVIAGEM 
                         SET IDDESPESA = ?, 
                             NUMERODOCUMENTO = ?, 
                             QUANTIDADE = ?, 
                             FORNECEDOR = ?, 
                             VALOR = ?, 
                             DATA = ?, 
                             OBSERVACAO = ?, 
                             KM = ?,
                             MOEDA = ?,
                             CAMBIO = ?,
                             RATEIOMANUAL = ?,
                             NOVOFORNECEDOR = ?,
                             IDFORNECEDOR = ?,
                             IDCIDADE = ?
                       WHERE IDDESPESAVIAGEM = ?";

            // The array follows the SET order, and idDespesaViagem comes last to fill the WHERE
            // placeholder. The parameter list order differs from this, so both must be kept
            // aligned when columns are added.
            this.Execute(sql,
                new object[] {
                idDespesa, numeroDocumento, quantidade, fornecedor, valor, data, observacao,
                kmAtual, moeda, cambio, rateioManual ? 1 : 0, novoFornecedor, idFornecedor, idCidade, idDespesaViagem
                },
                true);
        }

        /// <summary>
        /// Updates a trip in place. Departure coordinates, branch, author and creation date are not
        /// in the SET list and keep their stored values. Occupants are rewritten only for
        /// requisitions.
        /// </summary>
        public void updateViagem(long idUsuarioViagem, long idVeiculo, DateTime? dataSaida, DateTime? dataChegada,
                string horaSaida, string horaChegada, decimal? kmSaida, decimal? kmChegada, string observacao, decimal? valor, string origem,
                string destino, string latitudeChegada, string longitudeChegada, long idViagem, long? idTipoDeViagem, bool requisicao, bool requisicaofechada,
                bool requisicaocancelada, long? idviagemrequisicao, List<IMultiSeletor> Ocupantes) {
            // Requisitions never keep a departure km, as in insertViagem.
            var kmSaidaadd = requisicao ? null : kmSaida;

            // Only arrival coordinates are normalized here, with the same comma-to-dot replacement
            // used on insert, because departure coordinates are not updated.
            if (!latitudeChegada.IsNullOrEmpty()) {
                latitudeChegada = latitudeChegada.Replace(",", ".");
            }

            if (!longitudeChegada.IsNullOrEmpty()) {
                longitudeChegada = longitudeChegada.Replace(",", ".");
            }

            // Values follow the SET list exactly, with DATAULTIMAATUALIZACAO set to the current
            // time and idViagem last for the WHERE clause.
            var paramsUpdateViagem = new object[] {
                idUsuarioViagem, idVeiculo, dataSaida, dataChegada, horaSaida, horaChegada,
                kmSaidaadd, kmChegada, observacao, valor, origem, destino, latitudeChegada, longitudeChegada, idTipoDeViagem,
                Contexto.Instance.DataHoraAtual,
                requisicao ? 1 : 0, requisicaofechada ? 1 : 0, requisicaocancelada ? 1 : 0, idviagemrequisicao,
                idViagem
            };

            var sql = @"UPDATE VIAGEM 
                         SET IDUSUARIOVIAGEM = ?, 
                             IDVEICULO =?, 
                             DATASAIDA = ?, 
                             DATACHEGADA = ?, 
                             HORASAIDA = ?, 
                             HORACHEGADA = ?, 
                             KMSAIDA = ?, 
                             KMCHEGADA = ?, 
                             OBSERVACAO = ?, 
                             VALOR = ?, 
                             ORIGEM = ?, 
                             DESTINO = ?, 
                             LATITUDECHEGADA = ?, 
                             LONGITUDECHEGADA = ?, 
                             IDTIPODEVIAGEM = ?,
                             DATAULTIMAATUALIZACAO = ?,
                             REQUISICAO = ?,
                             REQUISICAOFECHADA = ?,
                             REQUISICAOCANCELADA = ?,
                             IDVIAGEMREQUISICAO = ?
                       WHERE IDVIAGEM = ? ";

            this.Execute(sql, paramsUpdateViagem, true);

            // For requisitions, the occupant set is replaced: all rows of the trip are deleted,
            // then the checked entries are reinserted with new keys. Other trips keep their
            // existing OCUPANTEVIAGEM rows untouched.
            if (requisicao) {
                this.Delete("OCUPANTEVIAGEM", "IDVIAGEM", idViagem, true);

                foreach (var item in Ocupantes.Where(w => w.Checked)) {
                    Insert(@"INSERT INTO OCUPANTEVIAGEM (IDOCUPANTEVIAGEM, IDVIAGEM, IDUSUARIO) VALUES (?, ?, ?)",
                        new object[] { DralaTra.getInstance().getNextID("OCUPANTEVIAGEM"), idViagem, item.Id }, true, true
                        );
                }
            }
        }

        /// <summary>
        /// Recalculates VALOR as the sum of km rows (KMPARCIAL × VALORPARCIAL) plus all expense
        /// values, and writes it only when it differs from the stored value. For example, km rows
        /// 10 × 1.50 and 20 × 2.00 plus expenses totalling 30 give 15 + 40 + 30 = 85.
        /// </summary>
        public void corrigeValor(long idViagem) {
            // Reads the stored VALOR. When the trip has no row, FirstOrDefault yields null.
            var valor = this.Select<Viagem>("SELECT VALOR FROM VIAGEM WHERE IDVIAGEM = ?", idViagem).Select(s => s.valor)?.FirstOrDefault();
            // Each nullable factor and sum is wrapped in COALESCE, so a trip with no km rows and
            // no expenses computes 0 rather than NULL.
            var atual = this.Select<Viagem>(@"SELECT COALESCE((SELECT SUM(COALESCE(KMPARCIAL, 0) * COALESCE(VALORPARCIAL, 0)) FROM TABELAKMVIAGEM WHERE IDVIAGEM = ?), 0) + COALESCE((SELECT SUM(COALESCE(VALOR, 0)) FROM DESPESAVIAGEM WHERE IDVIAGEM = ?), 0) AS VALOR", new object[] { idViagem, idViagem }).Select(s => s.valor)?.FirstOrDefault();

            // GetValueOrDefault treats null as 0, so a stored NULL against a computed 0 causes no
            // write, while a stored 80 against 85 does.
            if (valor.GetValueOrDefault() != atual.GetValueOrDefault()) {
                this.Execute(@"UPDATE VIAGEM 
                             SET VALOR = ?
                           WHERE IDVIAGEM = ? ", new object[] { atual, idViagem }, true);

            }
        }

        /// <summary>
        /// Rewrites one km tariff row. kmTotal is stored in KMPARCIAL and valor in VALORPARCIAL,
        /// and the row is found by idTabelaKmViagem.
        /// </summary>
        public void updateTabelaKmViagem(decimal kmTotal, decimal valor, long idTabelaKm, long idTabelaKmViagem) {
            var sql = @"UPDATE TABELAKMVIAGEM 
                         SET KMPARCIAL = ?, 
                             VALORPARCIAL = ?, 
                             IDTABELAKM = ?  
                       WHERE IDTABELAKMVIAGEM = ?";

            var data = new object[] {
                kmTotal, valor, idTabelaKm, idTabelaKmViagem
            };

            this.Execute(sql, data, true);
        }

        /// <summary>
        /// Stores the GPS-derived distance from findKmViagem in KMVIAGEM and refreshes
        /// DATAULTIMAATUALIZACAO.
        /// </summary>
        public void updateKmViagem(long idViagem) {
            DCConsoleLog.Log($"#Viagem| Update Km Viagem: {idViagem}");
            // The distance comes back as a double with no rounding; it is rounded below before
            // storage.
            var kmTotal = findKmViagem(idViagem);

            // Math.Round keeps two decimals, so 12.3456 km is stored as 12.35 after conversion to
            // decimal.
            this.Execute(@"UPDATE VIAGEM 
                         SET KMVIAGEM = ?,
                             DATAULTIMAATUALIZACAO = ? 
                       WHERE IDVIAGEM = ? ",
                new object[] {
                Convert.ToDecimal(Math.Round(kmTotal, 2)),
                Contexto.Instance.DataHoraAtual,
                idViagem
                },
                true);
        }

        /// <summary>
        /// Lists trips for display, newest departure first, one page at a time. Filters are
        /// optional: a minimum departure date and whether requisitions are included.
        /// </summary>
        public List<Viagem> findViagens(DateTime? data, bool incluirRequisicoes, int startRowIndex = 0, int maximumRows = 50) {
            // Bound in order to the two placeholders of LIMIT ?,? at the end of the query:
            // startRowIndex first, maximumRows second. The defaults return the first 50 rows.
            var data2 = new object[] { startRowIndex, maximumRows };

            var wheres = new List<string>();

            // COALESCE makes a NULL REQUISICAO count as a regular trip, so such trips stay in the
            // list when requisitions are excluded.
            if (!incluirRequisicoes) {
                wheres.Add(@"COALESCE(VIA.REQUISICAO, 0) = 0");
            }

            string query;

            if (data != null) {
                // Day and month are zero-padded to build a YYYY-MM-DD literal. Day 5 of month 3
                // gives "05" and "03".
                var diaAinda = data.Value.Day < 10 ? "0" + data.Value.Day : data.Value.Day.ToString();
                var mesAinda = data.Value.Month < 10 ? "0" + data.Value.Month : data.Value.Month.ToString();

                // Keeps trips departing on or after the chosen day. The value is inlined as a
                // string literal, not bound as a parameter.
                wheres.Add($"VIA.DATASAIDA >= '{data.Value.Year}-{mesAinda}-{diaAinda}'");

                data2 = new object[] { startRowIndex, maximumRows };
            } else {
                data2 = new object[] { startRowIndex, maximumRows };
            }

            // DISTINCT collapses the extra rows caused by the km-row joins. Approval status comes
            // from the newest APROVACAODEVIAGEM row per trip, picked by MAX(IDAPROVACAODEVIAGEM),
            // and REPROVADA is 1 only when that row exists and APROVADA is not 1.
            // REQUISICAO_UTILIZADA is 1 for a requisition that some other trip references through
            // IDVIAGEMREQUISICAO. JUST brings in an open justification (APROVADA -1 or 0, not yet
            // answered).
            query = $@"SELECT DISTINCT VIA.IDVIAGEM AS IDVIAGEM,
                                                 VIA.IDFILIAL AS IDFILIAL,
                                                 LOC.DESCRICAO AS DESCRICAO_FILIAL,
                                                 VIA.IDVEICULO AS IDVEICULO,
                                                 VIA.DATASAIDA AS DATASAIDA,
                                                 VIA.HORASAIDA AS HORASAIDA,
                                                 CAST(VIA.DATASAIDA || ' ' || VIA.HORASAIDA AS TIMESTAMP) AS DATAHORASAIDA,
                                                 VIA.DATACHEGADA AS DATACHEGADA,
                                                 VIA.DATACADASTRO AS DATACADASTRO,
                                                 VIA.HORACHEGADA AS HORACHEGADA,
                                                 VIA.KMSAIDA AS KMSAIDA,
                                                 VIA.KMCHEGADA AS KMCHEGADA,
                                                 VIA.OBSERVACAO AS OBSERVACAO,
                                                 VIA.VALOR AS VALOR,
                                                 VIA.ORIGEM AS ORIGEM,
                                                 VIA.DESTINO AS DESTINO,
                                                 VEI.PLACA AS VEICULO_PLACA,
                                                 USV.IDUSUARIO AS IDUSUARIOVIAGEM,
                                                 USV.NOME AS USUARIOVIAGEM,
                                                 VIA.IDUSUARIO AS IDUSUARIO,
                                                 COALESCE(VIA.IDTIPODEVIAGEM, TKM.IDTIPODEVIAGEM) AS IDTIPODEVIAGEM, 
                                                 TDV.DESCRICAO AS DESCRICAOTIPODEVIAGEM,
                                                 COALESCE(TDV.REQUERCOMPLEMENTO, 0) AS REQUERCOMPLEMENTO,               
                                                 COALESCE((VIA.KMCHEGADA - VIA.KMSAIDA), 0) AS KMPERCORRIDA,
                                                 VIA.LATITUDECHEGADA AS LATITUDECHEGADA,
                                                 COALESCE(APDV.APROVADA, 0) AS APROVADA,
                                                 CASE WHEN APDV.APROVADA IS NULL OR APDV.APROVADA = 1 THEN 0 ELSE 1 END AS REPROVADA,
                                                 VIA.EXPORTADA AS EXPORTADA,
                                                 '' AS TITULO_APROVADA,
                                                 VIA.REQUISICAO AS REQUISICAO,
                                                 VIA.IDVIAGEMREQUISICAO AS IDVIAGEMREQUISICAO,
                                                 VIA.REQUISICAOFECHADA AS REQUISICAOFECHADA,
                                                 VIA.REQUISICAOCANCELADA AS REQUISICAOCANCELADA,
                                                 CASE WHEN COALESCE(VIA.REQUISICAO, 0) = 1 THEN
                                                    CASE WHEN VIAREQ.IDVIAGEMREQUISICAO IS NULL THEN 0 ELSE 1 END
                                                 ELSE
                                                    0
                                                 END AS REQUISICAO_UTILIZADA,
                                                 JUST.RESPONDIDO AS RESPONDIDO,
                                                 JUST.IDJUSTIFICATIVAVIAGEM AS IDJUSTIFICATIVA
                                  FROM VIAGEM VIA
                                 INNER JOIN FILIAL FIL ON VIA.IDFILIAL = FIL.IDFILIAL
                                  LEFT JOIN LOCAL LOC ON FIL.IDLOCAL = LOC.IDLOCAL
                                 INNER JOIN USUARIO USU ON USU.IDUSUARIO = VIA.IDUSUARIO
                                  LEFT JOIN USUARIO USV ON USV.IDUSUARIO = VIA.IDUSUARIOVIAGEM
                                  LEFT JOIN VEICULO VEI ON VEI.IDVEICULO = VIA.IDVEICULO
                                  LEFT JOIN TABELAKMVIAGEM TKMV ON TKMV.IDVIAGEM = VIA.IDVIAGEM
                                  LEFT JOIN TABELAKM TKM ON TKM.IDTABELAKM = TKMV.IDTABELAKM
                                  LEFT JOIN TIPODEVIAGEM TDV ON COALESCE(VIA.IDTIPODEVIAGEM, TKM.IDTIPODEVIAGEM) = TDV.IDTIPODEVIAGEM
                                  LEFT JOIN (SELECT MAX(IDAPROVACAODEVIAGEM) AS IDAPROVACAODEVIAGEM,
                                                    IDVIAGEM AS IDVIAGEM
                                               FROM APROVACAODEVIAGEM
                                              GROUP BY IDVIAGEM
                                           ) AS ULTIMAAPROVACAO ON ULTIMAAPROVACAO.IDVIAGEM = VIA.IDVIAGEM
                                  LEFT JOIN APROVACAODEVIAGEM APDV ON APDV.IDAPROVACAODEVIAGEM = ULTIMAAPROVACAO.IDAPROVACAODEVIAGEM
                                  LEFT JOIN (SELECT IDVIAGEMREQUISICAO FROM VIAGEM WHERE IDVIAGEMREQUISICAO IS NOT NULL) VIAREQ ON VIAREQ.IDVIAGEMREQUISICAO = VIA.IDVIAGEM
                                  LEFT JOIN JUSTIFICATIVAVIAGEM JUST ON JUST.IDVIAGEM = VIA.IDVIAGEM
                                                                    AND JUST.APROVADA IN (-1, 0)
                                                                    AND COALESCE(JUST.RESPONDIDO, 0) = 0
                                {(wheres.Count > 0 ? $" WHERE {String.Join(" AND ", wheres.ToArray())} AND VIA.IDUSUARIOVIAGEM = {MobileContext.Instance.getIdUsuario()}" : " ")} ORDER BY (VIA.DATASAIDA || ' ' || VIA.HORASAIDA) DESC LIMIT ?,?";

            // Returns the page as Viagem objects, with column aliases mapped to their properties.
            return this.Select<Viagem>(query, data2);
        }

        /// <summary>
        /// Returns the km and arrival date of every trip that used the vehicle. The inner joins
        /// drop trips whose branch, author or vehicle row is missing locally.
        /// </summary>
        public List<Viagem> findViagensPorVeiculo(long idVeiculo) {
            return this.Select<Viagem>(@"SELECT DISTINCT VIA.IDVIAGEM,    
                                                 VIA.IDVEICULO,
                                                 VIA.KMSAIDA,
                                                 VIA.KMCHEGADA,
                                                 VIA.DATACHEGADA 
                                  FROM VIAGEM VIA
                                 INNER JOIN FILIAL FIL ON VIA.IDFILIAL = FIL.IDFILIAL
                                 INNER JOIN USUARIO USU ON USU.IDUSUARIO = VIA.IDUSUARIO
                                 INNER JOIN VEICULO VEI ON VEI.IDVEICULO = VIA.IDVEICULO
                                 WHERE VIA.IDVEICULO = ?", idVeiculo);
        }

        /// <summary>
        /// Returns the trip's occupants, each marked CHECKED = 1, with a count of their active
        /// business areas. If the table has none, the trip's traveller is added; otherwise, the
        /// logged-in user is added when missing from the list.
        /// </summary>
        public List<Ocupanteviagem> FindOcupantes(long idViagem) {
            const string SQL = @"SELECT U.IDUSUARIO AS IDUSUARIO, 
                                  U.NOME AS USUARIO, 
                                  U.LOGIN AS LOGIN, 
                                  1 AS CHECKED,
                                  (SELECT COUNT(UAN.IDAREADENEGOCIO)
                                    FROM USUARIOAREADENEGOCIO UAN
                                       INNER JOIN AREADENEGOCIO USING (IDAREADENEGOCIO)
                                   WHERE UAN.IDUSUARIO = OV.IDUSUARIO
                                     AND COALESCE(AREADENEGOCIO.ATIVO, 0) = 1) AS QTD_AREANEGOCIO
                             FROM OCUPANTEVIAGEM OV
                            INNER JOIN USUARIO U ON U.IDUSUARIO = OV.IDUSUARIO
                            
                            WHERE OV.IDVIAGEM = ?";

            // QTD_AREANEGOCIO counts only areas with ATIVO = 1; COALESCE makes a NULL ATIVO count
            // as inactive.
            List<Ocupanteviagem> ret = this.Select<Ocupanteviagem>(SQL, idViagem); ;

            // A null result is replaced with an empty list so the count checks below are safe.
            if (ret == null) {
                ret = new List<Ocupanteviagem>();
            }

            //caso não tenha nenhum ocupante marcado entao marca o usuario da viagem
            if (ret.Count() == 0) {
                var ocupaneViagem = new Ocupanteviagem();

                // The fallback occupant is the trip's traveller (IDUSUARIOVIAGEM). If the trip no
                // longer exists, the empty list is returned as is.
                var Viagem = this.findViagem(idViagem);

                if (Viagem == null) {
                    return ret;
                }

                var usuario = UsuarioRepository.Instance.GetPorID(Viagem.idUsuarioViagem);

                ocupaneViagem.Id = usuario.idUsuario;
                ocupaneViagem.Usuario = usuario.nome;
                ocupaneViagem.Login = usuario.login;

                // Same active-area count as the subquery above, computed for this single user.
                ocupaneViagem.Qtd_AreaNegocio = this.ExecuteScalar<int>(@"SELECT COUNT(1) 
                                                                  FROM USUARIOAREADENEGOCIO 
                                                                   INNER JOIN AREADENEGOCIO USING (IDAREADENEGOCIO)
                                                                WHERE IDUSUARIO = ?
                                                                  AND COALESCE(AREADENEGOCIO.ATIVO, 0) = 1", usuario.idUsuario);
                ret.Add(ocupaneViagem);
            } else if((ret.Where(o => o.Id == MobileContext.Instance.getIdUsuario())).Count() == 0) {

                // Runs when occupants were found but none matches the logged-in user. For example,
                // stored occupants A and B with logged-in user C yield A, B and C.
                var ocupaneViagem = new Ocupanteviagem();
                
                // The logged-in user is loaded by ID and given the same fields and area count as
                // the rows read from the table.
                var UsuarioLogado = UsuarioRepository.Instance.GetPorID(MobileContext.Instance.getIdUsuario());

                ocupaneViagem.Id = UsuarioLogado.idUsuario;
                ocupaneViagem.Usuario = UsuarioLogado.nome;
                ocupaneViagem.Login = UsuarioLogado.login;

                ocupaneViagem.Qtd_AreaNegocio = this.ExecuteScalar<int>(@"SELECT COUNT(1) 
                                                                      FROM USUARIOAREADENEGOCIO 
                                                                       INNER JOIN AREADENEGOCIO USING (IDAREADENEGOCIO)
                                                                    WHERE IDUSUARIO = ?
                                                                      AND COALESCE(AREADENEGOCIO.ATIVO, 0) = 1", UsuarioLogado.idUsuario);
                ret.Add(ocupaneViagem);
            }

            // The list is never null. It is empty only when no occupants are stored and the trip
            // itself was not found.
            return ret;
        }

        /// <summary>
        /// Loads one trip with vehicle plate, traveller name, approval flag, sync state, latest
        /// change-log entry and open justification. It returns null when the ID does not exist.
        /// </summary>
        public Viagem findViagem(long idViagem) {
            object[] data = new Object[] { idViagem };

            // Unlike findViagens, the approval join here only considers rows with APROVADA = 1, so
            // APROVADA is 1 when any approval exists and 0 otherwise. SINCRONIZADA depends on
            // DCUtils.VersaoSync(): for version 1, a trip counts as synced when it has no pending
            // DCDATACHANGED row; otherwise the SYNCED column decides. BL takes the newest
            // DCDATACHANGEDLOG entry per ID that is unchanged or itself pending.
            string query = @"SELECT DISTINCT VIAGEM.IDVIAGEM AS IDVIAGEM, 
                                                    VIAGEM.IDFILIAL AS IDFILIAL, 
                                                    VIAGEM.IDVEICULO AS IDVEICULO, 
                                                    VIAGEM.DATASAIDA AS DATASAIDA, 
                                                    VIAGEM.DATACHEGADA AS DATACHEGADA, 
                                                    VIAGEM.HORASAIDA AS HORASAIDA, 
                                                    VIAGEM.HORACHEGADA AS HORACHEGADA, 
                                                    VIAGEM.KMSAIDA AS KMSAIDA, 
                                                    VIAGEM.KMCHEGADA AS KMCHEGADA, 
                                                    VIAGEM.OBSERVACAO AS OBSERVACAO, 
                                                    VIAGEM.VALOR AS VALOR, 
                                                    VIAGEM.ORIGEM AS ORIGEM, 
                                                    VIAGEM.DESTINO AS DESTINO, 
                                                    VEICULO.PLACA AS VEICULO_PLACA, 
                                                    VIAGEM.IDUSUARIOVIAGEM AS IDUSUARIOVIAGEM, 
                                                    USV.NOME AS USUARIOVIAGEM,
                                                    COALESCE(VIAGEM.IDTIPODEVIAGEM, TABELAKM.IDTIPODEVIAGEM) AS IDTIPODEVIAGEM, 

                                                    COALESCE(APDV.APROVADA, 0) AS APROVADA,
                                                    CASE WHEN APDV.APROVADA IS NULL OR APDV.APROVADA = 1 THEN 0 ELSE 1 END AS REPROVADA,

                                                    (KMCHEGADA - KMSAIDA) AS KMPERCORRIDA, 
                                                    LATITUDECHEGADA AS LATITUDECHEGADA, 
                                                    TABELAKM.IDTIPODEPAVIMENTACAO AS IDTIPODEPAVIMENTACAO, 
                                                    TABELAKMVIAGEM.IDTABELAKMVIAGEM AS IDTABELAKMVIAGEM, 
                                                    LONGITUDECHEGADA AS LONGITUDECHEGADA, 
                                                   (CASE 
                                                     " + (DCUtils.VersaoSync() == 1 ? "WHEN DC.ID IS NULL THEN 1" : "WHEN VIAGEM.SYNCED = 1 THEN '1'") + @"
                                                     ELSE '0' 
                                                    END) AS SINCRONIZADA,
                                                    BL.IDDCDATACHANGEDLOG AS IDDCDATACHANGEDLOG, 
                                                    BL.JUSTIFICATIVAUSUARIO AS JUSTIFICATIVAUSUARIO,
                                                    '' AS TITULO_APROVADA,
                                                    VIAGEM.DATACADASTRO AS DATACADASTRO,
                                                    VIAGEM.REQUISICAO AS REQUISICAO,
                                                    VIAGEM.IDVIAGEMREQUISICAO AS IDVIAGEMREQUISICAO,
                                                    VIAGEM.REQUISICAOFECHADA AS REQUISICAOFECHADA,
                                                    VIAGEM.REQUISICAOCANCELADA AS REQUISICAOCANCELADA,
                                                    CASE WHEN COALESCE(VIAGEM.REQUISICAO, 0) = 1 THEN
                                                       CASE WHEN VIAREQ.IDVIAGEMREQUISICAO IS NULL THEN 0 ELSE 1 END
                                                    ELSE
                                                       0
                                                    END AS REQUISICAO_UTILIZADA,
                                                    JUST.IDJUSTIFICATIVAVIAGEM AS IDJUSTIFICATIVA

                                      FROM VIAGEM 
                                      INNER JOIN USUARIO ON (USUARIO.IDUSUARIO = VIAGEM.IDUSUARIO) 
                                      INNER JOIN USUARIO USV ON (USV.IDUSUARIO = VIAGEM.IDUSUARIOVIAGEM) 

                                      LEFT JOIN VEICULO ON (VEICULO.IDVEICULO = VIAGEM.IDVEICULO) 
                                      LEFT JOIN TABELAKMVIAGEM ON (TABELAKMVIAGEM.IDVIAGEM = VIAGEM.IDVIAGEM)
                                      LEFT JOIN TABELAKM ON (TABELAKM.IDTABELAKM = TABELAKMVIAGEM.IDTABELAKM)
                                      LEFT JOIN DCDATACHANGED DC ON VIAGEM.IDVIAGEM = DC.ID 
                                                                AND DC.TABLENAME LIKE 'VIAGEM' 
                                      LEFT JOIN (SELECT ALTERADO, 
                                                        IDDCDATACHANGEDLOG, 
                                                        ID, 
                                                        JUSTIFICATIVAUSUARIO  
                                                   FROM DCDATACHANGEDLOG DC 
                                                  WHERE TABLENAME LIKE 'VIAGEM' 
                                                    AND ((ALTERADO = 0 OR ALTERADO IS NULL) OR DC.IDDCDATACHANGEDLOG IN (SELECT ID FROM DCDATACHANGED WHERE TABLENAME LIKE 'DCDATACHANGEDLOG')) 
                                                    AND IDDCDATACHANGEDLOG IN (SELECT MAX(IDDCDATACHANGEDLOG) FROM DCDATACHANGEDLOG GROUP BY ID)) BL ON BL.ID = VIAGEM.IDVIAGEM 

                                      
                                      LEFT JOIN (SELECT MAX(IDAPROVACAODEVIAGEM) AS IDAPROVACAODEVIAGEM,
                                                         IDVIAGEM
                                                   FROM APROVACAODEVIAGEM
                                                  WHERE APROVACAODEVIAGEM.APROVADA = 1
                                                  GROUP BY IDVIAGEM
                                               ) AS ULTIMAAPROVACAO ON ULTIMAAPROVACAO.IDVIAGEM = VIAGEM.IDVIAGEM
                                      LEFT JOIN APROVACAODEVIAGEM APDV ON APDV.IDAPROVACAODEVIAGEM = ULTIMAAPROVACAO.IDAPROVACAODEVIAGEM
                                      LEFT JOIN (SELECT IDVIAGEMREQUISICAO FROM VIAGEM WHERE IDVIAGEMREQUISICAO IS NOT NULL) VIAREQ ON VIAREQ.IDVIAGEMREQUISICAO = VIAGEM.IDVIAGEM
                                      LEFT JOIN JUSTIFICATIVAVIAGEM JUST ON JUST.IDVIAGEM = VIAGEM.IDVIAGEM
                                                                                                        AND JUST.APROVADA IN (-1, 0)
                                                                                                        AND COALESCE(JUST.RESPONDIDO, 0) = 0

                                     WHERE VIAGEM.IDVIAGEM = ? ";

            // FirstOrDefault yields null when no row matches the ID.
            return this.Select<Viagem>(query, data).FirstOrDefault();
        }

        /// <summary>
        /// Finds a non-requisition trip of the vehicle that is still open: no arrival date, or
        /// departed within the last 30 days without an arrival km. It returns the first match, or
        /// null.
        /// </summary>
        public Viagem findViagensComKmAbertoEm30Dias(long idUsuario, long idVeiculo) {
            try {
                // ID 0 is the placeholder "no vehicle" entry that findVeiculos adds, so it never
                // matches a trip.
                if (idVeiculo == 0) {
                    return null;
                }
                // SINCRONIZADA is built the same way as in findViagem, switching on
                // DCUtils.VersaoSync().
                string query = @"SELECT VIAGEM.*,
                                                        (CASE 
                                                           " + (DCUtils.VersaoSync() == 1 ? "WHEN DCDC.ID IS NULL THEN 1" : "WHEN VIAGEM.SYNCED = 1 THEN '1'") + @"
                                                           ELSE '0' 
                                                        END) AS SINCRONIZADA 
                                                    FROM VIAGEM
                                                    LEFT JOIN DCDATACHANGED DCDC ON DCDC.ID = VIAGEM.IDVIAGEM
                                                                                AND DCDC.TABLENAME = 'VIAGEM' 
                                                   WHERE (DATACHEGADA IS NULL OR (DATASAIDA >= ? AND KMCHEGADA IS NULL))
                                                     AND IDVEICULO = ?
                                                     AND COALESCE(VIAGEM.REQUISICAO, 0) = 0";

                // The cutoff is today minus 30 days at midnight. Any exception, including a failed
                // query, is turned into null, so callers cannot tell an error from "no open trip".
                return this.Select<Viagem>(query, new object[] { Contexto.Instance.DataHoraAtual.AddDays(-30).Date, idVeiculo }).FirstOrDefault();

            } catch {
                return null;
            }
        }

        /// <summary>
        /// Lists the vehicles that can be chosen for a trip, scoped by user, branch or company
        /// according to the EXIBIR_VEICULO_POR setting. Unless descSemVeiculo is empty, a
        /// placeholder with ID 0 is added, and the result is sorted by description.
        /// </summary>
        public List<Veiculo> findVeiculos(DateTime? dataSaidaViagem, String descSemVeiculo) {
            List<Veiculo> ret = new List<Veiculo>();
            // Used when the setting cannot be read or holds an unrecognised code.
            String tipoVeiculo = "USUARIO";

            // Without a departure date, today's date is used for the assignment and transfer
            // cutoffs below.
            dataSaidaViagem = dataSaidaViagem != null ? dataSaidaViagem : Contexto.Instance.DataHoraAtual.Date;
            long IDFilial = MobileContext.Instance.getIdFilial();

            try {
                // The stored configuration maps "0", "1" and "2" to USUARIO, FILIAL and EMPRESA;
                // any other non-empty value keeps USUARIO. When the configuration is empty, the
                // branch parameter is used as the scope name instead. Any exception here is
                // swallowed and the current value of tipoVeiculo is kept.
                string parameter = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.EXIBIR_VEICULO_POR)?.valor;
                if (!string.IsNullOrEmpty(parameter)) {
                    switch (parameter) {
                        case "0": tipoVeiculo = "USUARIO"; break;
                        case "1": tipoVeiculo = "FILIAL"; break;
                        case "2": tipoVeiculo = "EMPRESA"; break;
                    }
                } else {
                    tipoVeiculo = DCParametro.getParameterValue("EXIBIR_VEICULO_POR", IDFilial, true);
                }
            } catch { }

            switch (tipoVeiculo) {
                // Active vehicles of the current company, with no date cutoff.
                case "EMPRESA":
                    ret = this.Select<Veiculo>(@"SELECT VEICULO.IDVEICULO,
                                                         VEICULO.PLACA,
                                                         VEICULO.PLACA AS DESCRICAO,
                                                         VEICULO.MODELO,
                                                         VEICULO.CODIGO
                                                    FROM VEICULO 
                                                   INNER JOIN VEICULOEMPRESA ON VEICULOEMPRESA.IDVEICULO = VEICULO.IDVEICULO
                                                   WHERE VEICULOEMPRESA.IDEMPRESA = ?
                                                     AND VEICULOEMPRESA.ATIVO = 1",
                        MobileContext.Instance.getIdEmpresa(),
                        "ORDER BY VEICULO.PLACA");

                    break;

                // Vehicles linked to the current branch whose transfer date is on or after the
                // departure date, or not set.
                case "FILIAL":
                    ret = this.Select<Veiculo>(@"SELECT VEICULO.IDVEICULO,
                                                         VEICULO.PLACA,
                                                         VEICULO.PLACA AS DESCRICAO,
                                                         VEICULO.MODELO,
                                                         VEICULO.CODIGO
                                                    FROM VEICULO 
                                                   INNER JOIN VEICULOFILIAL ON VEICULO.IDVEICULO = VEICULOFILIAL.IDVEICULO
                                                   WHERE VEICULOFILIAL.IDFILIAL = ? 
                                                     AND (DATATRANSFERENCIA >= ? OR DATATRANSFERENCIA IS NULL)",
                        new Object[] { IDFilial, dataSaidaViagem }, "ORDER BY PLACA");

                    break;

                // Vehicles assigned to the logged-in user whose assignment DATA is on or after the
                // departure date, or not set.
                case "USUARIO":
                    ret = this.Select<Veiculo>(@"SELECT VEICULO.IDVEICULO, 
                                                         VEICULO.PLACA,
                                                         VEICULO.PLACA AS DESCRICAO, 
                                                         VEICULO.MODELO, 
                                                         VEICULO.CODIGO 
                                                    FROM VEICULO 
                                                   INNER JOIN USUARIOVEICULO UV ON VEICULO.IDVEICULO = UV.IDVEICULO  
                                                   WHERE UV.IDUSUARIO = ? 
                                                     AND (DATA >= ? OR DATA IS NULL)",
                        new Object[] { MobileContext.Instance.getIdUsuario(), dataSaidaViagem }, "ORDER BY PLACA");

                    break;

                // Reached only when the branch parameter returns a scope name other than the three
                // handled ones.
                default:
                    ret = null;
                    break;
            }

            // The placeholder entry uses idVeiculo 0, which findViagensComKmAbertoEm30Dias treats
            // as "no vehicle".
            if (descSemVeiculo != "") {
                ret.Add(new Veiculo() {
                    idVeiculo = 0,
                    descricao = descSemVeiculo
                });

            }

            // This in-memory sort replaces the SQL order. Since DESCRICAO is the plate, vehicles
            // end up in plate order, with the placeholder placed by its own text.
            ret = ret.OrderBy(v => v.descricao).ToList();

            return ret;
        }

        /// <summary>
        /// Returns the vehicle of the most recently created trip registered by the user
        /// (VIAGEM.IDUSUARIO), or null if the user has none.
        /// </summary>
        public Veiculo GetUltimoRegistroPlacaVeiculo(long IDUsuario) {
            return this.Select<Veiculo>(@"SELECT VM.IDVEICULO, VL.PLACA FROM VIAGEM VM
                                INNER JOIN VEICULO VL ON VL.IDVEICULO = VM.IDVEICULO
                                WHERE VM.IDUSUARIO = ? ORDER BY VM.DATACADASTRO DESC LIMIT 1", IDUsuario).FirstOrDefault();
        }

        /// <summary>
        /// Returns a vehicle linked to the current branch and assigned to the user with a validity
        /// window covering the current date. A missing start or end date counts as today, so an
        /// open-ended window always matches. If several match, the first row is returned; if none
        /// match, null.
        /// </summary>
        public Veiculo findVeiculoPadraoDoUsuario(long idUsuario, DateTime? dataSaida) {
            return this.Select<Veiculo>(@"SELECT V.IDVEICULO, 
                                        V.PLACA  
                                    FROM VEICULO V
                                        INNER JOIN VEICULOFILIAL VF ON VF.IDVEICULO = V.IDVEICULO
                                        INNER JOIN VEICULOFILIALUSUARIO VFU ON VFU.IDVEICULOFILIAL = VF.IDVEICULOFILIAL
                                    WHERE VF.IDFILIAL = ?
                                        AND VFU.IDUSUARIO = ?
                                        AND CURRENT_DATE BETWEEN COALESCE(VFU.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(VFU.DATAFIMVIGENCIA, CURRENT_DATE)",
                new object[] { MobileContext.Instance.getIdFilial(), idUsuario }).FirstOrDefault();
        }

        /// <summary>
        /// Returns the logged-in user's vehicle flagged PADRAO = 1 whose assignment DATA is today
        /// or later, or not set. Rows are ordered by DATA and the first one is returned, or null.
        /// </summary>
        public Veiculo findVeiculoPadrao() {
            return this.Select<Veiculo>(@"SELECT VEICULO.IDVEICULO,
                                        VEICULO.PLACA 
                                       FROM USUARIOVEICULO UV 
                                        INNER JOIN VEICULO USING(IDVEICULO)  
                                      WHERE UV.IDUSUARIO = ? 
                                            AND (UV.DATA >= CURRENT_DATE OR UV.DATA IS NULL) 
                                            AND UV.PADRAO = 1
                                      ORDER BY DATA ASC",
                                      MobileContext.Instance.getIdUsuario()).FirstOrDefault();
        }

        /// <summary>
        /// Returns the highest odometer value recorded for the vehicle, taking the larger of
        /// MAX(KMSAIDA) and MAX(KMCHEGADA). With a departure max of 1200 and an arrival max of
        /// 1350, it returns 1350; with no trips, it returns 0.
        /// </summary>
        public decimal findKmChegadaVeiculo(long idVeiculo, long? idViagem) {
            object[] data = new object[] { idVeiculo };
            string where = "";

            // When a trip ID is given, that trip is excluded, so editing a trip is not compared
            // against its own km values.
            if (idViagem != null) {
                where = " AND IDVIAGEM <> ? ";
                data = new object[] { idVeiculo, (long)idViagem };
            }
            var viagemVeiculo = this.Select<Viagem>(
                    @" SELECT COALESCE(MAX(KMSAIDA),0) AS KMSAIDA,COALESCE(MAX(KMCHEGADA),0)AS KMCHEGADA 	FROM VIAGEM  WHERE IDVEICULO = ?  " + where, data, " ").FirstOrDefault();
            // The aggregate query yields a row even for a vehicle with no trips, thanks to
            // COALESCE; this guard only covers a Select that returns no rows.
            if (viagemVeiculo == null) {
                return 0;
            }

            return Math.Max(viagemVeiculo.kmSaida != null ? (decimal)viagemVeiculo.kmSaida : 0, viagemVeiculo.kmChegada != null ? (decimal)viagemVeiculo.kmChegada : 0);
        }

        /// <summary>
        /// True when at least one service is recorded on any visit linked to the trip.
        /// </summary>
        public bool findViagemTemServico(long idViagem) {
            return this.ExecuteScalar<int>(@"SELECT COUNT(IDSERVICOATENDIMENTO) AS SERV 
                                          FROM SERVICOATENDIMENTO SA 
                                         INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = SA.IDATENDIMENTO 
                                         WHERE A.IDVIAGEM = ? ", idViagem) > 0;
        }

        /// <summary>
        /// Great-circle distance in km between two coordinates in degrees, using the spherical law
        /// of cosines on colatitudes. The result is rounded to two decimals and never negative.
        /// </summary>
        public double calculaKmDoisPontos(double latP1, double lonP1, double latP2, double lonP2) {
            // Longitude difference in degrees; it becomes the angle between the two meridians.
            var theta = lonP1 - lonP2;
            // calculando o raio até os pontos
            var distLatP2 = 90 - latP2;
            // Colatitude, measured from the pole: latitude 0 becomes 90 and latitude 89 becomes 1.
            // 0.0174532925 below is π/180, converting degrees to radians.
            var distLatP1 = 90 - latP1;
            // realizando os calculos de distancia
            var cosValue = Math.Sin(distLatP2 * 0.0174532925) * Math.Sin(distLatP1 * 0.0174532925) * Math.Cos(theta * 0.0174532925);

            // The second term completes cos(d) = sin a·sin b·cos θ + cos a·cos b.
            cosValue += Math.Cos(distLatP2 * 0.0174532925) * Math.Cos(distLatP1 * 0.0174532925);

            // Math.Acos gives the central angle in radians. If floating-point rounding pushes
            // cosValue slightly above 1, as it can for identical points, Math.Acos returns NaN.
            var dist = Math.Acos(cosValue);
            //Calculando o raio em kilometros com base na distancia
            var kmByRad = 40030.1735463 * dist * 57.29577957855229 / 360;

            // 57.29577957855229 is 180/π, so the angle in degrees is scaled as a share of a
            // 360-degree circle of 40030.1735463 km. For latitudes 0 and 1 on the same meridian,
            // the angle is 1°, giving 40030.17/360 ≈ 111.19 km. NaN > 0 is false, so NaN and 0
            // both return 0.
            if (kmByRad > 0) {
                return Math.Round(kmByRad, 2);
            }

            return 0;
        }

        /// <summary>
        /// Estimates the trip distance from GPS: departure point, then each visit with coordinates
        /// in DATACADASTRO order, then the arrival point, summing the legs with
        /// calculaKmDoisPontos. It returns 0 when the trip is not found.
        /// </summary>
        public double findKmViagem(long idViagem) {
            // The LEFT JOIN repeats the trip's departure and arrival coordinates on every row, one
            // row per visit that has both latitude and longitude. A trip with no such visit yields
            // a single row with null visit coordinates.
            var spots = this.Select<Viagem>(@"SELECT LATITUDESAIDA, 
                                                             LONGITUDESAIDA, 
                                                             LATITUDECHEGADA, 
                                                             LONGITUDECHEGADA, 
                                                             LONGITUDE, 
                                                             LATITUDE
                                                        FROM VIAGEM 
                                                        LEFT JOIN ATENDIMENTO ON VIAGEM.IDVIAGEM = ATENDIMENTO.IDVIAGEM 
                                                                             AND LATITUDE IS NOT NULL 
                                                                             AND LONGITUDE IS NOT NULL
                                                       WHERE VIAGEM.IDVIAGEM = ?", idViagem, "ORDER BY ATENDIMENTO.DATACADASTRO");

            if (spots == null || spots.Count == 0) {
                DCConsoleLog.Log($"#Viagem| findKmViagem retorna 0");
                return 0;
            }

            var totalKmViagem = 0.0;

            // Departure and arrival coordinates are the same on every row, so the first row is
            // enough. They are parsed from text by ConvertStringToDouble.
            double? latitudeSaida = spots.FirstOrDefault().latitudeSaida == null ? (double?)null : MobileContext.Instance.ConvertStringToDouble(spots.FirstOrDefault().latitudeSaida);
            double? longitudeSaida = spots.FirstOrDefault().longitudeSaida == null ? (double?)null : MobileContext.Instance.ConvertStringToDouble(spots.FirstOrDefault().longitudeSaida);

            double? latitudeChegada = spots.FirstOrDefault().latitudeChegada == null ? (double?)null : MobileContext.Instance.ConvertStringToDouble(spots.FirstOrDefault().latitudeChegada);
            double? longitudeChegada = spots.FirstOrDefault().longitudeChegada == null ? (double?)null : MobileContext.Instance.ConvertStringToDouble(spots.FirstOrDefault().longitudeChegada);

            // Taken from the first row, these hold the first visit and serve as the starting point
            // of the loop below.
            double? longitude = spots.FirstOrDefault().longitude == null ? (double?)null : MobileContext.Instance.ConvertStringToDouble(spots.FirstOrDefault().longitude);
            double? latitude = spots.FirstOrDefault().latitude == null ? (double?)null : MobileContext.Instance.ConvertStringToDouble(spots.FirstOrDefault().latitude);

            //caso só tenha o lat e long da saida e chegada então calcula 
            if (latitudeSaida != null && longitudeSaida != null && latitudeChegada != null && longitudeChegada != null && latitude == null && longitude == null) {
                // With both ends known and no visit coordinates, the trip is a single direct leg.
                return calculaKmDoisPontos((double)latitudeSaida, (double)longitudeSaida, (double)latitudeChegada, (double)longitudeChegada);
            }

            // se tiver o lat e long inicial e atendimento soma os dois 
            if (latitudeSaida != null && longitudeSaida != null && longitude != null && latitude != null) {
                // First leg: from the departure point to the first visit.
                totalKmViagem += calculaKmDoisPontos((double)latitudeSaida, (double)longitudeSaida, (double)latitude, (double)longitude);
            }

            // Each row adds the leg from the previous visit to this one, then becomes the previous
            // point. The first iteration measures the first visit against itself, which adds 0.
            // For departure S, visits A1 and A2, and arrival C, the total is S→A1 + A1→A2 + A2→C.
            foreach (var v in spots) {
                double? long1 = v.longitude == null ? (double?)null : MobileContext.Instance.ConvertStringToDouble(v.longitude);
                double? lat1 = v.latitude == null ? (double?)null : MobileContext.Instance.ConvertStringToDouble(v.latitude);

                if (lat1 != null && long1 != null) {
                    totalKmViagem += calculaKmDoisPontos((double)latitude, (double)longitude, (double)lat1, (double)long1);
                }

                // After the loop, these hold the last visit, which the final leg uses.
                latitude = lat1;
                longitude = long1;
            }

            //caso tenha o latitude longitude final adiciona ao total
            if (latitudeChegada != null && longitudeChegada != null && longitude != null && latitude != null) {
                // Last leg: from the final visit to the arrival point, added only when both are
                // known.
                totalKmViagem += calculaKmDoisPontos((double)latitudeChegada, (double)longitudeChegada, (double)latitude, (double)longitude);
            }

            // Returned unrounded; updateKmViagem rounds to two decimals before storing.
            return totalKmViagem;
        }

        /// <summary>
        /// Trip types assigned to the logged-in user with a validity window covering today (an open
        /// end counts as today), in the user's business group, and active or with ATIVO unset.
        /// Sorted by description; the requirement flags default to 0.
        /// </summary>
        public List<TipoViagem> findTipoViagem() {
            return this.Select<TipoViagem>(@"SELECT TIPODEVIAGEM.IDTIPODEVIAGEM, 
                                                 TIPODEVIAGEM.DESCRICAO,
                                                 COALESCE(TIPODEVIAGEM.REQUERCOMPLEMENTO, 0) AS REQUERCOMPLEMENTO,
                                                 COALESCE(TIPODEVIAGEM.REQUERSERVICOATENDIMENTO,0) AS REQUERSERVICOATENDIMENTO,
                                                   COALESCE(REQUERPREAPROVACAO, 0) AS REQUERPREAPROVACAO
                                            FROM TIPODEVIAGEM 
                                                INNER JOIN USUARIOTIPODEVIAGEM ON (TIPODEVIAGEM.IDTIPODEVIAGEM = USUARIOTIPODEVIAGEM.IDTIPODEVIAGEM
                                                                               AND USUARIOTIPODEVIAGEM.IDUSUARIO = ?
                                                                               AND CURRENT_DATE BETWEEN DATE(USUARIOTIPODEVIAGEM.INICIOVIGENCIA) AND COALESCE(DATE(USUARIOTIPODEVIAGEM.FIMVIGENCIA), CURRENT_DATE))
                                           WHERE TIPODEVIAGEM.IDGRUPOEMPRESARIAL = ?
                                             AND COALESCE(TIPODEVIAGEM.ATIVO, 1) = 1 ",
                   new Object[] { MobileContext.Instance.getIdUsuario(),
                       MobileContext.Instance.getIdGrupoEmpresarial() }, "ORDER BY TIPODEVIAGEM.DESCRICAO");
        }

        /// <summary>
        /// Loads one trip type by ID within the current business group. Unlike the list version, it
        /// does not check the user's assignment, its validity window or ATIVO. It returns null when
        /// there is no match.
        /// </summary>
        public TipoViagem findTipoViagem(long idTipoViagem) {
            return this.Select<TipoViagem>(@"SELECT IDTIPODEVIAGEM, 
                                               DESCRICAO, 
                                               COALESCE(REQUERCOMPLEMENTO, 0) AS REQUERCOMPLEMENTO,
                                               COALESCE(REQUERSERVICOATENDIMENTO, 0) AS REQUERSERVICOATENDIMENTO,
                                                   COALESCE(REQUERPREAPROVACAO, 0) AS REQUERPREAPROVACAO
                                          FROM TIPODEVIAGEM 
                                           WHERE IDTIPODEVIAGEM = ? 
                                           AND IDGRUPOEMPRESARIAL = ?", new object[] { idTipoViagem, MobileContext.Instance.getIdGrupoEmpresarial() }).FirstOrDefault();
        }

        /// <summary>
        /// Lists the km tariff rows saved for a trip, with the tariff value valid on the trip's
        /// departure date, or 0 when none is valid. Pavement types that are inactive are left out
        /// by the inner join.
        /// </summary>
        public List<TipoPavimentacao> findTiposPavimentacaoComKmChegada(long idViagem) {
            return this.Select<TipoPavimentacao>(@"SELECT                                        
                                        IDTABELAKMVIAGEM AS IDTABELAKMVIAGEM,
                                        KMPARCIAL AS KMPARCIAL, 
                                        TIPODEPAVIMENTACAO.DESCRICAO AS TIPO_PAV, 
                                        TIPODEVIAGEM.DESCRICAO AS TIPO_VIAGEM, 
                                        TIPODEPAVIMENTACAO.IDTIPODEPAVIMENTACAO AS IDTIPODEPAVIMENTACAO, 
                                        TIPODEVIAGEM.IDTIPODEVIAGEM AS IDTIPODEVIAGEM,
                                        TABELAKM.IDTABELAKM AS IDTABELAKM,
                                        VIAGEM.IDVIAGEM,
                                        COALESCE((SELECT VALOR FROM TABELAKMVALOR
                                                   WHERE IDTABELAKM = TABELAKM.IDTABELAKM
                                                     AND DATAINICIOVIGENCIA <= VIAGEM.DATASAIDA
                                                     AND COALESCE(DATAFIMVIGENCIA, VIAGEM.DATASAIDA) >= VIAGEM.DATASAIDA),0) AS VALORPARCIAL
                                        --COALESCE(KMPARCIAL * VALORPARCIAL, 0) AS KMTOTAL
                                   FROM TABELAKMVIAGEM 
                                  INNER JOIN TABELAKM ON (TABELAKM.IDTABELAKM = TABELAKMVIAGEM.IDTABELAKM) 
                                  INNER JOIN VIAGEM ON (VIAGEM.IDVIAGEM = TABELAKMVIAGEM.IDVIAGEM) 
                                  INNER JOIN TIPODEVIAGEM ON (TIPODEVIAGEM.IDTIPODEVIAGEM = TABELAKM.IDTIPODEVIAGEM) 
                                  INNER JOIN TIPODEPAVIMENTACAO ON (TIPODEPAVIMENTACAO.IDTIPODEPAVIMENTACAO = TABELAKM.IDTIPODEPAVIMENTACAO and COALESCE(TIPODEPAVIMENTACAO.ATIVO,1) = 1)
                                  WHERE VIAGEM.IDVIAGEM = ?", idViagem);
        }

        /// <summary>
        /// Builds blank km rows for a trip type from the tariff tables. Each row has
        /// IDTABELAKMVIAGEM -1 and no km, which salvaPavimentacao and insertTipoPavimentacao read
        /// as "insert new". VALORPARCIAL comes from the tariff value valid on dataSaida, or 0.
        /// </summary>
        public List<TipoPavimentacao> findTiposPavimentacaoSemKMChegada(long? idTipoViagem, DateTime dataSaida) {
            // The order matches the placeholders: the date goes to the tariff-value join
            // condition, then the trip type and business group go to the WHERE clause.
            object[] data = new object[] { dataSaida,
                idTipoViagem,
                MobileContext.Instance.getIdGrupoEmpresarial() 
            };

            return this.Select<TipoPavimentacao>(@"SELECT -1 AS IDTABELAKMVIAGEM,
                                                     COALESCE(TKMV.VALOR, 0) AS VALORPARCIAL,
                                                     NULL AS KMPARCIAL,
                                                     TDP.DESCRICAO AS TIPO_PAV,                                      
                                                     TDP.IDTIPODEPAVIMENTACAO, 
                                                     TKM.IDTABELAKM,
                                                     0 AS KMTOTAL
                                                FROM TIPODEPAVIMENTACAO TDP
                                               INNER JOIN TABELAKM TKM USING(IDTIPODEPAVIMENTACAO) 
                                               INNER JOIN TIPODEVIAGEM TDV USING(IDTIPODEVIAGEM) 
                                                LEFT JOIN TABELAKMVALOR TKMV ON TKMV.IDTABELAKM = TKM.IDTABELAKM 
                                                                            AND ? BETWEEN DATE(TKMV.DATAINICIOVIGENCIA) AND  DATE(COALESCE(TKMV.DATAFIMVIGENCIA, CURRENT_DATE))
                                               WHERE COALESCE(TDP.ATIVO, 1) = 1
                                                 AND TDV.IDTIPODEVIAGEM = ?
                                                 AND TDV.IDGRUPOEMPRESARIAL = ?", data, "ORDER BY TDP.DESCRICAO");
        }

        /// <summary>
        /// Makes the trip's TABELAKMVIAGEM rows match the given list: stored rows not in the list
        /// are deleted, entries marked -1 or 0 are inserted with new keys, and all others are
        /// updated in place.
        /// </summary>
        public void salvaPavimentacao(long idViagem, List<TipoPavimentacao> pavimentacoesNovas) {

            /**
             * Exclui as pavimentacoes que não estão na lista recebida por parâmetro
             */
            var sql = $@"SELECT IDTABELAKMVIAGEM FROM TABELAKMVIAGEM WHERE IDVIAGEM = { idViagem} AND IDTABELAKMVIAGEM NOT IN ({String.Join(",", pavimentacoesNovas.Select(c => c.idTabelaKmViagem))})";
            // New entries carry -1 or 0, which match no stored key, so only stored rows missing
            // from the list are selected. For example, stored keys 5, 6 and 7 with incoming 5 and
            // -1 delete 6 and 7.
            var toDelete = this.Select<TipoPavimentacao>(sql);
            foreach (var item in toDelete) {
                this.Delete("TABELAKMVIAGEM", "IDTABELAKMVIAGEM", item.idTabelaKmViagem, true);
            }

            /**
             * Faz o Insert ou update
             */

            foreach (var pavimentacao in pavimentacoesNovas) {

                // The new key is written back into the list item, so the caller's objects end up
                // holding the stored IDs.
                if (pavimentacao.idTabelaKmViagem == -1 || pavimentacao.idTabelaKmViagem == 0) {

                    pavimentacao.idTabelaKmViagem = DralaTra.getInstance().getNextID("TABELAKMVIAGEM");

                    Insert(@"INSERT INTO TABELAKMVIAGEM(IDTABELAKMVIAGEM, IDTABELAKM, IDVIAGEM, KMPARCIAL, VALORPARCIAL) 
                             VALUES (?, ?, ?, ?, ?)", new object[] { pavimentacao.idTabelaKmViagem, pavimentacao.idTabelaKm, idViagem, pavimentacao.kmParcial, pavimentacao.valorParcial }, true, true);

                } else {

                    // Existing rows get their tariff, km and value overwritten; IDVIAGEM stays as
                    // stored.
                    Execute(@"UPDATE TABELAKMVIAGEM 
                                 SET IDTABELAKM = ?, 
                                     KMPARCIAL = ?, 
                                     VALORPARCIAL = ? 
                               WHERE IDTABELAKMVIAGEM = ?", new object[] {
                        pavimentacao.idTabelaKm, pavimentacao.kmParcial, pavimentacao.valorParcial, pavimentacao.idTabelaKmViagem
                    }, true);
                }
            }
        }

        /// <summary>
        /// True when kmInformada falls inside the [KMSAIDA, KMCHEGADA) range of any trip of the
        /// vehicle. For a trip from 1000 to 1100, both 1000 and 1099 return true, while 1100
        /// returns false. Trips without an arrival km never match, and any exception yields false.
        /// </summary>
        public bool TemKmDentroIntervalo(long idVeiculo, decimal kmInformada, long? idViagem) {
            try {
                object[] data = new object[] { kmInformada, kmInformada, idVeiculo };
                string extraWhere = null;

                // Excludes the trip being edited so that its own range does not count as an
                // overlap; the extra placeholder value is appended to match.
                if (idViagem != null) {
                    extraWhere = " AND VIAGEM.IDVIAGEM <> ?";
                    data = new object[] { kmInformada, kmInformada, idVeiculo, (long)idViagem };
                }

                var r = this.Select<Viagem>(@"SELECT IDVIAGEM  
                                                FROM VIAGEM 
                                                WHERE ? >= VIAGEM.KMSAIDA AND ? < VIAGEM.KMCHEGADA AND IDVEICULO = ? " + extraWhere + "", data, "").Count();
                return r > 0;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Saves one km tariff row: when idTabelaKmViagem is 0 or -1, it gets a new key and is
        /// inserted; otherwise the row with that key is updated. The new key is written back into
        /// tipoPavimentacao.
        /// </summary>
        public void insertTipoPavimentacao(long idViagem, TipoPavimentacao tipoPavimentacao) {

            DCTipoOperacao operacao;

            if (tipoPavimentacao.idTabelaKmViagem == 0 || tipoPavimentacao.idTabelaKmViagem == -1) {

                tipoPavimentacao.idTabelaKmViagem = DralaTra.getInstance().getNextID("TABELAKMVIAGEM");
                operacao = DCTipoOperacao.INSERIR;

            } else {

                operacao = DCTipoOperacao.ALTERAR;
            }

            // The switch only handles INSERIR and ALTERAR, the two values set above.
            switch (operacao) {
                case DCTipoOperacao.INSERIR:

                    Insert(@"INSERT INTO TABELAKMVIAGEM(IDTABELAKMVIAGEM, IDTABELAKM, IDVIAGEM, KMPARCIAL, VALORPARCIAL) 
                             VALUES (?, ?, ?, ?, ?)", new object[] { tipoPavimentacao.idTabelaKmViagem, tipoPavimentacao.idTabelaKm, idViagem, tipoPavimentacao.kmParcial, tipoPavimentacao.valorParcial }, true, true);

                    break;

                case DCTipoOperacao.ALTERAR:

                    Execute("UPDATE TABELAKMVIAGEM SET IDTABELAKM = ?, KMPARCIAL = ?, VALORPARCIAL = ? WHERE IDTABELAKMVIAGEM = ?", new object[] {
                        tipoPavimentacao.idTabelaKm, tipoPavimentacao.kmParcial, tipoPavimentacao.valorParcial, tipoPavimentacao.idTabelaKmViagem
                    }, true);
                    break;
            }
        }

        /// <summary>
        /// Lists active expense types that no other type names as IDDESPESASUPERIOR, so parent
        /// categories are left out, sorted by description.
        /// </summary>
        public List<Despesa> findDespesas() {
            return this.Select<Despesa>(@"SELECT IDDESPESA, 
                                                     DESCRICAO,
                                                     OBRIGAROBSERVACAO,
                                                     QUANTIDADEMINIMAOBSERVACAO,
                                                     OBRIGARDOCUMENTO,
                                                     OBRIGARKMATUAL,
                                                     OBRIGARFORNECEDOR,
                                                     OBRIGARANEXOS,
                                                     QUANTIDADEMINIMAIMAGEM
                                               FROM DESPESA 
                                              WHERE ATIVO = 1 AND NOT EXISTS (SELECT IDDESPESASUPERIOR 
                                                                  FROM DESPESA DA 
                                                                 WHERE DESPESA.IDDESPESA = DA.IDDESPESASUPERIOR)
                                               ORDER BY DESCRICAO");
        }

        /// <summary>
        /// Loads one expense type using the same active-and-not-a-parent filter, so an inactive or
        /// parent type returns null.
        /// </summary>
        public Despesa findDespesaPorID(long IDDespesa) {
            return this.Select<Despesa>(@"SELECT IDDESPESA, 
                                                     DESCRICAO,
                                                     OBRIGAROBSERVACAO,
                                                     QUANTIDADEMINIMAOBSERVACAO,
                                                     OBRIGARDOCUMENTO,
                                                     OBRIGARKMATUAL,
                                                     OBRIGARFORNECEDOR,
                                                     OBRIGARANEXOS,
                                                     QUANTIDADEMINIMAIMAGEM
                                               FROM DESPESA 
                                              WHERE ATIVO = 1 
                                                AND NOT EXISTS (SELECT IDDESPESASUPERIOR FROM DESPESA DA WHERE DESPESA.IDDESPESA = DA.IDDESPESASUPERIOR) 
                                                AND IDDESPESA = ?", IDDespesa).FirstOrDefault();
        }

        /// <summary>
        /// Lists the expenses of a trip, newest date first, with the expense type description and
        /// "city - state" text. It returns null on any exception.
        /// </summary>
        public List<DespesaViagem> findDespesasViagem(long idViagem) {
            try {

                return this.Select<DespesaViagem>(@"SELECT DESPESAVIAGEM.IDDESPESAVIAGEM,
                                                      DESPESAVIAGEM.IDDESPESA, 
                                                      DESPESA.DESCRICAO, 
                                                      DESPESAVIAGEM.QUANTIDADE, 
                                                      DESPESAVIAGEM.FORNECEDOR, 
                                                      DESPESAVIAGEM.VALOR, 
                                                      DESPESAVIAGEM.NUMERODOCUMENTO,  
                                                      DESPESAVIAGEM.DATA, 
                                                      DESPESAVIAGEM.KM, 
                                                      DESPESAVIAGEM.OBSERVACAO,
                                                      VIAGEM.IDVIAGEM,
                                                      DESPESAVIAGEM.MOEDA,
                                                      DESPESAVIAGEM.CAMBIO,
                                                      DESPESAVIAGEM.RATEIOMANUAL,
                                                      DESPESAVIAGEM.NOVOFORNECEDOR,
                                                      DESPESAVIAGEM.IDFORNECEDOR,
                                                      DESPESAVIAGEM.IDCIDADE,
                                                      (CID.DESCRICAO || ' - ' || UF.SIGLA) AS DESCCIDADE
                                                 FROM DESPESAVIAGEM
                                                 INNER JOIN VIAGEM ON (VIAGEM.IDVIAGEM = DESPESAVIAGEM.IDVIAGEM)
                                                 INNER JOIN DESPESA ON (DESPESA.IDDESPESA = DESPESAVIAGEM.IDDESPESA)
                                                 LEFT JOIN CIDADE CID ON CID.IDCIDADE = DESPESAVIAGEM.IDCIDADE
                                                 LEFT JOIN UNIDADEFEDERATIVA UF ON (CID.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA)
                                                WHERE VIAGEM.IDVIAGEM = ? 
                                                ORDER BY DESPESAVIAGEM.DATA DESC", idViagem);
            } catch {
                return null;
            }
        }

        /// <summary>
        /// Async variant used by ExcluirAsync. When RegraViagem.viagem holds a non-empty expense
        /// list, that in-memory list is filtered to idViagem and returned without querying the
        /// database. Any exception yields null.
        /// </summary>
        public async Task<List<DespesaViagem>> findDespesasViagemAsync(long idViagem) {

            try {
                if (RegraViagem.viagem != null && RegraViagem.viagem.listDespesaViagem != null && RegraViagem.viagem.listDespesaViagem.Count > 0) {
                    return RegraViagem.viagem.listDespesaViagem.Where(s => s.idViagem == idViagem).ToList();
                } else {
                    // Same columns as findDespesasViagem, written with comma joins plus WHERE
                    // conditions instead of INNER JOIN.
                    return await this.SelectAsync<DespesaViagem>(@"SELECT DESPESAVIAGEM.IDDESPESAVIAGEM,
                                                      DESPESAVIAGEM.IDDESPESA, 
                                                      DESPESA.DESCRICAO, 
                                                      DESPESAVIAGEM.QUANTIDADE, 
                                                      DESPESAVIAGEM.FORNECEDOR, 
                                                      DESPESAVIAGEM.VALOR, 
                                                      DESPESAVIAGEM.NUMERODOCUMENTO,  
                                                      DESPESAVIAGEM.DATA, 
                                                      DESPESAVIAGEM.KM, 
                                                      DESPESAVIAGEM.OBSERVACAO,
                                                      VIAGEM.IDVIAGEM,
                                                      DESPESAVIAGEM.MOEDA,
                                                      DESPESAVIAGEM.CAMBIO,
                                                      DESPESAVIAGEM.RATEIOMANUAL,
                                                      DESPESAVIAGEM.NOVOFORNECEDOR,
                                                      DESPESAVIAGEM.IDFORNECEDOR,
                                                      DESPESAVIAGEM.IDCIDADE,
                                                      (CID.DESCRICAO || ' - ' || UF.SIGLA) AS DESCCIDADE
                                                 FROM VIAGEM, DESPESAVIAGEM, DESPESA
                                                LEFT JOIN CIDADE CID ON CID.IDCIDADE = DESPESAVIAGEM.IDCIDADE
                                                LEFT JOIN UNIDADEFEDERATIVA UF ON (CID.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA)
                                                WHERE (VIAGEM.IDVIAGEM = DESPESAVIAGEM.IDVIAGEM)
                                                  AND (DESPESAVIAGEM.IDDESPESA = DESPESA.IDDESPESA) 
                                                  AND VIAGEM.IDVIAGEM = ? 
                                                  ORDER BY DESPESAVIAGEM.DATA DESC", idViagem);
                }
            } catch {
                return null;
            }
        }

        /// <summary>
        /// Returns the expense row, or null when it does not exist; deleteDespesaViagem relies on
        /// the null to skip deletion.
        /// </summary>
        public DespesaViagem isExisteDespesaViagem(long idDespesaViagem) {
            return this.Select<DespesaViagem>(@"SELECT DESPESAVIAGEM.IDDESPESAVIAGEM,
                                                  DESPESAVIAGEM.IDDESPESA, 
                                                  DESPESAVIAGEM.QUANTIDADE, 
                                                  DESPESAVIAGEM.FORNECEDOR, 
                                                  DESPESAVIAGEM.VALOR, 
                                                  DESPESAVIAGEM.NUMERODOCUMENTO,  
                                                  DESPESAVIAGEM.DATA, 
                                                  DESPESAVIAGEM.KM, 
                                                  DESPESAVIAGEM.OBSERVACAO,
                                                  DESPESAVIAGEM.MOEDA,
                                                  DESPESAVIAGEM.CAMBIO
                                             FROM DESPESAVIAGEM
                                                WHERE DESPESAVIAGEM.IDDESPESAVIAGEM = ?", idDespesaViagem).FirstOrDefault();
        }

        /// <summary>
        /// Returns the attachment row, or null; deleteAnexoDespesa uses the null to report success
        /// without deleting anything.
        /// </summary>
        public DespesaAnexo isExisteDespesaAnexo(long idDespesaAnexo) {
            return this.Select<DespesaAnexo>(@"SELECT DESPESAANEXO.IDDESPESAANEXO,
                                                  DESPESAANEXO.IDDESPESAVIAGEM, 
                                                  DESPESAANEXO.IMAGEM, 
                                                  DESPESAANEXO.IMAGEMNOME, 
                                                  DESPESAANEXO.OBSERVACAO, 
                                                  DESPESAANEXO.DATACADASTRO
                                             FROM DESPESAANEXO
                                                WHERE DESPESAANEXO.IDDESPESAANEXO = ?", idDespesaAnexo).FirstOrDefault();
        }

        /// <summary>
        /// Loads one expense for editing. The type description is returned twice, as DESCRICAO and
        /// despesa_descricao, so both properties get filled. It returns null when the ID does not
        /// exist.
        /// </summary>
        public DespesaViagem findDespesaViagem(long idDespesaViagem) {
            return this.Select<DespesaViagem>(@"SELECT DESPESAVIAGEM.IDDESPESAVIAGEM,
                                                      DESPESAVIAGEM.IDDESPESA, 
                                                      DESPESA.DESCRICAO AS DESCRICAO, 
                                                      DESPESA.DESCRICAO AS despesa_descricao,
                                                      DESPESAVIAGEM.QUANTIDADE,
                                                      DESPESAVIAGEM.IDFORNECEDOR,
                                                      DESPESAVIAGEM.NOVOFORNECEDOR,
                                                      DESPESAVIAGEM.FORNECEDOR, 
                                                      DESPESAVIAGEM.VALOR, 
                                                      DESPESAVIAGEM.NUMERODOCUMENTO,  
                                                      DESPESAVIAGEM.DATA, 
                                                      DESPESAVIAGEM.KM, 
                                                      DESPESAVIAGEM.OBSERVACAO,
                                                      DESPESAVIAGEM.MOEDA,
                                                      DESPESAVIAGEM.CAMBIO,
                                                      DESPESAVIAGEM.IDCIDADE,
                                                      (CID.DESCRICAO || ' - ' || UF.SIGLA) AS DESCCIDADE
                                                 FROM DESPESAVIAGEM
                                                 INNER JOIN VIAGEM ON (VIAGEM.IDVIAGEM = DESPESAVIAGEM.IDVIAGEM)
                                                 INNER JOIN DESPESA ON (DESPESA.IDDESPESA = DESPESAVIAGEM.IDDESPESA)
                                                 LEFT JOIN CIDADE CID ON CID.IDCIDADE = DESPESAVIAGEM.IDCIDADE
                                                 LEFT JOIN UNIDADEFEDERATIVA UF ON (CID.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA)
                                                    WHERE DESPESAVIAGEM.IDDESPESAVIAGEM = ? ", idDespesaViagem).FirstOrDefault();
        }

        /// <summary>
        /// Returns the ID of the newest trip with no arrival date that departed strictly before the
        /// given date and time, or null. The SQL narrows the results by date, and the time of day
        /// is checked in memory.
        /// </summary>
        public long? FindViagemAberta(DateTime dataInicio, string horaInicio) {
            var viagemAberta = this.Select<Viagem>(@"SELECT *
                                                      FROM VIAGEM
                                                     WHERE DATASAIDA <= ?
                                                       AND DATACHEGADA IS NULL
                                                     ORDER BY DATASAIDA DESC ", dataInicio);

            // On the same date, only trips that left at an earlier time count. For example,
            // "08:30" against "09:00" is kept, and an equal time is not. TimeSpan.Parse throws if
            // a stored or given time is null or badly formatted.
            viagemAberta = viagemAberta.Where(x => x.dataSaida < dataInicio || (x.dataSaida == dataInicio && TimeSpan.Parse(x.horaSaida) < TimeSpan.Parse(horaInicio))).ToList();

            // Rows keep the SQL order by DATASAIDA descending, so the first one has the latest
            // departure date.
            if (viagemAberta.Count > 0) {
                return viagemAberta[0].idViagem;
            }
            return null;
        }

        /// <summary>
        /// Detaches a single visit from its trip; returns true when Execute reports at least one
        /// row changed.
        /// </summary>
        public bool updateAtendimentoViagem(long idAtendimento) {
            return this.Execute("UPDATE ATENDIMENTO  SET IDVIAGEM = ? WHERE IDATENDIMENTO = ? ", new object[] { null, idAtendimento }, true) > 0;
        }

        /// <summary>
        /// Lists visits of the user that are not yet linked to any trip, sorted by partner name.
        /// With tratarHora, DATAINICIO and HORAINICIO are joined into a timestamp and compared
        /// against full date-times. Without it, only DATAINICIO is compared, against dates with the
        /// time removed. The upper bound is the current moment, or the current date.
        /// </summary>
        public List<Atendimento> FindAtendimentosPorData(DateTime dataInicio, DateTime? dataFim, long idUsuario, bool tratarHora) {
            var parameters = new object[] { idUsuario, tratarHora ? dataInicio : dataInicio.Date, tratarHora ? Contexto.Instance.DataHoraAtual : Contexto.Instance.DataHoraAtual.Date };

            return this.Select<Atendimento>(string.Format(@"SELECT DISTINCT ATENDIMENTO.DATAINICIO AS DATAINICIO,
                                        ATENDIMENTO.IDATENDIMENTO AS IDATENDIMENTO,
                                        ATENDIMENTO.IDVIAGEM AS IDVIAGEM,
                                        PARCEIRO.IDPARCEIRO AS IDPARCEIRO,
                                        PARCEIRO.NOME AS PARCEIRO_NOME
                                 FROM ATENDIMENTO
                                      INNER JOIN PARCEIRO USING(IDPARCEIRO)
                                 WHERE {0}
                                      AND ATENDIMENTO.IDVIAGEM IS NULL
                                      AND ATENDIMENTO.IDUSUARIO = ?
                                      ORDER BY PARCEIRO.NOME", tratarHora ? "(ATENDIMENTO.DATAINICIO||' '||ATENDIMENTO.HORAINICIO)::TIMESTAMP BETWEEN ? AND ?" : "ATENDIMENTO.DATAINICIO BETWEEN ? AND ?"), parameters);
        }

        /// <summary>
        /// Lists the attachments of an expense, ordered by file name.
        /// </summary>
        public List<DespesaAnexo> findAnexosDespesa(long idDespesaViagem) {
            return this.Select<DespesaAnexo>(@"SELECT IDDESPESAANEXO, IDDESPESAVIAGEM, IMAGEM, IMAGEMNOME, OBSERVACAO, DATACADASTRO 	FROM DESPESAANEXO 	WHERE IDDESPESAVIAGEM = ? ",
                    new object[] { idDespesaViagem }, " ORDER BY IMAGEMNOME, IDDESPESAVIAGEM");
        }

        /// <summary>
        /// Inserts an attachment with DATACADASTRO set to now and returns Insert's result. It
        /// returns 0 without writing when getNextID yields 0.
        /// </summary>
        public int insertAnexoDespesa(DespesaAnexo anexo) {
            var id = DralaTra.getInstance().getNextID("DESPESAANEXO");

            var data = new object[] {
                id,
                anexo.idDespesaViagem,
                anexo.imagem, anexo.imagemNome,
                anexo.observacao, Contexto.Instance.DataHoraAtual
            };

            if (id.Equals(0L)) {
                return 0;
            }

            return this.Insert(@"INSERT INTO DESPESAANEXO (IDDESPESAANEXO, IDDESPESAVIAGEM, IMAGEM, IMAGEMNOME, OBSERVACAO, DATACADASTRO) VALUES(?,?,?,?,?,?)",
                data, true , true);
        }

        public int updateAnexoDespesa(DespesaAnexo anexo) {
            object[] data = new object[] {
                anexo.imagem, anexo.imagemNome,
                anexo.observacao, anexo.idDespesaAnexo
            };
            // A null image makes the method return 0 and skip the update, so a stored image is
            // never replaced with nothing.
            if (anexo.imagem == null) {
                return 0;
            }
            return this.Execute("UPDATE DESPESAANEXO SET IMAGEM = ?, IMAGEMNOME = ?, OBSERVACAO = ? WHERE IDDESPESAANEXO = ?",
                data, true);
        }

        /// <summary>
        /// Deletes one attachment. A missing attachment returns 1, the same as a successful
        /// single-row delete, so callers treat it as already removed.
        /// </summary>
        public int deleteAnexoDespesa(long idDespesaAnexo) {
            if (isExisteDespesaAnexo(idDespesaAnexo) == null) {
                return 1;
            }
            var data = new object[] { idDespesaAnexo };
            return this.Execute("DELETE FROM DESPESAANEXO WHERE IDDESPESAANEXO = ?", data, true);
        }

        /// <summary>
        /// Returns the user's limit for an expense type as (per-expense value, monthly value,
        /// found). When no USUARIODESPESA row exists, it returns (0, 0, false); when several exist,
        /// the first row read is used.
        /// </summary>
        public Tuple<decimal, decimal?, bool> GetLimiteDespesaPorUsuario(long idUsuario, long idDespesa) {
            var parametros = new Object[] { idDespesa, idUsuario };

            var Lista = this.Select<com.pelnedex.crm.domain.usuariolocal.UsuarioDespesa>(@"SELECT VALOR AS VALOR, VALORMENSAL AS VALORMENSAL
                                             FROM USUARIODESPESA UD
                                            WHERE UD.IDDESPESA = ?
                                              AND UD.IDUSUARIO = ?", parametros);

            if (Lista.Count == 0) {
                return new Tuple<decimal, decimal?, bool>(0, 0, false);
            }

            return new Tuple<decimal, decimal?, bool>(Lista[0].Valor, Lista[0].ValorMensal, true);
        }

        /// <summary>
        /// Sums the user's expense values dated between dataInicio and dataFim, leaving out the IDs
        /// in idDespesaViagemDescartar. An idDespesa of -1 sums every expense type, while 7 sums
        /// only type 7. Any exception yields 0.
        /// </summary>
        public decimal GetTotalDespesa(long idDespesa, long idUsuarioViagem, DateTime? dataInicio, DateTime? dataFim, long[] idDespesaViagemDescartar) {
            try {
                // idDespesa appears twice because the query tests it in "? = -1 OR
                // DESPESAVIAGEM.IDDESPESA = ?". The excluded IDs are written into the SQL text,
                // not bound.
                var parametros = new Object[] { idUsuarioViagem, dataInicio, dataFim, idDespesa, idDespesa };

                return this.ExecuteScalar<decimal>(
                    $@"SELECT SUM(COALESCE(DESPESAVIAGEM.VALOR, 0)) AS TOTAL
                                                                FROM DESPESAVIAGEM
                                                               INNER JOIN VIAGEM ON (DESPESAVIAGEM.IDVIAGEM = VIAGEM.IDVIAGEM)
                                                               WHERE VIAGEM.IDUSUARIOVIAGEM = ?
                                                                 AND DESPESAVIAGEM.DATA BETWEEN ? AND ?
                                                                 AND (? = -1 OR DESPESAVIAGEM.IDDESPESA = ?)
                                                                 {(idDespesaViagemDescartar.Length > 0 ? $" AND DESPESAVIAGEM.IDDESPESAVIAGEM NOT IN ({String.Join(",", idDespesaViagemDescartar)})" : "")}", parametros);
            } catch {
                return 0;
            }
        }

        /// <summary>
        /// Lists the cost-split rows of an expense, with user and business area names. The inner
        /// joins drop splits whose user or area row is missing.
        /// </summary>
        public List<RateioDespesaViagem> findRateiosDespesa(long idDespesaViagem) {
            return this.Select<RateioDespesaViagem>(@"SELECT RDV.IDRATEIODESPESAVIAGEM AS IDRATEIODESPESAVIAGEM,
                                    RDV.IDDESPESAVIAGEM AS IDDESPESAVIAGEM,
                                    RDV.IDUSUARIO AS IDUSUARIO,
                                    U.NOME AS USUARIO,
                                    RDV.IDAREADENEGOCIO AS IDAREADENEGOCIO,
                                    ADN.DESCRICAO AS AREADENEGOCIO,
                                    RDV.PERCENTUALRATEIO AS PERCENTUALRATEIO,
                                    RDV.VALORRATEIO AS VALORRATEIO
                               FROM RATEIODESPESAVIAGEM RDV
                              INNER JOIN DESPESAVIAGEM DV ON DV.IDDESPESAVIAGEM = RDV.IDDESPESAVIAGEM
                              INNER JOIN USUARIO U ON U.IDUSUARIO = RDV.IDUSUARIO
                              INNER JOIN AREADENEGOCIO ADN ON ADN.IDAREADENEGOCIO = RDV.IDAREADENEGOCIO
                              WHERE DV.IDDESPESAVIAGEM = ?", idDespesaViagem);
        }

        /// <summary>
        /// Returns the DESPESALEIDOBEM rows of an expense, with the partner name, the service
        /// description and the start date of the visit the service belongs to.
        /// </summary>
        public List<LeiDoBemDespesaViagem> GetListLeiDoBemPorDespesaViagem(long idDespesaViagem) {
            return this.Select<LeiDoBemDespesaViagem>(@"
                        SELECT D.*,
                               P.NOME AS PARCEIRO,
                               S.DESCRICAO AS SERVICO,
                               DATE(A.DATAINICIO) as DATASERVICO
                               FROM DESPESALEIDOBEM D
                               INNER JOIN PARCEIRO P ON P.IDPARCEIRO = D.IDPARCEIRO
                               INNER JOIN SERVICOATENDIMENTO SA ON SA.IDSERVICOATENDIMENTO = D.IDSERVICOATENDIMENTO
                               INNER JOIN SERVICO S ON S.IDSERVICO = SA.IDSERVICO
                               INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = SA.IDATENDIMENTO
                               WHERE IDDESPESAVIAGEM = ?", idDespesaViagem);
        }

        /// <summary>
        /// Inserts a cost split and returns Insert's result, or 0 without writing when getNextID
        /// yields 0. Both the creation and the change audit columns get the logged-in user and the
        /// current time.
        /// </summary>
        public int insertRateioDespesa(RateioDespesaViagem rateio) {
            var idRateio = DralaTra.getInstance().getNextID("RATEIODESPESAVIAGEM");

            if (idRateio.Equals(0L)) {
                return 0;
            }

            var parametros = new object[] {
                    idRateio, rateio.IDDespesaViagem, rateio.IDUsuario, rateio.IDAreaDeNegocio, rateio.PercentualRateio, rateio.ValorRateio,
                    MobileContext.Instance.getIdUsuario(), Contexto.Instance.DataHoraAtual, MobileContext.Instance.getIdUsuario(), Contexto.Instance.DataHoraAtual
                };

            return this.Insert(@"INSERT 
                              INTO RATEIODESPESAVIAGEM (IDRATEIODESPESAVIAGEM, 
                                                        IDDESPESAVIAGEM, 
                                                        IDUSUARIO, 
                                                        IDAREADENEGOCIO, 
                                                        PERCENTUALRATEIO, 
                                                        VALORRATEIO, 
                                                        IDUSUARIOCADASTRO, 
                                                        DATACADASTRO, 
                                                        IDUSUARIOALTERACAO, 
                                                        DATAALTERACAO)
                            VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", parametros, true, true);
        }

        /// <summary>
        /// Rewrites a cost split by its key. Only the change audit columns are refreshed; the
        /// creation user and date keep their stored values.
        /// </summary>
        public int updateRateioDespesa(RateioDespesaViagem rateio) {
            object[] parametros = new Object[] {
                rateio.IDDespesaViagem, rateio.IDUsuario, rateio.IDAreaDeNegocio, rateio.PercentualRateio, rateio.ValorRateio,
                MobileContext.Instance.getIdUsuario(), Contexto.Instance.DataHoraAtual, rateio.IDRateioDespesaViagem
            };

            return this.Execute(@"UPDATE RATEIODESPESAVIAGEM
                                SET IDDESPESAVIAGEM = ?, 
                                    IDUSUARIO = ?, 
                                    IDAREADENEGOCIO = ?, 
                                    PERCENTUALRATEIO = ?, 
                                    VALORRATEIO = ?, 
                                    IDUSUARIOALTERACAO = ?, 
                                    DATAALTERACAO = ?
                              WHERE IDRATEIODESPESAVIAGEM = ?", parametros, true);
        }

        /// <summary>
        /// Deletes one cost split by key and returns Execute's result.
        /// </summary>
        public int deleteRateioDespesa(long idRateioDespesaViagem) {
            return this.Execute("DELETE FROM RATEIODESPESAVIAGEM WHERE IDRATEIODESPESAVIAGEM = ?", idRateioDespesaViagem, true);
        }

        /// <summary>
        /// Returns the approver type and user of a trip approval, or null when there is none. The
        /// query has no ORDER BY, so with several approvals the row returned is whichever comes
        /// first.
        /// </summary>
        public TipoDeAprovador GetTipoAprovadorViagem(long IDViagem) {
            return this.Select<TipoDeAprovador>(@"SELECT APROVACAODEVIAGEM.IDAPROVACAODEVIAGEM,
                                                    TIPODEAPROVADOR.IDTIPODEAPROVADOR,
                                                    TIPODEAPROVADOR.DESCRICAO,
                                                    USUARIO.IDUSUARIO,
                                                    USUARIO.NOME
                                               FROM APROVACAODEVIAGEM 
                                                 INNER JOIN USUARIO ON (USUARIO.IDUSUARIO = APROVACAODEVIAGEM.IDUSUARIO)
                                                 INNER JOIN TIPODEAPROVADOR ON (TIPODEAPROVADOR.IDTIPODEAPROVADOR = APROVACAODEVIAGEM.IDTIPODEAPROVADOR)
                                             WHERE APROVACAODEVIAGEM.IDVIAGEM = ?", new object[] { IDViagem }).FirstOrDefault();
        }

        /// <summary>
        /// Records an approval for the trip with APROVADA = 1, the given approver type and user,
        /// and the current time as DATAAPROVACAO. It returns Execute's result.
        /// </summary>
        public int AprovarViagemPorRequisicao(long IDViagem, long IDTipoDeAprovador, long IDUsuario) {
            return this.Execute(@"INSERT INTO 
                                APROVACAODEVIAGEM (IDAPROVACAODEVIAGEM, IDTIPODEAPROVADOR, IDVIAGEM, DATAAPROVACAO, APROVADA, IDUSUARIO)
                             VALUES
                                (?, ?, ?, ?, ?, ?)", new object[] { DralaTra.getInstance().getNextID("APROVACAODEVIAGEM"), IDTipoDeAprovador, IDViagem, Contexto.Instance.DataHoraAtual, 1, IDUsuario }, true);
        }

        /// <summary>
        /// Lists the user's trips (by VIAGEM.IDUSUARIO) with expenses of the given type dated
        /// inside a validity window of that type in EXCECAODEDESPESA; an open end counts as today.
        /// GROUP BY IDDESPESAVIAGEM keeps one row per expense. Both IDs are written into the SQL
        /// text.
        /// </summary>
        public List<Viagem> GetViagensDoUsuarioPorPeriodo(long IDUsuario, long IDDespesa) {
            var query = "";

            query = $@"
                    SELECT DISTINCT V.IDUSUARIO, V.IDVIAGEM, DV.IDDESPESAVIAGEM, DV.VALOR, DV.QUANTIDADE, D.IDDESPESA, D.DESCRICAO, ED.DATAINICIOVIGENCIA, ED.DATAFIMVIGENCIA 
                    FROM VIAGEM V
                    INNER JOIN DESPESAVIAGEM DV ON DV.IDVIAGEM = V.IDVIAGEM
                    INNER JOIN DESPESA D ON D.IDDESPESA = DV.IDDESPESA 
		            INNER JOIN EXCECAODEDESPESA ED ON ED.IDDESPESA = DV.IDDESPESA
                    WHERE V.IDUSUARIO = {IDUsuario}
                    AND D.IDDESPESA = {IDDespesa}
                    AND DV.DATA BETWEEN ED.DATAINICIOVIGENCIA AND COALESCE(ED.DATAFIMVIGENCIA, CURRENT_DATE)
                    GROUP BY DV.IDDESPESAVIAGEM";

            return base.Select<Viagem>(query);
        }

        /// <summary>
        /// Lists trips registered by the logged-in user that have no arrival date and no arrival km
        /// and are neither requisitions nor cancelled requisitions. Only key, creation, departure
        /// and arrival fields are read.
        /// </summary>
        public async Task<List<Viagem>> GetViagensEmAberto() {
            var parametro = "";

            parametro = $@"WITH ULTIMAAPROVACAO AS (
											  SELECT MAX(IDAPROVACAODEVIAGEM) AS IDAPROVACAODEVIAGEM,
													 IDVIAGEM
											   FROM APROVACAODEVIAGEM
											  WHERE APROVACAODEVIAGEM.APROVADA = 1
											  GROUP BY IDVIAGEM
									   )
                            SELECT 
                            VIA.IDVIAGEM, 
                            VIA.DATACADASTRO,
                            VIA.DATASAIDA,
                            VIA.HORASAIDA,
                            VIA.DATACHEGADA,
                            VIA.HORACHEGADA
                            FROM VIAGEM VIA
                            LEFT JOIN ULTIMAAPROVACAO ON ULTIMAAPROVACAO.IDVIAGEM = VIA.IDVIAGEM
                            LEFT JOIN APROVACAODEVIAGEM APDV ON APDV.IDAPROVACAODEVIAGEM = ULTIMAAPROVACAO.IDAPROVACAODEVIAGEM AND APDV.APROVADA IS NULL

                            WHERE
                            /*verificar se a situação está em aberto*/
                            VIA.DATACHEGADA IS NULL
                            AND  VIA.KMCHEGADA IS NULL
			                AND VIA.REQUISICAOCANCELADA != 1 
			                AND VIA.REQUISICAO != 1

                            /*filtrar por usuario*/
                            AND  VIA.IDUSUARIO = {MobileContext.Instance.getIdUsuario()}";

            return await SelectAsync<Viagem>(parametro);
        }

        /// <summary>
        /// Returns the IDs of trips departing within the last 30 days that have no expense at all.
        /// When idViagem is given, the result is either that single ID or empty, which lets callers
        /// test one trip.
        /// </summary>
        public List<long> GetViagensSemDespesas(long? idViagem = null) {
            var query =
                $@" 
                SELECT DISTINCT V.IDVIAGEM FROM VIAGEM V
                    INNER JOIN (
	                    SELECT V.IDVIAGEM,
	                    COUNT(DV.IDDESPESAVIAGEM) AS QUANTIDADE_DESPESAS
	                    FROM VIAGEM V
	                    LEFT JOIN DESPESAVIAGEM DV ON DV.IDVIAGEM = V.IDVIAGEM
	                    GROUP BY V.IDVIAGEM
                    ) AS VD ON VD.IDVIAGEM = V.IDVIAGEM
                    WHERE VD.QUANTIDADE_DESPESAS = 0
                    AND V.DATASAIDA >= (CURRENT_DATE - 30)";

            // The ID is appended as text to the existing WHERE clause.
            if (idViagem.HasValue) {
                query += $" AND V.IDVIAGEM = {idViagem}";
            }

            // A null Select result becomes an empty list.
            return base.Select<Viagem>(query)?.Select(x => x.idViagem.Value).ToList() ?? new List<long>();
        }

        /// <summary>
        /// Returns the IDs of trips departing within the last 30 days that have at least one
        /// expense whose type requires attachments (OBRIGARANEXOS = 1 and a minimum above 0) but
        /// has none. An expense with fewer attachments than the minimum but at least one is not
        /// reported.
        /// </summary>
        public List<long> GetViagensComDespesasSemAnexoObrigatorio() {
            var query = $@"
                SELECT DISTINCT V.IDVIAGEM FROM VIAGEM V
                    INNER JOIN
                        (
                            SELECT 
                                V.IDVIAGEM, 
                                DV.IDDESPESAVIAGEM, 
                                COUNT(DA.IDDESPESAANEXO) AS QTDE_ANEXOS 
                            FROM VIAGEM V
                                INNER JOIN DESPESAVIAGEM DV ON DV.IDVIAGEM = V.IDVIAGEM
                                INNER JOIN DESPESA D ON D.IDDESPESA = DV.IDDESPESA
                                LEFT JOIN DESPESAANEXO DA ON DA.IDDESPESAVIAGEM = DV.IDDESPESAVIAGEM
                            WHERE 
                                D.OBRIGARANEXOS = 1 
                                AND D.QUANTIDADEMINIMAIMAGEM > 0
                            GROUP BY 
                                V.IDVIAGEM, 
                                DV.IDDESPESAVIAGEM
                        ) A ON A.IDVIAGEM = V.IDVIAGEM
                        WHERE 
                            A.QTDE_ANEXOS = 0
                            AND V.DATASAIDA >= (CURRENT_DATE - 30)";

            // A null Select result becomes an empty list; DISTINCT keeps one ID per trip even when
            // several of its expenses lack attachments.
            return base.Select<Viagem>(query)?.Select(x => x.idViagem.Value).ToList() ?? new List<long>();
        }
    }
}
