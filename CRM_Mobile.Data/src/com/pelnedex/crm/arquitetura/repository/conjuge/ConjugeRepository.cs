/*
 * Reads and writes spouse rows in the CONJUGE table, each tied to a partner through
 * IDPESSOAFISICA. GetPorID decides, in both InsertOrUpdateConjuge and Salvar, whether a spouse is
 * inserted or updated: a missing row means insert. Every insert first deletes the partner's
 * existing spouse rows, so these paths leave at most one row per partner. SalvarOuAtualizar either
 * saves through Salvar or, in memory mode, edits the spouse list of RegraParceiro.parceiro without
 * touching the database. One shared instance is created on first access to Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.conjuge;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.arquitetura.repository.conjuge
{
    public class ConjugeRepository : Repository<Conjuge>, IRepository<Conjuge>
    {
        
        /// <summary>
        /// Holds ParceiroRepository.Instance, read once when this class is first initialized.
        /// </summary>
        private static ParceiroRepository parceiroDAO = ParceiroRepository.Instance;

        /// <summary>
        /// Shared instance, created lazily by the Instance getter and used by the static
        /// SalvarOuAtualizar.
        /// </summary>
        private static ConjugeRepository _Instance;

        public static ConjugeRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ConjugeRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns every spouse row whose IDPESSOAFISICA equals the given partner id, as a list
        /// that is empty when none match.
        /// </summary>
        public List<Conjuge> GetPorIDParceiro(Int64 IDParceiro)
        {
            return this.Select<Conjuge>(@"SELECT IDCONJUGE,
                                            DATANASCIMENTO,
                                            CPF,
                                            RG,
                                            ORGAOEXPEDIDOR,
                                            IDPESSOAFISICA,
                                            DATACASAMENTO,
                                            REGIMECASAMENTO,
                                            TELEFONE,
                                            EMAIL,
                                            NOME
                                       FROM CONJUGE 
                                      WHERE IDPESSOAFISICA = ?", IDParceiro).ToList();
        }
        /// <summary>
        /// Returns the spouse with this id, or null when no row matches; the save methods use that
        /// null to choose INSERT over UPDATE.
        /// </summary>
        public Conjuge GetPorID(Int64 IDConjuge)
        {
            return this.Select<Conjuge>(@"SELECT IDCONJUGE,
                                            DATANASCIMENTO,
                                            CPF,
                                            RG,
                                            ORGAOEXPEDIDOR,
                                            IDPESSOAFISICA,
                                            DATACASAMENTO,
                                            REGIMECASAMENTO,
                                            TELEFONE,
                                            EMAIL,
                                            NOME
                                       FROM CONJUGE 
                                      WHERE IDCONJUGE = ?", IDConjuge).FirstOrDefault();
        }

        /// <summary>
        /// Saves a spouse for the partner given by idParceiro and returns true on success; a null
        /// spouse is a no-op that still returns true.
        /// </summary>
        public bool InsertOrUpdateConjuge(Conjuge conjuge, long idParceiro)
        {
            object[] param = null;
            DCTipoOperacao operacao = DCTipoOperacao.UPDATE;

            // Nothing to save, so success is reported without reading or writing.
            if (conjuge == null)
                return true;

            // The operation comes from the database, not from the id, so any id with no row is
            // inserted; e.g. idConjuge 7 with no CONJUGE row 7 takes the INSERT branch.
            operacao = GetPorID(conjuge.idConjuge) == null ? DCTipoOperacao.INSERT : DCTipoOperacao.UPDATE;

            switch (operacao)
            {
                case DCTipoOperacao.INSERT:
                    // Clears every spouse row of this partner before inserting, so the new row
                    // replaces them.
                    Delete("CONJUGE", "IDPESSOAFISICA", idParceiro, true);
                    // A spouse with every field empty ends here after the delete, so saving a
                    // blank spouse removes the partner's spouse and still returns true.
                    if (conjuge == null || (string.IsNullOrEmpty(conjuge.nome) && !conjuge.dataNascimento.HasValue && String.IsNullOrEmpty(conjuge.cpf) && String.IsNullOrEmpty(conjuge.rg) && String.IsNullOrEmpty(conjuge.orgaoExpedidor) && !conjuge.dataCasamento.HasValue && String.IsNullOrEmpty(conjuge.regimeCasamento) && String.IsNullOrEmpty(conjuge.telefone) && String.IsNullOrEmpty(conjuge.email)))
                    {
                        return true;
                    }
                    // Values follow the column order of the INSERT below; IDPESSOAFISICA takes the
                    // idParceiro argument, not a field of the spouse.
                    param = new object[] {
                                                conjuge.idConjuge,
                                                conjuge.nome, 
                                                conjuge.dataNascimento, 
                                                conjuge.cpf, 
                                                conjuge.rg, 
                                                conjuge.orgaoExpedidor, 
                                                idParceiro,
                                                conjuge.dataCasamento,
                                                conjuge.regimeCasamento,
                                                conjuge.telefone,
                                                conjuge.email
                                            };
                    // Any result of zero or more counts as success, so an insert that affects no
                    // row still returns true.
                    return this.Execute(@"INSERT 
                                       INTO CONJUGE (IDCONJUGE,  
                                                     NOME,  
                                                     DATANASCIMENTO,  
                                                     CPF,  
                                                     RG,  
                                                     ORGAOEXPEDIDOR,  
                                                     IDPESSOAFISICA, 
                                                     DATACASAMENTO,  
                                                     REGIMECASAMENTO,  
                                                     TELEFONE,  
                                                     EMAIL)
                                     VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", param, true) >= 0;
                // Updates the personal fields only; IDPESSOAFISICA keeps its stored value, so this
                // path cannot move a spouse to another partner.
                case DCTipoOperacao.UPDATE:
                    // The last value is idConjuge, matching the WHERE placeholder; the others
                    // follow the SET order.
                    param = new object[] {
                                                conjuge.nome, 
                                                conjuge.dataNascimento, 
                                                conjuge.cpf, 
                                                conjuge.rg, 
                                                conjuge.orgaoExpedidor,
                                                conjuge.dataCasamento,
                                                conjuge.regimeCasamento,
                                                conjuge.telefone,
                                                conjuge.email,
                                                conjuge.idConjuge};
                    return this.Execute(@"UPDATE CONJUGE
                                        SET NOME = ?, 
                                            DATANASCIMENTO = ?, 
                                            CPF = ?, 
                                            RG = ?, 
                                            ORGAOEXPEDIDOR = ?, 
                                            DATACASAMENTO = ?, 
                                            REGIMECASAMENTO = ?, 
                                            TELEFONE = ?, 
                                            EMAIL = ?
                                      WHERE IDCONJUGE = ?", param, true) >= 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Utilizado quando o usuario "cancelar" a operacao de salvar o parceiro. Nao salre o conjuge atualizado,
        /// mas mantem a lista de conjuges com as alteracoes efetuadas.
        /// </summary>
        public static Tuple<bool, String> SalvarOuAtualizar(Conjuge conjuge, bool emMemoria = false)
        {
            // Any exception from either branch is caught below and returned as false with its
            // message instead of being thrown.
            try
            {
                if (!emMemoria)
                {
                    // The bool returned by Salvar is not checked, so a save that writes no row
                    // still yields (true, null) here.
                    Instance.Salvar(conjuge);
                }
                else
                {
                    // Id 0 marks a spouse not yet stored; it gets a fresh id at once so it can
                    // later be found in the list by id.
                    if (conjuge.idConjuge == 0)
                    {
                        conjuge.idConjuge = DralaTra.getInstance().getNextID("CONJUGE");
                        conjuge.novo = true;
                        // Appends to the partner's list, creating the list when it is null.
                        if (RegraParceiro.parceiro.listConjuge == null)
                            RegraParceiro.parceiro.listConjuge = new List<Conjuge>() { conjuge };
                        else
                            RegraParceiro.parceiro.listConjuge.Add(conjuge);
                    }
                    else
                    {
                        // An existing spouse replaces its list entry with the same id; if none
                        // matches, nothing with that id is removed and the spouse is just
                        // appended. The list must already exist here, otherwise the
                        // NullReferenceException lands in the catch and the call returns false.
                        conjuge.alterado = true;
                        RegraParceiro.parceiro.listConjuge.Remove(RegraParceiro.parceiro.listConjuge.Where(s => s.idConjuge == conjuge.idConjuge).FirstOrDefault());
                        RegraParceiro.parceiro.listConjuge.Add(conjuge);
                        // Re-sorting restores id order after the append; e.g. ids 3 and 9 with 3
                        // replaced become 9, 3 and then 3, 9 again.
                        RegraParceiro.parceiro.listConjuge = RegraParceiro.parceiro.listConjuge.OrderBy(s => s.idConjuge).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is reported through DCUtils.EnviaInsights before its message is
                // handed back.
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");

                return new Tuple<bool, String>(false, ex.Message);
            }
            return new Tuple<bool, String>(true, null);
        }

        /// <summary>
        /// Inserts or updates a spouse linked to conjuge.idParceiro, writing a new id back to the
        /// object when its id is 0. Unlike InsertOrUpdateConjuge, the spouse must not be null and
        /// success needs more than zero affected rows.
        /// </summary>
        public bool Salvar(Conjuge conjuge)
        {
            object[] param = null;
            DCTipoOperacao operacao = DCTipoOperacao.UPDATE;

            if (conjuge.idConjuge == 0)
            {
                conjuge.idConjuge = DralaTra.getInstance().getNextID("CONJUGE");
                operacao = DCTipoOperacao.INSERT;
            }

            // Existence in the table decides the final operation and overrides the choice above; a
            // fresh id normally has no row and is inserted, and a nonzero id with no row is
            // inserted as well.
            operacao = (GetPorID(conjuge.idConjuge) == null) ? DCTipoOperacao.INSERT : DCTipoOperacao.UPDATE;

            switch (operacao)
            {
                case DCTipoOperacao.INSERT:                
                    // Removes the partner's existing spouse rows first, so the insert leaves one
                    // row for that partner.
                    Delete("CONJUGE", "IDPESSOAFISICA", conjuge.idParceiro, true);
                    param = new object[] {
                                                conjuge.idConjuge,
                                                conjuge.nome, 
                                                conjuge.dataNascimento, 
                                                conjuge.cpf, 
                                                conjuge.rg, 
                                                conjuge.orgaoExpedidor, 
                                                conjuge.idParceiro,
                                                conjuge.dataCasamento,
                                                conjuge.regimeCasamento,
                                                conjuge.telefone,
                                                conjuge.email};
                    // Success requires Insert to report more than zero, unlike the >= 0 test in
                    // InsertOrUpdateConjuge.
                    return Insert(@"INSERT INTO 
                                    CONJUGE (IDCONJUGE, 
                                             NOME, 
                                             DATANASCIMENTO, 
                                             CPF, 
                                             RG, 
                                             ORGAOEXPEDIDOR, 
                                             IDPESSOAFISICA, 
                                             DATACASAMENTO, 
                                             REGIMECASAMENTO, 
                                             TELEFONE, 
                                             EMAIL)
                                    VALUES (?,?,?,?,?,?,?,?,?,?,?)", param, true, true) > 0;
                // This update also rewrites IDPESSOAFISICA from conjuge.idParceiro, so it can
                // relink a spouse to another partner.
                case DCTipoOperacao.UPDATE:
                    // idParceiro sits sixth to match the IDPESSOAFISICA placeholder, and idConjuge
                    // comes last for the WHERE clause.
                    param = new object[] {
                                                conjuge.nome, 
                                                conjuge.dataNascimento, 
                                                conjuge.cpf, 
                                                conjuge.rg, 
                                                conjuge.orgaoExpedidor,
                                                conjuge.idParceiro,
                                                conjuge.dataCasamento,
                                                conjuge.regimeCasamento,
                                                conjuge.telefone,
                                                conjuge.email,
                                                conjuge.idConjuge};
                    return this.Execute(@"UPDATE CONJUGE SET
                                        NOME = ?,
                                        DATANASCIMENTO = ?,
                                        CPF = ?,
                                        RG = ?,
                                        ORGAOEXPEDIDOR = ?,
                                        IDPESSOAFISICA = ?,
                                        DATACASAMENTO = ?,
                                        REGIMECASAMENTO = ?,
                                        TELEFONE = ?,
                                        EMAIL = ?
                                  WHERE IDCONJUGE = ?", param, true) > 0;
                default:
                    return false;
            }


        }

        /// <summary>
        /// Deletes the row whose IDCONJUGE equals ID and returns true whatever Delete did.
        /// </summary>
        public bool Excluir(Int64 ID)
        {
            Delete("CONJUGE", "IDCONJUGE", ID);
            return true;
        }
    }
}
