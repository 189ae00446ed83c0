using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Contexto = CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    /// <summary>
    /// DAO for TIPODEVENDA rows. It has no active-only filter, so every list here includes inactive
    /// types.
    /// </summary>
    public class TipoDeVendaDAO : AbstractDAO<TipoDeVenda>
    {
        public TipoDeVendaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Carrega a lista de todos os Tipos de Venda cadastrados
        /// </summary>
        /// <returns>Lista de Tipos de Venda Cadastrados</returns>
        public List<TipoDeVenda> GetListTipoDeVenda()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return oSQL.Open<TipoDeVenda>();
            }
        }

        /// <summary>
        /// Carrega a lista de todos os Tipos de Venda cadastrados
        /// </summary>
        /// <returns>Lista de Tipos de Venda Cadastrados</returns>
        public async Task<List<TipoDeVenda>> GetListTipoDeVendaAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<TipoDeVenda>();
            }
        }

        /// <summary>
        /// Recupera o Tipos de Venda pelo valor de sua chave primaria
        /// </summary>
        /// <param name="IdTipoDeVenda">Valor da chave primária</param>
        /// <returns>Objeto Tipos de Venda</returns>
        public TipoDeVenda GetTipoDeVendaPorId(long IdTipoDeVenda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IdTipoDeVenda);
                return oSQL.Open<TipoDeVenda>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Recupera o Tipos de Venda pelo valor de sua chave primaria
        /// </summary>
        /// <param name="IdTipoDeVenda">Valor da chave primária</param>
        /// <returns>Objeto Tipos de Venda</returns>
        public async Task<TipoDeVenda> GetTipoDeVendaPorIdAsync(long IdTipoDeVenda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IdTipoDeVenda);
                // Null when no row has the given id.
                return (await oSQL.OpenAsync<TipoDeVenda>()).ToList().FirstOrDefault();
            }
        }

        /// <summary>
        /// Verifica se existe um Tipos de Venda com o mesmo nome, comparação é uppercase
        /// </summary>
        /// <param name="Descricao">Descrição do Tipos de Venda</param>
        /// <returns>Variavel de controle para verificação das descrições</returns>
        public bool PossuiTipoDeVendaDescricao(long IdTipoDeVenda, String Descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // Excludes the record's own id, so keeping the same description while editing is
                // not reported as a duplicate.
                PreparaSQLGet(oSQL, IdTipoDeVenda, Descricao);
                return oSQL.Open<TipoDeVenda>().Count() > 0;
            }
        }

        /// <summary>
        /// Persiste a entidade escolhida
        /// </summary>
        /// <param name="TipoDeVenda">Entidade a ser salva</param>
        public void Salvar(TipoDeVenda TipoDeVenda)
        {
            SaveChanges(TipoDeVenda);
        }

        /// <summary>
        /// Persiste a entidade escolhida
        /// </summary>
        /// <param name="TipoDeVenda">Entidade a ser salva</param>
        public async Task SalvarAsync(TipoDeVenda TipoDeVenda)
        {
            await SaveChangesAsync(TipoDeVenda);
        }

        /// <summary>
        /// Remove a entidade escolhida com a chave primária indicada do banco de dados
        /// </summary>
        /// <param name="IdTipoDeVenda">Chave primária do Tipo de Venda</param>
        public void Excluir(long IdTipoDeVenda)
        {
            Remove(IdTipoDeVenda);
        }

        /// <summary>
        /// Prepara a SQL de acordo com os parâmetros indicados
        /// </summary>
        /// <param name="oSQL">SQL para ser Preparada</param> 
        /// <param name="IdTipoDeVenda">Id do Tipo de Venda informado</param>
        /// <param name="Descricao">Descrição do Tipo de Venda escolhido</param>

        private void PreparaSQLGet(ISQLQuery oSQL, Int64? IdTipoDeVenda = null, String Descricao = null)
        {
            // "WHERE 1 = 1" lets the optional filters below start with AND.
            oSQL.SQL = @"SELECT *
                            FROM TIPODEVENDA
                           WHERE 1 = 1 ";
            // With neither an id nor a description, the query returns every row.
            if (IdTipoDeVenda != null && Descricao == null)
            {
                oSQL.SQL += " AND IDTIPODEVENDA = @IDTipoDeVenda ";
                oSQL.ParamByName["IDTipoDeVenda"] = IdTipoDeVenda;
            }

            if (IdTipoDeVenda != null && Descricao != null)
            {

                // ILIKE makes the comparison case-insensitive: "Varejo" clashes with "VAREJO". A %
                // or _ in the description still matches as a wildcard.
                oSQL.SQL += " AND IDTIPODEVENDA <> @IDTIPODEVENDA " + " AND DESCRICAO ILIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["IDTipoDeVenda"] = IdTipoDeVenda;

            }
        }

    }
}
