/*
 * Gives one shared repository over the ATIVIDADEECONOMICA table, created the first time Instance
 * is read. Its one working query returns the rows with ATIVO = 1 through the inherited Select
 * helper. The save, delete, list and by-id members throw NotImplementedException.
 */
using com.pelnedex.crm.contracts.atividadeconomica;
using com.pelnedex.crm.domain.atividadeeconomica;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.arquitetura.repository.atividadeeconomica
{
    public class AtividadeEconomicaRepository : Repository, IAtividadeEconomicaRepository
    {
        /// <summary>
        /// Backing field for Instance. It stays null until Instance is first read, and that same
        /// object is returned on every later read.
        /// </summary>
        private static AtividadeEconomicaRepository _Instance;
        public static AtividadeEconomicaRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new AtividadeEconomicaRepository();

                return _Instance;
            }
        }

        public List<AtividadeEconomica> findAtividadesEconomica()
        {
            // No values are bound, so an empty array is passed. The ORDER BY clause goes to Select
            // as a separate argument, not inside the query text.
            return Select<AtividadeEconomica>(@"SELECT 
	                                           IDATIVIDADEECONOMICA IDATIVIDADEECONOMICA, 
	                                           DESCRICAO DESCRICAO
                                           FROM 
	                                           ATIVIDADEECONOMICA 
                                           WHERE ATIVO = 1", new object[0], 
                                          @"ORDER BY DESCRICAO");
        }

        public bool Salvar(AtividadeEconomica entity)
        {
            throw new NotImplementedException();
        }

        public bool Excluir(long ID)
        {
            throw new NotImplementedException();
        }

        public List<AtividadeEconomica> Select()
        {
            throw new NotImplementedException();
        }

        public AtividadeEconomica GetPorID(long ID)
        {
            throw new NotImplementedException();
        }
    }
}
