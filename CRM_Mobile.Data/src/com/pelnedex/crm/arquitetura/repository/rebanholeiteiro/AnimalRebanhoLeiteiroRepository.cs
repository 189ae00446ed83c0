/*
 * Reads and writes dairy herd animals in ANIMALREBANHOLEITEIRO, both alone and through the herd
 * and inspection they belong to. Salvar picks insert or update from the animal's ID. A new row
 * gets its key from DralaTra before the INSERT, and that key is written back into the passed
 * object. Deletion removes dependent diet and calving rows before the animal row. A single
 * instance is created on first use of Instance and shared afterwards.
 */
#region Using

using System.Collections.Generic;
using System;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils.enuns;
using System.Linq;
using System.Threading.Tasks;

#endregion

namespace com.pelnedex.crm.arquitetura.repository.rebanholeiteiro
{
    public class AnimalRebanhoLeiteiroRepository : Repository, IRepository<AnimalRebanhoLeiteiro>
    {
        #region "Instância"

        /// <summary>
        /// Shared repository object, null until Instance is first read.
        /// </summary>
        private static AnimalRebanhoLeiteiroRepository _Instance;
        public static AnimalRebanhoLeiteiroRepository Instance
        {
            get
            {
                // Built on the first read; every later read returns the same object.
                if (_Instance == null)
                {
                    _Instance = new AnimalRebanhoLeiteiroRepository();
                }
                return _Instance;
            }
        }

        #endregion


    #region Metodos
    /// <summary>
    /// Animals carry no inspection key of their own, so the query reaches the inspection through
    /// the herd row, REBANHOLEITEIRO.IDVISTORIAREBANHOLEITEIRO. An inspection with no herd or no
    /// animals yields whatever Select returns for zero rows.
    /// </summary>
    public List<AnimalRebanhoLeiteiro> SelectPorVistoriaRebanhoLeiteiro(long IDVistoriaRebanhoLeiteiro)
        {
            return Select<AnimalRebanhoLeiteiro>(@"SELECT ARL.IDANIMALREBANHOLEITEIRO, 
                                                          ARL.IDREBANHOLEITEIRO, 
                                                          ARL.DATANASCIMENTO, 
                                                          ARL.CODIGO, 
                                                          ARL.DESCRICAO 
                                                     FROM ANIMALREBANHOLEITEIRO ARL  
                                                    INNER JOIN REBANHOLEITEIRO RL ON ARL.IDREBANHOLEITEIRO = RL.IDREBANHOLEITEIRO 
                                                    WHERE RL.IDVISTORIAREBANHOLEITEIRO = ?", IDVistoriaRebanhoLeiteiro);
        }
        /// <summary>
        /// Awaitable twin of SelectPorVistoriaRebanhoLeiteiro with the identical SQL and parameter.
        /// Keep both queries in step when changing columns.
        /// </summary>
        public async Task<List<AnimalRebanhoLeiteiro>> SelectPorVistoriaRebanhoLeiteiroAsync(long IDVistoriaRebanhoLeiteiro)
        {
            return await SelectAsync<AnimalRebanhoLeiteiro>(@"SELECT ARL.IDANIMALREBANHOLEITEIRO, 
                                                          ARL.IDREBANHOLEITEIRO, 
                                                          ARL.DATANASCIMENTO, 
                                                          ARL.CODIGO, 
                                                          ARL.DESCRICAO 
                                                     FROM ANIMALREBANHOLEITEIRO ARL  
                                                    INNER JOIN REBANHOLEITEIRO RL ON ARL.IDREBANHOLEITEIRO = RL.IDREBANHOLEITEIRO 
                                                    WHERE RL.IDVISTORIAREBANHOLEITEIRO = ?", IDVistoriaRebanhoLeiteiro);
        }

        /// <summary>
        /// Returns true when the INSERT or UPDATE reports more than zero affected rows.
        /// </summary>
        public bool Salvar(AnimalRebanhoLeiteiro AnimalRebanhoLeiteiro)
        {
            var tipoOperacao = DCTipoOperacao.ALTERAR;
            // -1 marks an unsaved animal. Any other value, including 0, is treated as an existing
            // row and goes to UPDATE.
            if (AnimalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro == -1)
            {
                tipoOperacao = DCTipoOperacao.INSERIR;

                // The ID is assigned before building parameters, so the INSERT uses it and the
                // caller's object keeps the new key.
                AnimalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro = DralaTra.getInstance().getNextID("ANIMALREBANHOLEITEIRO");
            }

            List<object> params_ = new List<object>();

            switch (tipoOperacao)
            {
                case DCTipoOperacao.INSERIR:

                    // Parameter order must match the column list: ID, herd, description, code,
                    // birth date.
                    params_.Add(AnimalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro);
                    params_.Add(AnimalRebanhoLeiteiro.IDRebanhoLeiteiro);
                    params_.Add(AnimalRebanhoLeiteiro.Descricao);
                    params_.Add(AnimalRebanhoLeiteiro.Codigo);
                    params_.Add(AnimalRebanhoLeiteiro.DataNascimento);

                    return Insert(@"INSERT 
                                      INTO ANIMALREBANHOLEITEIRO (IDANIMALREBANHOLEITEIRO, 
                                                                  IDREBANHOLEITEIRO, 
                                                                  DESCRICAO, 
                                                                  CODIGO, 
                                                                  DATANASCIMENTO) 
                                    VALUES (?,?,?,?,?)", params_.ToArray(), true) > 0;

                case DCTipoOperacao.ALTERAR:


                    // The update leaves IDREBANHOLEITEIRO untouched, so an animal cannot be moved
                    // to another herd here. The ID goes last for the WHERE placeholder.
                    params_.Add(AnimalRebanhoLeiteiro.Descricao);
                    params_.Add(AnimalRebanhoLeiteiro.Codigo);
                    params_.Add(AnimalRebanhoLeiteiro.DataNascimento);
                    params_.Add(AnimalRebanhoLeiteiro.IDAnimalRebanhoLeiteiro);

                    return Execute(@"UPDATE ANIMALREBANHOLEITEIRO 
                                        SET DESCRICAO = ?, 
                                            CODIGO = ?, 
                                            DATANASCIMENTO = ? 
                                      WHERE IDANIMALREBANHOLEITEIRO = ?", params_.ToArray(), true) > 0;
            }

            // Reached only if tipoOperacao is neither INSERIR nor ALTERAR, which the code above
            // never sets.
            return false;
        }

        public bool Excluir(long IDAnimalRebanhoLeiteiro)
        {
            // Diet and calving rows that reference the animal are deleted before the animal
            // itself, so none are left pointing at a removed animal. The method returns true
            // whenever the three calls finish without throwing; their results are not checked.
            Delete("DIETAREBANHOLEITEIRO", "IDANIMALREBANHOLEITEIRO", IDAnimalRebanhoLeiteiro, true);
            Delete("PARTOANIMALREBANHOLEITEIRO", "IDANIMALREBANHOLEITEIRO", IDAnimalRebanhoLeiteiro, true);
            Delete("ANIMALREBANHOLEITEIRO", IDAnimalRebanhoLeiteiro, true);
            return true;
        }

        /// <summary>
        /// Like Excluir but leaves DIETAREBANHOLEITEIRO rows in place, removing only calving rows
        /// and then the animal.
        /// </summary>
        public bool ExcluirPartoEAnimal(long IDAnimalRebanhoLeiteiro)
        {
            Delete("PARTOANIMALREBANHOLEITEIRO", "IDANIMALREBANHOLEITEIRO", IDAnimalRebanhoLeiteiro, true);
            Delete("ANIMALREBANHOLEITEIRO", IDAnimalRebanhoLeiteiro, true);
            return true;
        }

        /// <summary>
        /// Unfiltered read of every animal; null is passed because the query has no placeholders.
        /// </summary>
        public List<AnimalRebanhoLeiteiro> Select()
        {
                return Select<AnimalRebanhoLeiteiro>(@"SELECT ARL.IDANIMALREBANHOLEITEIRO, 
                                                          ARL.IDREBANHOLEITEIRO, 
                                                          ARL.DATANASCIMENTO, 
                                                          ARL.CODIGO, 
                                                          ARL.DESCRICAO 
                                                     FROM ANIMALREBANHOLEITEIRO ARL", null);
            
        }

        /// <summary>
        /// FirstOrDefault gives null when no animal has that ID.
        /// </summary>
        public AnimalRebanhoLeiteiro GetPorID(long IDAnimalRebanhoLeiteiro)
        {
            
                return Select<AnimalRebanhoLeiteiro>(@"SELECT ARL.IDANIMALREBANHOLEITEIRO, 
                                                          ARL.IDREBANHOLEITEIRO, 
                                                          ARL.DATANASCIMENTO, 
                                                          ARL.CODIGO, 
                                                          ARL.DESCRICAO 
                                                     FROM ANIMALREBANHOLEITEIRO ARL
                                                    WHERE ARL.IDANIMALREBANHOLEITEIRO = ?", IDAnimalRebanhoLeiteiro).FirstOrDefault();
        }
        #endregion

    }
}
