/*
 * Reads RACA rows joined to their TIPOANIMAL, so each Raca also carries the animal type
 * description as DESCRICAO_TIPOANIMAL. The three reads share one column list and differ only in
 * the WHERE clause. Deletion is by key through the inherited Delete, and callers share one lazily
 * created Instance.
 */
using CRM_Mobile.Domain;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.rebanholeiteiro
{
    public class RacaRepository : Repository, IRepository<Raca>
    {
        private static RacaRepository _Instance;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static RacaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new RacaRepository();
                }

                return _Instance;
            }
        }

        public bool Salvar(Raca entity)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Counts as success only when Delete returns exactly 1; any other result, such as for an
        /// unknown ID, gives false.
        /// </summary>
        public bool Excluir(long IDRaca)
        {
            return Delete("RACA", IDRaca) == 1;
        }

        /// <summary>
        /// The INNER JOIN drops any race whose IDTIPOANIMAL has no matching TIPOANIMAL row, so such
        /// races never appear in any of these reads.
        /// </summary>
        public List<Raca> Select()
        {
            return Select<Raca>(@"SELECT RC.IDRACA, 
                                         RC.CODIGO, 
                                         RC.DESCRICAO, 
                                         RC.IDTIPOANIMAL, 
                                         TA.DESCRICAO DESCRICAO_TIPOANIMAL
                                    FROM RACA RC 
                                   INNER JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = RC.IDTIPOANIMAL");
        }

        public Raca GetPorID(long IDRaca)
        {
            return Select<Raca>(@"SELECT RC.IDRACA, 
                                         RC.CODIGO, 
                                         RC.DESCRICAO, 
                                         RC.IDTIPOANIMAL, 
                                         TA.DESCRICAO DESCRICAO_TIPOANIMAL
                                    FROM RACA RC 
                                   INNER JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = RC.IDTIPOANIMAL
                                   WHERE RC.IDRACA = ?", IDRaca).FirstOrDefault();
        }

        /// <summary>
        /// Filtering on TA.IDTIPOANIMAL selects the same rows as RC.IDTIPOANIMAL would, because the
        /// join makes the two equal. An unknown type yields no races.
        /// </summary>
        public List<Raca> GetPorTipoAnimal(long IDTipoAnimal)
        {
            return Select<Raca>(@"SELECT RC.IDRACA, 
                                         RC.CODIGO, 
                                         RC.DESCRICAO, 
                                         RC.IDTIPOANIMAL, 
                                         TA.DESCRICAO DESCRICAO_TIPOANIMAL
                                    FROM RACA RC 
                                   INNER JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = RC.IDTIPOANIMAL
                                   WHERE TA.IDTIPOANIMAL = ?", IDTipoAnimal);
        }
    }
}
