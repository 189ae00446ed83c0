/*
 * Lists every supplier (FORNECEDOR) with its ID, code and description, sorted by description. Both
 * a synchronous and an asynchronous form are available through one lazily created shared instance.
 * Reading by ID, saving and deleting throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.fornecedor;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Threading.Tasks;
using SQLite;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.arquitetura.repository.fornecedor
{
    public class FornecedorRepository : Repository, IRepository<Fornecedor>
    {
        private static FornecedorRepository _Instance;
        public static FornecedorRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new FornecedorRepository();
                }
                return _Instance;
            }
        }
        public List<Fornecedor> Select()
        {
            String Query = "SELECT IDFORNECEDOR, CODIGO, DESCRICAO FROM FORNECEDOR ORDER BY DESCRICAO";
            return Select<Fornecedor>(Query);
        }
        /// <summary>
        /// Runs the same query text as Select, so any change to the columns or the sort has to be
        /// made in both.
        /// </summary>
        public async Task<List<Fornecedor>> SelectAsync()
        {
            String Query = "SELECT IDFORNECEDOR, CODIGO, DESCRICAO FROM FORNECEDOR ORDER BY DESCRICAO";
            return await SelectAsync<Fornecedor>(Query);
        }
        public Fornecedor GetPorID(long ID)
        {
            throw new NotSupportedException();
        }
        public bool Salvar(Fornecedor entity)
        {
            throw new NotSupportedException();
        }
        public bool Excluir(long ID)
        {
            throw new NotSupportedException();
        }
    }
}
