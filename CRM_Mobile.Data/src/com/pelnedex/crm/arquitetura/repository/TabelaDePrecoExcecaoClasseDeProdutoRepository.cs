/*
 * Reads price-exception rows from TABELADEPRECOEXCECAOCLASSEDEPRODUTO that match both a price
 * table id and a product class id, and returns them as domain objects. One shared instance is
 * created on first use. The synchronous and asynchronous methods send the same SQL with the same
 * parameter order to the inherited Select and SelectAsync.
 */
namespace com.pelnedex.crm.arquitetura.repository
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public class TabelaDePrecoExcecaoClasseDeProdutoRepository: Repository
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static TabelaDePrecoExcecaoClasseDeProdutoRepository _Instance;

        public static TabelaDePrecoExcecaoClasseDeProdutoRepository Instance
        {
            get
            {
                // The instance is built on the first read, and every later read returns that same
                // object.
                if (_Instance == null)
                {
                    _Instance = new TabelaDePrecoExcecaoClasseDeProdutoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Only rows that match both ids are returned, because the two conditions are joined with
        /// AND.
        /// </summary>
        public List<com.pelnedex.crm.domain.TabelaDePrecoExcecaoClasseDeProduto> GetListPorTabelaDePrecoEClasseDeProduto(long IDTabelaDePreco, long IDClasseDeProduto)
        {
            var Sql = @"SELECT IDTABELADEPRECOEXCECAOCLASSEDEPRODUTO, 
                                   IDTABELADEPRECO, 
                                   IDCLASSEDEPRODUTO, 
                                   PERCENTUALDESCONTOANTECIPACAO, 
                                   PERCENTUALACRESCIMOPOSTERGACAO
                              FROM TABELADEPRECOEXCECAOCLASSEDEPRODUTO
                             WHERE IDTABELADEPRECO = ? 
                               AND IDCLASSEDEPRODUTO = ?";

            // The placeholders are positional, so the first value fills IDTABELADEPRECO and the
            // second fills IDCLASSEDEPRODUTO; swapping the Add calls would swap the filters.
            List<object> Parametro = new List<object>();
            Parametro.Add(IDTabelaDePreco);
            Parametro.Add(IDClasseDeProduto);

            return this.Select<domain.TabelaDePrecoExcecaoClasseDeProduto>(Sql, Parametro.ToArray());
        }

        /// <summary>
        /// Awaitable form of GetListPorTabelaDePrecoEClasseDeProduto; any change to the query or to
        /// the parameter order must be made in both methods.
        /// </summary>
        public async Task<List<com.pelnedex.crm.domain.TabelaDePrecoExcecaoClasseDeProduto>> GetListPorTabelaDePrecoEClasseDeProdutoAsync(long IDTabelaDePreco, long IDClasseDeProduto)
        {
            var Sql = @"SELECT IDTABELADEPRECOEXCECAOCLASSEDEPRODUTO, 
                                   IDTABELADEPRECO, 
                                   IDCLASSEDEPRODUTO, 
                                   PERCENTUALDESCONTOANTECIPACAO, 
                                   PERCENTUALACRESCIMOPOSTERGACAO
                              FROM TABELADEPRECOEXCECAOCLASSEDEPRODUTO
                             WHERE IDTABELADEPRECO = ? 
                               AND IDCLASSEDEPRODUTO = ?";

            // Same positional order as the synchronous method: price table id first, then product
            // class id.
            List<object> Parametro = new List<object>();
            Parametro.Add(IDTabelaDePreco);
            Parametro.Add(IDClasseDeProduto);

            return await this.SelectAsync<domain.TabelaDePrecoExcecaoClasseDeProduto>(Sql, Parametro.ToArray());
        }
    }
}
