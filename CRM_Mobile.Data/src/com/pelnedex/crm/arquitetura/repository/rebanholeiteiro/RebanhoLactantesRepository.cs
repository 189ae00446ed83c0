/*
 * Stores REBANHOLACTANTES rows grouped under an IDREBANHOLEITEIRO, each holding a description,
 * days in lactation, litres of milk per day and a number of animals. Reads come in synchronous and
 * asynchronous forms with identical SQL, so both must be changed together when columns change.
 * Salvar decides between insert and update from the -1 ID marker. Excluir first clears
 * DIETAREBANHOLEITEIRO rows that point at the row, then deletes the row itself. All access goes
 * through the shared Instance.
 */
using CRM_Mobile.Domain;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.rebanholeiteiro
{
    public class RebanhoLactantesRepository : Repository, IRepository<RebanhoLactantes>
    {
        private static RebanhoLactantesRepository _Instance;
        /// <summary>
        /// Created on first access and reused afterwards, so every caller shares one repository
        /// object.
        /// </summary>
        public static RebanhoLactantesRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new RebanhoLactantesRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Returns all rows of one IDREBANHOLEITEIRO. DATACADASTRO is read back here, although
        /// Salvar writes it only on insert.
        /// </summary>
        public List<RebanhoLactantes> GetPorIDRebanhoLeiteiro(long IDRebanhoLeiteiro)
        {
            return Select<RebanhoLactantes>(@"SELECT RL.IDREBANHOLACTANTES, 
                                                     RL.IDREBANHOLEITEIRO, 
                                                     RL.DATACADASTRO, 
                                                     RL.LITROSLEITEDIA, 
                                                     RL.DESCRICAO, 
                                                     RL.DIASLACTACAO, 
                                                     RL.NUMEROANIMAIS 
                                                FROM REBANHOLACTANTES RL 
                                               WHERE RL.IDREBANHOLEITEIRO = ?", IDRebanhoLeiteiro);
        }

        /// <summary>
        /// Runs the same query as GetPorIDRebanhoLeiteiro through SelectAsync, so callers can await
        /// it; the two column lists must stay in step.
        /// </summary>
        public async Task<List<RebanhoLactantes>> GetPorIDRebanhoLeiteiroAsync(long IDRebanhoLeiteiro)
        {
            return await SelectAsync<RebanhoLactantes>(@"SELECT RL.IDREBANHOLACTANTES, 
                                                     RL.IDREBANHOLEITEIRO, 
                                                     RL.DATACADASTRO, 
                                                     RL.LITROSLEITEDIA, 
                                                     RL.DESCRICAO, 
                                                     RL.DIASLACTACAO, 
                                                     RL.NUMEROANIMAIS 
                                                FROM REBANHOLACTANTES RL 
                                               WHERE RL.IDREBANHOLEITEIRO = ?", IDRebanhoLeiteiro);
        }

        /// <summary>
        /// Returns true whatever the two Delete calls report, so an unknown ID still reads as
        /// success.
        /// </summary>
        public bool Excluir(long ID)
        {
            // Dependent DIETAREBANHOLEITEIRO rows are removed first, matched on their
            // IDREBANHOLACTANTES column. This keeps any of them from being left pointing at a key
            // that no longer exists.
            Delete("DIETAREBANHOLEITEIRO", "IDREBANHOLACTANTES", ID);
            Delete("REBANHOLACTANTES", ID);

            return true;
        }

        /// <summary>
        /// Returns true when the INSERT or UPDATE reports more than zero affected rows. On insert,
        /// the object passed in gets its new ID.
        /// </summary>
        public bool Salvar(RebanhoLactantes RebanhoLactantes)
        {
            DCTipoOperacao lTipoOperacao = DCTipoOperacao.Alterar;

            // -1 marks an unsaved row. The new key comes from getNextID for REBANHOLACTANTES and
            // is written onto the object before the insert, so the caller can read it afterwards.
            if (RebanhoLactantes.IDRebanhoLactantes == -1)
            {
                lTipoOperacao = DCTipoOperacao.Inserir;
                RebanhoLactantes.IDRebanhoLactantes = DralaTra.getInstance().getNextID("REBANHOLACTANTES");
            }

            List<object> lValues = new List<object>();

            switch (lTipoOperacao)
            {
                case DCTipoOperacao.Inserir:
                    // Values follow the INSERT column list, not the SELECT order: ID,
                    // IDREBANHOLEITEIRO, description, days, litres, animals, then DATACADASTRO
                    // from Contexto.
                    lValues.Add(RebanhoLactantes.IDRebanhoLactantes);
                    lValues.Add(RebanhoLactantes.IDRebanhoLeiteiro);
                    lValues.Add(RebanhoLactantes.Descricao);
                    lValues.Add(RebanhoLactantes.DiasLactacao);
                    lValues.Add(RebanhoLactantes.LitrosLeiteDia);
                    lValues.Add(RebanhoLactantes.NumeroAnimais);
                    lValues.Add(Contexto.Instance.DataHoraAtual);

                    return Insert(@"INSERT 
                                      INTO REBANHOLACTANTES (IDREBANHOLACTANTES, 
                                                             IDREBANHOLEITEIRO, 
                                                             DESCRICAO, 
                                                             DIASLACTACAO, 
                                                             LITROSLEITEDIA, 
                                                             NUMEROANIMAIS,
                                                             DATACADASTRO) 
                                    VALUES (?, ?, ?, ?, ?, ?, ?)", lValues.ToArray()) > 0;

                // The update rewrites description, days, litres and animal count, with the key
                // added last for the WHERE. IDREBANHOLEITEIRO and DATACADASTRO keep their inserted
                // values, so Salvar never moves a row to another IDREBANHOLEITEIRO.
                case DCTipoOperacao.Alterar:
                    lValues.Add(RebanhoLactantes.Descricao);
                    lValues.Add(RebanhoLactantes.DiasLactacao);
                    lValues.Add(RebanhoLactantes.LitrosLeiteDia);
                    lValues.Add(RebanhoLactantes.NumeroAnimais);
                    lValues.Add(RebanhoLactantes.IDRebanhoLactantes);

                    return Execute(@"UPDATE REBANHOLACTANTES 
                                        SET DESCRICAO = ?, 
                                            DIASLACTACAO = ?, 
                                            LITROSLEITEDIA = ?, 
                                            NUMEROANIMAIS = ? 
                                      WHERE IDREBANHOLACTANTES = ?", lValues.ToArray()) > 0;
            }

            return false;
        }

        /// <summary>
        /// An unfiltered read returning every row under every IDREBANHOLEITEIRO.
        /// </summary>
        public List<RebanhoLactantes> Select()
        {
            return Select<RebanhoLactantes>(@"SELECT RL.IDREBANHOLACTANTES, 
                                                     RL.IDREBANHOLEITEIRO, 
                                                     RL.DATACADASTRO, 
                                                     RL.LITROSLEITEDIA, 
                                                     RL.DESCRICAO, 
                                                     RL.DIASLACTACAO, 
                                                     RL.NUMEROANIMAIS 
                                                FROM REBANHOLACTANTES RL");
        }

        /// <summary>
        /// Returns the row with that key, or the default value when none exists. The WHERE uses the
        /// bare column name, which resolves to the only table in the query.
        /// </summary>
        public RebanhoLactantes GetPorID(long ID)
        {
            return Select<RebanhoLactantes>(@"SELECT RL.IDREBANHOLACTANTES, 
                                                     RL.IDREBANHOLEITEIRO, 
                                                     RL.DATACADASTRO, 
                                                     RL.LITROSLEITEDIA, 
                                                     RL.DESCRICAO, 
                                                     RL.DIASLACTACAO, 
                                                     RL.NUMEROANIMAIS 
                                                FROM REBANHOLACTANTES RL 
                                               WHERE IDREBANHOLACTANTES = ?", ID).FirstOrDefault();
        }
    }
}
