/*
 * Reads and writes PARTOANIMALREBANHOLEITEIRO rows, each tied to an animal through
 * IDANIMALREBANHOLEITEIRO and carrying a date, litres of milk per day and a female flag. Every
 * read goes through the inherited Select or SelectAsync with the same column list, so the objects
 * come back shaped alike whichever lookup is used. Salvar chooses between insert and update from
 * the ID, with -1 marking a record not yet stored. On insert, Salvar assigns the new ID onto the
 * passed object before writing. Excluir removes a row by its key, and all access goes through the
 * shared Instance.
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
    public class PartoAnimalRebanhoLeiteiroRepository : Repository, IRepository<PartoAnimalRebanhoLeiteiro>
    {
        private static PartoAnimalRebanhoLeiteiroRepository _Instance;
        /// <summary>
        /// Created on first access and reused afterwards, so every caller shares one repository
        /// object.
        /// </summary>
        public static PartoAnimalRebanhoLeiteiroRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PartoAnimalRebanhoLeiteiroRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// ANIMALFEMEA = 1 AS ANIMALFEMEA turns the stored integer into a comparison result: 1 for
        /// a stored 1 and 0 for any other number. This matches the 1/0 that Salvar writes for the
        /// bool. The method returns every birth of one animal.
        /// </summary>
        public List<PartoAnimalRebanhoLeiteiro> SelectPorAnimalRebanhoLeiteiro(long IDAnimalRebanhoLeiteiro)
        {
            return Select<PartoAnimalRebanhoLeiteiro>(@"SELECT PARL.IDPARTOANIMALREBANHOLEITEIRO, 
                                                               PARL.IDANIMALREBANHOLEITEIRO, 
                                                               PARL.DATA, 
                                                               PARL.LITROSLEITEDIA, 
                                                               PARL.ANIMALFEMEA = 1 AS ANIMALFEMEA
                                                          FROM PARTOANIMALREBANHOLEITEIRO PARL
                                                         WHERE PARL.IDANIMALREBANHOLEITEIRO = ?", IDAnimalRebanhoLeiteiro);
        }

        public async Task<List<PartoAnimalRebanhoLeiteiro>> SelectPorListAnimalRebanhoLeiteiroAsync(long[] IDsAnimalRebanhoLeiteiro)
        {
            string strSQL = @"SELECT PARL.IDPARTOANIMALREBANHOLEITEIRO, 
                                                               PARL.IDANIMALREBANHOLEITEIRO, 
                                                               PARL.DATA, 
                                                               PARL.LITROSLEITEDIA, 
                                                               PARL.ANIMALFEMEA = 1 AS ANIMALFEMEA
                                                          FROM PARTOANIMALREBANHOLEITEIRO PARL ";
            // The IDs are written into the SQL text rather than passed as parameters. For {3, 7}
            // the clause becomes WHERE PARL.IDANIMALREBANHOLEITEIRO IN (3, 7), so all listed
            // animals are fetched in one query.
            strSQL += " WHERE PARL.IDANIMALREBANHOLEITEIRO IN (" + string.Join(", ", IDsAnimalRebanhoLeiteiro) + ")";

            return await SelectAsync<PartoAnimalRebanhoLeiteiro>(strSQL);
        }

        /// <summary>
        /// Returns true when the INSERT or UPDATE reports more than zero affected rows.
        /// </summary>
        public bool Salvar(PartoAnimalRebanhoLeiteiro PartoAnimalRebanhoLeiteiro)
        {
            DCTipoOperacao lTipoOperacao = DCTipoOperacao.Alterar;

            // -1 is the marker for an unsaved record. The ID is replaced with the value getNextID
            // returns for this table name, so the passed object carries its new key even if the
            // insert then returns false.
            if (PartoAnimalRebanhoLeiteiro.IDPartoAnimalRebanhoLeiteiro == -1)
            {
                lTipoOperacao = DCTipoOperacao.Inserir;
                PartoAnimalRebanhoLeiteiro.IDPartoAnimalRebanhoLeiteiro = DralaTra.getInstance().getNextID("PARTOANIMALREBANHOLEITEIRO");
            }

            List<object> lValues = new List<object>();

            switch (lTipoOperacao)
            {
                case DCTipoOperacao.Inserir:
                    // Values go in the exact order of the INSERT column list below; moving one
                    // shifts every later value into the wrong column.
                    lValues.Add(PartoAnimalRebanhoLeiteiro.IDPartoAnimalRebanhoLeiteiro);
                    lValues.Add(PartoAnimalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro);
                    lValues.Add(PartoAnimalRebanhoLeiteiro.Data);
                    lValues.Add(PartoAnimalRebanhoLeiteiro.LitrosLeiteDia);
                    // DATACADASTRO takes the current time from Contexto and is set only here; the
                    // update never touches it.
                    lValues.Add(Contexto.Instance.DataHoraAtual);
                    lValues.Add(PartoAnimalRebanhoLeiteiro.AnimalFemea ? 1 : 0);

                    return Insert(@"INSERT 
                                      INTO PARTOANIMALREBANHOLEITEIRO (IDPARTOANIMALREBANHOLEITEIRO, 
                                                                       IDANIMALREBANHOLEITEIRO, 
                                                                       DATA, 
                                                                       LITROSLEITEDIA, 
                                                                       DATACADASTRO, 
                                                                       ANIMALFEMEA) 
                                    VALUES (?, ?, ?, ?, ?, ?)", lValues.ToArray()) > 0;

                // The update changes only litres, date and female flag, with the key added last to
                // fill the WHERE placeholder. IDANIMALREBANHOLEITEIRO keeps the value written at
                // insert.
                case DCTipoOperacao.Alterar:
                    lValues.Add(PartoAnimalRebanhoLeiteiro.LitrosLeiteDia);
                    lValues.Add(PartoAnimalRebanhoLeiteiro.Data);
                    lValues.Add(PartoAnimalRebanhoLeiteiro.AnimalFemea ? 1 : 0);
                    lValues.Add(PartoAnimalRebanhoLeiteiro.IDPartoAnimalRebanhoLeiteiro);

                    return Execute(@"UPDATE PARTOANIMALREBANHOLEITEIRO 
                                        SET LITROSLEITEDIA = ?, 
                                            DATA = ?, 
                                            ANIMALFEMEA = ? 
                                      WHERE IDPARTOANIMALREBANHOLEITEIRO = ?", lValues.ToArray()) > 0;
            }

            return false;
        }

        public bool Excluir(long IDPartoAnimalRebanhoLeiteiro)
        {
            // The result of Delete is not checked, so this returns true even when no row had that
            // key.
            Delete("PARTOANIMALREBANHOLEITEIRO", IDPartoAnimalRebanhoLeiteiro);

            return true;
        }

        /// <summary>
        /// Uses the same columns as the other reads but has no filter, returning every stored
        /// birth.
        /// </summary>
        public List<PartoAnimalRebanhoLeiteiro> Select()
        {
            return Select<PartoAnimalRebanhoLeiteiro>(@"SELECT PARL.IDPARTOANIMALREBANHOLEITEIRO, 
                                                               PARL.IDANIMALREBANHOLEITEIRO, 
                                                               PARL.DATA, 
                                                               PARL.LITROSLEITEDIA, 
                                                               PARL.ANIMALFEMEA = 1 AS ANIMALFEMEA
                                                          FROM PARTOANIMALREBANHOLEITEIRO PARL");
        }

        /// <summary>
        /// Filters on the primary key and returns the first match, or the default value when the
        /// key is absent.
        /// </summary>
        public PartoAnimalRebanhoLeiteiro GetPorID(long IDPartoAnimalRebanhoLeiteiro)
        {
            return Select<PartoAnimalRebanhoLeiteiro>(@"SELECT PARL.IDPARTOANIMALREBANHOLEITEIRO, 
                                                               PARL.IDANIMALREBANHOLEITEIRO, 
                                                               PARL.DATA, 
                                                               PARL.LITROSLEITEDIA, 
                                                               PARL.ANIMALFEMEA = 1 AS ANIMALFEMEA
                                                          FROM PARTOANIMALREBANHOLEITEIRO PARL
                                                         WHERE PARL.IDPARTOANIMALREBANHOLEITEIRO = ?", IDPartoAnimalRebanhoLeiteiro).FirstOrDefault();
        }
    }
}
